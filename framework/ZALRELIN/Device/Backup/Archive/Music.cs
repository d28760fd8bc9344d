namespace ZALRELIN.Device.Backup.Archive
{
    internal class Music : ArchiveMedia, IAudio
    {
        public Music(ArchiveDevice device, IArchiveStore store, MediaRecord record)
            : base(device, store, record)
        {
        }
    }
}
