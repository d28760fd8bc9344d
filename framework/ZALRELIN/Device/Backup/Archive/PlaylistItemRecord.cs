using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A song of a playlist: the id of the song in Music.xml.</summary>
    [Serializable]
    public class PlaylistItemRecord : ArchiveRecord
    {
        public int MediaId { get; set; }

        public int Order { get; set; }
    }
}
