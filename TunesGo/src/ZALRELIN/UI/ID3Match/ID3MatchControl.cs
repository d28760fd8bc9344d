/*
 * Stores and applies track metadata (title, artist, album, genre, year, track number, cover) for
 * media on a mobile device. A static store keeps records in a local SQLite file under the app data
 * folder, flagged as failed and/or auto-fixed, and keeps the ids of failed auto-fix rows in an
 * in-memory dictionary. A per-media controller starts an asynchronous lookup task and copies its
 * result into the media inside an edit. It then commits and saves through the media's Save
 * callback, keeps a thumbnail cache, and reports each stage through a status field and four
 * delegate fields. Event-argument classes attach the media id to task results, and a data class
 * carries the metadata as strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using TunesGo;
using DORLAVIO.Localization;

namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// Every method opens its own SqliteHelper over the path from DatabaseConnectStr and disposes
    /// it before returning, so no connection outlives a call.
    /// </summary>
    public static class ID3InfoStoreCenter
    {
        /// <summary>
        /// Only autoid is a key, so music_id is not unique and one media id can have several rows;
        /// the readers below keep the first row per id. The 'conver' column holds the cover path.
        /// </summary>
        private const string dataBaseStructure = "CREATE TABLE 'musicinfo' (autoid INTEGER PRIMARY KEY , 'music_id' INTEGER  NOT NULL , 'title' TEXT, 'album' TEXT,'artist' TEXT, 'genre' TEXT, 'conver' TEXT, 'tracknum' INTEGER, 'year' INTEGER NOT NULL  DEFAULT 0, 'isFailed' BOOL NOT NULL  DEFAULT 0,'isAutoFix' BOOL NOT NULL  DEFAULT 0)";

        /// <summary>
        /// The autoid column is left out so SQLite assigns it; all ten named parameters come from
        /// InitInsertParameter.
        /// </summary>
        private const string insertStr = "insert into [musicinfo]  ('music_id' , 'title' ,'album' ,'artist', 'genre' , 'conver' , 'tracknum' , 'year', 'isFailed' ,'isAutoFix') values(@music_id , @title , @album ,@artist, @genre , @conver , @tracknum , @year, @isFailed ,@isAutoFix)";
        /// <summary>
        /// Shared by both readers: isFailed false with isAutoFix true selects successful
        /// auto-fixes, and isFailed true with isAutoFix true selects failed ones.
        /// </summary>
        private const string selectAllAutoFixSuccessfullyRecord = "Select * From musicinfo Where isFailed = @isFailed and isAutoFix = @isAutoFix";
        /// <summary>
        /// Matches on music_id alone, so every row for that media goes, whatever its flags.
        /// </summary>
        private const string deleteId3infoStr = "Delete From musicinfo Where music_id = @music_id";
        private const string clearAutoFixStr = "Delete From musicinfo Where isFailed = @isFailed and isAutoFix = @isAutoFix";

        /// <summary>
        /// Used as a set of music ids: every value is null. Stays null until the property is first
        /// read or a failed auto-fix is inserted.
        /// </summary>
        private static Dictionary<long, object> graceNoteFailedRecod;

        /// <summary>
        /// Loads from the database once; later reads return the same dictionary, including ids
        /// added by InsertID3Info. DeleteID3InfoRecord and ClearAutoFixRecord do not remove ids
        /// from it.
        /// </summary>
        public static Dictionary<long, object> GraceNoteFailedRecod
        {
            get
            {
                if (graceNoteFailedRecod != null)
                {
                    return graceNoteFailedRecod;
                }
                graceNoteFailedRecod = GetAllFailedRecord();
                return graceNoteFailedRecod;
            }
        }

        /// <summary>
        /// Returns the database file path that SqliteHelper is built with, creating the folder and,
        /// on first use, the file and its table. If creating the file or table throws, the file is
        /// deleted and an empty string is returned.
        /// </summary>
        private static string DatabaseConnectStr
        {
            get
            {
                string baseDir = System.IO.Path.Combine(TunesGo.TGConfig.MyAppDataPath, "MusicInfo");
                if (!Directory.Exists(baseDir))
                {
                    Directory.CreateDirectory(baseDir);
                }
                string dbPath = System.IO.Path.Combine(baseDir, "TunesGoMusicInfo.sqlite");
                try
                {
                    // The schema runs only for a newly created file; an existing file is used as
                    // it is.
                    if (!File.Exists(dbPath))
                    {
                        SQLiteConnection.CreateFile(dbPath);
                        using (SqliteHelper sqliteHelper = new SqliteHelper(dbPath))
                        {
                            sqliteHelper.ExecuteNonQuery(dataBaseStructure);
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                    // Removing the partly created file makes the next access create it again from
                    // scratch instead of reusing a file without the table.
                    File.Delete(Path.Combine(Path.Combine(TunesGo.TGConfig.MyAppDataPath, "MusicInfo"), "TunesGoMusicInfo.sqlite"));
                    return string.Empty;
                }
                return dbPath;
            }
        }

        /// <summary>
        /// Creates the folder and database the same way as DatabaseConnectStr, but the finally
        /// block deletes the database file on both the success and the failure path, so no file
        /// remains at that path after a call.
        /// </summary>
        private static void InitMediaInfoCenter()
        {
            try
            {
                string baseDir = System.IO.Path.Combine(TunesGo.TGConfig.MyAppDataPath, "MusicInfo");
                Trace.WriteLine(baseDir);
                if (!Directory.Exists(baseDir))
                {
                    Directory.CreateDirectory(baseDir);
                }
                string dbPath = System.IO.Path.Combine(baseDir, "TunesGoMusicInfo.sqlite");
                if (!File.Exists(dbPath))
                {
                    SQLiteConnection.CreateFile(dbPath);
                    using (SqliteHelper sqliteHelper = new SqliteHelper(dbPath))
                    {
                        sqliteHelper.ExecuteNonQuery(dataBaseStructure);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            finally
            {
                File.Delete(Path.Combine(Path.Combine(TunesGo.TGConfig.MyAppDataPath, "MusicInfo"), "TunesGoMusicInfo.sqlite"));
            }

        }

        /// <summary>
        /// Insert gracenote autofix music info
        /// </summary>
        /// <param name="id3info"></param>
        /// <param name="isFailed"></param>
        /// <param name="isAutofix"></param>
        /// <returns></returns>
        public static bool InsertID3Info(MediaID3Info id3info, bool isFailed = false, bool isAutofix = false)
        {
            // The return value is true only when exactly one row was written.
            int inserCount = 0;
            using (SqliteHelper mySQLiteHelper = new SqliteHelper(DatabaseConnectStr))
            {
                inserCount = mySQLiteHelper.ExecuteNonQuery(insertStr, InitInsertParameter(id3info, isFailed, isAutofix));
            }
            // Only a failed auto-fix is added to the in-memory id set; other flag combinations
            // touch the database alone.
            if (isFailed && isAutofix)
            {
                // The load runs after the insert, so it already includes the row just written; the
                // following assignment sets the same key again.
                if (graceNoteFailedRecod == null)
                {
                    graceNoteFailedRecod = GetAllFailedRecord();
                    graceNoteFailedRecod[id3info.ID] = null;
                }
                graceNoteFailedRecod[id3info.ID] = null;
            }
            return inserCount == 1;
        }

        /// <summary>
        /// Track number and year are parsed with int.Parse, empty or null giving 0 (e.g. "7"
        /// becomes 7). A non-numeric string such as "7/12" throws FormatException while the
        /// argument list is being built, so no row is written and the exception leaves
        /// InsertID3Info.
        /// </summary>
        private static SQLiteParameter[] InitInsertParameter(MediaID3Info id3info, bool isFailed = false, bool isAutofix = false)
        {
            return new SQLiteParameter[] {
                new SQLiteParameter("@music_id",id3info.ID),
                              new SQLiteParameter("@title",id3info.Track_title),
                              new SQLiteParameter("@album",id3info.Album_name),
                              new SQLiteParameter("@artist",id3info.Artist),
                              new SQLiteParameter("@genre",id3info.Album_genre),
                              new SQLiteParameter("@conver",id3info.CoversPath),
                              new SQLiteParameter("@tracknum",string.IsNullOrEmpty(id3info.Track_trackNum)?0:int.Parse(id3info.Track_trackNum)),
                              new SQLiteParameter("@year",string.IsNullOrEmpty(id3info.Album_year)?0:int.Parse(id3info.Album_year)),
                              new SQLiteParameter("@isFailed",isFailed),
                              new SQLiteParameter("@isAutoFix",isAutofix)
                              };
        }

        /// <summary>
        /// Returns successful auto-fix rows keyed by music id. Numbers come back as strings, so a
        /// year stored as 0 reads back as "0", not as the empty string the snapshot constructor
        /// uses for an unknown year.
        /// </summary>
        public static Dictionary<long, MediaID3Info> GetAllAutoFixRecord()
        {
            Dictionary<long, MediaID3Info> AllAutoFixRecord = new Dictionary<long, MediaID3Info>();
            DataTable dataTab;
            using (SqliteHelper mySQLiteHelper = new SqliteHelper(DatabaseConnectStr))
            {
                dataTab = mySQLiteHelper.ExecuteDataTable(selectAllAutoFixSuccessfullyRecord, new SQLiteParameter[] {
                new SQLiteParameter("@isFailed", false),
                              new SQLiteParameter("@isAutoFix", true)});
            }
            if (dataTab != null)
            {
                foreach (DataRow row in dataTab.Rows)
                {
                    // System.Data.SQLite returns INTEGER columns as Int64, which is why the
                    // unboxing cast to long works.
                    long key = (long)row["music_id"];
                    // With duplicate rows for one id, the first row returned wins and later ones
                    // are skipped.
                    if (AllAutoFixRecord.ContainsKey(key))
                    {
                        continue;
                    }
                    MediaID3Info mediaMetaInfo = new MediaID3Info();
                    mediaMetaInfo.ID = key;
                    mediaMetaInfo.Artist = row["artist"].ToString();
                    mediaMetaInfo.Track_title = row["title"].ToString();
                    mediaMetaInfo.Album_name = row["album"].ToString();
                    mediaMetaInfo.Album_genre = row["genre"].ToString();
                    mediaMetaInfo.CoversPath = row["conver"].ToString();
                    mediaMetaInfo.Track_trackNum = row["tracknum"].ToString();
                    mediaMetaInfo.Album_year = row["year"].ToString();
                    AllAutoFixRecord.Add(key, mediaMetaInfo);
                }
            }
            return AllAutoFixRecord;
        }

        /// <summary>
        /// 获取所有失败记录
        /// </summary>
        /// <returns></returns>
        private static Dictionary<long, object> GetAllFailedRecord()
        {
            // Reuses the shared select with isFailed true, so only failed auto-fix rows are read.
            Dictionary<long, object> AllAutoFixFailedRecord = new Dictionary<long, object>();
            using (SqliteHelper mySQLiteHelper = new SqliteHelper(DatabaseConnectStr))
            using (DataTable dataTab = mySQLiteHelper.ExecuteDataTable(selectAllAutoFixSuccessfullyRecord, new SQLiteParameter[] {
            new SQLiteParameter("@isFailed", true),
                              new SQLiteParameter("@isAutoFix", true)}))
            {
                if (dataTab != null)
                {
                    foreach (DataRow row in dataTab.Rows)
                    {
                        // Index 1 is music_id, because column 0 is autoid in the table schema.
                        long key = (long)row[1];
                        if (AllAutoFixFailedRecord.ContainsKey(key))
                        {
                            continue;
                        }
                        AllAutoFixFailedRecord.Add(key, null);
                    }
                }
            }

            return AllAutoFixFailedRecord;
        }

        /// <summary>
        /// Deletes every row for the id but returns true only when exactly one row went: two
        /// duplicate rows give false even though both are gone, and no rows also gives false.
        /// </summary>
        public static bool DeleteID3InfoRecord(long id)
        {
            using (SqliteHelper mySQLiteHelper = new SqliteHelper(DatabaseConnectStr))
            {
                int deleteCount = mySQLiteHelper.ExecuteNonQuery(deleteId3infoStr, new SQLiteParameter[] { 
             new SQLiteParameter("@music_id",id)});

                return deleteCount == 1;
            }
        }

        /// <summary>
        /// 清空gracenote自动修复的记录
        /// </summary>
        internal static void ClearAutoFixRecord()
        {
            // Removes successful auto-fix rows only; failed rows and the in-memory failed id set
            // are left as they are.
            using (SqliteHelper mySQLiteHelper = new SqliteHelper(DatabaseConnectStr))
            {
                mySQLiteHelper.ExecuteNonQuery(clearAutoFixStr, new SQLiteParameter[] {
                new SQLiteParameter("@isFailed", false),
                              new SQLiteParameter("@isAutoFix", true)
                });
            }
        }
    }

    /// <summary>
    /// Drives the metadata fix for one media item. StartQueryID3Info runs a lookup task whose
    /// completion copies the result into the media inside an edit. SaveID3Info commits and saves,
    /// and IgnoreMedifyID3Info puts back the snapshot taken before the last fill.
    /// </summary>
    public class MediaID3FixController
    {
        private AutoFillID3InfoTask fillID3InfoTask;
        /// <summary>
        /// True from task creation until its completion handler runs; while true, StartQueryID3Info
        /// refuses to start another lookup.
        /// </summary>
        private bool isID3Matching;
        private IPlayableMedia media;
        private IMobileDevice device;
        private MediaID3FixStatus mediaID3FixStatus;
        /// <summary>
        /// Snapshot of the media's fields taken by each FillID3Info before it writes, and refreshed
        /// after a successful save; IgnoreMedifyID3Info restores from it.
        /// </summary>
        private MediaID3Info beforTag;
        /// <summary>
        /// Cover path from the last applied tag; the CoversPath property falls back to the
        /// per-media folder when it is empty.
        /// </summary>
        private string coversPath;
        /// <summary>
        /// The cover file most recently applied by SaveID3Info; SaveId3InfoCompleted copies it into
        /// the thumbnail cache. It is not cleared afterwards.
        /// </summary>
        private string originalCoverPath;
        /// <summary>
        /// Public delegate fields invoked by the On* methods below; listeners add handlers with +=.
        /// </summary>
        public MeidaIdInfoQueryCompletedHandler OneID3QueryCompleted;
        public ID3InfoQueryProgressChangedHandler ID3QueryProgressChanged;
        public SaveID3InfoCompletedHandler SaveID3InfoCompleted;
        public EventHandler ID3FixStatusChanged;


        public MediaID3FixController(IPlayableMedia media, IMobileDevice device)
        {
            this.media = media;
            this.device = device;
            mediaID3FixStatus = MediaID3FixStatus.None;
        }

        /// <summary>
        /// True only when the media is non-null, has non-empty title, album, artist and genre, a
        /// non-zero track number and year, and artwork.
        /// </summary>
        public bool IsID3InfoComplete(IIOSMedia media)
        {
            return media != null
                && (media.TrackNumber != 0)
                && !string.IsNullOrEmpty(media.Title)
                && !string.IsNullOrEmpty(media.Album)
                && !string.IsNullOrEmpty(media.Artist)
                && !string.IsNullOrEmpty(media.Genre)
                && media.Year != 0
                && media.HasArtwork;
        }

        /// <summary>
        /// Returns null when a lookup is already running or the media is already complete.
        /// Otherwise the status becomes Wating and a task is built that gets the per-media
        /// thumbnail folder. Handlers are attached before any start so no early event is missed.
        /// The task is started here only when run is false; when run is true, starting is left to
        /// whoever receives the returned task. The casts throw InvalidCastException for media that
        /// is not IIOSMedia.
        /// </summary>
        public IAsyncTask StartQueryID3Info(bool run = false)
        {

            if (isID3Matching || IsID3InfoComplete((IIOSMedia)media))
            {
                return null;
            }
            ChangItemStatus(MediaID3FixStatus.Wating, ML.GetText("INF_Waiting", "Waiting"));
            fillID3InfoTask = new AutoFillID3InfoTask((IIOSMedia)media, MediaThumbnailImageFolderPath, true, run);
            fillID3InfoTask.ProgressChanged += new ProgressChangedEventHandler(this.ID3_ProgressChanged);
            fillID3InfoTask.Completed += new SyncCompletedHandler(this.fillID3InfoTask_Completed);
            if (!run)
            {
                fillID3InfoTask.Start();
            }
            isID3Matching = true;
            return fillID3InfoTask;
        }

        /// <summary>
        /// On success the edit is opened and the task's tag is copied into the media in auto-fix
        /// mode. Nothing is committed until SaveID3Info calls EndEdit. On failure, an unregistered
        /// copy calls RegisterHelper.Commit with the "FixMusic" key and -1.
        /// </summary>
        private void fillID3InfoTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                IIOSMedia iosMedia = (IIOSMedia)media;
                iosMedia.BeginEdit();
                FillID3Info(iosMedia, fillID3InfoTask.Tag, true);
                ChangItemStatus(MediaID3FixStatus.ID3QueryFinished, string.Empty);
            }
            else
            {
                ChangItemStatus(MediaID3FixStatus.ID3QueryFailed, string.Empty);
                if (!ZALRELIN.UI.Main.RegisterHelper.Registered)
                {
                    ZALRELIN.UI.Main.RegisterHelper.Commit(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("FixMusic"), -1);
                }
            }
            // The flag is cleared before listeners are notified, so a handler may start a new
            // query for this media.
            isID3Matching = false;
            OnID3InfoQueryCompleted(sender, new ID3InfoQueryCompleteEventArgs(e, (long)media.Id));
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the album is overwritten whenever isAutoFix is
        /// false. In auto-fix mode it is overwritten only when the media has no album and the tag
        /// has one: a media album "Live" with a tag album "Studio" keeps "Live". Every other field
        /// is overwritten, even with empty tag values. Track number and year are parsed as in
        /// InitInsertParameter, and the cover path goes to the field, not to the media.
        /// </summary>
        private void FillID3Info(IIOSMedia media, MediaID3Info tag, bool isAutoFix = false)
        {
            beforTag = new MediaID3Info(media);

            if (string.IsNullOrEmpty(media.Album) && !string.IsNullOrEmpty(tag.Album_name) || !isAutoFix)
            {
                media.Album = tag.Album_name;
            }
            media.Artist = tag.Artist;
            media.Title = tag.Track_title;
            media.TrackNumber = string.IsNullOrEmpty(tag.Track_trackNum) ? 0 : int.Parse(tag.Track_trackNum);
            media.Year = string.IsNullOrEmpty(tag.Album_year) ? 0 : int.Parse(tag.Album_year);
            media.Genre = tag.Album_genre;
            coversPath = tag.CoversPath;

        }

        /// <summary>
        /// Returns silently for media that is not IIOSMedia. A cover is applied only when coverFile
        /// names an existing file (File.Exists is false for null). EndEdit commits the changes, and
        /// Save runs asynchronously with SaveId3InfoCompleted as its callback. An exception is
        /// logged and not rethrown; if it happens before Save, no completion event is raised and
        /// the status is left as it was.
        /// </summary>
        public void SaveID3Info(MediaID3Info mediaTag, string coverFile, bool isAutoFix = false)
        {
            try
            {
                IIOSMedia iosMedia = media as IIOSMedia;
                if (iosMedia == null)
                {
                    return;
                }
                media.BeginEdit();
                FillID3Info(iosMedia, mediaTag, isAutoFix);
                if (File.Exists(coverFile))
                {
                    FileProvider fileProvider = new FileProvider(coverFile);
                    iosMedia.SetThumbnail(fileProvider, null, null); 
                    originalCoverPath = coverFile;
                }

                ChangItemStatus(MediaID3FixStatus.Saving, ML.GetText("INF_FixSaving", "Saving ..."));
                // Commit changes:
                media.EndEdit();
                media.Save(new SyncItemCompletedHandler(this.SaveId3InfoCompleted), null);
                Loger.WriteLine("SaveID3Info media.Save", LogLevel.Notification);
            }
            catch (Exception e)
            {
                Loger.WriteLine("SaveID3Info:", e);
            }
        }

        /// <summary>
        /// Copies the applied cover into the per-media folder and into the thumbnail cache when
        /// that file is missing or empty; a non-empty cached thumbnail is kept. The finally block
        /// always resets the status to None and raises SaveID3InfoCompleted, even when copying
        /// failed.
        /// </summary>
        private void SaveId3InfoCompleted(object sender, SyncCompletedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(originalCoverPath) && File.Exists(originalCoverPath))
                {
                    // A zero-length or unreadable cover file is not copied anywhere.
                    if (GetImageSize(originalCoverPath) > 0)
                    {
                        // A plain substring check on the path, so a cover already inside the
                        // per-media folder is not copied onto itself; reading the folder property
                        // also creates that folder.
                        if (!originalCoverPath.Contains(this.MediaThumbnailImageFolderPath))
                        {
                            File.Copy(originalCoverPath, System.IO.Path.Combine(MediaThumbnailImageFolderPath, System.IO.Path.GetFileName(originalCoverPath)), true);
                        }

                        if (!File.Exists(MediaThumbnailImagePath))
                        {
                            File.Copy(originalCoverPath, MediaThumbnailImagePath, true);
                        }
                        else
                        {
                            FileInfo currentCover = new FileInfo(MediaThumbnailImagePath);
                            if (currentCover.Length <= 0)
                            {
                                File.Copy(originalCoverPath, MediaThumbnailImagePath, true);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.WriteLine("SaveId3InfoCompleted Exception:", exp);
            }
            finally
            {
                Loger.WriteLine("SaveId3InfoCompleted finally", LogLevel.Notification);
                // Only a successful save makes the saved values the new baseline that
                // IgnoreMedifyID3Info restores to.
                if (e.Result == SyncResult.Succeeded)
                {
                    beforTag = new MediaID3Info((IIOSMedia)media);
                }

                ChangItemStatus(MediaID3FixStatus.None, string.Empty);
                OnSaveID3InfoCompleted(sender, new SaveID3InfoCompletedEventArgs(e, (long)media.Id));
            }
        }

        /// <summary>
        /// 获取图片的大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private long GetImageSize(string filePath)
        {

            if (string.IsNullOrEmpty(filePath))
            {
                return 0L;
            }
            try
            {
                FileInfo s = new FileInfo(filePath);
                return s.Length;
            }
            catch (Exception e)
            {
                Loger.WriteLine("GetImageSize:", e);
                return 0L;
            }
        }

        /// <summary>
        /// Fills the media back from the snapshot in auto-fix mode, so the album is put back only
        /// when the media's album is empty at that point. FillID3Info first re-snapshots the
        /// current values, so a second call swaps them back again. The snapshot has an empty cover
        /// path, which makes CoversPath fall back to the folder.
        /// </summary>
        public void IgnoreMedifyID3Info()
        {
            if (beforTag == null)
            {
                ChangItemStatus(MediaID3FixStatus.None, string.Empty);
                return;
            }
            FillID3Info((IIOSMedia)this.Media, beforTag, true);
            ChangItemStatus(MediaID3FixStatus.None, string.Empty);
        }

        /// <summary>
        /// Every progress report sets the status to ID3Fixing, raising ID3FixStatusChanged, and
        /// then forwards the progress with the media id.
        /// </summary>
        private void ID3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ChangItemStatus(MediaID3FixStatus.ID3Fixing, ML.GetText("INF_ID3Fixing", "Fixing"));
            OnID3QueryProgressChanged(sender, new ID3InfoQueryProgressChangedEventArgs(e, (long)media.Id));
        }

        /// <summary>
        /// Stores the status and raises ID3FixStatusChanged with this controller as sender and null
        /// arguments.
        /// </summary>
        public void ChangItemStatus(MediaID3FixStatus mediaItemStatus, string text)
        {
            ID3FixStatus = mediaItemStatus;
            OnID3FixStatusChanged(this, null);
        }
        /// <summary>
        /// Returns null when there is no cache path. A non-empty cached file is decoded from
        /// memory. Otherwise the cache file is created and filled by pulling the thumbnail from the
        /// device, and any exception there deletes the partial file and returns null.
        /// </summary>
        public Image GetThumbnailImage(System.Drawing.Size thumbSize)
        {
            Image thumbImage = null;
            string thumbPath = this.MediaThumbnailImagePath;
            if (!string.IsNullOrEmpty(thumbPath))
            {
                FileInfo imageFile = new FileInfo(thumbPath);
                if (imageFile.Exists && imageFile.Length > 0)
                {
                    try
                    {
                        using (FileStream fs = imageFile.OpenRead())
                        {
                            // The whole file is read into a byte array and decoded from a
                            // MemoryStream, because Image.FromStream needs its stream open for the
                            // image's lifetime; this way the cache file is not kept open.
                            int byteLength = (int)fs.Length;
                            byte[] fileContent = new byte[byteLength];
                            fs.Read(fileContent, 0, byteLength);
                            fs.Close();
                            thumbImage = Image.FromStream(new MemoryStream(fileContent));
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                    }
                }
                else
                {
                    Image bmImage = null;
                    try
                    {
                        using (Stream fs = new FileStream(thumbPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                        {
                            // Requests 1.5 times the asked size with integer division: 100×80
                            // becomes 150×120, and 101 wide becomes 151.
                            IAsyncTask thumbnailPullTask = this.Media.GetThumbnail(FileConsumer.FromStream(fs, false), new Size(thumbSize.Width * 3 / 2, thumbSize.Height * 3 / 2), null, null);
                            fs.Flush();
                            // WaitDone blocks this thread until the pull task finishes.
                            if (thumbnailPullTask.WaitDone() && fs.Length > 0)
                            {
                                using (Image pulledImage = Image.FromStream(fs, false, true))
                                {
                                    // A Bitmap copy is returned because pulledImage depends on fs,
                                    // which is closed when the using block ends.
                                    bmImage = new Bitmap(pulledImage);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (File.Exists(thumbPath))
                        {
                            File.Delete(thumbPath);
                        }
                        Loger.WriteLine("GetThumbnail error:", e);
                        bmImage = null;
                    }
                    return bmImage;
                }
            }
            else
            {
                return null;
            }
            return thumbImage;
        }
        /// <summary>
        /// Empty when there is no media or it has no path. Otherwise the media path with a .jpg
        /// extension (".../song.m4a" becomes ".../song.jpg") is passed with the cache folder,
        /// device serial number and media id to GetCachedFileName.
        /// </summary>
        public string MediaThumbnailImagePath
        {
            get
            {
                string thumbnailCacheDir = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                if (media == null || (media != null && string.IsNullOrEmpty(media.Path)))
                {
                    return string.Empty;
                }
                string fileName = System.IO.Path.ChangeExtension(this.media.Path, ".jpg");
                return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(
                    thumbnailCacheDir, device.DeviceInfo.SerialNumber, fileName, this.media.Id, true);
            }
        }
        /// <summary>
        /// Reading this property creates the folder: the thumbnail file's directory plus the media
        /// id. It is empty when there is no thumbnail path.
        /// </summary>
        public string MediaThumbnailImageFolderPath
        {
            get
            {
                string thumbnailCachePath = MediaThumbnailImagePath;
                if (!string.IsNullOrEmpty(thumbnailCachePath))
                {
                    DirectoryInfo di = new DirectoryInfo(System.IO.Path.GetDirectoryName(thumbnailCachePath) + "/" + this.media.Id);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    return di.FullName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public IPlayableMedia Media
        {
            get { return media; }
            set { media = value; }
        }

        public MediaID3FixStatus ID3FixStatus
        {
            get { return mediaID3FixStatus; }
            set { mediaID3FixStatus = value; }
        }
        public bool IsID3Matching
        {
            get { return isID3Matching; }
            set { isID3Matching = value; }
        }

        /// <summary>
        /// Falls back to the per-media folder when no cover path is set and stores that fallback in
        /// the field.
        /// </summary>
        public string CoversPath
        {
            get
            {
                if (String.IsNullOrEmpty(coversPath))
                {
                    coversPath = MediaThumbnailImageFolderPath;
                }
                return coversPath;
            }
            set
            {
                coversPath = value;
            }
        }

        /// <summary>
        /// The null check avoids a NullReferenceException when no listener is attached; the same
        /// holds for the three methods below.
        /// </summary>
        private void OnID3InfoQueryCompleted(object sender, ID3InfoQueryCompleteEventArgs e)
        {
            if (OneID3QueryCompleted != null)
            {
                OneID3QueryCompleted(sender, e);
            }
        }
        private void OnID3QueryProgressChanged(object sender, ID3InfoQueryProgressChangedEventArgs e)
        {
            if (ID3QueryProgressChanged != null)
            {
                ID3QueryProgressChanged(sender, e);
            }
        }

        private void OnSaveID3InfoCompleted(object sender, SaveID3InfoCompletedEventArgs e)
        {
            if (SaveID3InfoCompleted != null)
            {
                SaveID3InfoCompleted(sender, e);
            }
        }
        private void OnID3FixStatusChanged(object sender, EventArgs e)
        {
            if (ID3FixStatusChanged != null)
            {
                ID3FixStatusChanged(sender, e);
            }
        }
    }

    /// <summary>
    /// Copies state, result and error fields from the task's arguments and adds the media id, so
    /// one listener serving many controllers can tell which media finished.
    /// </summary>
    public class ID3InfoQueryCompleteEventArgs : SyncCompletedEventArgs
    {
        public long MediaId;
        public ID3InfoQueryCompleteEventArgs(SyncCompletedEventArgs baseArgs, long mediaId)
            : base(baseArgs.UserState, baseArgs.Result, baseArgs.ErrorCode, baseArgs.ErrorText)
        {
            MediaId = mediaId;
        }
    }

    /// <summary>
    /// Carries percentage and user state from the task's progress arguments plus the media id.
    /// </summary>
    public class ID3InfoQueryProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public long MediaId;
        public ID3InfoQueryProgressChangedEventArgs(ProgressChangedEventArgs baseArgs, long mediaid)
            : base(baseArgs.ProgressPercentage, baseArgs.UserState)
        {
            this.MediaId = mediaid;
        }
    }

    /// <summary>
    /// Same shape as ID3InfoQueryCompleteEventArgs, for the result of the media Save.
    /// </summary>
    public class SaveID3InfoCompletedEventArgs : SyncCompletedEventArgs
    {
        public long MediaId;
        public SaveID3InfoCompletedEventArgs(SyncCompletedEventArgs baseArgs, long mediaId)
            : base(baseArgs.UserState, baseArgs.Result, baseArgs.ErrorCode, baseArgs.ErrorText)
        {
            MediaId = mediaId;
        }
    }

    /// <summary>
    /// All values are kept as strings; for year and track number the snapshot constructor uses ""
    /// for an unknown value.
    /// </summary>
    public class MediaID3Info
    {
        private long id;
        /// <summary>
        /// Unlike the other text fields, artist has no initializer, so it is null after the
        /// parameterless constructor.
        /// </summary>
        private string artist;
        private string track_title = String.Empty,
            album_artist = String.Empty,
            album_name = String.Empty,
            track_trackNum = String.Empty,
            album_genre = String.Empty,
            album_year = String.Empty;
        public List<Image> Covers = new List<Image>();
        private string coversPath = String.Empty;
        public MediaID3Info()
        {
        }

        /// <summary>
        /// Year and track number of 0 become "". Cover path and Covers stay empty, so a snapshot
        /// never carries a cover.
        /// </summary>
        public MediaID3Info(IIOSMedia media)
        {
            id = (long)media.Id;
            track_title = media.Title;
            album_artist = media.AlbumArtist;
            artist = media.Artist;
            album_name = media.Album;
            album_genre = media.Genre;
            int year = media.Year;
            album_year = year == 0 ? "" : year.ToString();
            int trackNum = media.TrackNumber;
            track_trackNum = trackNum == 0 ? "" : trackNum.ToString();
        }

        public long ID
        {
            get { return id; }
            set { id = value; }
        }
        public string Track_title
        {
            get { return track_title; }
            set { track_title = value; }
        }
        public string AlbumArtist
        {
            get { return album_artist; }
            set { album_artist = value; }
        }
        public string Artist
        {
            get { return artist; }
            set { artist = value; }
        }
        public string Album_name
        {
            get { return album_name; }
            set { album_name = value; }
        }
        public string Track_trackNum
        {
            get { return track_trackNum; }
            set { track_trackNum = value; }
        }
        public string Album_genre
        {
            get { return album_genre; }
            set { album_genre = value; }
        }
        public string Album_year
        {
            get { return album_year; }
            set { album_year = value; }
        }
        /// <summary>
        /// Checks the same six fields as ID3IsComplete; album artist and cover are not part of
        /// either check, and NeedQueryGNSDK is their negation.
        /// </summary>
        public bool IsCompleted()
        {
            return !string.IsNullOrEmpty(Track_title) &&
                !string.IsNullOrEmpty(Artist) &&
                !string.IsNullOrEmpty(Album_name) &&
                !string.IsNullOrEmpty(Track_trackNum) &&
                !string.IsNullOrEmpty(Album_genre) &&
                !string.IsNullOrEmpty(Album_year);
        }

        public bool ID3IsComplete()
        {
            return (
                !string.IsNullOrEmpty(track_title)&&
                !string.IsNullOrEmpty(artist) &&
                !string.IsNullOrEmpty(album_name) &&
                !string.IsNullOrEmpty(track_trackNum) &&
                !string.IsNullOrEmpty(album_year) &&
                !string.IsNullOrEmpty(album_genre));
        }

        public string CoversPath
        {
            get { return coversPath; }
            set { coversPath = value; }
        }

        public bool NeedQueryGNSDK
        {
            get
            {
                return string.IsNullOrEmpty(Track_title) ||
                    string.IsNullOrEmpty(Artist) ||
                    string.IsNullOrEmpty(Album_name) ||
                    string.IsNullOrEmpty(Album_genre) ||
                    string.IsNullOrEmpty(Album_year) ||
                    string.IsNullOrEmpty(Track_trackNum);
            }
        }

        /// <summary>
        /// Copies every scalar field including the cover path; Covers is not copied, so the copy
        /// starts with its own empty list.
        /// </summary>
        public MediaID3Info Copy()
        {
            return new MediaID3Info
            {
                id = this.id,
                track_title = this.track_title,
                artist = this.artist,
                album_artist = this.album_artist,
                album_name = this.album_name,
                track_trackNum = this.track_trackNum,
                album_genre = this.album_genre,
                album_year = this.album_year,
                coversPath = this.coversPath
            };
        }

        public override string ToString()
        {
            return string.Format("title:{0} artist:{1} album:{2} trackno:{3} genre:{4} year:{5} AlbumArtist:{6}",
                this.Track_title, this.Artist, this.Album_name, this.Track_trackNum, this.Album_genre, this.Album_year, this.AlbumArtist);
        }

        /// <summary>
        /// Returns at most one image: the first .jpg in listing order that loads, with files that
        /// fail to load skipped.
        /// </summary>
        public List<Image> GetImage(string folderPath)
        {
            List<Image> images = new List<Image>();
            DirectoryInfo di = new DirectoryInfo(folderPath);
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles("*.jpg");
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        Image cloneImage = Image.FromFile(fi.FullName);
                        // Image.FromFile keeps the file open while the image lives, so the pixels
                        // are copied to a Bitmap and the loaded image is disposed to release the
                        // file.
                        Image image = new Bitmap(cloneImage);
                        cloneImage.Dispose();
                        images.Add(image);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e);
                        continue;
                    }
                    break;
                }
            }
            return images;
        }

        /// <summary>
        /// Returns the full path of the first .jpg the directory listing yields, or an empty string
        /// when the folder is missing or has no .jpg.
        /// </summary>
        public string GetImagePath(string folderPath)
        {
            string imagPath = string.Empty;
            DirectoryInfo di = new DirectoryInfo(folderPath);
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles("*.jpg");
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        imagPath = fi.FullName;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e);
                        continue;
                    }
                    break;
                }
            }
            return imagPath;
        }
    }
}
