namespace ZALRELIN.Device
{
    public enum WaitReadyState
    {
        DeviceWorking = 0,
        Trusted,
    }
}
