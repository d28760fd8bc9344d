using System;

namespace ZALRELIN.Device.Management
{
    public static class DeviceConnectionHelper
    {
        /// <summary>
        /// Connects a device that needs no window of the program to confirm anything.
        /// </summary>
        public static IAsyncTask BeginConnect(IDeviceConnection connection)
        {
            return connection.BeginConnect(DeviceConnectionToStatus.Connected, IntPtr.Zero);
        }
    }
}
