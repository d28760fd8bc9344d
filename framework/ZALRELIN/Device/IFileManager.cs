using System.Drawing;
using System.IO;
using System.Security.Authentication;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The device's file system.
    /// </summary>
    public interface IFileManager
    {
        IDevicePath Path { get; }

        IAsyncTask PutFile(string deviceFile, string pcFile, SyncCompletedHandler completed, object userState);

        IAsyncTask PutFile(string deviceFile, IFileProvider source, SyncCompletedHandler completed, object userState);

        IAsyncTask GetFile(string deviceFile, IFileConsumer storage, SyncCompletedHandler completed, object userState);

        Stream Open(string deviceFile, FileStreamAccess mode, FileOptions options);

        bool Delete(string path);

        bool Rename(string existingFileName, string newFileName);

        IAsyncTask MoveFile(string srcFileName, string destFileName, bool copy, SyncCompletedHandler completed, object userState);

        long FileSize(string path);

        bool CreateDirectory(string path);

        bool DeleteDirectory(string path, bool recursive);

        bool Exists(string path);

        bool IsDirectory(string path);

        IDeviceFileInfo GetFileInfo(string path);

        string GetFileHash(string path, HashAlgorithmType algorithmType);

        IDeviceFileInfo[] GetFiles(string path);

        IDeviceFileInfo[] GetDirectories(string path);

        IDeviceFileInfo[] GetFileAndDirectories(string path);

        IAsyncTask GetThumbnail(IFileConsumer storage, string path, Size resolution, SyncCompletedHandler completed, object userState);

        IAsyncTask Search(string path, string key, SyncCompletedHandler completed, SyncPageReadHandler pageCompleted, object userState);
    }
}
