using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A photo of an album: the ids of its folder in PhotoFolders.xml and of the photo in Photos.xml.</summary>
    [Serializable]
    public class FavoriteItemRecord : ArchiveRecord
    {
        public int FolderId { get; set; }

        public int MediaId { get; set; }
    }
}
