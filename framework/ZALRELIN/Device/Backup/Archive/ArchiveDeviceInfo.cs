using System;
using System.Drawing;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>What an archive tells of the device it holds, read from its DeviceInfo.xml.</summary>
    public class ArchiveDeviceInfo : ReadSync, IDeviceInfo
    {
        private DeviceInfoRecord record;

        public ArchiveDeviceInfo(ArchiveDevice device)
        {
            this.Device = device;
        }

        public event SyncCompletedHandler Loaded;

        public event EventHandler Changed;

        public event BatteryNotifyEventHandler BatteryNotification;

        protected ArchiveDevice Device { get; private set; }

        /// <summary>The record of the file, read when first asked for.</summary>
        public DeviceInfoRecord Record
        {
            get
            {
                lock (this.Device.SyncRoot)
                {
                    return this.record ?? (this.record = this.Read());
                }
            }
            protected set
            {
                this.record = value;
            }
        }

        public string DisplayName
        {
            get { return this.Record.DisplayName ?? string.Empty; }
        }

        public string CustomName
        {
            get { return this.DisplayName; }
        }

        public string Manufacturer
        {
            get { return this.Record.Manufacturer ?? string.Empty; }
        }

        public string Brand
        {
            get { return this.Record.Brand ?? string.Empty; }
        }

        public string Model
        {
            get { return this.Record.Model ?? string.Empty; }
        }

        public string Carrier
        {
            get { return string.Empty; }
        }

        public string PhoneNumber
        {
            get { return this.Record.PhoneNumber ?? string.Empty; }
        }

        public string SerialNumber
        {
            get { return this.Record.SerialNumber ?? string.Empty; }
        }

        public string WiFiAddress
        {
            get { return string.Empty; }
        }

        public string IMEI
        {
            get { return this.Record.IMEI ?? string.Empty; }
        }

        public string MEID
        {
            get { return string.Empty; }
        }

        public string IMSI
        {
            get { return string.Empty; }
        }

        public MobilePlatformID OSPlatform
        {
            get { return this.Record.OSPlatform; }
        }

        public string OSVersion
        {
            get { return this.Record.OSVersion ?? string.Empty; }
        }

        public Version OSVersionCode
        {
            get
            {
                Version version;
                return Version.TryParse(this.OSVersion, out version) ? version : new Version(0, 0);
            }
        }

        public string FirmwareVersion
        {
            get { return this.OSVersion; }
        }

        public Size ScreenSize
        {
            get { return new Size(this.Record.ScreenWidth, this.Record.ScreenHeight); }
        }

        public string Language
        {
            get { return string.Empty; }
        }

        public string Country
        {
            get { return string.Empty; }
        }

        public string Locale
        {
            get { return string.Empty; }
        }

        public string TimeZone
        {
            get { return string.Empty; }
        }

        public string Baseband
        {
            get { return string.Empty; }
        }

        public string Bootloader
        {
            get { return string.Empty; }
        }

        public string BatteryLevel
        {
            get { return string.Empty; }
        }

        public BatteryStatus BatteryStatus
        {
            get { return BatteryStatus.Unknown; }
        }

        public bool HasRoot
        {
            get { return this.Record.HasRoot; }
        }

        public IDeviceInfoDictionary DeviceInfoDict
        {
            get
            {
                DeviceInfoDictionary dict = new DeviceInfoDictionary();
                dict["DeviceName"] = this.DisplayName;
                dict["Manufacturer"] = this.Manufacturer;
                dict["Model"] = this.Model;
                dict["ProductVersion"] = this.OSVersion;
                dict["SerialNumber"] = this.SerialNumber;
                dict["PhoneNumber"] = this.PhoneNumber;
                dict["IMEI"] = this.IMEI;
                return dict;
            }
        }

        /// <summary>Takes the identity the connection knows for what the file leaves empty.</summary>
        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {
            DeviceInfoRecord r = this.Record;
            r.DisplayName = r.DisplayName ?? baseInfo.DisplayName;
            r.Manufacturer = r.Manufacturer ?? baseInfo.Manufacturer;
            r.Brand = r.Brand ?? baseInfo.Brand;
            r.Model = r.Model ?? baseInfo.Model;
            r.SerialNumber = r.SerialNumber ?? baseInfo.PSN;
            if (r.OSPlatform == MobilePlatformID.Unknown)
            {
                r.OSPlatform = baseInfo.OSPlatform;
            }
        }

        public override AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = base.GetLoadTask(completed, userState);
            task.Completed += (sender, e) =>
            {
                SyncCompletedHandler handler = this.Loaded;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
            return task;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            lock (this.Device.SyncRoot)
            {
                this.record = this.Read();
            }
            this.OnChanged();
            return true;
        }

        protected void OnChanged()
        {
            EventHandler handler = this.Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private DeviceInfoRecord Read()
        {
            return RecordFile.ReadOne<DeviceInfoRecord>(this.Device.GetDataFile(ArchiveDevice.DeviceInfoFileName)) ?? new DeviceInfoRecord();
        }
    }
}
