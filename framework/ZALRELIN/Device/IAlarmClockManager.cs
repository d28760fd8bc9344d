namespace ZALRELIN.Device
{
    public interface IAlarmClockManager
    {
    }
}
