namespace ZALRELIN.Device
{
    public interface ILineAttachment : IAttachment
    {
    }
}
