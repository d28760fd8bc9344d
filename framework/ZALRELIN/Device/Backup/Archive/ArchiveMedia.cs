using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A song, photo or video. Put writes its file and then the record, so a media appears on the
    /// device once its file is there.
    /// </summary>
    internal abstract class ArchiveMedia : ArchiveItem<MediaRecord>, IMedia, IMobileAssignable
    {
        private readonly ArchiveDevice device;
        private readonly IArchiveStore store;

        protected ArchiveMedia(ArchiveDevice device, IArchiveStore store, MediaRecord record)
            : base(store, record)
        {
            this.device = device;
            this.store = store;
        }

        object IObjectIdKeyDataItem.Id
        {
            get { return this.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public MediaType MediaType
        {
            get { return this.Record.MediaType; }
        }

        public MediaCategoryType Category
        {
            get { return this.Record.Category; }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(this.Path); }
        }

        public string Path
        {
            get { return this.Record.Path; }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(this.Path).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return MimeTypes.MimeTypeByFileName(this.FileName); }
        }

        public long Size
        {
            get { return File.Exists(this.LocalFile) ? new FileInfo(this.LocalFile).Length : 0; }
        }

        public DateTime AddedTime
        {
            get { return this.Record.AddedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return this.Record.ModifiedTime; }
        }

        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Memory; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable | MediaAttributes.Renamable | MediaAttributes.CanDelete; }
        }

        public string Artist
        {
            get { return this.Record.Artist; }
            set { this.Record.Artist = value; }
        }

        public string Album
        {
            get { return this.Record.Album; }
            set { this.Record.Album = value; }
        }

        public string Genre
        {
            get { return this.Record.Genre; }
            set { this.Record.Genre = value; }
        }

        public int Year
        {
            get { return this.Record.Year; }
            set { this.Record.Year = value; }
        }

        public double Duration
        {
            get { return this.Record.Duration; }
        }

        public Size Resolution
        {
            get { return new Size(this.Record.Width, this.Record.Height); }
        }

        public PhotoOrientation Orientation
        {
            get { return (PhotoOrientation)this.Record.Orientation; }
        }

        private string LocalFile
        {
            get { return this.device.GetLocalPath(this.Path); }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return ArchiveFiles.Open(this.LocalFile, mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Get(this.LocalFile, storage), completed, userState);
        }

        /// <summary>Writes the file, then the record.</summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(delegate
            {
                ArchiveFiles.Put(source, this.LocalFile);
                this.device.OnMediaFilePut(this.Record, this.LocalFile);
                this.Record.ModifiedTime = DateTime.Now;
                return this.store.SaveItem(this);
            }, completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Thumbnail(this.LocalFile, storage, resolution), completed, userState);
        }

        /// <summary>The thumbnail is made from the file; none is kept apart.</summary>
        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        /// <summary>Takes what is known of the media of another device; the file comes with Put.</summary>
        public void Assign(object source)
        {
            IMedia media = (IMedia)source;
            this.Title = media.Title;
            this.Record.Category = media.Category;
            this.Record.AddedTime = media.AddedTime;
            IPlayableMedia playable = source as IPlayableMedia;
            if (playable != null)
            {
                this.Artist = playable.Artist;
                this.Album = playable.Album;
                this.Genre = playable.Genre;
                this.Year = playable.Year;
                this.Record.Duration = playable.Duration;
            }
            IVisualMedia visual = source as IVisualMedia;
            if (visual != null)
            {
                try
                {
                    this.Record.Width = visual.Resolution.Width;
                    this.Record.Height = visual.Resolution.Height;
                }
                catch (NotSupportedException)
                {
                    // An old backup folder's photos (001) do not know their size in pixels.
                }
            }
            IPhoto photo = source as IPhoto;
            if (photo != null)
            {
                this.Record.Orientation = (int)photo.Orientation;
            }
        }
    }
}
