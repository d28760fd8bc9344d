namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Data.SQLite;
    using System.Drawing;
    using System.IO;
    using ZALRELIN.AppData.Data;
    using ZALRELIN.Common;
    using ZALRELIN.Common.Data;
    using ZALRELIN.Device;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// Wraps one attachment record of a message item for the media and sync interfaces. Path,
    /// LocalPath and LocalPreviewPath/Thumbpath read and write the same record fields, so setting
    /// one changes the others.
    /// </summary>
    internal class AndroidWeChatAttachment : DataItem<BaseWeChatAttachmentRecord>, ISocialAppWeChatAttachment, IMobileItemSync, IThumbnailMedia, IObjectIdKeyDataItem, IMobileAssignable
    {
        private AndroidWeChatMsgItem msgItem;
        private string AccDir;
        public AndroidWeChatAttachment(AndroidWeChatMsgItem msgItem)
        {
            this.msgItem = msgItem;
        }

        public AndroidWeChatAttachment(AndroidWeChatMsgItem msgItem, string filePath, string thumbpath)
            : this(msgItem)
        {

            // AccDir is never assigned in this class, so the record is built with a null account
            // directory here.
            this.Record.From(AccDir, msgItem.ChatId, msgItem.LocalId, msgItem.AttachmentType, filePath, thumbpath);
        }
        /// <summary>
        /// Adopts an existing record as is. No path is derived, so callers must fill localpath and
        /// localthumb themselves or by Assign.
        /// </summary>
        public AndroidWeChatAttachment(AndroidWeChatMsgItem msgItem, BaseWeChatAttachmentRecord newRecord): base(newRecord) 
        {
            this.msgItem = msgItem;
        }
        /// <summary>
        /// Copies only the two local paths from another attachment. Any source that is not an
        /// ISocialAppWeChatAttachment is ignored without error.
        /// </summary>
        public void Assign(object src)
        {
            ISocialAppWeChatAttachment attach = src as ISocialAppWeChatAttachment;
            if (attach != null)
            {
                this.Record.localpath = attach.Path;
                this.Record.localthumb = attach.Thumbpath;
            }
        }

        public AndroidWeChatMsgItem MsgItem
        {
            get { return msgItem; }
        }

        public string Thumbpath
        {
            get { return Record.localthumb; }
            set { Record.localthumb = value; }
        }

        /// <summary>
        /// Size of the copied local file, or 0 when the path is empty, the file is missing or
        /// reading its info throws. Callers cannot tell a missing file from an empty one.
        /// </summary>
        public long LocalFileSize
        {
            get
            {
                try
                { 
                    if (!string.IsNullOrEmpty(LocalPath))
                    {
                        FileInfo info = new FileInfo(LocalPath);
                        if (info.Exists)
                        {
                            return info.Length;
                        }
                    }
                    return 0;
                }
                catch(Exception)
                {
                    return 0;
                }
            }
        }

        public string LocalPath
        {
            get { return Record.localpath; }
            set { Record.localpath = value; }
        }

        public string PreviewPath
        {
            get { return Record.devthumbpath; }
        }

        public string LocalPreviewPath
        {
            get { return Record.localthumb; }
        }

        /// <summary>
        /// Attachments carry no UID, Guid or Title of their own. The setters throw so a caller
        /// cannot store one that would then be lost.
        /// </summary>
        public string UID
        {
            get { return string.Empty; }
            set { throw new NotSupportedException(); }
        }

        public string Guid
        {
            get { return string.Empty; }
        }

        public string MimeType
        {
            get { return this.Record.mimeType; }
        }

        public int Id
        {
            get { return this.Record.id; }
            set { this.Record.id = value; }
        }
        /// <summary>
        /// Explicit key for IObjectIdKeyDataItem. The record id is boxed, so key lookups compare it
        /// as an object, not as an int.
        /// </summary>
        object IObjectIdKeyDataItem.Id
        {
            get { return this.Record.id; }
        }

        public string Extension
        {
            get { return Record.extension; }
            set { Record.extension = value; }
        }

        public string FileName
        {
            get { return Record.fileName; }
            set { Record.fileName = value; }
        }

        public string Path
        {
            get { return this.Record.localpath; }
            set { this.Record.localpath = value; }
        }
        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Database; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.None; }
        }

        public string Title
        {
            get { return string.Empty; }
            set { throw new NotSupportedException(); }
        }

        public MediaType MediaType
        {
            get { return Record.mediaType; }
        }

        /// <summary>
        /// The value is true only when the attachment type is File.
        /// </summary>
        public bool IsFile
        {
            get { return this.msgItem.AttachmentType == SocialAppWeChatAttachmentType.File; }
        }

        public long Size
        {
            get { return LocalFileSize; } 
        }

        /// <summary>
        /// There is no file timestamp on the record, so both the added and the modified time come
        /// from the owning message's time.
        /// </summary>
        public DateTime AddedTime
        {
            get { return msgItem.MsgTime; }
        }

        public DateTime ModifiedTime
        {
            get { return msgItem.MsgTime; }
        }

        public bool IsDeleted
        {
            get { return this.Record.isdeleted; }
        }

        /// <summary>
        /// Clears the record's strings and then drops the record. Any member that reads Record
        /// after this will throw, so dispose only when the item is no longer used.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.Record != null)
                {
                    Record.devfilepath = null;
                    Record.devthumbpath = null;
                    Record.extension = null;
                    Record.fileName = null;
                    Record.localpath = null;
                    Record.localthumb = null;
                    Record.mimeType = null;
                    this.Record = null;
                }
            }
            catch { }
        }
        /// <summary>
        /// Saving is not implemented. Callers get a null task and must handle null instead of
        /// waiting on it.
        /// </summary>
        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;

        }
        #region IFileMedia Members
        /// <summary>
        /// Returns null instead of throwing when the local copy is absent. The same rule applies to
        /// Get, Put and GetThumbnail.
        /// </summary>
        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            if (!File.Exists(LocalPath))
            {
                return null;
            }
            FileMediaHelper fileMedia = new FileMediaHelper(LocalPath);
            return fileMedia.Open(mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(this.Record.localpath))
            {
                return null;
            }
            FileMediaHelper fileMedia = new FileMediaHelper(this.Record.localpath);
            return fileMedia.Get(storage, completed, userState);

        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(this.Record.localpath))
            {
                return null;
            }
            FileMediaHelper fileMedia = new FileMediaHelper(this.Record.localpath);
            return fileMedia.PutSync(source, completed, userState);
        }

        #endregion


        #region IThumbnailMedia Members

        public IAsyncTask GetThumbnail(IFileConsumer destStream, Size resolution, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(this.Record.localthumb))
            {
                return null;
            }
            FileMediaHelper fileMedia = new FileMediaHelper(this.Record.localthumb);
            return fileMedia.GetThumbnail(destStream, resolution, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider sourceStream, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Tries the thumbnail file first. For image attachments it falls back to scaling the full
        /// local file. The outer check lets the thumbnail helper run even when only the full file
        /// exists, so it must cope with a missing path.
        /// </summary>
        public Image GetThumbnailImage(Size resolution)
        {
            Image image = null;
            if (File.Exists(this.Record.localthumb) || File.Exists(this.Record.localpath))
            {
                FileMediaHelper fileMedia = new FileMediaHelper(this.Record.localthumb);
                image = fileMedia.GetThumbnailImage(resolution);
                if (image == null && this.MediaType == MediaType.Image)
                {
                    image = new FileMediaHelper(this.Record.localpath).GetThumbnailImage(resolution);
                }
            }
            return image;
        }
        #endregion




    }
}
