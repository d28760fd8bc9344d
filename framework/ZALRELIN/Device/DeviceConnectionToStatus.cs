namespace ZALRELIN.Device
{
    /// <summary>
    /// The state a connect is asked to reach; Unknown leaves it to the connection.
    /// </summary>
    public enum DeviceConnectionToStatus
    {
        Unknown = 0,
        Connected,
    }
}
