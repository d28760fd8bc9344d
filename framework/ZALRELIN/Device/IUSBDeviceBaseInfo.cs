namespace ZALRELIN.Device
{
    public interface IUSBDeviceBaseInfo : IDeviceBaseInfo
    {
        DeviceNodeInfo DeviceNode { get; }
    }
}
