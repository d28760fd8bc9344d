// Stand-in for what the USB layer tells of a plugged phone: the stand-in phone's identity, read from its folder.
using System;

namespace ZALRELIN.Device
{
    public class PhoneBaseInfo : IUSBDeviceBaseInfo
    {
        private readonly IMobileDevice phone;

        public PhoneBaseInfo(IMobileDevice phone, string folder)
        {
            this.phone = phone;
            this.Address = folder;
            this.DeviceNode = new DeviceNodeInfo { WpdName = string.Empty };
        }

        /// <summary>The phone's serial number, as USB reports it.</summary>
        public string Id
        {
            get { return this.phone.DeviceInfo.SerialNumber; }
        }

        public string PSN
        {
            get { return this.phone.DeviceInfo.SerialNumber; }
        }

        public string DisplayName
        {
            get { return this.phone.DeviceInfo.DisplayName; }
        }

        public string Manufacturer
        {
            get { return this.phone.DeviceInfo.Manufacturer; }
        }

        public string Brand
        {
            get { return this.phone.DeviceInfo.Brand; }
        }

        public string Model
        {
            get { return this.phone.DeviceInfo.Model; }
        }

        public MobilePlatformID OSPlatform
        {
            get { return this.phone.DeviceInfo.OSPlatform; }
        }

        public Version OSVersion
        {
            get { return this.phone.DeviceInfo.OSVersionCode; }
        }

        public DeviceWorkingMode WorkingMode
        {
            get { return DeviceWorkingMode.Normal; }
        }

        public string LargeIcon
        {
            get { return null; }
        }

        public string Address { get; set; }

        public DeviceNodeInfo DeviceNode { get; private set; }
    }
}
