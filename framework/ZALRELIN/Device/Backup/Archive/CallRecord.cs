using System;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class CallRecord : ArchiveRecord
    {
        public string Number { get; set; }

        public DateTime Time { get; set; }

        /// <summary>The duration in seconds (a TimeSpan is not written by the XML serializer).</summary>
        public double Duration { get; set; }

        /// <summary>A CallType, kept as its number: the XML serializer refuses values the enum does not name.</summary>
        public int CallType { get; set; }
    }
}
