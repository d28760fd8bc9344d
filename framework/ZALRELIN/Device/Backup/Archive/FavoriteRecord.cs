using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>An album of an iPhone's photo library: a favorite of the library folder.</summary>
    [Serializable]
    public class FavoriteRecord : ArchiveRecord
    {
        public string Title { get; set; }

        /// <summary>The id of the library folder in PhotoFolders.xml.</summary>
        public int DefaultFolderId { get; set; }

        public FavoriteSubClass SubClass { get; set; }

        public int? CoverMediaId { get; set; }

        /// <summary>The photos of the album, written with it.</summary>
        public List<FavoriteItemRecord> Items { get; set; }
    }
}
