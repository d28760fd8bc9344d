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

        /// <summary>What the phone tells of itself, as lockdown gives it.</summary>
        public new DeviceInfo DeviceInfo
        {
            get
            {
                DeviceInfo info = base.DeviceInfo as DeviceInfo;
                if (info == null)
                {
                    base.DeviceInfo = info = new DeviceInfo(this);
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

        /// <summary>Whether the phone lets its system files be read for the useless-file scan (it does).</summary>
        public bool IsSupportUselessRead
        {
            get { return true; }
        }
    }
}
