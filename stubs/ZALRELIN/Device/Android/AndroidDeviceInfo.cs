// Stand-in for what an Android phone tells of itself: the stand-in phone's DeviceInfo.xml, with the serial
// number adb lists it by.
using ZALRELIN.Device.Backup.Archive;

namespace ZALRELIN.Device.Android
{
    public class AndroidDeviceInfo : ArchiveDeviceInfo
    {
        public AndroidDeviceInfo(AndroidDevice device)
            : base(device)
        {
        }

        /// <summary>The serial number adb knows the phone by.</summary>
        public string PSN
        {
            get { return this.SerialNumber; }
        }
    }
}
