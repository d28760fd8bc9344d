using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Platform of a device or backup. Bit values, so ConnectionFilter can hold several; the
    /// callers spell some members several ways, kept as aliases.
    /// </summary>
    [Flags]
    public enum MobilePlatformID
    {
        Unknown = 0,
        iOS = 0x1,
        IOS = iOS,
        Ios = iOS,
        iPhoneOS = iOS,
        iPhone = iOS,
        Apple = iOS,
        Android = 0x2,
        Andriod = Android,
        Anroid = Android,
        BlackBerry = 0x4,
        BlackBerry10 = 0x8,
        BlackBerry_10 = BlackBerry10,
        WindowsPhone = 0x10,
        WinPhone8 = WindowsPhone,
        Symbian = 0x20,
        WebOS = 0x40,
        iPadOS = 0x80,
        WindowsPhoneSL = 0x100,
        Windows = 0x200,
        Win32CE = 0x400,
        WDevice = 0x800,
        WS = 0x1000,
        MS_Device = 0x2000,
        MacOS = 0x4000,
        Mac_OS = MacOS,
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
