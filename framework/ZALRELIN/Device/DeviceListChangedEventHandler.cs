namespace ZALRELIN.Device
{
    /// <summary>
    /// A device joined or left DeviceManager.Devices.
    /// </summary>
    public delegate void DeviceListChangedEventHandler(IMobileDevice device);
}
