using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// What the connection of an archive tells of it: where it is kept and the identity of the
    /// device it holds, read from its DeviceInfo.xml.
    /// </summary>
    internal class ArchiveBaseInfo : IBackupDeviceBaseInfo
    {
        public ArchiveBaseInfo(string path)
        {
            this.Path = path;
            this.Address = path;
        }

        internal ArchiveDevice Device { get; set; }

        private IDeviceInfo Info
        {
            get { return this.Device.DeviceInfo; }
        }

        public string Id
        {
            get { return this.Path; }
        }

        public string PSN
        {
            get { return this.Info.SerialNumber; }
        }

        public string DisplayName
        {
            get { return this.Info.DisplayName; }
        }

        public string Manufacturer
        {
            get { return this.Info.Manufacturer; }
        }

        public string Brand
        {
            get { return this.Info.Brand; }
        }

        public string Model
        {
            get { return this.Info.Model; }
        }

        public MobilePlatformID OSPlatform
        {
            get { return this.Info.OSPlatform; }
        }

        public Version OSVersion
        {
            get { return this.Info.OSVersionCode; }
        }

        public DeviceWorkingMode WorkingMode
        {
            get { return DeviceWorkingMode.Normal; }
        }

        public string LargeIcon
        {
            get { return null; }
        }

        public string Address { get; set; }

        public string Path { get; set; }

        public DateTime AddedTime
        {
            get { return File.Exists(this.Path) ? File.GetCreationTime(this.Path) : Directory.GetCreationTime(this.Path); }
        }

        public DateTime ModifiedTime
        {
            get { return File.Exists(this.Path) ? File.GetLastWriteTime(this.Path) : Directory.GetLastWriteTime(this.Path); }
        }

        public void Delete()
        {
            if (this.Device != null)
            {
                this.Device.IsChanged = false;
                this.Device.Dispose();
            }
            if (File.Exists(this.Path))
            {
                File.Delete(this.Path);
            }
            else if (Directory.Exists(this.Path))
            {
                Directory.Delete(this.Path, true);
            }
        }
    }
}
