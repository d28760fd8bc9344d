// Stand-in for adb's error: the phone is listed but offline.
using System;

namespace ZALRELIN.Device.Android
{
    public class AdbDeviceOfflineException : Exception
    {
        public AdbDeviceOfflineException()
            : base("device offline")
        {
        }
    }
}
