using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// An attachment whose content was copied to a local file (Record.localpath); read-only.
    /// </summary>
    public class BaseLocalAttachment<T> : DataItem<T>, IAttachment
        where T : BaseLocalAttachmentRecord, new()
    {
        public BaseLocalAttachment()
        {
        }

        public BaseLocalAttachment(T record)
            : base(record)
        {
        }

        object IObjectIdKeyDataItem.Id
        {
            get { return this.Record.id; }
        }

        public string Title
        {
            get { return this.Record.title; }
            set { this.Record.title = value; }
        }

        public MediaType MediaType
        {
            get { return this.Record.mediaType; }
        }

        public string FileName
        {
            get { return this.Record.fileName; }
        }

        string IFileMedia.Path
        {
            get { return this.Record.path; }
        }

        public string Extension
        {
            get { return this.Record.extension; }
        }

        public string MimeType
        {
            get { return this.Record.mimeType; }
        }

        public long Size
        {
            get { return this.Record.fileSize; }
        }

        public StoreMedium StoreMedium
        {
            get { return this.Record.storeMedium; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.None; }
        }

        public TimeSpan Duration
        {
            get { return this.Record.duration; }
        }

        public DateTime AddedTime
        {
            get { return this.Record.createTime; }
        }

        public DateTime ModifiedTime
        {
            get { return this.Record.modifiedTime; }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return new FileMediaHelper(this.Record.fileName, this.Record.localpath, this.Record.mimeType).Open(mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return this.GetData(storage, completed, userState);
        }

        /// <summary>Copies the local file to the storage; null when there is no local file.</summary>
        public IAsyncTask GetData(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            if (string.IsNullOrEmpty(this.Record.localpath) || !File.Exists(this.Record.localpath))
            {
                return null;
            }
            return new FileMediaHelper(this.Record.fileName, this.Record.localpath, this.Record.mimeType).Get(storage, completed, userState);
        }

        /// <summary>From the thumbnail file, else from the local file; null when neither exists.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            if (!string.IsNullOrEmpty(this.Record.localthumb) && File.Exists(this.Record.localthumb))
            {
                return new FileMediaHelper(this.Record.localthumb, "image/jpeg").GetThumbnail(storage, resolution, completed, userState);
            }
            if (!string.IsNullOrEmpty(this.Record.localpath) && File.Exists(this.Record.localpath))
            {
                return new FileMediaHelper(this.Record.fileName, this.Record.localpath, this.Record.mimeType).GetThumbnail(storage, resolution, completed, userState);
            }
            return null;
        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
