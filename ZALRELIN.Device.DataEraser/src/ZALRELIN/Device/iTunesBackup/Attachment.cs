using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// A file attached to a message: its path on the phone ("~/Library/SMS/Attachments/..."); the backup
    /// keeps it as a file of MediaDomain.
    /// </summary>
    internal class Attachment : DataItem<AttachmentRecord>, IAttachment
    {
        private readonly iTunesBackupDevice device;

        public Attachment(iTunesBackupDevice device, AttachmentRecord record)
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
            get { return this.Record.Path; }
        }

        public string Title
        {
            get { return this.Record.Title ?? this.FileName; }
            set { this.Record.Title = value; }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(this.Record.Path ?? string.Empty); }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(this.FileName).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return this.Record.MimeType; }
        }

        public MediaType MediaType
        {
            get { return (this.MimeType ?? string.Empty).StartsWith("image/") ? MediaType.Photo : (this.MimeType ?? string.Empty).StartsWith("video/") ? MediaType.Video : MediaType.Others; }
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
            get { return BackupTime.From2001(this.Record.Date); }
        }

        public DateTime ModifiedTime
        {
            get { return this.AddedTime; }
        }

        /// <summary>The file the backup keeps it in.</summary>
        private string BackupFile
        {
            get
            {
                string relative = (this.Record.Path ?? string.Empty).Replace("~/", string.Empty).Replace("/var/mobile/", string.Empty);
                return this.device.BackupDirectoryInfo.GetBackupFilePath(BackupService.GetBackupFileId("MediaDomain", relative));
            }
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
