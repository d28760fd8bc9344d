using System;
using System.Drawing;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>What a backup folder tells of the phone it was made of (its Info.plist).</summary>
    internal class BackupDeviceInfo : ReadSync, IDeviceInfo
    {
        private readonly BackupDirectoryInfo info;

        public BackupDeviceInfo(BackupDirectoryInfo info)
        {
            this.info = info;
        }

        public event SyncCompletedHandler Loaded;

        public event EventHandler Changed;

        public event BatteryNotifyEventHandler BatteryNotification;

        public string DisplayName
        {
            get { return this.info.DeviceName; }
        }

        public string CustomName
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

        public string SerialNumber
        {
            get { return this.info.SerialNumber; }
        }

        public MobilePlatformID OSPlatform
        {
            get { return MobilePlatformID.iOS; }
        }

        public string OSVersion
        {
            get { return this.info.ProductVersion.ToString(); }
        }

        public Version OSVersionCode
        {
            get { return this.info.ProductVersion; }
        }

        public string Carrier
        {
            get { return null; }
        }

        public string PhoneNumber
        {
            get { return null; }
        }

        public string WiFiAddress
        {
            get { return null; }
        }

        public string IMEI
        {
            get { return null; }
        }

        public string MEID
        {
            get { return null; }
        }

        public string IMSI
        {
            get { return null; }
        }

        public string FirmwareVersion
        {
            get { return this.OSVersion; }
        }

        public Size ScreenSize
        {
            get { return Size.Empty; }
        }

        public string Language
        {
            get { return null; }
        }

        public string Country
        {
            get { return null; }
        }

        public string Locale
        {
            get { return null; }
        }

        public string TimeZone
        {
            get { return null; }
        }

        public string Baseband
        {
            get { return null; }
        }

        public string Bootloader
        {
            get { return null; }
        }

        public string BatteryLevel
        {
            get { return null; }
        }

        public BatteryStatus BatteryStatus
        {
            get { return BatteryStatus.Unknown; }
        }

        public bool HasRoot
        {
            get { return false; }
        }

        public IDeviceInfoDictionary DeviceInfoDict
        {
            get { return null; }
        }

        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.info.Load();
            SyncCompletedHandler loaded = this.Loaded;
            if (loaded != null)
            {
                loaded(this, task.GetCompletedEventArgs(true));
            }
            return true;
        }
    }
}
