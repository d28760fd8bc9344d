namespace ZALRELIN.Device
{
    public interface ILineAttachmentList : IAttachmentList
    {
    }
}
