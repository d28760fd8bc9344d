using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the videos, each into the folder of the same path on the destination.</summary>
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
            IVideoFolder folder = this.DestDevice.VideoManager.Folders.Find(source.Path) ?? this.DestDevice.VideoManager.Folders.Add(source.Path, source.Category);
            return FindSame(folder.Items, video) != null || PutMedia(video, folder.Items.Add(video.FileName, video.Category));
        }
    }
}
