/*
 * Supplies device information for a BlackBerry 10 device object, using fixed manufacturer and
 * serial values instead of data read from a phone. Load wraps OnLoadWork in an AsyncTask and
 * starts it. That work fills the inherited fields, marks the object Loaded, bumps SyncVersion and
 * raises Loaded with the task's completion arguments. The info dictionary is filled once in the
 * constructor and kept separate from the inherited properties, which are set only when Load runs.
 */
using System;
using System.IO;

using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class DeviceInfo : DeviceInfoField, IDeviceInfo, IMobileReadSync
    {
        #region public

        #region 初始化相关

        public DeviceInfo(BlackBerry10Device device)
        {            
            // These values are fixed at construction and Load does not update them. DeviceInfoDict
            // returns this same instance.
            dict = new DeviceInfoDictionary()
            {
                { "DisplayName", "BlackBerry" },
                { "CustomName", "" },
                { "Alias", "" },
                { "Manufacturer", "BlackBerry" },
                { "SerialNumber", "4df166bc66178f7d" }
            };

            this.device = device;
            this.deviceNode = new DeviceNodeInfo();
            // Manufacturer starts empty and becomes BlackBerry only after Load has run
            // InitDeviceInfo.
            Model = string.Empty;
            Manufacturer = string.Empty;
        }

        private BlackBerry10Device device;
        private DeviceNodeInfo deviceNode;
        protected DeviceInfoDictionary dict;

        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {
        }

        #endregion
        #region 电池相关
        public BatteryStatus BatteryStatus { get; private set; }
        #endregion

        #region 设备信息相关
        public IDeviceInfoDictionary DeviceInfoDict
        {
            get { return this.dict; }
        }

        #endregion

        #region Load 相关

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            var task = this.GetLoadTask(callback, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Returns the task without starting it, so a caller using this instead of Load must call
        /// Start itself.
        /// </summary>
        public AsyncTask GetLoadTask(SyncCompletedHandler callback, object userState)
        {
            return new AsyncTask(
                OnLoadWork, null, callback, userState);
        }

        private bool OnLoadWork(AsyncTask task, object userState)
        {
            InitDeviceInfo();
            SyncState = SyncState.Loaded;
            // SyncVersion goes up by one for each completed load, so two loads leave it at 2.
            SyncVersion++;
            OnLoad(task.GetCompletedEventArgs(true));
            return true;
        }

        private void InitDeviceInfo()
        {
            this.Alias = string.Empty;
            this.Manufacturer = "BlackBerry";
            this.SerialNumber = "4df166bc66178f7d";
            // Path.GetFileNameWithoutExtension drops both the folder and the extension. A name of
            // C:\x\phone.bbb gives phone.
            this.DisplayName = Path.GetFileNameWithoutExtension(this.device.Name);
        }

        private void OnLoad(SyncCompletedEventArgs e)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // check and the call cannot lead to calling null.
            var handler = this.Loaded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Changed 相关

        private void OnChanged(EventArgs e)
        {
            var handler = this.Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #endregion

        #region auto gen    

        public bool ContainsExpertInterface()
        {
            return false;
        }

        #region IMobileSync 成员

        public SyncState SyncState { get; private set; }

        public int SyncVersion { get; private set; }

        #endregion


        public MobilePlatformID OSPlatform
        {
            get { return MobilePlatformID.BlackBerry10; }
            // The setter ignores its value, so OSPlatform always reads BlackBerry10.
            set
            {

            }
        }

        public MobileSyncSupports SyncSupports { get { return MobileSyncSupports.Backup; } }

        public event SyncCompletedHandler Loaded;
        public event EventHandler Changed;
        /// <summary>
        /// Add and remove do nothing, so subscribed handlers are not stored and this event is never
        /// raised.
        /// </summary>
        public event BatteryNotifyEventHandler BatteryNotification
        {
            add { }
            remove { }
        }

        /// <summary>
        /// 操作系统版本号
        /// </summary>
        public new Version OSVersionCode
        {
            get { return string.IsNullOrEmpty(base.OSVersionCode) ? null : new Version(base.OSVersionCode); }
            // Stores only major.minor, so 10.3.1 reads back as 10.3; the getter returns null if the base
            // string is not set and throws if it is badly formed.
            set { base.OSVersionCode = value.ToString(2); }
        }
        #endregion
    }
}
