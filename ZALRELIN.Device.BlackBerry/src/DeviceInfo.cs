namespace ZALRELIN.Device.BlackBerry
{
    using System;
    using System.IO;

    internal class DeviceInfo : DeviceInfoField, IDeviceInfo, IMobileReadSync
    {
        private BlackBerryDevice device;

        protected DeviceInfoDictionary dict;

        #region IDeviceInfo implements
        /// <summary>
        /// Initialize a new <see cref="DeviceInfo"/> instance.
        /// </summary>
        public DeviceInfo(BlackBerryDevice device)
        {
            // Fills the platform dictionary with fixed values; the serial number is a constant
            // string.
            var dictionary = new DeviceInfoDictionary();
            dictionary.Add("DisplayName", "BlackBerry");
            dictionary.Add("CustomName", "");
            dictionary.Add("Alias", "");
            dictionary.Add("Manufacturer", "BlackBerry");
            dictionary.Add("SerialNumber", "4df166bc66178f7d");

            dict = dictionary;
            this.device = device;
            // Manufacturer stays empty until InitDeviceInfo runs in the load task.
            this.Model = string.Empty;
            this.Manufacturer = string.Empty;
        }

        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {

        }

        /// <summary>
        /// Raised after device info has been loaded.
        /// </summary>
        public event SyncCompletedHandler Loaded;

        /// <summary>
        /// Raised when device info values are changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raised when device battery status is changed.
        /// </summary>
        public event BatteryNotifyEventHandler BatteryNotification
        {
            // Battery changes are never reported, so handlers added here are ignored.
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Gets the battery status.
        /// </summary>
        public BatteryStatus BatteryStatus { get; private set; }

        /// <summary>
        /// Gets the device info dictionary which stores all the platform spesific values.
        /// </summary>
        public IDeviceInfoDictionary DeviceInfoDict
        {
            get { return dict; }

        }

        /// <summary>
        /// Gets the operating system version.
        /// </summary>
        public new Version OSVersionCode
        {
            get { return base.OSVersionCode == null ? null : new Version(base.OSVersionCode); }
            // Stores only the major and minor parts, for example 10.3.1 becomes "10.3". The getter
            // then needs a value that Version can parse.
            set { base.OSVersionCode = value.ToString(2); }
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {

            // Creates the task and starts it; GetLoadTask returns the task without starting it.
            AsyncTask task = GetLoadTask(callback, userState);
            task.Start();
            return task;
        }

        public AsyncTask GetLoadTask(SyncCompletedHandler callback, object userState)
        {
            return new AsyncTask(OnLoadWork, null, callback, userState);
        }

        private bool OnLoadWork(AsyncTask task, object userState)
        {
            InitDeviceInfo();
            SyncState = SyncState.Loaded;
            SyncVersion++;

            // The Loaded event is raised on the task's thread once the fields are set.
            OnLoad(task.GetCompletedEventArgs(true));

            return true;
        }

        private void InitDeviceInfo()
        {
            if (device.Connection != null)
            {
                // The display name is the backup file's name without its extension.
                this.DisplayName = Path.GetFileNameWithoutExtension(device.Connection.Path);
            }

            this.Manufacturer = "BlackBerry";
        }

        /// <summary>
        /// Raise the <see cref="Loaded"/> event.
        /// </summary>
        /// <param name="e"></param>
        private void OnLoad(SyncCompletedEventArgs e)
        {
            SyncCompletedHandler loaded = Loaded;

            if (loaded != null)
            {
                loaded(this, e);
            }
        }

        /// <summary>
        /// Raise the <see cref="Changed"/> event.
        /// </summary>
        /// <param name="e"></param>
        private void OnChanged(EventArgs e)
        {
            EventHandler changed = Changed;

            if (changed != null)
            {
                changed(this, e);
            }
        }

        public bool ContainsExpertInterface()
        {
            return false;
        }

        public SyncState SyncState
        {
            get;
            private set;
        }

        public int SyncVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the operating system platform
        /// </summary>
        public MobilePlatformID OSPlatform
        {
            get
            {
                // Always reports BlackBerry 10; assigning a value has no effect.
                return MobilePlatformID.BlackBerry_10;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Gets what type of sync is supported by the device.
        /// The sync support kinds.
        /// </summary>
        public MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.PhoneSync;
            }
        }

        #endregion IDeviceInfo implements
    }

    /// <summary>
    /// 设备信息字段
    /// </summary>
    [System.Reflection.Obfuscation]
    internal class DeviceInfoField
    {
        /// <summary>
        /// Gets an display name of the device.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Gets an user defined name of the device.
        /// </summary>
        public string CustomName { get; set; }
        /// <summary>
        /// Gets an alias name of the user.
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Gets an manufacturer name of the device instance.
        /// </summary>
        public string Manufacturer { get; set; }
        /// <summary>
        /// Gets an brand name of the device instance.
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// Gets an model name of the device instance.
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// Gets an wireless carrier name of the device.
        /// </summary>
        public string Carrier { get; set; }
        /// <summary>
        /// Gets an phone number of the device instance.
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Gets an serial number of the device instance.
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// Gets an wifi address of the device instance.
        /// </summary>
        public string WiFiAddress { get; set; }
        /// <summary>
        /// Gets an imei of the device instance.
        /// </summary>
        public string IMEI { get; set; }
        /// <summary>
        /// Gets an meid of the device instance.
        /// </summary>
        public string MEID { get; set; }
        /// <summary>
        /// Gets an imsi of the device instance.
        /// </summary>
        public string IMSI { get; set; }
        /// <summary>
        /// Gets an OS platform type of the device instance.
        /// </summary>
        public MobilePlatformID OSPlatform { get; set; }
        /// <summary>
        /// Gets an OS version of the device instance.
        /// </summary>
        public string OSVersion { get; set; }
        /// <summary>
        /// Gets an OS version code of the device instance.
        /// </summary>
        public string OSVersionCode { get; set; }
        /// <summary>
        /// Gets an firmware version of the device instance.
        /// </summary>
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// Gets an pixel dimensions of the main display in this platform instance.
        /// </summary>
        public System.Drawing.Size ScreenSize { get; set; }
        /*
         * Device location
         */
        /// <summary>
        /// Gets an language (locale) of the device instance.
        /// </summary>
        public string Language { get; set; }
        /// <summary>
        /// Gets an country of the device instance.
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Gets an baseband of the device instance.
        /// </summary>
        public string Baseband { get; set; }
        /// <summary>
        /// Gets an bootloader of the device instance.
        /// </summary>
        public string Bootloader { get; set; }
        /// <summary>
        /// Gets an battery level of the device instance.
        /// </summary>
        public string BatteryLevel { get; set; }
        /// <summary>
        /// Gets an boolean value that indicates whether root the device instance.
        /// </summary>
        public bool HasRoot { get; set; }
        /// <summary>
        /// Gets an timezone of the device instance.
        /// </summary>
        public string TimeZone { get; set; }
        /// <summary>
        /// Gets an locale of the device instance.
        /// </summary>
        public string Locale { get; set; }
    }
  
}
