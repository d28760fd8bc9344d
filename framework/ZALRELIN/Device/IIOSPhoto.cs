namespace ZALRELIN.Device
{
    /// <summary>
    /// A photo in an iOS photo library, which keeps several files for one photo.
    /// </summary>
    public interface IIOSPhoto : IPhoto
    {
        IOSPhotoState PhotoState { get; }

        bool IsLivePhoto { get; }

        bool IsHeifPhoto { get; }

        IFileProvider GetFile(IOSPhotoFileType fileType);

        IAsyncTask Get(IFileConsumer storage, IOSPhotoFileType fileType, SyncCompletedHandler completed, object userState);
    }
}
