namespace ZALRELIN.Device.Connection
{
    /// <summary>
    /// Connection to a device with no hardware behind it, such as a backup opened as a device.
    /// </summary>
    public abstract class VirtualDeviceConnection : DeviceConnection
    {
        protected VirtualDeviceConnection(IDeviceBaseInfo deviceInfo, DeviceConnectionMode mode)
            : base(deviceInfo, mode)
        {
        }
    }
}
