using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A photo album or video folder: a folder of the archive's file system.</summary>
    [Serializable]
    public class FolderRecord : ArchiveRecord
    {
        public string Title { get; set; }

        public string Path { get; set; }

        public MediaFolderCategory Category { get; set; }
    }
}
