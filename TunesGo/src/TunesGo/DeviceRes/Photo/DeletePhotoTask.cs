using System.Collections.Generic;
using System.ComponentModel;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public delegate void PhotoDeleteCompletedHandler(PhotoListItem photoItem, bool success);

    /// <summary>Deletes the photos of the given tiles from the device, one by one.</summary>
    public class DeletePhotoTask : AsyncTaskEx
    {
        private readonly List<GPhotoItem> items;

        public DeletePhotoTask(IMobileDevice device, IPhotoAlbum currentFolder, List<GPhotoItem> items)
            : base(device)
        {
            this.items = new List<GPhotoItem>(items);
        }

        public event PhotoDeleteCompletedHandler PhotoDeleteCompleted;

        public event IAsyncTaskStepEventHandler CameraStepChanged;

        public event ProgressChangedEventHandler OnProgressChanged;

        public bool DeleteAllFailed
        {
            get { return items.Count > 0 && failedCount == items.Count; }
        }

        protected override bool OnWork(object workUserState)
        {
            for (int i = 0; i < items.Count && WaitResume(); i++)
            {
                PhotoListItem item = (PhotoListItem)items[i];
                StatusText = string.Format(ML.GetText("INF_DeletingPhoto", "Deleting Photo(s) {0}/{1}:{2}..."), i + 1, items.Count, item.Title);
                item.Photo.Delete();
                bool success = item.Photo.Save().WaitDone();
                if (!success)
                {
                    item.Photo.RejectChanges();
                    failedCount++;
                }
                int percent = (i + 1) * 100 / items.Count;
                OnProgress(percent);
                OnProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percent, null));
                PhotoDeleteCompletedHandler handler = PhotoDeleteCompleted;
                if (handler != null)
                {
                    handler(item, success);
                }
            }
            return failedCount == 0;
        }
    }
}
