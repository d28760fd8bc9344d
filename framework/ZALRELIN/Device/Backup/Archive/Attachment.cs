using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A file attached to a message, kept under Attachments in the archive folder.</summary>
    internal class Attachment : DataItem<AttachmentRecord>, IAttachment
    {
        private readonly ArchiveDevice device;

        public Attachment(ArchiveDevice device, AttachmentRecord record)
            : base(record)
        {
            this.device = device;
        }

        public object Id
        {
            get { return this.Record.Id; }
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

        public string FileName
        {
            get { return this.Record.FileName; }
        }

        public string Path
        {
            get { return this.Record.Path; }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(this.FileName).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return this.Record.MimeType; }
        }

        public long Size
        {
            get { return File.Exists(this.LocalFile) ? new FileInfo(this.LocalFile).Length : 0; }
        }

        public DateTime AddedTime
        {
            get { return File.GetCreationTime(this.LocalFile); }
        }

        public DateTime ModifiedTime
        {
            get { return File.GetLastWriteTime(this.LocalFile); }
        }

        public StoreMedium StoreMedium
        {
            get { return StoreMedium.LocalFile; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable; }
        }

        private string LocalFile
        {
            get { return this.device.GetDataFile(this.Path); }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return ArchiveFiles.Open(this.LocalFile, mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Get(this.LocalFile, storage), completed, userState);
        }

        /// <summary>Keeps the data of the attachment; the message holding it is saved by itself.</summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(delegate
            {
                ArchiveFiles.Put(source, this.LocalFile);
                this.device.IsChanged = true;
                return true;
            }, completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Thumbnail(this.LocalFile, storage, resolution), completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(true, completed, userState);
        }
    }
}
