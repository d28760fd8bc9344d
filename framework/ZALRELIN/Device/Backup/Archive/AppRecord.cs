using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>An installed app; Path is its package, kept in the archive folder under Apps.</summary>
    [Serializable]
    public class AppRecord : ArchiveRecord
    {
        public string PackageName { get; set; }

        public string DisplayName { get; set; }

        public string Version { get; set; }

        public int VersionCode { get; set; }

        public byte[] IconData { get; set; }

        public bool IsSystem { get; set; }

        public string Path { get; set; }

        public DateTime AddedTime { get; set; }
    }
}
