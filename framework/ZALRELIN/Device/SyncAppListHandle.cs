namespace ZALRELIN.Device
{
    /// <summary>
    /// Told of each app a list transfer could not move to the destination device.
    /// </summary>
    public delegate void SyncAppListHandle(IDeviceAppItem failedApp, object userState);
}
