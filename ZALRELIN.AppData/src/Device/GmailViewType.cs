namespace ZALRELIN.Device
{
    /// <summary>
    /// The mail folder a Gmail thread is shown in.
    /// </summary>
    public enum GmailViewType
    {
        Unknown,
        Inbox,
        Sent,
        Draft,
        Spam,
        Trash,
        Archive
    }
}
