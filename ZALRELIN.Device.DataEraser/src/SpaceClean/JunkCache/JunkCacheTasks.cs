/*
 * Finds device files in the media-sync and photo areas that no row of the device's own library
 * database points to, and adds each one to the clean list. Each task first copies the library
 * SQLite database and its -shm and -wal companions from the device into the local clean directory.
 * It then lists device files under fixed folders, reads the file paths stored in the local copy,
 * and reports every listed file that matches no stored path. Progress rises in 10-point steps
 * while listing and querying, then LastPercent is spread evenly over the compare loop. If the main
 * database copy fails, OnWork still returns true but adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Common.Data;
using System.IO;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    class iTunesMediaSyncTask : AsyncTask
    {
        /// <summary>
        /// Builds "base path/location" per item. The left joins mean an item with no matching
        /// location or extra row gives a null operand, and SQLite's || then yields a null FilePath,
        /// which IsInExistMedia skips.
        /// </summary>
        static string SQL_GET_MUSIC_IOS = @"select b.[path]||'/'||c.[location] AS FilePath 
                                                from  item a left join  base_location b on a.base_location_id = b.base_location_id left join 
                                                item_extra c on a.[item_pid] = c.[item_pid]";
        /// <summary>
        /// Device folders listed recursively; each one adds 10 points of progress in
        /// GetAllMediaFiles.
        /// </summary>
        static string[] MediaSyncPaths = new string[] { @"/Airlock", @"/iTunes_Control/Sync", @"/iTunes_Control/Music" };
        private CacheManager owner;
        private ICleanFileList fileList;

        public iTunesMediaSyncTask(CacheManager owner, ICleanFileList fileList, SyncCompletedHandler completed, object usestate)
            : base(completed, usestate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        /// <summary>
        /// The steps must run in this order: the database copy must exist before GetExistMediaFiles
        /// can open it, and both lists must be built before they are compared.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            if (ExportMediaDB())
            {
                var filelist = GetAllMediaFiles();
                var existfiles = GetExistMediaFiles();
                CompareMediaFiles(existfiles,filelist);
            }
            return true;          
        }

        /// <summary>
        /// Creates the clean directory if it is missing, because the local copies are written
        /// there. The -shm and -wal files are fetched only after the main file succeeds, and their
        /// results are ignored. Keeping them beside the copy under matching names lets SQLite apply
        /// write-ahead log content when it opens the copy.
        /// </summary>
        bool ExportMediaDB()
        {
            if (!Directory.Exists(owner.Owner.CleanDir))
            {
                Directory.CreateDirectory(owner.Owner.CleanDir);
            }
            string desDir = owner.Owner.CleanDir;
            var fileService = owner.Owner.Device.BaseDevice.FileService;

            bool ret = ExecuteTask(fileService.GetFile("/iTunes_Control/iTunes/MediaLibrary.sqlitedb",
             Path.Combine(desDir, "MediaLibrary.sqlitedb")));

            if (ret)
            {
                ExecuteTask(fileService.GetFile("/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm",
            Path.Combine(desDir, "MediaLibrary.sqlitedb-shm")));

                ExecuteTask(fileService.GetFile("/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal",
                Path.Combine(desDir, "MediaLibrary.sqlitedb-wal")));
            }
            return ret;
        }

        /// <summary>
        /// Each listed file that IsInExistMedia does not match is added to fileList and announced
        /// to the owner. Each file moves progress by LastPercent / count, starting from
        /// RemainingProgressPercentage. For example, LastPercent 60 over 30 files adds 2 points per
        /// file. On cancel it returns at once, and entries already added stay in the list.
        /// </summary>
        void CompareMediaFiles(ICollection<MediaPathStruct> existFiles, ICollection<IFileSystemInfo> allfiles)
        {
            if (allfiles != null && allfiles.Count > 0)
            {
                double moveLength = LastPercent / allfiles.Count;
                var so = RemainingProgressPercentage;
                var fileService = owner.Owner.Device.BaseDevice.FileService;
                foreach (var fso in allfiles)
                {
                    if (IsCancelled) return;

                    if (!IsInExistMedia(fso.FullName, existFiles))
                    {
                        ICleanFile cf = fileList.Add(fso.FullName, fso.GetLength(), ZALRELIN.Device.CleanKind.iTunesMediaSync);
                        owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(cf, ZALRELIN.Device.CleanKind.iTunesMediaSync), null);
                    }

                    so += moveLength;
                    OnProgress(so);
                }
            }
        }

        /// <summary>
        /// Recursive listing filter: keeps regular files and links, and rejects directories and
        /// null entries, so only leaf entries reach the compare.
        /// </summary>
        bool PredicateMatchType(IFileSystemInfo obj)
        {
            if (obj != null)
            {
                if(obj.FileType == FileSystemType.File ||obj.FileType == FileSystemType.Link)
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null or empty folder results are skipped. Progress starts from
        /// RemainingProgressPercentage truncated to int and adds 10 per folder: a start of 20
        /// reports 30, 40, then 50.
        /// </summary>
        ICollection<IFileSystemInfo> GetAllMediaFiles()
        {
            var files = new List<IFileSystemInfo>();
            var fileService = owner.Owner.Device.BaseDevice.FileService;
            int current = (int)RemainingProgressPercentage;
            foreach (var scandir in MediaSyncPaths)
            {
                var tfiles = fileService.GetFilesInfo(null,scandir, PredicateMatchType, true);
                if (tfiles != null && tfiles.Count > 0)
                    files.AddRange(tfiles);

                current += 10;
                OnProgress(current);
            }

            return files;
        }

        /// <summary>
        /// If the local copy is missing, it returns an empty list. In that case IsInExistMedia
        /// matches nothing and every listed file becomes a clean candidate. Progress rises by 10
        /// whether or not the query ran.
        /// </summary>
        ICollection<MediaPathStruct> GetExistMediaFiles()
        {
            var files = new List<MediaPathStruct>();
                string filepath = Path.Combine(owner.Owner.CleanDir, "MediaLibrary.sqlitedb");
                if (File.Exists(filepath))
                {
                    using (ZALRELIN.Common.Data.SqliteHelper helper = new ZALRELIN.Common.Data.SqliteHelper(filepath))
                    {
                        files = helper.ExecuteDataList<MediaPathStruct>(SQL_GET_MUSIC_IOS);
                        helper.Close();
                    }
                }

            OnProgress(RemainingProgressPercentage + 10);
            return files;
        }

        /// <summary>
        /// A match is a case-insensitive substring test. A stored path "/a/b.mp3" is trimmed to
        /// "a/b.mp3" and matches a device path "/x/a/b.mp3". The trim is written back into the
        /// shared entry, so later calls see the trimmed form. A null or empty list, or an empty
        /// filepath, returns false. Each call scans the whole list until it finds a hit.
        /// </summary>
        bool IsInExistMedia(string filepath, ICollection<MediaPathStruct> existFiles)
        {
            bool ret = false;
            if (existFiles != null && existFiles.Count > 0 && !string.IsNullOrEmpty(filepath))
            {
                foreach (var emf in existFiles)
                {
                    if (emf.FilePath == null)
                        continue;

                    if (emf.FilePath.StartsWith("/"))
                        emf.FilePath = emf.FilePath.Substring(1);

                    if (filepath.ToLower().Contains(emf.FilePath.ToLower()))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Row type filled by SqliteHelper.ExecuteDataList; its field name is the same as the FilePath
    /// alias that both queries select.
    /// </summary>
    class MediaPathStruct
    {
        [System.Reflection.Obfuscation]
        public string FilePath;
    }

    class iTunesPhotoSyncTask : AsyncTask
    {
        /// <summary>
        /// Joins each asset row's directory and file name into one path that is compared against
        /// device files.
        /// </summary>
        const string SQL_GET_PHOTO_IOS = @"select [ZDIRECTORY]||'/'||[ZFILENAME] AS FilePath  from  ZGENERICASSET";
        private CacheManager owner;
        private ICleanFileList fileList;

        public iTunesPhotoSyncTask(CacheManager owner, ICleanFileList fileList, SyncCompletedHandler completed, object usestate)
            : base(completed, usestate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        /// <summary>
        /// Same order as the media task. Progress is 10 after the copy and then grows by 10 after
        /// the paths are read; the compare loop then continues from there.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            var fileService = owner.Owner.Device.BaseDevice.FileService;
            if (ExportPhotoDB())
            {
                OnProgress(10);
                var filelist = GetAllPhotoFiles();
                var existfiles = GetExistPhotoFiles();

                OnProgress(RemainingProgressPercentage + 10);
                ComparePhotoFiles(existfiles, filelist);
            }
            return true;
        }

        /// <summary>
        /// Same compare as CompareMediaFiles. The only difference is that matches are tagged with
        /// the photo-sync kind.
        /// </summary>
        void ComparePhotoFiles(ICollection<MediaPathStruct> existFiles, ICollection<IFileSystemInfo> allfiles)
        {
            if (allfiles != null && allfiles.Count > 0)
            {
                double moveLength = LastPercent / allfiles.Count;
                var so = RemainingProgressPercentage;
                var fileService = owner.Owner.Device.BaseDevice.FileService;
                foreach (var fso in allfiles)
                {
                    if (IsCancelled) return;

                    if (!IsInExistPhoto(fso.FullName, existFiles))
                    {
                        ICleanFile cf = fileList.Add(fso.FullName, fso.GetLength(), ZALRELIN.Device.CleanKind.iTunesPhotosSync);
                        owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(cf, ZALRELIN.Device.CleanKind.iTunesPhotosSync), null);
                    }

                    so += moveLength;
                    OnProgress(so);
                }
            }
        }

        /// <summary>
        /// Fetches the photo database and its companions under the same rule: the companions are
        /// fetched only after the main file succeeds, and their results are ignored.
        /// </summary>
        bool ExportPhotoDB()
        {
            if (!Directory.Exists(owner.Owner.CleanDir))
            {
                Directory.CreateDirectory(owner.Owner.CleanDir);
            }
            string desDir = owner.Owner.CleanDir;
            var fileService = owner.Owner.Device.BaseDevice.FileService;

            bool ret = ExecuteTask(fileService.GetFile("/PhotoData/Photos.sqlite",
             Path.Combine(desDir, "Photos.sqlite")));

            if (ret)
            {
                ExecuteTask(fileService.GetFile("/PhotoData/Photos.sqlite-shm",
                Path.Combine(desDir, "Photos.sqlite-shm")));

                ExecuteTask(fileService.GetFile("/PhotoData/Photos.sqlite-wal",
                Path.Combine(desDir, "Photos.sqlite-wal")));
            }

            return ret;
        }

        /// <summary>
        /// Keeps files and links for the DCIM scan. A directory is rejected explicitly, which gives
        /// the same result as the final return false.
        /// </summary>
        bool PredicateMatchDir(IFileSystemInfo obj)
        {
            if (obj != null)
            {
                if (obj.FileType == FileSystemType.Directory)
                {
                    return false;
                }
                if (obj.FileType == FileSystemType.File || obj.FileType == FileSystemType.Link)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Used for the two photo-data folders: keeps a file or link only if its Extension equals
        /// one of the eight listed names, compared case-insensitively.
        /// </summary>
        bool PredicateMatchExtensions(IFileSystemInfo obj)
        {
            string[] extnames = new string[]{ "jpg","png","jpeg","bmp","gif",
            "mp4","mov","avi"
            };

            if (obj != null)
            {
                if (obj.FileType == FileSystemType.File || obj.FileType == FileSystemType.Link)
                {
                    foreach(string pext in extnames)
                    {
                        if(obj.Extension.Equals(pext,StringComparison.InvariantCultureIgnoreCase))
                            return true;
                    }   
                }
            }

            return false;
        }

        /// <summary>
        /// DCIM keeps every file, while the other two folders keep only listed extensions. The
        /// three steps add 10 points each, for example 20 → 30, 40, 50.
        /// </summary>
        ICollection<IFileSystemInfo> GetAllPhotoFiles()
        {
            var files = new List<IFileSystemInfo>();
            var fileService = owner.Owner.Device.BaseDevice.FileService;
            int current = (int)RemainingProgressPercentage;
            var tfiles = fileService.GetFilesInfo(null,@"/DCIM", PredicateMatchDir, true);
            if (tfiles != null)
                files.AddRange(tfiles);
            current += 10;
            OnProgress(current);

            var sfiles = fileService.GetFilesInfo(null,@"/PhotoStreamsData", PredicateMatchExtensions,true);
            if (sfiles != null)
                files.AddRange(sfiles);
            current += 10;
            OnProgress(current);

            var pfiles = fileService.GetFilesInfo(null, @"/PhotoData", PredicateMatchExtensions, true);
            if (pfiles != null)
                files.AddRange(pfiles);
            current += 10;
            OnProgress(current);

            return files;
        }

        /// <summary>
        /// Same read as GetExistMediaFiles, but with no progress step; OnWork reports that progress
        /// instead.
        /// </summary>
        ICollection<MediaPathStruct> GetExistPhotoFiles()
        {
            var files = new List<MediaPathStruct>();

            string filepath = Path.Combine(owner.Owner.CleanDir, "Photos.sqlite");
            if (File.Exists(filepath))
            {
                using (ZALRELIN.Common.Data.SqliteHelper helper = new ZALRELIN.Common.Data.SqliteHelper(filepath))
                {
                    files = helper.ExecuteDataList<MediaPathStruct>(SQL_GET_PHOTO_IOS);
                    helper.Close();
                }        
            }

            return files;
        }

        /// <summary>
        /// Same trimmed, case-insensitive substring match as IsInExistMedia, and it also rewrites
        /// the shared entries in place.
        /// </summary>
        bool IsInExistPhoto(string filepath, ICollection<MediaPathStruct> existPhotos)
        {
            bool ret = false;
            if (existPhotos != null && existPhotos.Count > 0 && !string.IsNullOrEmpty(filepath))
            {
                foreach (var epf in existPhotos)
                {
                    if (epf.FilePath == null)
                        continue;

                    if (epf.FilePath.StartsWith("/"))
                        epf.FilePath = epf.FilePath.Substring(1);

                    if (filepath.ToLower().Contains(epf.FilePath.ToLower()))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
