using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>What a backup folder tells of the phone it was made of, from its Info.plist.</summary>
    internal class BackupBaseInfo : IDeviceBaseInfo
    {
        private readonly BackupDirectoryInfo info;

        public BackupBaseInfo(BackupDirectoryInfo info)
        {
            this.info = info;
        }

        public string Id
        {
            get { return this.info.FullName; }
        }

        public string PSN
        {
            get { return this.info.SerialNumber; }
        }

        public string DisplayName
        {
            get { return this.info.DeviceName; }
        }

        public string Manufacturer
        {
            get { return "Apple"; }
        }

        public string Brand
        {
            get { return "Apple"; }
        }

        public string Model
        {
            get { return this.info.ProductType; }
        }

        public MobilePlatformID OSPlatform
        {
            get { return MobilePlatformID.iOS; }
        }

        public Version OSVersion
        {
            get { return this.info.ProductVersion; }
        }

        public DeviceWorkingMode WorkingMode
        {
            get { return DeviceWorkingMode.Normal; }
        }

        public string LargeIcon
        {
            get { return null; }
        }

        public string Address
        {
            get { return this.info.FullName; }
            set { }
        }
    }
}
