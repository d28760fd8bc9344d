/*
 * Describes a backup-based device. It fills the inherited identity fields from the device
 * connection's bundle info or from the backup file name, records some of them in a
 * DeviceInfoDictionary, and marks itself Loaded. The constructor runs this fill synchronously.
 * Load and GetLoadTask wrap the same step in an AsyncTask that then raises the Loaded event.
 * Because the fill returns early once SyncState is Loaded, later loads repeat no work and only
 * signal completion.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.Quavilor
{
    internal class DeviceInfo : DeviceInfoField, IDeviceInfo, IMobileReadSync
    {
        #region private field

        private QuavilorBackupDevice device;
        /// <summary>
        /// Filled once by InitDeviceInfo and handed out by DeviceInfoDict. Nothing else in the
        /// class adds to it or removes from it.
        /// </summary>
        protected DeviceInfoDictionary dict = new DeviceInfoDictionary();

        private DeviceNodeInfo deviceNode = null;

        #endregion private field

        #region Construct

        /// <summary>
        /// Calls InitDeviceInfo before returning, so a new instance already has SyncState Loaded
        /// and a filled dictionary. The device must be non-null and have a Connection, because
        /// InitDeviceInfo dereferences both.
        /// </summary>
        public DeviceInfo(QuavilorBackupDevice device)
        {
            this.device = device;

            this.deviceNode = new DeviceNodeInfo();

            InitDeviceInfo();
        }

        public bool ContainsExpertInterface()
        {
            return false;
        }

        #endregion Construct

        #region Method

        private string ProductTypeToModel(string productType, out string simpleModel)
        {
            simpleModel = string.Empty;
            for (int i = 0; i < productType.Length - 1; i++)
            {
                if (char.IsNumber(productType[i]))
                {
                    string productName = productType.Substring(0, i);
                    string modelName = string.Empty;
                    string[] numbers = productType.Substring(i).Split(new char[] { ',' });
                    int major = 0;
                    int minor = 0;
                    string format = "{0} {1}";
                    if (numbers.Length >= 2)
                    {
                        int.TryParse(numbers[0], out major);
                        int.TryParse(numbers[1], out minor);
                        switch (productName)
                        {
                            case "iPhone":
                                switch (major)
                                {
                                    case 1:
                                        if (minor == 1)
                                            modelName = "1G";
                                        else if (minor == 2)
                                            modelName = "3G";
                                        break;
                                    case 2:
                                        modelName = "3GS";
                                        break;
                                    case 3:
                                        if (minor == 2)
                                            modelName = "4 Verizon";
                                        else if (minor == 3)
                                            modelName = "4 CDMA";
                                        else
                                            modelName = "4";
                                        simpleModel = "4";
                                        break;
                                    case 4:
                                        modelName = "4s";
                                        break;
                                    case 5:
                                        if (minor == 3)
                                        {
                                            modelName = "5c (GSM)";
                                            simpleModel = "5c";
                                        }
                                        else if (minor == 4)
                                        {
                                            modelName = "5c";
                                        }
                                        else
                                        {
                                            modelName = "5";
                                        }
                                        break;
                                    case 6:
                                        if (minor == 1)
                                        {
                                            modelName = "5s (GSM)";
                                            simpleModel = "5s";
                                        }
                                        else
                                        {
                                            modelName = "5s";
                                        }
                                        break;
                                    default:
                                        modelName = string.Format("{0}", major);
                                        break;
                                }
                                break;
                            case "iPod":
                                modelName = string.Format("Touch {0}G", major);
                                break;
                            case "iPad":
                                switch (major)
                                {
                                    case 1:
                                        modelName = string.Empty;
                                        break;
                                    case 2:
                                        switch (minor)
                                        {
                                            case 1:
                                                modelName = "2 (WiFi)";
                                                simpleModel = "2";
                                                break;
                                            case 2:
                                                modelName = "2 (GSM)";
                                                simpleModel = "2";
                                                break;
                                            case 3:
                                                modelName = "2 (CDMA)";
                                                simpleModel = "2";
                                                break;
                                            case 5:
                                                modelName = "Mini";
                                                break;
                                        }
                                        break;
                                    case 3:
                                        if (minor == 4)
                                        {
                                            modelName = "4";
                                        }
                                        else
                                        {
                                            format = "{1} {0}";
                                            modelName = "New";
                                        }
                                        break;
                                    case 4:
                                        format = "{0} {1}";
                                        if (minor == 4)
                                        {
                                            modelName = "Mini2";
                                            simpleModel = "Mini2";
                                        }
                                        else
                                        {
                                            modelName = "Air";
                                        }
                                        break;
                                    default:
                                        modelName = string.Format("{0}", major);
                                        break;
                                }
                                break;
                        }
                    }
                    if (string.IsNullOrEmpty(simpleModel))
                    {
                        simpleModel = string.Format(format, productName, modelName);
                    }
                    else
                    {
                        simpleModel = string.Format(format, productName, simpleModel);
                    }
                    return string.Format(format, productName, modelName);
                }
            }
            return productType;
        }

        private void InitDeviceInfo()
        {
            // Guards against a second fill. The constructor has already run this, and without the
            // check the Load work would add the same dictionary keys again.
            if (SyncState == SyncState.Loaded)
                return;

            // Bundle info wins when it is present. Empty values from it are caught by the
            // fallbacks below, not replaced by the file name.
            if (device.Connection.BatchInfo != null && device.Connection.BatchInfo.BundleInfo != null)
            {
                this.Model = device.Connection.BatchInfo.BundleInfo.ModelName;
                this.DisplayName = device.Connection.BatchInfo.BundleInfo.UserInputName;
            }
            else
            {
                // Takes the backup file name up to the first underscore: "Phone_backup.bk" gives
                // "Phone". A name without '_' is used whole, extension included, so "data.bk"
                // stays "data.bk".
                this.Model = this.DisplayName = System.IO.Path.GetFileName(device.BackupFilePath).Split(new char[] { '_' })[0];
            }
            // Both names fall back to a fixed label, so neither is empty after these two checks.
            if (string.IsNullOrEmpty(this.Model))
            {
                this.Model = "Quavilor";
            }
            if (string.IsNullOrEmpty(this.DisplayName))
            {
                this.DisplayName = "Quavilor";
            }
            this.OSPlatform = MobilePlatformID.iOS;
            this.Manufacturer = "Quavilor";

            // When this runs from the constructor, only DisplayName and Manufacturer have been
            // assigned. The other entries are added with the properties' default null.
            dict.Add("ID", this.Id);
            dict.Add("PSN", this.PSN);
            dict.Add("DisplayName", this.DisplayName);
            dict.Add("CustomName", this.CustomName);
            dict.Add("Alias", this.Alias);
            dict.Add("Manufacturer", this.Manufacturer);
            dict.Add("SerialNumber", this.SerialNumber);
            dict.Add("OSVersion", this.OSVersion);
            dict.Add("IMEI", this.IMEI);
            // Set only after every entry has been added, so an exception earlier in the fill
            // leaves SyncState unchanged.
            SyncState = SyncState.Loaded;
        }

        private void OnLoad(SyncCompletedEventArgs e)
        {
            // Copies the delegate to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            SyncCompletedHandler handler = Loaded;
            if (handler != null)
                handler(this, e);
        }

        private void OnChanged(EventArgs e)
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, e);
        }

        #region Interface Loader
        /// <summary>
        /// Starts the task from GetLoadTask right away and returns it. Callers who want to start
        /// the task themselves use GetLoadTask directly.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            AsyncTask asyncTask = GetLoadTask(callback, userState);
            asyncTask.Start();
            return asyncTask;
        }

        public AsyncTask GetLoadTask(SyncCompletedHandler callback, object userState)
        {
            return new AsyncTask(new AsyncTaskWorkCallback(OnLoadWork), null, callback, userState);
        }

        /// <summary>
        /// Runs on the task. The fill is normally a no-op because the constructor already loaded,
        /// but the Loaded event still fires with completed arguments, and the work reports success.
        /// </summary>
        private bool OnLoadWork(AsyncTask task, object userState)
        {
            InitDeviceInfo();
            OnLoad(task.GetCompletedEventArgs(true));
            return true;
        }
        #endregion Interface Loader

        #endregion Method

        #region IDeviceInfo Members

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

        public event SyncCompletedHandler Loaded;

        public event EventHandler Changed;



        public MobilePlatformID OSPlatform
        {
            get
            {
                return MobilePlatformID.WebOS;
            }
            set
            {
            }
        }

        /// <summary>
        /// Re-declares the base's string property as a Version. The base stores only the
        /// major.minor text.
        /// </summary>
        public Version OSVersionCode
        {
            get
            {
                // Null if the stored text is not set; throws if it is not a valid version string.
                return base.OSVersionCode == null ? null : new Version(base.OSVersionCode);
            }
            set
            {
                // Keeps two components: new Version(7, 1, 2) is stored as "7.1" and read back as
                // 7.1. A null value throws here.
                base.OSVersionCode = value.ToString(2);
            }
        }

        /// <summary>
        /// Advertises base information as the only kind of sync supported.
        /// </summary>
        public MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.BASE_INFO;
            }
        }

        public BatteryStatus BatteryStatus
        {
            get;
            private set;
        }

        public event BatteryNotifyEventHandler BatteryNotification
        {
            add { }
            remove { }
        }

        public bool IsUnknown
        {
            get;
            private set;
        }

        public bool IsNew
        {
            get;
            private set;
        }

        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {
        }

        public DeviceDriverInstallState DriverInstallState { get; set; }

        #endregion IDeviceInfo Members

        #region 3.0 New Feature

        public IDeviceInfoDictionary DeviceInfoDict
        {
            get
            {
                return dict;
            }
        }

        /// <summary>
        /// Reports the current clock on every read, so the value changes between calls and does not
        /// follow any actual modification.
        /// </summary>
        public DateTime ModifiedTime { get { return DateTime.Now; } }

        #endregion 3.0 New Feature
    }
}
