// Stand-in for the iPhone photo library: an album (the camera roll, or one the program groups photos in).
using System.Drawing;

namespace ZALRELIN.Device.IOS
{
    public class PhotoFolder : DataItem<iOSPhotoRecord>, IPhotoFolder
    {
        public PhotoFolder(PhotoManager manager, int id, string uid, string name, MediaFolderCategory category)
            : base(new iOSPhotoRecord { Id = id, Path = uid })
        {
            this.Manager = manager;
            this.Title = name;
            this.Category = category;
            this.Items = new PhotoList(this);
        }

        public PhotoManager Manager { get; private set; }

        public object Id { get { return this.Record.Id; } }
        public string Path { get { return this.Record.Path; } }
        public string Title { get; set; }
        public MediaFolderCategory Category { get; private set; }
        public MediaFolderKind Kind { get { return MediaFolderKind.BuildIn; } }
        public MediaAttributes Attributes { get { return MediaAttributes.Normal; } }
        public PhotoList Items { get; private set; }

        IPhotoList IPhotoFolder.Items
        {
            get { return this.Items; }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return this.Items.Count > 0 ? ((iOSPhoto)this.Items[0]).GetThumbnail(storage, resolution, completed, userState) : new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
