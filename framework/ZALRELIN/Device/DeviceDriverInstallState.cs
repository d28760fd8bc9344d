namespace ZALRELIN.Device
{
    /// <summary>
    /// State of the PC driver a device needs; nothing here installs drivers.
    /// </summary>
    public enum DeviceDriverInstallState
    {
        Unknown = 0,
    }
}
