// Stand-in for what lockdown tells of an iPhone: the stand-in phone's version and model.
using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class AMDeviceInfo
    {
        private readonly IOSDevice phone;

        public AMDeviceInfo(IOSDevice phone)
        {
            this.phone = phone;
        }

        public Version ProductVersion
        {
            get { return this.phone.DeviceInfo.OSVersionCode ?? new Version(14, 0); }
        }

        public string ProductType
        {
            get { return this.phone.DeviceInfo.Model; }
        }
    }
}
