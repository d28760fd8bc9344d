using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A media item kept in one file on the device.
    /// </summary>
    public interface IFileMedia : IBaseMedia
    {
        MediaType MediaType { get; }

        string FileName { get; }

        string Path { get; }

        string Extension { get; }

        string MimeType { get; }

        long Size { get; }

        Stream Open(FileStreamAccess mode, FileOptions options);

        IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState);

        IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState);
    }
}
