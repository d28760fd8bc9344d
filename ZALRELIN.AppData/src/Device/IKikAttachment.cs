namespace ZALRELIN.Device
{
    public interface IKikAttachment : IAttachment
    {
    }
}
