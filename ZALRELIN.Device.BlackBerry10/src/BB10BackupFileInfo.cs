using System;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// A BlackBerry 10 backup file as its manifest describes it. Its data is read, through the
    /// device, from the folder it was decrypted and unpacked into (UnzipDirPath, once Decompressed).
    /// </summary>
    public class BB10BackupFileInfo : MutableFileInfo, IBBBackupFileInfo
    {
        private string blackberryId;
        private string pin;
        private string version;
        private BlackBerry10Device device;

        public BB10BackupFileInfo(string path, string blackberryId, string pin, string version)
            : base(path)
        {
            this.blackberryId = blackberryId;
            this.pin = pin;
            this.version = version;
        }

        public string FilePath
        {
            get { return fileInfo.FullName; }
        }

        public long PackageSize
        {
            get { return fileInfo.Length; }
        }

        public string UnzipDirPath { get; set; }

        public bool Decompressed { get; set; }

        /// <summary>
        /// The OS version of the backed up phone, e.g. "10.3.1.2072".
        /// </summary>
        public string OsVersion
        {
            get { return version; }
        }

        /// <summary>
        /// The release whose database layout the backup has: 10.3.1 and later as 10.3.1.
        /// </summary>
        public VersionKind ReadKind
        {
            get
            {
                Version v;
                if (!Version.TryParse(version, out v) || v < new Version(10, 2, 1))
                    return VersionKind.V10_2_0;
                if (v < new Version(10, 3))
                    return VersionKind.V10_2_1;
                if (v < new Version(10, 3, 1))
                    return VersionKind.V10_3_0;
                return VersionKind.V10_3_1;
            }
        }

        public IMobileDevice Device
        {
            get
            {
                if (device == null)
                    device = new BlackBerry10Device(this);
                return device;
            }
        }

        /// <summary>
        /// The file is read only with the key of its BlackBerry ID.
        /// </summary>
        public bool IsEncryption
        {
            get { return true; }
        }

        public bool IsBB10Packet
        {
            get { return true; }
        }

        public string BlackBerryId
        {
            get { return blackberryId; }
        }

        public string DevicePin
        {
            get { return pin; }
        }
    }
}
