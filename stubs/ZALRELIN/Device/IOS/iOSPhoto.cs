// Stand-in for the iPhone photo library: a photo or video of the stand-in phone's camera roll (a file under
// its media folder's DCIM), reached through AFC.
using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.IOS
{
    public class iOSPhoto : DataItem<iOSPhotoRecord>, IIOSPhoto
    {
        private readonly IOSDevice device;

        public iOSPhoto(IOSDevice device, iOSPhotoRecord record)
            : base(record)
        {
            this.device = device;
        }

        public object Id { get { return this.Record.Id; } }
        public string Path { get { return this.Record.Path; } }
        public string FileName { get { return System.IO.Path.GetFileName(this.Record.Path); } }
        public string Extension { get { return System.IO.Path.GetExtension(this.Record.Path).TrimStart('.'); } }
        public string MimeType { get { return ZALRELIN.Common.MimeTypes.MimeTypeByFileName(this.FileName); } }
        public long Size { get { return this.Record.Size; } }
        public string Title { get { return this.FileName; } set { } }
        public StoreMedium StoreMedium { get { return StoreMedium.Memory; } }
        public MediaAttributes Attributes { get { return MediaAttributes.Normal; } }
        public PhotoOrientation Orientation { get { return default(PhotoOrientation); } }
        public IOSPhotoState PhotoState { get { return this.IsHeifPhoto ? IOSPhotoState.Heif : IOSPhotoState.None; } }
        public bool IsLivePhoto { get { return false; } }
        public bool IsHeifPhoto { get { return this.Extension.Equals("heic", StringComparison.OrdinalIgnoreCase); } }

        public MediaType MediaType
        {
            get { return this.MimeType != null && this.MimeType.StartsWith("video/") ? MediaType.Video : MediaType.Photo; }
        }

        public MediaCategoryType Category
        {
            get { return MediaCategoryType.ImageCameraRoll; }
        }

        public System.Drawing.Size Resolution
        {
            get
            {
                try
                {
                    using (Stream stream = this.Open(FileStreamAccess.Read, FileOptions.None))
                    using (Image image = Image.FromStream(stream, false, false))
                    {
                        return image.Size;
                    }
                }
                catch (Exception)
                {
                    return System.Drawing.Size.Empty;
                }
            }
        }

        private string LocalFile
        {
            get { return this.device.GetLocalPath(IOSDevice.MediaRoot + "/" + this.Record.Path.TrimStart('/')); }
        }

        public DateTime AddedTime { get { return File.GetCreationTime(this.LocalFile); } }
        public DateTime ModifiedTime { get { return File.GetLastWriteTime(this.LocalFile); } }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return this.device.BaseDevice.FileService.OpenRead(this.Record.Path);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return this.device.BaseDevice.FileService.GetFile(this.Record.Path, storage, completed, userState);
        }

        public IAsyncTask Get(IFileConsumer storage, IOSPhotoFileType fileType, SyncCompletedHandler completed, object userState)
        {
            return this.Get(storage, completed, userState);
        }

        public IFileProvider GetFile(IOSPhotoFileType fileType)
        {
            return new FileProvider(this.LocalFile);
        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return this.device.BaseDevice.FileService.PutFile(this.Record.Path, source, completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return this.Get(storage, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
