namespace ZALRELIN.Device.Backup.Archive
{
    internal class ArchiveStatItem : IStatItem
    {
        public ArchiveStatItem()
        {
            this.IsDirtied = true;
        }

        public int Count { get; set; }

        public long Size { get; set; }

        public bool IsDirtied { get; set; }
    }
}
