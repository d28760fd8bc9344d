/*
 * Loads a backup's photos from disk and exposes them as folders, along with a favorites list that
 * starts empty. Loading clears the folder list and walks the Photo directory under the device's
 * backup path. It makes one folder for each directory that holds files and one Photo for each file
 * with a supported extension. Photo ids come from a counter shared across the whole walk. Saving
 * and clearing are not supported, and the counts are summed from the loaded folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PhotoManager : ReadSync, IPhotoManager, IFavoriteManager,IMediaCapacitability
    {
        QuavilorBackupDevice device;

        PhotoFolderList folderList;

        FavoriteFolders favorites;
        public PhotoManager(QuavilorBackupDevice device)
        {
            this.device = device;
            this.folderList = new PhotoFolderList(this);
            this.favorites = new FavoriteFolders(this);
        }

        public PhotoFolderList Folders { get { return this.folderList; } }

        #region IPhotoManager 成员

        IPhotoFolderList IPhotoManager.Folders
        {
            get { return this.folderList; }
        }

        #endregion

        #region IFavoriteManager 成员

        IFavoriteFolders IFavoriteManager.FavoriteFolders
        {
            get { return favorites; }
        }

        public FavoriteFolders Favorites
        {
            get { return this.favorites; }
        }

        #endregion

        /// <summary>
        /// The exposed list starts with "*", while supportExt, which filters files during loading,
        /// lacks it, so a file with no extension is never loaded.
        /// </summary>
        private static string[] supportFileExtensions = new string[] { "*", "jpg", "jpeg", "gif", "png", "bmp", "wbmp", "tif", "tiff" };

        private List<string> supportExt = new List<string>() { "jpg", "jpeg", "gif", "png", "bmp", "wbmp", "tif", "tiff" };

        public int PhotoCount
        {
            get
            {
                int count = 0;
                foreach (PhotoFolder folder in this.folderList)
                {
                    count += folder.Items.Count;
                }
                return count;
            }
        }

        public int LibraryPhotoCount
        {
            get
            {
                int count = 0;
                PhotoFolder libraryFolder = this.folderList.LibraryFolder;
                if (libraryFolder != null)
                {
                    // Stays 0 when no folder has the Library category, which LoadPhoto never
                    // assigns.
                    count = libraryFolder.Items.Count;
                }
                return count;
            }
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get
            {
                // Reports no sync methods, in line with the Save overloads that throw
                // NotSupportedException.
                return MobileSyncMethods.None;
            }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IFavoriteFolders FavoriteFolders
        {
            get { return this.favorites; }
        }

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            throw new NotSupportedException();
        }
        #region IPhotoManager 成员


        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public string[] SupportFileExtensions
        {
            get { return supportFileExtensions; }
        }
        #endregion

        public IEncodeParams EncodeParams
        {
            get { return null; }
        }

        public QuavilorBackupDevice Device
        {
            get { return this.device; }
        }

        private void LoadFavoriteFolders()
        {
        }

        #region IMediaCapacitability 成员

        public MediaCapacitability Capacitabilities
        {
            // Reports photo, video and favorite support as one combined flag value.
            get { return MediaCapacitability.HasPhoto | MediaCapacitability.HasVideo | MediaCapacitability.HasFavorite; }
        }

        #endregion

        #region SampleDataItemList<PhotoFolder>

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadPhoto();
        }

        protected bool LoadPhoto()
        {
            // Clearing first means each load rebuilds the folders; folder ids still continue from
            // PhotoFolderList's counter.
            this.folderList.ListClear();
            syncState = SyncState.Syncing;

            // Photo ids restart with each load; the walk increments before use, so the first photo
            // gets 1.
            int id = 0;
            string photoPath = PathUtils.Combine(device.BackupFilePath, "Photo");
            GetPhotos(ref id, photoPath);

            syncState = SyncState.Synced;
            return true;
        }

        private void GetPhotos(ref int id, string photoPath)
        {
            // A missing directory adds nothing; LoadPhoto still reports success with an empty
            // list.
            if (Directory.Exists(photoPath))
            {
                // Subdirectories are walked before the current directory's own files, so with
                // Photo/a.jpg and Photo/Camera/b.png, the Camera folder and b.png (id 1) come
                // before the Photo folder and a.jpg (id 2).
                foreach (var path in Directory.GetDirectories(photoPath))
                {
                    GetPhotos(ref id, path);
                }

                string[] files = Directory.GetFiles(photoPath);
                // A directory with only subdirectories gets no folder; one with files gets a
                // folder even if none of those files are supported.
                if (files.Length > 0)
                {
                    MediaFolderCategory category = MediaFolderCategory.None;
                    // Only a directory named camera, in any letter case, becomes a Camera folder;
                    // all others get None.
                    if (Path.GetFileName(photoPath).ToLower() == "camera")
                    {
                        category = MediaFolderCategory.Camera;
                    }
                    PhotoFolder folder = folderList.Add(photoPath, category);

                    foreach (string f in files)
                    {
                        // "IMG.JPG" gives ".JPG", which is trimmed and lowered to "jpg", an entry
                        // in supportExt.
                        if (supportExt.Contains(Path.GetExtension(f).Trim('.').ToLower()))
                        {
                            FileInfo info = new FileInfo(f);
                            Photo p = new Photo(
                                new PhotoInfo(++id, Path.GetFileNameWithoutExtension(info.Name), f, info.CreationTime, PhotoType.Photo, info.Length), folder);
                            folder.Items.Add(p);
                        }
                        else
                        {
                            Trace.WriteLine("photo unadd path:" + f);
                        }
                    }
                    folder.Items.AcceptChanges();
                    folder.AcceptChanges();
                }
            }
        }
        #endregion
    }
}
