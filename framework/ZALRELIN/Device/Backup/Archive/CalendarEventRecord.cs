using System;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class CalendarEventRecord : ArchiveRecord
    {
        public string Title { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int CalendarId { get; set; }

        public string CalendarName { get; set; }

        public string SyncId { get; set; }

        public string AccountName { get; set; }

        public string AccountType { get; set; }
    }
}
