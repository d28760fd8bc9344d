using System;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// The fields of an attachment kept in a local file (localpath) with an optional thumbnail
    /// file (localthumb); path is where the app keeps it.
    /// </summary>
    public class BaseLocalAttachmentRecord : DataRecord
    {
        public int id;
        public string title;
        public string fileName;
        public string extension;
        public string path;
        public string localpath;
        public string localthumb;
        public string mimeType;
        public MediaType mediaType;
        public long fileSize;
        public StoreMedium storeMedium;
        public DateTime createTime;
        public DateTime modifiedTime;
        public TimeSpan duration;

        /// <summary>Fills the record from where the app keeps the file: its name, type and title.</summary>
        public void From(string path)
        {
            this.path = path;
            this.fileName = this.title = UnixPath.GetFileName(path);
            this.extension = UnixPath.GetExtensionWithoutDot(path);
            this.mimeType = MimeTypes.MimeTypeByExtension(this.extension);
            this.mediaType = this.mimeType.MediaTypeByMimeType();
        }

        /// <summary>Fills a new attachment's record from what the caller knows of it.</summary>
        public void From(string title, string fileName, string mimeType, MediaType mediaType)
        {
            this.title = title;
            this.fileName = fileName;
            this.mimeType = mimeType;
            this.mediaType = mediaType;
            this.extension = System.IO.Path.GetExtension(fileName ?? string.Empty).TrimStart('.');
        }
    }
}
