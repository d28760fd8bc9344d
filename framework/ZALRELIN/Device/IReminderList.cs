namespace ZALRELIN.Device
{
    public interface IReminderList : IMobileList<IReminder>, IMobileReadSync
    {
    }
}
