namespace ZALRELIN.Device
{
    public interface ISnapchatItem : IMsgItem2
    {
        new ISnapchatAttachmentList Attachments { get; }
    }
}
