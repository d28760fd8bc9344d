using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A file attached to a message; Path is where it is kept in the archive folder.</summary>
    [Serializable]
    public class AttachmentRecord : ArchiveRecord
    {
        public string Title { get; set; }

        public string FileName { get; set; }

        public string Path { get; set; }

        public string MimeType { get; set; }

        public MediaType MediaType { get; set; }
    }
}
