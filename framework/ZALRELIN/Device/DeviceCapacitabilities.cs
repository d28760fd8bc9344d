using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a device offers. The main window tests App 8, Photo 4096, Music 8192 and Video 16384
    /// and the restore page RestoreModeSwitch 16777216 by value. The callers spell some members
    /// several ways, kept as aliases.
    /// </summary>
    [Flags]
    public enum DeviceCapacitabilities : long
    {
        None = 0,
        Contact = 0x1,
        Contacts = Contact,
        ContactSupport = Contact,
        AS_TYPE_CONTACT = Contact,
        Sms = 0x2,
        SMS = Sms,
        SmsSupport = Sms,
        Message = Sms,
        AS_TYPE_SMS = Sms,
        CallLog = 0x4,
        Calllog = CallLog,
        CallLogSupport = CallLog,
        Call = CallLog,
        App = 0x8,
        Calendar = 0x10,
        File = 0x20,
        Device = 0x40,
        DaemonManager = 0x80,
        ScreenshotInProgress = 0x100,
        Photo = 0x1000,
        PhotoSupport = Photo,
        AS_TYPE_PHOTO = Photo,
        Library = Photo,
        Music = 0x2000,
        MusicSupport = Music,
        iPhoneMusicSnyc = Music,
        Video = 0x4000,
        VideoSupport = Video,
        VideoSync = Video,
        AS_TYPE_PLAYLIST = 0x8000,
        RestoreModeSwitch = 0x1000000,
    }
}
