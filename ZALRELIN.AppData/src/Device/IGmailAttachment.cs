namespace ZALRELIN.Device
{
    public interface IGmailAttachment : IAttachment
    {
    }
}
