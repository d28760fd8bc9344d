// Stand-in for the services an Android phone offers over adb and its daemon: the daemon's session, the
// storage with its card wipe, the settings' factory reset, and each kind of data as a store that can be
// cleared. All of them work on the stand-in phone's folder.
using System.IO;
using ZALRELIN.Device.Android.Protocols;
using ZALRELIN.Device.Android.Settings;

namespace ZALRELIN.Device.Android
{
    public partial class AndroidDevice
    {
        private AndroidSession session;
        private AndroidStorageInfos storageInfos;
        private AndroidSettings settings;

        /// <summary>The session with the phone's daemon, through which it sends its packets.</summary>
        public AndroidSession Session
        {
            get { return this.session ?? (this.session = new AndroidSession()); }
        }

        /// <summary>What the phone tells of itself, with its serial number as adb knows it (PSN).</summary>
        public new AndroidDeviceInfo DeviceInfo
        {
            get
            {
                AndroidDeviceInfo info = base.DeviceInfo as AndroidDeviceInfo;
                if (info == null)
                {
                    base.DeviceInfo = info = new AndroidDeviceInfo(this);
                }
                return info;
            }
        }

        public new AndroidStorageInfos StorageInfos
        {
            get { return this.storageInfos ?? (this.storageInfos = new AndroidStorageInfos(this, base.StorageInfos)); }
        }

        public override IDeviceSettings Settings
        {
            get { return this.settings ?? (this.settings = new AndroidSettings(this)); }
        }

        // The daemon keeps each kind of data in a store it can get ready for a write or clear.
        public new IMobilePrepareSaveSync ContactManager
        {
            get { return (IMobilePrepareSaveSync)base.ContactManager; }
        }

        public new IMobilePrepareSaveSync CallManager
        {
            get { return (IMobilePrepareSaveSync)base.CallManager; }
        }

        public new IMobilePrepareSaveSync CalendarManager
        {
            get { return (IMobilePrepareSaveSync)base.CalendarManager; }
        }

        public new IMobilePrepareSaveSync MusicManager
        {
            get { return (IMobilePrepareSaveSync)base.MusicManager; }
        }

        public new IMobilePrepareSaveSync VideoManager
        {
            get { return (IMobilePrepareSaveSync)base.VideoManager; }
        }

        public new IMobilePrepareSaveSync PhotoManager
        {
            get { return (IMobilePrepareSaveSync)base.PhotoManager; }
        }

        /// <summary>Factory reset: the phone's data and its whole storage are cleared.</summary>
        public IAsyncTask ResetFactory(SyncCompletedHandler completed = null, object userState = null)
        {
            return ((IRestoreFactorySettings)this.Settings).RestoreFactory(RestoreFactoryOptions.None, completed, userState);
        }

        /// <summary>Where the phone keeps a package's private data (/data/data/&lt;package&gt;).</summary>
        internal string GetAppDataFolder(string packageName)
        {
            return this.GetLocalPath("/data/data/" + packageName);
        }

        /// <summary>Deletes every file and folder under the device path, keeping the folder itself.</summary>
        internal void ClearFolder(string devicePath)
        {
            DirectoryInfo folder = new DirectoryInfo(this.GetLocalPath(devicePath));
            if (folder.Exists)
            {
                foreach (FileSystemInfo entry in folder.GetFileSystemInfos())
                {
                    if (entry is DirectoryInfo)
                    {
                        ((DirectoryInfo)entry).Delete(true);
                    }
                    else
                    {
                        entry.Delete();
                    }
                }
                this.IsChanged = true;
            }
        }
    }
}
