using System;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class ContactGroupRecord : ArchiveRecord
    {
        public string Name { get; set; }

        public string AccountName { get; set; }

        public string AccountType { get; set; }
    }
}
