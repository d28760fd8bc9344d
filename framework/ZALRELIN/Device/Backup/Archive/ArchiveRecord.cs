using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A record kept in one of the XML files of an archive folder; Id tells it apart in its file.
    /// </summary>
    [Serializable]
    public class ArchiveRecord : DataRecord
    {
        public int Id { get; set; }
    }
}
