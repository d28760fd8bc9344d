namespace ZALRELIN.Device
{
    public enum DeviceDriverInstallState
    {
        Unknown = 0,
        Installed,
    }
}
