namespace ZALRELIN.Device
{
    public enum BatteryStatus
    {
        Unknown = 0,
        Charging,
        Discharging,
        Full,
    }
}
