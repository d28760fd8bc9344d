/*
 * Wraps one attachment record as a media file that belongs to a single WeChat message. The record
 * holds the local file path, the local thumbnail path and the file metadata. The message supplies
 * the time and the attachment type. A new record is built from the message's account directory,
 * chat id, local id and attachment type plus the two given paths, or an existing record is adopted
 * as is. Each file or thumbnail operation first checks the relevant path on disk, returns null
 * when the file is absent, and otherwise hands the path to FileMediaHelper. Dispose clears the
 * record's string fields and then drops the record.
 */
using System;
using System.Drawing;
using System.IO;


using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信富媒体附件类
    /// </summary>
    internal class WeChatAttachment : DataItem<BaseWeChatAttachmentRecord>,
        ISocialAppWeChatAttachment
    {

        /// <summary>
        /// Owning message: it supplies the chat id, local id, attachment type and time, and its
        /// thread's owner gives the account directory.
        /// </summary>
        WeChatMsgItem msgItem;
        /// <summary>
        /// Account directory, set only by the constructor that takes file paths; the other two
        /// constructors leave it null.
        /// </summary>
        string AccDir;

        public WeChatAttachment(WeChatMsgItem msgItem)
        {
            this.msgItem = msgItem;

        }
        /// <summary>
        /// Chains to the one-argument constructor first, so msgItem is set before the account
        /// directory is read from msgItem.Thread.Owner.
        /// </summary>
        public WeChatAttachment(WeChatMsgItem msgItem, string filePath, string thumbpath)
            : this(msgItem)
        {
            AccDir = msgItem.Thread.Owner.AccountDir;
            // Fills the record from the account directory, the message's chat id, local id and
            // attachment type, and the two given paths.
            Record.From(AccDir, msgItem.ChatId, msgItem.LocalId, msgItem.AttachmentType, filePath, thumbpath);
        }

        /// <summary>
        /// Adopts an already built record through the base constructor; AccDir is not set on this
        /// path.
        /// </summary>
        public WeChatAttachment(WeChatMsgItem msgItem, BaseWeChatAttachmentRecord newRecord)
            : base(newRecord)
        {
            this.msgItem = msgItem;
        }


        /// <summary>
        /// Copies only the file path and thumbnail path; a source that is not an
        /// ISocialAppWeChatAttachment leaves this item unchanged.
        /// </summary>
        public void Assign(object src)
        {
            ISocialAppWeChatAttachment item = src as ISocialAppWeChatAttachment;
            if (item != null)
            {
                Record.localpath = ((IFileMedia)item).Path;
                Record.localthumb = item.Thumbpath;
            }

        }
        public IAsyncTask Save(SyncItemCompletedHandler completed,
                   object userState)
        {
            return GetSaveTask(completed, userState);
        }
        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        #region IFileMedia 成员


        /// <summary>
        /// Returns null instead of throwing when no file exists at LocalPath; otherwise opens it
        /// with the requested mode and options.
        /// </summary>
        public Stream Open(FileStreamAccess mode, System.IO.FileOptions options)
        {
            if (!File.Exists(this.LocalPath))
            {
                return null;
            }
            return new FileMediaHelper(this.LocalPath).Open(mode, options);
        }

        /// <summary>
        /// Uses the same existence check on the local path; when the file exists, FileMediaHelper
        /// streams it into storage and reports through completed.
        /// </summary>
        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(Record.localpath))
            {
                return null;
            }
            return new FileMediaHelper(Record.localpath).Get(storage, completed, userState);
        }

        /// <summary>
        /// The local file must already exist; when it does, the source is handed to
        /// FileMediaHelper.PutSync for that path.
        /// </summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(Record.localpath))
            {
                return null;
            }
            return new FileMediaHelper(Record.localpath).PutSync(source, completed, userState);
        }

        #endregion

        #region IThumbnailMedia 成员

        /// <summary>
        /// Only the local thumbnail file is checked here; unlike GetThumbnailImage, there is no
        /// fallback to the main file.
        /// </summary>
        public IAsyncTask GetThumbnail(IFileConsumer destStream, Size resolution, SyncCompletedHandler completed, object userState)
        {
            if (!File.Exists(Record.localthumb))
            {
                return null;
            }
            return new FileMediaHelper(Record.localthumb).GetThumbnail(destStream, resolution, completed, userState);
        }

        /// <summary>
        /// Thumbnails cannot be written through this item.
        /// </summary>
        public IAsyncTask SetThumbnail(IFileProvider sourceStream, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing is attempted unless at least one of the two files exists. The thumbnail file is
        /// tried first. Only picture media fall back to scaling the main file when that attempt
        /// yields null. For example, a picture whose thumbnail is missing but whose local file
        /// exists still gets an image, while a non-picture item in the same state gets null.
        /// </summary>
        public Image GetThumbnailImage(Size resolution)
        {
            Image img = null;
            if (File.Exists(Record.localthumb) || File.Exists(Record.localpath))
            {
                img = new FileMediaHelper(Record.localthumb).GetThumbnailImage(resolution);
                if (img == null && this.MediaType == MediaType.picture)
                {
                    img = new FileMediaHelper(Record.localpath).GetThumbnailImage(resolution);
                }
            }
            return img;
        }

        #endregion


        public WeChatMsgItem MsgItem
        {
            get
            {
                return msgItem;
            }
        }

        public string Thumbpath
        {
            get { return Record.localthumb; }
            set { Record.localthumb = value; }
        }
        /// <summary>
        /// Reads the size from disk on each call. It returns 0 for an empty path, a missing file or
        /// any exception thrown while querying the file.
        /// </summary>
        public long LocalFileSize
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(LocalPath))
                    {
                        FileInfo fileInfo = new FileInfo(LocalPath);
                        if (fileInfo.Exists)
                        {
                            return fileInfo.Length;
                        }
                    }
                    return 0;
                }
                catch (Exception)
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
        /// <summary>
        /// PreviewPath reads the device-side thumbnail field, while LocalPreviewPath reads the same
        /// localthumb field as Thumbpath.
        /// </summary>
        public string PreviewPath
        {
            get { return Record.devthumbpath; }
        }
        public string LocalPreviewPath
        {
            get { return Record.localthumb; }
        }

        /// <summary>
        /// This item has no UID or Guid: both always read as empty, and setting UID throws.
        /// </summary>
        public string UID
        {
            get { return String.Empty; }
            set { throw new NotSupportedException(); }
        }
        public string Guid
        {
            get { return String.Empty; }
        }

        #region IFileMedia 成员

        public string MimeType
        {
            get { return Record.mimeType; }
        }

        #endregion


        #region IObjectIdKeyDataItem 成员

        public int Id
        {
            get
            {
                return Record.id;
            }
            set
            {
                Record.id = value;
            }
        }

        /// <summary>
        /// The explicit interface version returns the same Record.id as the int Id, boxed as an
        /// object.
        /// </summary>
        object IObjectIdKeyDataItem.Id
        {
            get { return Record.id; }
        }

        #endregion

        #region IFileMedia 成员

        public string Extension
        {
            get { return Record.extension; }
            set { Record.extension = value; }
        }

        public string FileName
        {
            get
            {
                return Record.fileName;
            }
            set
            {
                Record.fileName = value;
            }
        }
        #endregion

        /// <summary>
        /// Path and LocalPath both read and write Record.localpath, so setting either one changes
        /// the other.
        /// </summary>
        public string Path
        {
            get { return Record.localpath; }
            set { Record.localpath = value; }
        }

        #region IBaseMedia 成员

        /// <summary>
        /// Storage medium and attributes are fixed values and do not depend on the record.
        /// </summary>
        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Phone; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.None; }
        }

        #endregion

        #region ITitledObject 成员

        public string Title
        {
            get { return string.Empty; }
            set { throw new NotSupportedException(); }
        }

        #endregion


        #region IFileMedia 成员


        public MediaType MediaType
        {
            get { return Record.mediaType; }
        }

        #endregion
        #region IFileMedia 成员

        /// <summary>
        /// True only when the parent message's attachment type is File.
        /// </summary>
        public bool IsFile
        {
            get { return ((SocialAppWeChatAttachmentType.File == msgItem.AttachmentType)); }
        }

        #endregion

        #region ISizedObject 成员

        /// <summary>
        /// Equals LocalFileSize, so it reflects the file on disk at call time and is 0 when the
        /// file is missing.
        /// </summary>
        public long Size
        {
            get { return LocalFileSize; }
        }

        #endregion

        #region ITimeObject 成员

        /// <summary>
        /// Added and modified times both come from the owning message's time, not from the file.
        /// </summary>
        public DateTime AddedTime
        {
            get { return msgItem.MsgTime; }
        }

        public DateTime ModifiedTime
        {
            get { return msgItem.MsgTime; }
        }

        #endregion

        #region IRecoveryDataItem 成员

        public bool IsDeleted
        {
            get { return Record.isdeleted; }
        }

        #endregion


        /// <summary>
        /// After Dispose the Record reference is null, so the item must not be used again. Any
        /// exception raised while clearing is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Record != null)
                {
                    Record.devfilepath = null;
                    Record.devthumbpath = null;
                    Record.extension = null;
                    Record.fileName = null;
                    Record.localpath = null;
                    Record.localthumb = null;
                    Record.mimeType = null;
                    Record = null;
                }
            }
            catch { }
        }
    }
}
