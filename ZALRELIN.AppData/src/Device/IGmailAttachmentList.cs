namespace ZALRELIN.Device
{
    public interface IGmailAttachmentList : IAttachmentList
    {
    }
}
