// Stand-in for what lockdown tells of an iPhone: the stand-in phone's DeviceInfo.xml.
using ZALRELIN.Device.Backup.Archive;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class DeviceInfo : ArchiveDeviceInfo
    {
        public DeviceInfo(IOSDevice device)
            : base(device)
        {
        }
    }
}
