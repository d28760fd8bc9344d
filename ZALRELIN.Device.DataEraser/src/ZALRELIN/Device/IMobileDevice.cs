/*
 * Defines the shared vocabulary and contracts for a device eraser and space cleaner: bit-valued
 * enums for data categories, wipe phases, wipe steps and clean kinds, plus interfaces for the
 * managers that load, scan, clean and erase. Long-running calls return an IAsyncTask and take a
 * SyncCompletedHandler with a user state. IEraserTask extends that task with a start call and with
 * events keyed by WipePrivatedStep. ISpaceCleanManager groups the junk, app, photo and large-file
 * managers, each of which loads and cleans by CleanKind. The cookie, cache, clean-file and
 * location lists share one add, find and remove shape.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using ZALRELIN.Common;

namespace ZALRELIN.Device
{
    /// <summary>
    /// RecoverDataType is a bit mask with one bit per member, so categories combine with | and are
    /// tested with &amp;; for example, SE_Contact | SE_Notes gives 0x11.
    /// </summary>
    [Flags]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum RecoverDataType : int
    {
        SE_NONE = 0x0,
        SE_Contact = 0x0001,
        SE_Message = 0x0002,
        SE_CallHistory = 0x0004,
        SE_CalendarReminder = 0x0008,
        SE_Notes = 0x0010,
        SE_SafariBookmark = 0x0020,
        SE_VoiceEmail = 0x0040,
        SE_WhatsappMessage = 0x0080,
        SE_VoiceMemo = 0x0100,
        SE_PhotoStream = 0x0200,
        SE_CameraRoll = 0x0400,
        SE_MsgAttachment = 0x0800,
        SE_WhatsappAttachment = 0x1000,
        SE_Photos = 0x2000,
        SE_Music = 0x4000,

        /// <summary>
        /// The mask continues without gaps up to SE_SafariCache at 0x100000, so each bit from 0x1
        /// to 0x100000 names exactly one category.
        /// </summary>
        SE_SafariCookie = 0x8000,
        SE_Keyboard = 0x10000,
        SE_SafariHistory = 0x20000,
        SE_SystemTuneup = 0x40000,
        SE_LessUsedApp = 0x80000,
        SE_SafariCache = 0x100000,
    }

    /// <summary>
    /// 私有数据分类（跟擦除分类一致）
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum PrivateCategory : int
    {
        /// <summary>
        /// PrivateCategory has no Flags attribute but still gives each member its own bit; bit 0x1
        /// is left unassigned, so Contacts starts at 0x2.
        /// </summary>
        None = 0x0,//kPrivateNone

        Contacts = 0x2,//kPrivateBookmark
        Messages = 0x4,//kPrivateMessage
        CallHistory = 0x8,//kPrivateCallHistory
        Calendar = 0x10,//kPrivateCalendarReminder
        Reminder = 0x20,
        Notes = 0x40,//kPrivateNotes
        VoiceMemo = 0x80,//kPrivateVoiceMemo
        SafariBookmark = 0x100,//kPrivateSafariBookmark
        Photo = 0x200,//kPrivatePhotoCleanup
        WhatsApp = 0x400,//kPrivateWhatsapp
        Kik = 0x800,
        Viber = 0x1000,
        Line = 0x2000,
        WeChat = 0x4000,
        Voicemail = 0x8000,//kPrivateVoiceEmail
        BrowserCache = 0x10000,
        Cookies = 0x20000,//kPrivateSafariCookie
        BrowserHistory = 0x40000,//kPrivateSafariHistory
        KeyboardRecords = 0x80000,//kPrivateKeyboard
        MessagesAttachment = 0x100000,
        NotesAttachment = 0x200000,
        WhatsAppAttachment = 0x400000,
        ViberAttachment = 0x800000,
        KikAttachment = 0x1000000,
        LineAttachment = 0x2000000,
        Location = 0x4000000,

        /// <summary>
        /// FillData sits on its own bit above Location and is not part of All.
        /// </summary>
        FillData = 0x8000000,

        /// <summary>
        /// All ORs 17 members to 0x407BFEE. Calendar, WeChat, KeyboardRecords, FillData and the six
        /// attachment categories lie outside it, so a caller who wants them must OR them in.
        /// </summary>
        All = (Contacts | Messages | CallHistory | Reminder | Notes | VoiceMemo | SafariBookmark | Photo
            | WhatsApp | Kik | Viber | Line | Voicemail | BrowserCache | Cookies | BrowserHistory
            | Location
            )
    }

    /// <summary>
    /// FullWipeCategory uses the same one-bit-per-member scheme without Flags; Prepare is 1, so no
    /// member is zero and default(FullWipeCategory) is an unnamed value.
    /// </summary>
    public enum FullWipeCategory : int
    {
        Prepare = 1,//擦除前准备工作

        Apps = 2,
        Medias = 4,
        Photos = 8,
        Setting = 16,
        FillData = 32,
        PrivateData = 64,

        /// <summary>
        /// All is 1+2+4+8+16+32+64 = 127, which selects every phase.
        /// </summary>
        All = (Prepare | Medias | Apps | Photos | Setting | FillData | PrivateData)
    }


    /// <summary>
    /// WipePrivatedStep is a plain sequence from None = 0 to Restore = 31 that names one current
    /// step at a time, so its values are not combined; the first eight are whole-wipe phases.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipePrivatedStep : int
    {
        None,
        Prepare,
        Backup,
        Media,
        Photo,
        App,
        PrivateData,
        Setting,

        /// <summary>
        /// From Contacts on, the steps follow the private categories, with PhotoCustom in place of
        /// Photo. Their numbers (Contacts = 8) differ from the PrivateCategory bits (Contacts =
        /// 0x2), so converting between the two needs a mapping, not a cast.
        /// </summary>
        Contacts,
        Messages,
        MessagesAttachment,
        CallHistory,
        Calendar,
        Reminder,
        Notes,
        VoiceMemo,
        Voicemail,
        SafariBookmark,
        BrowserCache,
        Cookies,
        BrowserHistory,
        PhotoCustom,
        WhatsApp,
        WhatsAppAttachment,
        Kik,
        Viber,
        Line,
        WeChat,
        KeyboardRecords,
        Location,
        FillData,
        Restore
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipeLevel
    {
        /// <summary>
        /// High is 0, so it is the value of an unset WipeLevel field and of default(WipeLevel).
        /// </summary>
        High = 0,
        Medium = 1,
        Lower = 2,
    }

    /// <summary>
    /// 空间清理分类
    /// </summary>
    [Flags]
    public enum CleanKind : int
    {
        None = 0,
        PhotoVideoCache = 1,
        iTunesMediaSync = 2,
        iTunesPhotosSync = 4,
        /// <summary>
        /// CacheFiles is the composite 1|2|4 = 7.
        /// </summary>
        CacheFiles = (PhotoVideoCache | iTunesMediaSync | iTunesPhotosSync),
        TempFiles = 8,
        SystemLog = 16,
        UseLessSystemFiles = 32,
        /// <summary>
        /// JunkFiles is 7|8|16|32 = 63, the six junk bits, so passing it asks for every junk
        /// sub-kind at once.
        /// </summary>
        JunkFiles = (CacheFiles | TempFiles | SystemLog | UseLessSystemFiles),
        App = 64,
        LargeFiles = 128,
        Photos = 256,
        /// <summary>
        /// All is 63|64|128|256 = 511, every CleanKind bit.
        /// </summary>
        All = (JunkFiles | App | LargeFiles | Photos),
    }

    /// <summary>
    /// Listeners receive both the step left and the step entered, so they can close out the old
    /// step as the new one begins.
    /// </summary>
    public delegate void EraserStepHandle(WipePrivatedStep oldStep, WipePrivatedStep newStep);//擦出步骤改变回调
    /// <summary>
    /// Progress is reported per step, and the step name tells the listener which step the value
    /// belongs to.
    /// </summary>
    public delegate void EraserStepProgressHandle(WipePrivatedStep stepName, double dProgress);

    #region 接口

    /// <summary>
    /// 空间清理扫描、清理接口
    /// </summary>
    public interface ISpaceCleanSync
    {
        /// <summary>
        /// Both completed and userstate default to null, so a caller may start a load with only a
        /// CleanKind and follow it through the returned IAsyncTask.
        /// </summary>
        IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed = null, object userstate = null);
        /// <summary>
        /// Clean takes the same CleanKind mask as Load; for example, CleanKind.TempFiles |
        /// CleanKind.SystemLog is 24.
        /// </summary>
        IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed = null, object userstate = null);
    }

    /// <summary>
    /// 空间清理项改变事件接口
    /// </summary>
    public interface ISpaceCleanChangeEvent
    {
        /// <summary>
        /// Listeners subscribe here to hear of clean-item changes; ISpaceCleanManager inherits this
        /// event.
        /// </summary>
        event CleanItemChangedHandler ChangeHandle;
    }

    /// <summary>
    /// Joins app management with ISpaceCleanSync, so apps are scanned and cleaned through the same
    /// Load and Clean calls as junk files.
    /// </summary>
    public interface IAppManagerSpace : IAppManager, IMobileResManager, IMediaCapacitability, IAppListTrans, ISpaceCleanSync
    {
        long TotalSize { get; }
    }

    public interface ICompressPhotoManager : IPhotoManager, IMobileResManager, IMobileListSync, IMobileSync, IMobileReadSync,
        IMobileWriteSync, IFavoriteManager, IMediaCapacitability, ISpaceCleanSync
    {
        /// <summary>
        /// Unlike the ISpaceCleanSync calls, Export and Compress give completed and userstate no
        /// defaults, so every call passes them explicitly.
        /// </summary>
        IAsyncTask Export(IPhotoList photos, string savedir, bool needDeleted, SyncCompletedHandler completed, object userstate);
        IAsyncTask Compress(IPhotoList photos, string saveOldPath, SyncCompletedHandler completed, object userstate);
        IPhotoList Photos { get; }
        long TotalSize { get; }
    }

    /// <summary>
    /// 浏览器缓存接口
    /// </summary>
    public interface IBrowserCache : IDataItem, IRecoveryDataItem
    {
        string Name { get; }
        long Size { get; }
        DateTime CreateTime { get; }
        string Path { get;}
    }

    public interface IBrowserCacheList : ICollection, IEnumerable, IDataItemList
    {
        /// <summary>
        /// The new modifier hides an inherited indexer, so indexing through this interface yields
        /// an IBrowserCache without a cast; the cookie, clean-file and location lists repeat the
        /// pattern.
        /// </summary>
        new IBrowserCache this[int index] { get; }
        IBrowserCache Add(string name, string path, long size);
        /// <summary>
        /// Find looks entries up by name, while Remove and RemoveAt work by instance or by
        /// position.
        /// </summary>
        IBrowserCache Find(string name);
        void Clear();
        bool Remove(IBrowserCache value);
        void RemoveAt(int index);
    }

    /// <summary>
    /// Gets Load and Eraser from IEraserSync and exposes the cache entries as BrowserCacheList.
    /// </summary>
    public interface IBrowserCacheManager : IEraserSync
    {
        IBrowserCacheList BrowserCacheList { get; }
    }

    public interface IBrowserCookie : IDataItem, IRecoveryDataItem
    {
        string PageUrl { get; set; }
        string PageTitle { get; set; }
    }

    public interface IBrowserCookieList : ICollection, IEnumerable, IDataItemList
    {
        new IBrowserCookie this[int index] { get; }
        IBrowserCookie Add(string pageUrl, string pageTitle);
        /// <summary>
        /// Cookies are looked up by page URL rather than by title.
        /// </summary>
        IBrowserCookie Find(string pageUrl);
        void Clear();
        bool Remove(IBrowserCookie value);
        void RemoveAt(int index);
    }

    public interface IBrowserCookieManager : IEraserSync
    {
        IBrowserCookieList BrowserCookieList { get; }
    }

    /// <summary>
    /// Type tags each file with its CleanKind, which lets files from different sources share one
    /// ICleanFileList.
    /// </summary>
    public interface ICleanFile : IFileSystemInfo
    {
        long FileSize { get; }
        CleanKind Type { get; }
    }

    public interface ICleanFileList : ICollection, IEnumerable, IDataItemList
    {
        new ICleanFile this[int index] { get; }
        /// <summary>
        /// Add records path, size and kind together, while Find keys on the file path alone.
        /// </summary>
        ICleanFile Add(string filepath, long size, CleanKind kind);
        ICleanFile Find(string filepath);
        void Clear();
        bool Remove(ICleanFile value);
        void RemoveAt(int index);
    }

    public interface ICacheManager : ISpaceCleanSync
    {
        ICleanFileList PhotoVideoCaches { get; }   //照片，视频缓存
        /// <summary>
        /// iTunes的媒体同步缓存
        /// </summary>
        ICleanFileList iTunesMediaCaches { get; }   //iTunes媒体同步
        /// <summary>
        /// iTunes的照片同步缓存
        /// </summary>
        ICleanFileList iTunesPhotoCaches { get; }   //iTunes照片同步

        /// <summary>
        /// TotalSize is declared separately from the three per-list sizes.
        /// </summary>
        long TotalSize { get; }
        long PhotoVideoSize { get; }
        long iTunesMediaSize { get; }
        long iTunesPhotoSize { get; }
    }

    /// <summary>
    /// 清理文件、缓存总接口
    /// </summary>
    public interface IJunkFilesManager : ISpaceCleanSync
    {
        /// <summary>
        /// 获取临时文件管理对象
        /// </summary>
        ITemporaryFilesManager TempFileManager { get; }
        /// <summary>
        /// 获取无用文件管理对象
        /// </summary>
        IUselessSystemFilesManager UselessFilesManager { get; }
        /// <summary>
        /// 获取日志文件管理对象
        /// </summary>
        ILogManager LogManager { get; }
        /// <summary>
        /// 获取缓存文件管理对象
        /// </summary>
        ICacheManager CacheManager { get; }

        /// <summary>
        /// 获取垃圾总大小
        /// </summary>
        long TotalSize { get; }
    }

    public interface ILargeFilesManager : ISpaceCleanSync
    {
        /// <summary>
        /// Takes an explicit ICleanFileList rather than a CleanKind, so a chosen subset of FileList
        /// can be cleaned.
        /// </summary>
        IAsyncTask CleanLargeFiles(ICleanFileList fileList, SyncCompletedHandler completed, object userstate);
        ICleanFileList FileList { get; }
        long TotalSize { get; }  //获取大文件（APP不统计）总大小
    }

    public interface ILocation : IDataItem,IRecoveryDataItem
    {
        double Latitude { get; }
        double Longitude { get; }
    }

    public interface ILocationList : ICollection, IEnumerable, IDataItemList
    {
        new ILocation this[int index] { get; }
        ILocation Add(double latitude, double longidute);
        /// <summary>
        /// Find matches on a latitude and longitude pair, given in the same order as in Add.
        /// </summary>
        ILocation Find(double latitude, double longidute);
        void Clear();
        bool Remove(ILocation value);
        void RemoveAt(int index);
    }

    /// <summary>
    /// 系统日志文件管理
    /// </summary>
    public interface ILogManager : ISpaceCleanSync
    {
        ICleanFileList LogList { get; }//获取日志下的不需要的文件列表（用户或电脑登录系统之后产生的日志及其它的quicklook文件）
        long TotalSize { get; }
    }

    public interface IPrivateData
    {
        IBrowserCookieManager BrowserCookieManager { get; }
        IBrowserCacheManager BrowserCacheManager { get; }
    }

    public interface ISpaceCleanManager : ISpaceCleanChangeEvent
    {
        IJunkFilesManager JunkFilesManager { get; }
        IAppManagerSpace AppManager { get; }
        ICompressPhotoManager PhotoManager { get; }
        ILargeFilesManager LargeFileManager { get; }

        /// <summary>
        /// ScanSpace takes a CleanKind mask, so CleanKind.All (511) scans every kind, and it takes
        /// completed and userstate like the other async calls.
        /// </summary>
        IAsyncTask ScanSpace(CleanKind kind, SyncCompletedHandler completed, object userstate);
    }

    /// <summary>
    /// 临时文件管理
    /// </summary>
    public interface ITemporaryFilesManager : ISpaceCleanSync
    {
        ICleanFileList TempFiles { get; }
        long TotalSize { get; }
    }

    public interface IUselessSystemFilesManager : ISpaceCleanSync
    {
        ICleanFileList UselessFiles { get; }//获取已经无用了的系统文件
        long TotalSize { get; }
        void SetLastUserTime(DateTime lastUseTime);    //设置最后使用时间
    }

    /// <summary>
    /// Combines device access, the cookie and cache managers from IPrivateData, and disposal in one
    /// wipe interface.
    /// </summary>
    public interface IWipeManager : IMobileDevice, IPrivateData, IDisposable
    {
        IAsyncTask CleariCloudAccount(SyncCompletedHandler completed, object userstate);

        //自定义删除
        IAsyncTask BackupCustomPrivate(PrivateCategory customcategory, BackupFindHandle findHandle, SyncCompletedHandler completed, object userstate);
        IAsyncTask RestoreCustomPrivate(PrivateCategory customcategory, SyncCompletedHandler completed, object userstate);
        /// <summary>
        /// The custom-category calls take a PrivateCategory mask that selects which categories each
        /// call covers; for example, Contacts | Notes is 0x42.
        /// </summary>
        IAsyncTask LoadCustomPrivate(PrivateCategory customcategory, SyncCompletedHandler completed, object userstate);

        /// <summary>
        /// Returns an IEraserTask rather than a plain IAsyncTask, and checkDeletedList is an
        /// untyped ICollection of the items the caller has chosen.
        /// </summary>
        IEraserTask EraserCustomPrivate(PrivateCategory customcategory, ICollection checkDeletedList,
            SyncCompletedHandler completed, object userstate);


        /// <summary>
        /// WipeFull selects phases by FullWipeCategory and WipeCustom selects by PrivateCategory;
        /// both return an IEraserTask whose work waits for Start.
        /// </summary>
        IEraserTask WipeFull(FullWipeCategory wipeCategory, SyncCompletedHandler callback, object state);
        IEraserTask WipeCustom(PrivateCategory customcategory, SyncCompletedHandler callback, object state);

        void SetWipeLevel(WipeLevel level);
    }

    public interface IEraserSync
    {
        /// <summary>
        /// Load and Eraser take completed and userstate without defaults, and Eraser's deleteList
        /// is an untyped ICollection, so its element type is not checked at compile time.
        /// </summary>
        IAsyncTask Load(SyncCompletedHandler completed, object userstate);
        IAsyncTask Eraser(ICollection deleteList, SyncCompletedHandler completed, object userstate);
    }

    /// <summary>
    /// 设备内容擦除接口（包括擦除全部与擦除自定义部分处理）
    /// </summary>
    public interface IEraserTask : IAsyncTask
    {
        /// <summary>
        /// 该函数必须执行才会开始异步操作
        /// </summary>
        /// <returns></returns>
        bool Start();
        /// <summary>
        /// 擦除操作当前步骤
        /// </summary>
        WipePrivatedStep EraserStepName { get; set; }
        /// <summary>
        /// Subscribers get each step change as an old and a new WipePrivatedStep, alongside the
        /// settable EraserStepName.
        /// </summary>
        event EraserStepHandle EraserStep;
        /// <summary>
        /// StepProgress pairs a progress value with the step it belongs to.
        /// </summary>
        event EraserStepProgressHandle StepProgress;
    }
    #endregion
}
