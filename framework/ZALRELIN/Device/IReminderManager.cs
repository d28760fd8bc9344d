namespace ZALRELIN.Device
{
    public interface IReminderManager
    {
    }
}
