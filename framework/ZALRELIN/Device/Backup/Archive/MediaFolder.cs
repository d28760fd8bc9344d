using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A photo album or video folder: a folder of the file system with the media in it.</summary>
    internal abstract class MediaFolder : ArchiveItem<FolderRecord>, IMediaFolder
    {
        private readonly IArchiveStore store;

        protected MediaFolder(ArchiveDevice device, IArchiveStore store, FolderRecord record)
            : base(store, record)
        {
            this.Device = device;
            this.store = store;
        }

        protected ArchiveDevice Device { get; private set; }

        /// <summary>The media of the folder.</summary>
        internal abstract IMobileListSync MediaItems { get; }

        /// <summary>Takes the media of the folder out of the file, with their files.</summary>
        internal abstract bool EraseMedia();

        object IObjectIdKeyDataItem.Id
        {
            get { return this.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public string Path
        {
            get { return this.Record.Path; }
        }

        public MediaFolderCategory Category
        {
            get { return this.Record.Category; }
        }

        public MediaFolderKind Kind
        {
            get { return MediaFolderKind.Normal; }
        }

        /// <summary>A folder not yet saved on the phone may be hidden: the photo page saves it under the name it offers, and drops it without a save.</summary>
        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable | MediaAttributes.Renamable | MediaAttributes.CanDelete | (this.ItemState == DataItemState.New || this.Dropped ? MediaAttributes.FolderAttrHideable : MediaAttributes.None); }
        }

        /// <summary>Writes the folder and makes it in the file system, then writes its media.</summary>
        public override IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return ArchiveTask.Run(delegate (AsyncTask t)
            {
                if (this.Dropped)
                {
                    return true;
                }
                if (this.ItemState != DataItemState.Deleted)
                {
                    this.FollowTitle();
                    Directory.CreateDirectory(this.Device.GetLocalPath(this.Path));
                }
                return this.store.SaveItem(this) && (this.ItemState == DataItemState.Deleted || t.ExecuteTask(this.MediaItems.Save(null, null, null)));
            }, this, completed, userState);
        }

        /// <summary>An Android album is its folder: a new title moves the folder, with its media, to the title's name.</summary>
        private void FollowTitle()
        {
            string path = this.Path;
            string newPath = path.Substring(0, path.LastIndexOf('/') + 1) + this.Title;
            if (this.Device.DeviceInfo.OSPlatform != MobilePlatformID.Android || newPath == path)
            {
                return;
            }
            if (Directory.Exists(this.Device.GetLocalPath(path)))
            {
                Directory.Move(this.Device.GetLocalPath(path), this.Device.GetLocalPath(newPath));
            }
            foreach (ArchiveMedia media in (System.Collections.IEnumerable)this.MediaItems)
            {
                if (media.Path.StartsWith(path + "/"))
                {
                    media.Record.Path = newPath + media.Path.Substring(path.Length);
                }
            }
            this.Record.Path = newPath;
        }

        /// <summary>The thumbnail of the first media of the folder.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            foreach (object item in (System.Collections.IEnumerable)this.MediaItems)
            {
                return ((IThumbnailMedia)item).GetThumbnail(storage, resolution, completed, userState);
            }
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
