using System;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class SmsThreadRecord : ArchiveRecord
    {
        public string[] Numbers { get; set; }

        public DateTime Time { get; set; }
    }
}
