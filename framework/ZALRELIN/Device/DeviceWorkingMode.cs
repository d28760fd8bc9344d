namespace ZALRELIN.Device
{
    public enum DeviceWorkingMode
    {
        Normal = 0,
        Recovery,
        DFU,
    }
}
