namespace ZALRELIN.Device
{
    public interface ISnapchatAttachment : IAttachment
    {
    }
}
