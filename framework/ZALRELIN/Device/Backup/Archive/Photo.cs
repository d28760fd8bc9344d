namespace ZALRELIN.Device.Backup.Archive
{
    internal class Photo : ArchiveMedia, IPhoto
    {
        public Photo(ArchiveDevice device, IArchiveStore store, MediaRecord record)
            : base(device, store, record)
        {
        }
    }
}
