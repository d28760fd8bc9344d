namespace ZALRELIN.Device
{
    /// <summary>
    /// State of a device connection; a connection is online while Connected. The callers spell
    /// some members several ways, kept as aliases.
    /// </summary>
    public enum DeviceConnectionStatus
    {
        Disconnected = 0,
        Offline = Disconnected,
        Connecting,
        Connected,
        Online = Connected,
        Work = Connected,
        Success = Connected,
        Failed,
        Fail = Failed,
        Canceled,
        Closed,
        NeedDebug,
        NeedAuth,
        NeedPassword,
        NeedReplugSetup,
    }
}
