// Stand-in for adb's error: no phone of that serial number is plugged in.
using System;

namespace ZALRELIN.Device.Android
{
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException()
            : base("device not found")
        {
        }
    }
}
