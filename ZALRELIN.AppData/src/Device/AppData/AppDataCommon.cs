using System;

namespace ZALRELIN.Device.AppData
{
    /// <summary>
    /// Each kind has its own bit, so values can be combined with OR even though the enum has no
    /// [Flags] attribute.
    /// </summary>
    public enum BackupAppKind : long
    {
        None = 0,
        Wechat = 1,
        Whatsapp = 2,
        Viber = 4,
        Kik = 8,
        Line = 16,
        WBWhatsapp = 32,
        Snapchat = 64,
        Gmail = 128,
        GoogleQuickSearchBox = 256,
        Chrome = 512,
    }

    public enum LoadKind
    {
        iOS,
        IOS = iOS,
        Android
    }

    public enum DecryptError
    {
        DecryptSuccess = 0,
        DecryptFailedFileNotExist,
        DecryptFailedKeyNotExist,
    } 
}

namespace ZALRELIN.Device.AppData.Data.Google
{
    /// <summary>
    /// The kinds combine as bits; for example HeapDump | QueryCache = 5.
    /// </summary>
    [Flags]
    public enum GoogleHistorySourceKinds
    {
        None = 0,
        HeapDump = 1,
        SavedPage = 2,
        QueryCache = 4,
        WebViewSearch = 8,
    }
}
