/*
 * Serves the media behind one message attachment, choosing among the full local file, a local
 * thumbnail file and stored thumbnail data, in one order for images and another for all other
 * media. Each file access builds a fresh FileMediaHelper from a path and a MIME type, mostly taken
 * from GetMimeType, and returns that helper's task or image. Nearly all properties read the shared
 * record, so Dispose, which nulls it, must be the last call. The editing, saving and state members
 * of the data item contract throw NotImplementedException; RecoveryState is the only one that
 * answers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    /// <summary>
    /// Wraps one attachment record and supplies its file, or a thumbnail from the local file, a
    /// local thumbnail file or stored thumbnail data.
    /// </summary>
    public class WhatsAppAttachment : IWhatsappAttachment, IObjectIdKeyDataItem
    {
        /// <summary>
        /// The single data source for the properties other than Owner, Sender, ThreadId, Caption,
        /// StoreMedium, Attributes and RecoveryState; it is null after Dispose.
        /// </summary>
        private BaseWhatsappMsgAttachmentRecord record;
        /// <summary>
        /// Null when the thread-id constructor is used, so Owner returns null for those
        /// attachments.
        /// </summary>
        private WhatsAppMsgItem owner;
        /// <summary>
        /// Read once at construction, so ThreadId does not follow any later change on the owner.
        /// </summary>
        private int chatId;
        /// <summary>
        /// Owner and its thread must both be set; an item built with the thread-id constructor has
        /// no Owner and throws NullReferenceException here.
        /// </summary>
        public WhatsAppAttachment(WhatsAppMsgItem owner, BaseWhatsappMsgAttachmentRecord record)
        {
            this.owner = owner;
            this.record = record;
            // The setter is private and only the constructors assign it, so StoreMedium is always
            // Cache.
            this.StoreMedium = StoreMedium.Cache;
            this.chatId = owner.Owner.Id;
        }
        /// <summary>
        /// No member that fetches media reads owner, so an attachment built here can still serve
        /// its file and thumbnails.
        /// </summary>
        public WhatsAppAttachment(int threadId, BaseWhatsappMsgAttachmentRecord record)
        {
            this.chatId = threadId;
            this.record = record;
            this.StoreMedium = StoreMedium.Cache;
        }
        internal WhatsAppMsgItem Owner { get { return this.owner; } }
        public BaseWhatsappMsgAttachmentRecord Record { get { return this.record; } }
        public int Id { get { return this.record.id; } }
        public int MsgId { get { return this.record.msgid; } }
        /// <summary>
        /// Neither Sender nor Caption comes from the record; both stay null until code in this
        /// assembly assigns them.
        /// </summary>
        public MsgNumber Sender { get; internal set; }
        public int ThreadId { get { return this.chatId; } }
        internal string Caption { get; set; }
        public StoreMedium StoreMedium { get; private set; }
        public MediaType MediaType { get { return record.mediaType; } }
        public string PreviewPath { get { return this.record.previewPath; } }
        public IAttachmentData Data { get { return this.record.data; } }
        public TimeSpan Duration { get { return this.record.duration; } }
        /// <summary>
        /// Always None, whatever the record holds.
        /// </summary>
        public MediaAttributes Attributes { get { return MediaAttributes.None; } }
        public string Extension { get { return record.extension; } }
        public string FileName { get { return record.fileName; } }
        public string Path { get { return record.path; } }
        public string MimeType { get { return record.mimeType; } }
        public long Size { get { return record.fileSize; } }
        public string Title
        {
            get
            {
                return this.record.title; 
            }
            set { record.title = value; }
        }
        public DateTime AddedTime { get { return record.createTime; } }
        public DateTime ModifiedTime { get { return record.modifiedTime; } }

        /// <summary>
        /// Boxes the same record id that Id returns.
        /// </summary>
        object IObjectIdKeyDataItem.Id { get { return this.record.id; } }

        /// <summary>
        /// Prefers the full local file; if it is missing the caller gets a 100 by 100 thumbnail
        /// instead, and null when neither exists, so callers must handle a null task.
        /// </summary>
        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            // File.Exists returns false for a null or empty path, so a record with no localpath
            // falls through to the thumbnail data rather than throwing.
            if (File.Exists(Record.localpath))
                return new FileMediaHelper(Record.localpath, Record.mimeType).Get(storage, completed, userState);

            else if (this.record.thumbnaildata != null)
            {
                return this.record.thumbnaildata.GetThumbnail(storage, new System.Drawing.Size(100, 100), completed, userState);
            }
            else
            {
                // Only traced; the method then returns null.
                Trace.WriteLine((string.IsNullOrEmpty(record.title) ? "one file get failed, no file found." : record.title + " no file."));
            }
            return null;
        }
        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            // Unlike Get, this has no existence check and no fallback, and it passes the record's
            // own MIME type instead of one from GetMimeType.
            return new FileMediaHelper(Record.localpath, Record.mimeType).Open(mode, options);
        }

        /// <summary>
        /// OriginalRecord and Record return the same object because no separate edited copy is
        /// kept.
        /// </summary>
        object IDataItem.OriginalRecord { get { return this.record; } }
        object IDataItem.Record { get { return this.record; } }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            // For images the full file gives the best thumbnail, so it comes first; for other
            // media the stored thumbnail comes first, since the full file is audio or video.
            if (this.record.mediaType == MediaType.Image)
            {
                if (File.Exists(this.Record.localpath))
                {
                    // For an image, GetMimeType returns image/jpg before it looks at its other
                    // arguments, so a record MIME type such as image/png has no effect here.
                    return new FileMediaHelper(this.record.localpath, GetMimeType(this.record.mediaType, this.record.mimeType,this.record.path)).GetThumbnail(storage, resolution, completed, userState);
                }
                else if (File.Exists(this.Record.localthumb))
                {
                    // The local thumbnail file is always treated as image/jpg, whatever the
                    // attachment's media type.
                    return new FileMediaHelper(this.record.localthumb, GetMimeType(MediaType.Image)).GetThumbnail(storage, resolution, completed, userState);
                }
                else if (this.record.thumbnaildata != null)
                {
                    return this.record.thumbnaildata.GetThumbnail(storage, resolution, completed, userState);
                }
            }
            else
            {
                // For audio, video and any other type, the stored thumbnail data is tried first.
                if (this.record.thumbnaildata != null)
                {
                    return this.record.thumbnaildata.GetThumbnail(storage, resolution, completed, userState);
                }
                else if (File.Exists(this.Record.localthumb))
                {
                    return new FileMediaHelper(this.record.localthumb, GetMimeType(MediaType.Image)).GetThumbnail(storage, resolution, completed, userState);
                }
                else if (System.IO.File.Exists(this.Record.localpath))
                {
                    // Opus and webp files get no thumbnail from the full file; null is returned
                    // even though the file exists.
                    if (this.record.extension == "opus" || this.record.extension == "webp")
                    {
                        return null;
                    }

                    // For a video whose record MIME type is empty and whose path is clip.mov,
                    // GetMimeType gives video/quicktime; for audio it gives audio/mp3.
                    return new FileMediaHelper(this.record.localpath, GetMimeType(this.record.mediaType, this.record.mimeType, this.record.path)).GetThumbnail(storage, resolution, completed, userState);
                }

            }
            // Reached when no source exists, for example an image with no local file, no local
            // thumbnail and no thumbnail data.
            return null;
        }
         
        /// <summary>
        /// Same source order as GetThumbnail, but each step falls through to the next when it
        /// yields no image; exceptions are traced and result in null.
        /// </summary>
        public Image GetThumbnailImage(Size resolution)
        {
            // Stays null until a source produces an image, and each later step runs only while it
            // is still null.
            Image image = null;
            try
            {
                if (this.record.mediaType == MediaType.Image)
                {
                    if (File.Exists(this.Record.localpath))
                    {
                        image = new FileMediaHelper(this.Record.localpath, GetMimeType(MediaType.Image)).GetThumbnailImage(resolution);
                    }

                    // A null result from the full file moves on to the local thumbnail, whereas
                    // GetThumbnail would return the helper's task and try nothing further.
                    if (image == null)
                    {
                        if (File.Exists(this.Record.localthumb))
                        {
                            image = new FileMediaHelper(this.Record.localthumb, GetMimeType(MediaType.Image)).GetThumbnailImage(resolution);
                        }
                    }

                    if (image == null && this.record.thumbnaildata != null)
                    {
                        image = this.record.thumbnaildata.GetThumbnailImage(resolution);
                    }
                }
                else
                {
                    if (this.record.thumbnaildata != null)
                    {
                        image = this.record.thumbnaildata.GetThumbnailImage(resolution);
                    }

                    if (image == null && File.Exists(this.Record.localthumb))
                    {
                        image = new FileMediaHelper(this.Record.localthumb, GetMimeType(MediaType.Image)).GetThumbnailImage(resolution);
                    }

                    // The extension is compared case-sensitively, so an extension of OPUS or WEBP
                    // is not skipped.
                    if (image == null && System.IO.File.Exists(this.Record.localpath)
                        && this.record.extension != "opus" && this.record.extension != "webp")
                    {
                        image = new FileMediaHelper(this.Record.localpath, GetMimeType(this.record.mediaType, this.record.mimeType, this.record.path)).GetThumbnailImage(resolution);  
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return image;
        }

        /// <summary>
        /// MIME types for image, video, audio
        /// </summary>
        /// <param name="type"></param>
        /// <param name="mimeType"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetMimeType(MediaType type, string mimeType = "",string path="")
        {
            // Image and Audio return fixed types before the try block, ignoring mimeType and path.
            if (type == MediaType.Image)
                return "image/jpg";
            else if (type == MediaType.Audio)
                return "audio/mp3";
            else if (type != MediaType.Video)
                Trace.WriteLine("invalid file type: " + mimeType+"_"+path);
            // For any type other than Video, this block returns mimeType if it is non-empty and
            // otherwise falls through to video/mp4 at the end.
            try
            {
                // A non-empty record MIME type takes priority over the path's extension.
                if (!string.IsNullOrEmpty(mimeType))
                {
                    return mimeType;
                }
                string extension = string.Empty;
                if (!string.IsNullOrEmpty(path))
                {
                    // GetExtension includes the dot, which TrimStart removes: a path of clip.MP4
                    // gives MP4 and then video/MP4, because only mov is compared in lower case.
                    extension = System.IO.Path.GetExtension(path).TrimStart('.');
                }
                if (type == MediaType.Video)
                {
                    // GetExtension returns empty for a path without an extension, so a missing
                    // extension defaults to mp4.
                    if (string.IsNullOrEmpty(extension) || extension == ".")
                        extension = "mp4";
                    // Fix wrong MIME type for Quicktime video
                    if (extension.ToLower() == "mov")
                        return "video/quicktime";
                    else
                        return "video/" + extension;
                }
            }
            catch(Exception ex)
            {
                // Any exception, such as one thrown by GetExtension, is traced under this category
                // and the method then falls back to video/mp4.
                Trace.WriteLine(ex.Message, "GetMimeType-wamr");
            }
            // The default for a video with neither a MIME type nor a usable extension, and for
            // unknown types.
            return "video/mp4";
        }
        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            // The thumbnail cannot be replaced; SetThumbnail, Put and Save all throw, so nothing
            // can be written through this item.
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public void RejectChanges()
        {
            throw new NotImplementedException();
        }

        public void SetModified()
        {
            throw new NotImplementedException();
        }
        public void Recover() { throw new NotImplementedException(); }
        /// <summary>
        /// A constant, unlike WhatsAppMsgItem, which reads its recovery state from its record.
        /// </summary>
        public RecoveryDataItemState RecoveryState { get { return RecoveryDataItemState.Normal; } }
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }
        public void AcceptChanges()
        {
            throw new NotImplementedException();
        }

        public void Attach(IDataItemListInternal owner)
        {
            throw new NotImplementedException();
        }

        public void BeginEdit()
        {
            throw new NotImplementedException();
        }

        public void CancelEdit()
        {
            throw new NotImplementedException();
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public void Detach()
        {
            throw new NotImplementedException();
        }

        public void EndEdit()
        {
            throw new NotImplementedException();
        }

        public DataItemState ItemState
        {
            // Reading the state throws too, so these properties cannot be read to find out whether
            // the item can be edited.
            get { throw new NotImplementedException(); }
        }

        public bool Modified
        {
            get { throw new NotImplementedException(); }
        }

        public void Dispose()
        {
            // The flag passed here is not read by Disposing, and a second Dispose does nothing
            // because the record is already null.
            this.Disposing(true);
        }
        /// <summary>
        /// Drops the path and thumbnail data first, then the record; members that read the record
        /// throw after this.
        /// </summary>
        private void Disposing(bool dispose)
        {
            if (this.record != null)
            {
                // These fields are cleared on the record object itself, so any other holder of the
                // same record also loses the local path and the thumbnail data.
                this.record.localpath = null;
                this.record.thumbnaildata = null;
                this.record = null;
            }
            
        }

    }
}
