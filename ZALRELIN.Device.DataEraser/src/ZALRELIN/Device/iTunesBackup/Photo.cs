using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.Base.Photos;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A photo of the backup's camera roll; Path is its path in CameraRollDomain (Media/DCIM/...).</summary>
    internal class Photo : DataItem<IOSPhotoRecord>, Base.Photos.IPhoto
    {
        private readonly iTunesBackupDevice device;

        public Photo(iTunesBackupDevice device, IOSPhotoRecord record)
            : base(record)
        {
            this.device = device;
        }

        public object Id
        {
            get { return this.Record.Id; }
        }

        public string Path
        {
            get { return "Media/" + this.Record.path; }
        }

        public string FileName
        {
            get { return this.Record.FileName; }
        }

        public string Title
        {
            get { return this.FileName; }
            set { }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(this.FileName ?? string.Empty).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return ZALRELIN.Common.MimeTypes.MimeTypeByFileName(this.FileName); }
        }

        public MediaType MediaType
        {
            get { return MediaType.Photo; }
        }

        public MediaCategoryType Category
        {
            get { return MediaCategoryType.Unknown; }
        }

        public PhotoOrientation Orientation
        {
            get { return default(PhotoOrientation); }
        }

        public Size Resolution
        {
            get { return new Size(this.Record.Width, this.Record.Height); }
        }

        public long Size
        {
            get { return this.Record.Size; }
        }

        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Memory; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.ReadOnly; }
        }

        public DateTime AddedTime
        {
            get { return BackupTime.From2001(this.Record.DateCreated); }
        }

        public DateTime ModifiedTime
        {
            get { return BackupTime.From2001(this.Record.DateModified); }
        }

        private string BackupFile
        {
            get { return this.device.BackupDirectoryInfo.GetBackupFilePath(BackupService.GetBackupFileId("CameraRollDomain", this.Path)); }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return new FileMediaHelper(this.BackupFile).Open(FileStreamAccess.Read, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return new FileMediaHelper(this.BackupFile).Get(storage, completed, userState);
        }

        /// <summary>A backup is read only.</summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
