// Stand-in for the iPhone's file manager over AFC: files of the stand-in phone's media folder opened as streams.
using System.IO;

namespace ZALRELIN.Device.IOS
{
    public class FileManager
    {
        private readonly IOSDevice device;

        public FileManager(IOSDevice device)
        {
            this.device = device;
        }

        public Stream Open(string path, FileStreamAccess mode, FileOptions options)
        {
            string local = this.device.GetLocalPath(IOSDevice.MediaRoot + "/" + path.TrimStart('/'));
            if ((mode & FileStreamAccess.ForWrite) == 0)
            {
                return new FileStream(local, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            this.device.IsChanged = true;
            return new FileStream(local, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, options);
        }
    }
}
