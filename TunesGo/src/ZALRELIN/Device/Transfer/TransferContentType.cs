using System;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>The kinds of content a device transfer covers.</summary>
    [Flags]
    public enum TransferContentType
    {
        None = 0,
        Call = 0x1,
        Message = 0x2,
        Contact = 0x4,
        VCard = 0x8,
        Calendar = 0x10,
        Music = 0x20,
        Video = 0x40,
        Ringtone = 0x80,
        Photo = 0x100,
        App = 0x200,
        Book = 0x400,
        Notes = 0x800,
        OtherData = 0x1000,
        AppData = 0x2000,
    }
}
