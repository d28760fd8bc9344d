// Stand-in for the iPhone photo library: the camera roll is the photos and videos under the stand-in phone's
// DCIM folder, read through AFC.
using System;
using System.Threading;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.IOS
{
    public class PhotoManager : ReadSync, IPhotoManager
    {
        private static readonly string[] Extensions = { ".jpg", ".jpeg", ".png", ".heic", ".gif", ".mov", ".mp4" };
        private readonly PhotoFolderList folders = new PhotoFolderList();
        private int lastId;

        public PhotoManager(IOSDevice device)
        {
            this.Device = device;
        }

        public IOSDevice Device { get; private set; }

        public PhotoFolderList Folders
        {
            get { return this.folders; }
        }

        IPhotoFolderList IPhotoManager.Folders
        {
            get { return this.folders; }
        }

        public int PhotoCount
        {
            get { return this.folders.CameraFolder == null ? 0 : this.folders.CameraFolder.Items.Count; }
        }

        public IFavoriteFolders FavoriteFolders
        {
            get { return null; }
        }

        public string[] SupportFileExtensions
        {
            get { return Array.ConvertAll(Extensions, e => e.TrimStart('.')); }
        }

        public IEncodeParams EncodeParams
        {
            get { return null; }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.Read | MediaCapacitability.Delete | MediaCapacitability.Photo | MediaCapacitability.SupportErase; }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public int CreateNewFolderId()
        {
            return Interlocked.Increment(ref this.lastId);
        }

        public string CreateNewPhotoUID()
        {
            return Guid.NewGuid().ToString().ToUpperInvariant();
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(true, completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            return new DummyAsyncTask(true, allCompleted, userState);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.folders.ListClear();
            PhotoFolder camera = new PhotoFolder(this, this.CreateNewFolderId(), "/DCIM", "Camera Roll", MediaFolderCategory.Camera);
            foreach (IFileSystemInfo file in this.Device.BaseDevice.FileService.GetFilesInfo(null, "/DCIM", FileSystemType.File, true))
            {
                if (Array.IndexOf(Extensions, file.Extension.ToLowerInvariant()) >= 0)
                {
                    camera.Items.ListAdd(new iOSPhoto(this.Device, new iOSPhotoRecord { Id = this.CreateNewFolderId(), Path = file.FullName, Size = file.GetLength() }));
                }
            }
            this.folders.ListAdd(camera);
            return true;
        }
    }
}
