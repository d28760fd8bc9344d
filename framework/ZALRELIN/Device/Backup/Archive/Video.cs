namespace ZALRELIN.Device.Backup.Archive
{
    internal class Video : ArchiveMedia, IVideo
    {
        public Video(ArchiveDevice device, IArchiveStore store, MediaRecord record)
            : base(device, store, record)
        {
        }
    }
}
