// Stand-in for adb's error: the phone has not authorized this computer yet.
using System;

namespace ZALRELIN.Device.Android
{
    public class DeviceNeedAuthException : Exception
    {
        public DeviceNeedAuthException()
            : base("device unauthorized")
        {
        }
    }
}
