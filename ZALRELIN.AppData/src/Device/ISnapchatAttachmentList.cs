namespace ZALRELIN.Device
{
    public interface ISnapchatAttachmentList : IAttachmentList
    {
    }
}
