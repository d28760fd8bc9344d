// Stand-in for the services an iPhone offers over usbmux/lockdown: its base device (lockdown, AFC, the
// backup service) and its USB connection. They work on the stand-in phone's folder; the backup the phone
// hands over is the iTunes-style backup kept in the folder's Backup subfolder.
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS
{
    public partial class IOSDevice
    {
        /// <summary>The subfolder of the phone's folder holding its iTunes-style backup (Manifest.db and the hashed files).</summary>
        public const string BackupFolderName = "Backup";

        private AMDevice baseDevice;
        private IOSUSBConnection iosConnection;
        private AppManager appManager;
        private PhotoManager photoManager;

        /// <summary>What the phone tells of itself, as lockdown gives it.</summary>
        public new Protocols.DeviceInfo DeviceInfo
        {
            get
            {
                Protocols.DeviceInfo info = base.DeviceInfo as Protocols.DeviceInfo;
                if (info == null)
                {
                    base.DeviceInfo = info = new Protocols.DeviceInfo(this);
                }
                return info;
            }
        }

        public AMDevice BaseDevice
        {
            get { return this.baseDevice ?? (this.baseDevice = new AMDevice(this)); }
        }

        public IOSUSBConnection IOSConnection
        {
            get { return this.iosConnection ?? (this.iosConnection = new IOSUSBConnection(this)); }
        }

        /// <summary>The phone's apps as installation_proxy lists them.</summary>
        public new AppManager AppManager
        {
            get { return this.appManager ?? (this.appManager = new AppManager(this)); }
        }

        /// <summary>The phone's photo library.</summary>
        public new PhotoManager PhotoManager
        {
            get { return this.photoManager ?? (this.photoManager = new PhotoManager(this)); }
        }

        /// <summary>Whether the phone lets its system files be read for the useless-file scan (it does).</summary>
        public bool IsSupportUselessRead
        {
            get { return true; }
        }
    }
}
