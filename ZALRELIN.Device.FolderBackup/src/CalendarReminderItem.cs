/*
 * Holds one reminder as an id and a minute count in a ReminderRecord; the constructor fixes the
 * id, and only the minutes can be changed later.
 */
namespace ZALRELIN.Device.FolderBackup
{
    class CalendarReminderItem : DataItem<ReminderRecord>, ICalendarReminderItem
    {
        public CalendarReminderItem(int id, long minutes)
        {
            Record.Id = id;
            Record.Minutes = minutes;
        }

        #region ReminderItem Members

        public int Id
        {
            get
            {
                return Record.Id;
            }
        }

        public long Minutes
        {
            get
            {
                return Record.Minutes;
            }
            set
            {
                Record.Minutes = value;
            }
        }

        #endregion
    }
}
