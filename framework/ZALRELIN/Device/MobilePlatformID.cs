using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Platform of a device or backup. Bit values, so ConnectionFilter can hold several; the
    /// callers spell some members several ways, kept as aliases, each
    /// declared before the name that ToString gives.
    /// </summary>
    [Flags]
    public enum MobilePlatformID
    {
        Unknown = 0,
        IOS = 0x1,
        Ios = IOS,
        iPhoneOS = IOS,
        iPhone = IOS,
        Apple = IOS,
        iOS = IOS,
        Andriod = 0x2,
        Anroid = Andriod,
        Android = Andriod,
        BlackBerry = 0x4,
        BlackBerry_10 = 0x8,
        BlackBerry10 = BlackBerry_10,
        WinPhone8 = 0x10,
        WindowsPhone = WinPhone8,
        Symbian = 0x20,
        WebOS = 0x40,
        iPadOS = 0x80,
        WindowsPhoneSL = 0x100,
        Windows = 0x200,
        Win32CE = 0x400,
        WDevice = 0x800,
        WS = 0x1000,
        MS_Device = 0x2000,
        Mac_OS = 0x4000,
        MacOS = Mac_OS,
        XCode = 0x8000,
        iPod = 0x10000,
        MTP = 0x20000,
        UMS = 0x40000,
        Mobile = 0x80000,
        iOSBackup = 0x100000,
        SmsBackup = 0x200000,
        BACKUP = 0x400000,
        BackupOld = 0x800000,
        Other = 0x1000000,
        GalaxyS = 0x2000000,
        GT_I9305 = 0x4000000,
        AndroidTP = 0x8000000,
    }
}
