using System.Collections.Generic;
using System.IO;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public delegate void PhotoUploadCompletedHandler(IPhoto photo, IFavoriteItem favoriteItem);

    /// <summary>
    /// Imports PC files into an album. With a folder name the files go into a new album of that
    /// name (the tree then needs a refresh; where albums are favorites, a favorite of the library
    /// folder); into a favorite album they go through the library folder.
    /// </summary>
    public class AddPhotoTask : AsyncTaskEx
    {
        private readonly IPhotoAlbum destAlbum;
        private readonly List<string> files;
        private readonly string folderName;
        private int successCount;

        public AddPhotoTask(IMobileDevice device, IPhotoAlbum destAlbum, List<string> files, string folderName)
            : base(device)
        {
            this.destAlbum = destAlbum;
            this.files = files;
            this.folderName = folderName;
        }

        public event PhotoUploadCompletedHandler PhotoUploadCompleted;

        public event IAsyncTaskStepEventHandler CameraStepChanged;

        public int SuccessCount
        {
            get { return successCount; }
        }

        public bool NeedRefresh
        {
            get { return !string.IsNullOrEmpty(folderName); }
        }

        protected override bool OnWork(object workUserState)
        {
            IPhotoFolder folder = destAlbum as IPhotoFolder;
            IFavoriteFolder favorite = destAlbum as IFavoriteFolder;
            if (NeedRefresh && (device.PhotoManager.Capacitabilities & MediaCapacitability.LikeAFavorite) == MediaCapacitability.LikeAFavorite)
            {
                folder = device.PhotoManager.Folders.GetLibraryFolder();
                if (folder != null)
                {
                    favorite = device.PhotoManager.FavoriteFolders.Add(folder.Id, folderName);
                    favorite.Save().WaitDone();
                }
            }
            else if (NeedRefresh)
            {
                folder = device.PhotoManager.Folders.Add(folderName, MediaFolderCategory.Library);
                folder.Save().WaitDone();
                favorite = null;
            }
            else if (favorite != null)
            {
                folder = device.PhotoManager.Folders.GetLibraryFolder();
            }
            if (folder == null)
            {
                failedCount = files.Count;
                return false;
            }
            for (int i = 0; i < files.Count && WaitResume(); i++)
            {
                StatusText = string.Format(ML.GetText("INF_AddingPhoto", "Adding Photo(s) {0}/{1}:{2}..."), i + 1, files.Count, Path.GetFileName(files[i]));
                IPhoto photo = folder.Items.Add(Path.GetFileName(files[i]));
                if (!photo.Put(new FileProvider(files[i]), null).WaitDone())
                {
                    photo.RejectChanges();
                    failedCount++;
                    continue;
                }
                IFavoriteItem favoriteItem = null;
                if (favorite != null)
                {
                    favoriteItem = favorite.Items.Add(folder.Id, photo.Id);
                    favorite.Save().WaitDone();
                }
                successCount++;
                OnProgress((i + 1) * 100 / files.Count);
                PhotoUploadCompletedHandler handler = PhotoUploadCompleted;
                if (handler != null)
                {
                    handler(photo, favoriteItem);
                }
            }
            return failedCount == 0;
        }
    }
}
