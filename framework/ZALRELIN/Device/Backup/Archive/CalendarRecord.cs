using System;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class CalendarRecord : ArchiveRecord
    {
        public string Title { get; set; }

        public string AccountName { get; set; }

        public string AccountType { get; set; }
    }
}
