/*
 * Treats a backup file on disk as a device. The Device getter builds a BlackBerryDevice from the
 * file's full path on first access and caches it. Delete disconnects and disposes that cached
 * device before calling the base Delete. PackageSize is the file length, and the BB10, ID, PIN and
 * Decompressed properties return fixed values.
 */
namespace ZALRELIN.Device.BlackBerry.Archive
{
    public class BackupFileInfo : MutableFileInfo, IBBBackupFileInfo
    {
        private BlackBerryDevice device;
        public BackupFileInfo(string filePath)
            : base(filePath)
        {
        }

        public string FilePath
        {
            get
            {
                return fileInfo.FullName;
            }
        }

        public override void Delete()
        {
            if (device != null)
            {
                device.DisConnect();
                device.Dispose();
                device = null;
            }
            base.Delete();
        }

        public IMobileDevice Device
        {
            get
            {
                if (device == null)
                {
                    device = new BlackBerryDevice(fileInfo.FullName);
                }
                return device;
            }
        }
        public bool IsEncryption
        {
            // Reads only the cached device and never creates it, so this is false until Device has
            // been read once.
            get { return device != null ? device.FileManager.IsEncryption : false; }
        }
        public long PackageSize
        {
            get { return fileInfo.Length; }
        }
        public bool IsBB10Packet
        {
            get { return false; }
        }
        public string BlackBerryId
        {
            get { return string.Empty; }
        }
        public string DevicePin
        {
            get { return string.Empty; }
        }

        public bool Decompressed
        {
            get { return true; }
        }
    }
}
