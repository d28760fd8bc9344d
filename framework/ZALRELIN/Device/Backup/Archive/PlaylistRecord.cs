using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class PlaylistRecord : ArchiveRecord
    {
        public string Title { get; set; }

        public DateTime AddedTime { get; set; }

        public DateTime ModifiedTime { get; set; }

        /// <summary>The songs of the playlist, written with it.</summary>
        public List<PlaylistItemRecord> Items { get; set; }
    }
}
