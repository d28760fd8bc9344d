using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A song, photo or video: its file at Path in the archive's file system and what is known of it.</summary>
    [Serializable]
    public class MediaRecord : ArchiveRecord
    {
        /// <summary>The folder (album) holding a photo or video; 0 for music.</summary>
        public int FolderId { get; set; }

        public string Path { get; set; }

        public string Title { get; set; }

        public MediaType MediaType { get; set; }

        public MediaCategoryType Category { get; set; }

        public string Artist { get; set; }

        public string Album { get; set; }

        public string Genre { get; set; }

        public int Year { get; set; }

        /// <summary>Seconds.</summary>
        public double Duration { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>A PhotoOrientation, kept as its number (0 when not known).</summary>
        public int Orientation { get; set; }

        public DateTime AddedTime { get; set; }

        public DateTime ModifiedTime { get; set; }
    }
}
