namespace ZALRELIN.Device.iTunesBackup
{
    internal class ReminderManager : IReminderManager
    {
        public ReminderManager(iTunesBackupDevice device)
        {
            this.Reminders = new ReminderList(device);
        }

        public IReminderList Reminders { get; private set; }
    }
}
