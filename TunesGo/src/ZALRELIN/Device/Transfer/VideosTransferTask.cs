using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>
    /// Copies the videos, each into the folder of the same path on the destination; from another
    /// kind of phone, a camera folder's into the destination's camera folder, another's into the
    /// folder of its title.
    /// </summary>
    public class VideosTransferTask : ContentTransferTask
    {
        private Dictionary<object, IVideoFolder> folders;

        public VideosTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.VideoManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.VideoManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.Folders.Keys;
        }

        private Dictionary<object, IVideoFolder> Folders
        {
            get { return this.folders ?? (this.folders = MapFolders<IVideoFolder, IVideo>(this.SourceDevice.VideoManager.Folders, f => f.Items)); }
        }

        protected override bool TransferItem(object item)
        {
            IVideo video = (IVideo)item;
            IVideoFolder source = this.Folders[video];
            IVideoFolderList folders = this.DestDevice.VideoManager.Folders;
            string path = this.DestFolderPath(source);
            IVideoFolder folder = (path != source.Path && source.Category == MediaFolderCategory.Camera ? folders.CameraFolder : null) ?? folders.Find(path) ?? folders.Add(path, source.Category);
            return FindSame(folder.Items, video) != null || PutMedia(video, folder.Items.Add(video.FileName, video.Category));
        }
    }
}
