using System;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The events of the backup's Calendar.sqlitedb.</summary>
    internal class CalendarEventList : BackupDBList<CalendarEvent, ICalendarEvent>, ICalendarEventList
    {
        public CalendarEventList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.CalendarDBFullPath; }
        }

        public ICalendarEvent Find(int id)
        {
            foreach (CalendarEvent item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>A backup is not written event by event.</summary>
        public ICalendarEvent Add()
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (CalendarItemRecord record in db.ExecuteDataList<CalendarItemRecord>(
                "select i.ROWID as Id, i.summary as Summary, i.start_date as StartDate, i.end_date as EndDate, i.calendar_id as CalendarId, " +
                "c.title as CalendarName from CalendarItem i left join Calendar c on c.ROWID = i.calendar_id where ifnull(i.entity_type, 2) = 2 order by i.start_date"))
            {
                this.ListAdd(new CalendarEvent(record));
            }
        }
    }
}
