using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The reminders of the backup: CalendarItem rows of entity type 3.</summary>
    internal class ReminderList : BackupDBList<Reminder, IReminder>, IReminderList
    {
        public ReminderList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.CalendarDBFullPath; }
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (CalendarItemRecord record in db.ExecuteDataList<CalendarItemRecord>(
                "select ROWID as Id, summary as Summary from CalendarItem where entity_type = 3 order by ROWID"))
            {
                this.ListAdd(new Reminder(record));
            }
        }
    }
}
