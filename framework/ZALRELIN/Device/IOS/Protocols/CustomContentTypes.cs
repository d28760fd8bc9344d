using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// The kinds of content a custom backup or restore of an iPhone takes (flags). Callers name some
    /// kinds several ways; those spellings are aliases of one value.
    /// </summary>
    [Flags]
    public enum CustomContentTypes
    {
        None = 0,
        // Address book with its images, and the accounts it is synced with.
        Contacts = 0x1,
        Contact = Contacts,
        AddressBook = Contacts,
        Account = Contacts,
        SMS = 0x2,
        Sms = SMS,
        Messages = SMS,
        Notes = 0x4,
        Note = Notes,
        AppFiles = Notes,
        CallHistory = 0x8,
        Calendar = 0x10,
        CalendarEvent = Calendar,
        Accounts = Calendar,
        Reminder = 0x20,
        // Safari's bookmarks, history, web cache and cookies.
        Bookmark = 0x40,
        Safari = Bookmark,
        SafariBookmark = Bookmark,
        History = 0x80,
        SimpleFiles = History,
        Cache = 0x100,
        Webapplicationcache = Cache,
        RestoreFiles = Cache,
        Cookie = 0x200,
        webkit = Cookie,
        MobileDevice = Cookie,
        CameraRoll = 0x400,
        VoiceMemo = 0x800,
        Voice = VoiceMemo,
        RecordedAudio = VoiceMemo,
        CloudRecording = VoiceMemo,
        Voicemail = 0x1000,
        Viber = 0x2000,
        Kik = 0x4000,
        Line = 0x8000,
        WhatsApp = 0x10000,
        WeChat = 0x20000,
        Wechat = WeChat,
    }
}
