namespace ZALRELIN.Device
{
    /// <summary>
    /// Battery state a device reports; none of the devices here reports one.
    /// </summary>
    public enum BatteryStatus
    {
        Unknown = 0,
    }
}
