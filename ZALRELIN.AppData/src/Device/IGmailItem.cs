namespace ZALRELIN.Device
{
    public interface IGmailItem : IMsgItem2
    {
        new IGmailAttachmentList Attachments { get; }
    }
}
