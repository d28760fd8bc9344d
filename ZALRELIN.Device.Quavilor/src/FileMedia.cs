/*
 * Wraps a file on the device as a media object whose details live in a record of type T. The
 * constructors fill that record from a full path and stamp UTC times, and Assign copies size,
 * type, extension and any set times from another file media. The properties read and write the
 * record, converting times between stored UTC and local values. Content is opened straight from
 * Path or fetched through the FileManager that each subclass supplies. Thumbnails are kept as a
 * byte array in the record, and the thumbnail calls copy them in or out before returning a task
 * object.
 */
using System;
using System.IO;
using System.Drawing;

using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.Quavilor
{
    internal abstract class FileMedia<T> : DeviceObject<T>, IMobileAssignable where T : FileMediaRecord, new()
    {
        /// <summary>
        /// Capability flags reported through Attributes; the default constructor sets them to
        /// thumbnail, path, MIME type and extension, and callers may replace them.
        /// </summary>
        private MediaAttributes attributes;

        /// <summary>
        /// Each subclass supplies this; Get passes the file's Path to it.
        /// </summary>
        public abstract FileManager FileManager { get; }

        public FileMedia()
        {
            attributes = MediaAttributes.HasThumbnail | MediaAttributes.HasPath | MediaAttributes.HasMimeType | MediaAttributes.HasExtension;
            // Every new media starts out marked as stored on the device.
            Record.StoreMedium = StoreMedium.Device;
        }

        public FileMedia(string fullName) : this()
        {
            // A null or empty name leaves title, file name, extension and path at the record's
            // defaults, and only the times below are set. For "C:\Music\song.mp3" this gives title
            // "song", file name "song.mp3", extension "mp3" with the dot trimmed, and the full
            // name as path.
            if (!string.IsNullOrEmpty(fullName))
            {
                this.Record.Title = System.IO.Path.GetFileNameWithoutExtension(fullName);
                this.Record.FileName = System.IO.Path.GetFileName(fullName);
                this.Record.Extension = System.IO.Path.GetExtension(fullName).TrimStart('.');
                this.Record.Path = fullName;
            }

            // Both times get the same instant, stored as UTC because the AddedTime and
            // ModifiedTime properties convert back to local on read.
            Record.AddedTime = Record.ModifiedTime = DateTimeUtility.LocalToUtc(DateTime.Now);
        }

        #region IMobileAssignable Members

        public virtual void Assign(object source)
        {
            // A source that is not an IFileMedia leaves the record unchanged.
            var fileMedia = source as IFileMedia;
            if (fileMedia != null)
            {
                Record.Size = fileMedia.Size;
                Record.MediaType = fileMedia.MediaType;
                Record.Extension = fileMedia.Extension;

                // DateTime.MinValue counts as unset, so in that case the record keeps the time
                // stamped by the constructor.
                if (fileMedia.AddedTime != DateTime.MinValue)
                {
                    Record.AddedTime = DateTimeUtility.LocalToUtc(fileMedia.AddedTime);
                }

                if (fileMedia.ModifiedTime != DateTime.MinValue)
                {
                    Record.ModifiedTime = DateTimeUtility.LocalToUtc(fileMedia.ModifiedTime);
                }
            }
        }

        #endregion

        #region IFileMedia Members

        public System.IO.Stream Open(FileStreamAccess mode, FileOptions options)
        {
            // The file must already exist at Path because FileMode.Open is used. Any mode with the
            // ForWrite bit set opens it read-write, and any other mode opens it read-only.
            return File.Open(Path, FileMode.Open, (mode & FileStreamAccess.ForWrite) == FileStreamAccess.ForWrite ? FileAccess.ReadWrite : FileAccess.Read);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return FileManager.GetFile(Path, storage, completed, userState);
        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        #endregion

        #region IMobileMedia

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            byte[] thumbnails = Record.Thumbnail;
            // A missing or zero-length thumbnail creates no output stream and reports false.
            bool result = thumbnails != null && thumbnails.Length > 0;

            if (result)
            {
                using (Stream dest = storage.Create(FileOptions.SequentialScan))
                {
                    dest.Write(thumbnails, 0, thumbnails.Length);
                }
            }

            // The copy is already done at this point; the returned task only carries the result,
            // the callback and userState.
            return new DummyAsyncTask(result, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            int size = (int)source.Length;

            // A zero length leaves the existing thumbnail as it is and reports false.
            bool result = size > 0;
            if (result)
            {
                using (Stream src = source.OpenRead(FileOptions.SequentialScan))
                {
                    Record.Thumbnail = new byte[size];
                    // Success needs one Read to return the full length. The record's thumbnail is
                    // replaced by the new buffer before the read, so a short read still replaces
                    // it.
                    result = src.Read(Record.Thumbnail, 0, size) == size;
                }
            }
            return new DummyAsyncTask(result, completed, userState);
        }

        public MediaType MediaType { get { return Record.MediaType; } set { Record.MediaType = value; } }
        public string Title { get { return Record.Title; } set { Record.Title = value; } }
        public string FileName { get { return Record.FileName; } }
        public string Path { get { return Record.Path; } }
        public string Extension { get { return Record.Extension; } }
        public string MimeType { get { return Record.MimeType; } }

        public StoreMedium StoreMedium { get { return Record.StoreMedium; } set { Record.StoreMedium = value; } }
        public MediaAttributes Attributes { get { return attributes; } set { attributes = value; } }

        /// <summary>
        /// The record holds UTC, so getters return local time and setters convert local input back
        /// to UTC.
        /// </summary>
        public DateTime AddedTime { get { return DateTimeUtility.UtcToLocal(Record.AddedTime); } set { Record.AddedTime = DateTimeUtility.LocalToUtc(value); } }
        public DateTime ModifiedTime { get { return DateTimeUtility.UtcToLocal(Record.ModifiedTime); } set { Record.ModifiedTime = DateTimeUtility.LocalToUtc(value); } }

        public long Size { get { return Record.Size; } }
        #endregion
    }
}
