using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Gmail's own labels that a thread carries.
    /// </summary>
    [Flags]
    public enum GmailKnownLabel
    {
        None = 0,
        Inbox = 0x1,
        Sent = 0x2,
        Draft = 0x4,
        Starred = 0x8,
        Important = 0x10,
        Unread = 0x20,
        Spam = 0x40,
        Trash = 0x80
    }
}
