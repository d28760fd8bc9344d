namespace ZALRELIN.Device
{
    public delegate void DeviceConnectingEventHandler(object sender, DeviceConnectingEventArgs e);
}
