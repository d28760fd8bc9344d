using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What an SMS manager supports.
    /// </summary>
    [Flags]
    public enum SmsCapacitabilities
    {
        None = 0,
        Read = 0x1,
        Sent = 0x2,
        Receiving = 0x4,
        Removable = 0x8,
        Insert = 0x10,
        SendSms = 0x20,
        Threads = 0x40,
        Orphans = 0x80,
        Filters = 0x100,
        ClearAllSupport = 0x200,
        InstantiatedWebService = 0x400,
        SupportSaveChangesToDevice = 0x800,
        SupportOrigineData = 0x1000,
    }
}
