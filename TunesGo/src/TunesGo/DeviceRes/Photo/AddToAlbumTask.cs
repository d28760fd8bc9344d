using System.Collections.Generic;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo.Controls;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Puts photos into an album of the destination device. A favorite album on the same device
    /// only links them; otherwise each photo is copied into the album's folder (a favorite's own
    /// folder, the copy then linked into it).
    /// </summary>
    public class AddToAlbumTask : AsyncTaskEx
    {
        private readonly List<IPhoto> photos = new List<IPhoto>();
        private readonly IPhotoAlbum srcAlbum;
        private readonly IPhotoAlbum destAlbum;
        private readonly bool isSameDevice;
        private readonly IMobileDevice sourceDevice;

        public AddToAlbumTask(IMobileDevice device, List<GPhotoItem> items, IPhotoAlbum srcAlbum, IPhotoAlbum destAlbum, bool isSameDevice, IMobileDevice sourceDevice)
            : base(device)
        {
            foreach (GPhotoItem item in items)
            {
                PhotoListItem photoItem = item as PhotoListItem;
                if (photoItem != null)
                {
                    photos.Add(photoItem.Photo);
                }
            }
            this.srcAlbum = srcAlbum;
            this.destAlbum = destAlbum;
            this.isSameDevice = isSameDevice;
            this.sourceDevice = sourceDevice ?? device;
        }

        public AddToAlbumTask(IMobileDevice destDevice, List<IPhoto> photos, IPhotoAlbum srcAlbum, IPhotoAlbum destAlbum, IMobileDevice sourceDevice)
            : base(destDevice)
        {
            this.photos.AddRange(photos);
            this.srcAlbum = srcAlbum;
            this.destAlbum = destAlbum;
            this.isSameDevice = destDevice == sourceDevice;
            this.sourceDevice = sourceDevice;
        }

        public event IAsyncTaskStepEventHandler CameraStepChanged;

        /// <summary>The progress window; a hidden one means the user closed it (see PhotoPage).</summary>
        public TransferProgressControl ProgressOwner { get; set; }

        public IMobileDevice Device
        {
            get { return device; }
        }

        public IPhotoAlbum SrcAlbum
        {
            get { return srcAlbum; }
        }

        public IPhotoAlbum DestAlbum
        {
            get { return destAlbum; }
        }

        public bool IsSameDevice
        {
            get { return isSameDevice; }
        }

        protected override bool OnWork(object workUserState)
        {
            IFavoriteFolder favorite = destAlbum as IFavoriteFolder;
            IPhotoFolder folder = destAlbum as IPhotoFolder;
            foreach (IPhotoFolder photoFolder in device.PhotoManager.Folders)
            {
                if (favorite != null && Equals(photoFolder.Id, favorite.DefaultFolderId))
                {
                    folder = photoFolder;
                }
            }
            for (int i = 0; i < photos.Count && WaitResume(); i++)
            {
                IPhoto photo = photos[i];
                StatusText = string.Format(ML.GetText("INF_AddingToAlbum", "Adding Photo(s) to {0} {1}/{2}:{3}..."), destAlbum.Title, i + 1, photos.Count, photo.Title);
                bool success;
                if (favorite != null && isSameDevice)
                {
                    if (favorite.Items.FindById(photo.Id) == null)
                    {
                        favorite.Items.Add(FindFolderId(photo), photo.Id);
                    }
                    success = favorite.Save().WaitDone();
                }
                else
                {
                    IPhoto copy = folder.Items.Add(photo.FileName);
                    if (copy is IMobileAssignable assignable)
                    {
                        assignable.Assign(photo);
                    }
                    success = copy.Put(new DeviceFileProvider(photo), null).WaitDone();
                    if (success && !isSameDevice)
                    {
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                    }
                    if (!success)
                    {
                        copy.RejectChanges();
                    }
                    else if (favorite != null)
                    {
                        favorite.Items.Add(folder.Id, copy.Id);
                        success = favorite.Save().WaitDone();
                    }
                }
                if (!success)
                {
                    failedCount++;
                }
                OnProgress((i + 1) * 100 / photos.Count);
            }
            return failedCount == 0;
        }

        private object FindFolderId(IPhoto photo)
        {
            foreach (IPhotoFolder photoFolder in device.PhotoManager.Folders)
            {
                if (photoFolder.Items.Find(photo.Id) == photo)
                {
                    return photoFolder.Id;
                }
            }
            return null;
        }
    }
}
