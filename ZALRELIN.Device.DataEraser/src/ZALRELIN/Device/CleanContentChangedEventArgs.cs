/*
 * Carries event data for one space-cleaning change: the file, app or photo involved, its clean
 * kind and the byte size credited to it. Each constructor fills only the fields for its case and
 * derives cleanSize from the item or from the size passed in.
 */
namespace ZALRELIN.Device
{
    public class CleanContentChangedEventArgs : System.EventArgs
    {
        public ZALRELIN.Device.ICleanFile CleanItem;
        public ZALRELIN.Device.IDeviceAppItem AppItem;
        public ZALRELIN.Device.IPhoto photoItem;
        public long cleanSize;
        public ZALRELIN.Device.CleanKind Kind;

        public CleanContentChangedEventArgs(
            ZALRELIN.Device.ICleanFile cleanfile,
            ZALRELIN.Device.CleanKind Kind)
        {
            this.CleanItem = cleanfile;
            this.Kind = Kind;
            // cleanfile must not be null, since its size is read here.
            cleanSize = cleanfile.FileSize;
        }


        public CleanContentChangedEventArgs(long memorysize, ZALRELIN.Device.CleanKind Kind)
        {
            // A zero or negative size leaves cleanSize at 0, and no item fields are set.
            if (memorysize > 0)
                cleanSize = memorysize;
            this.Kind = Kind;
        }

        public CleanContentChangedEventArgs(
            ZALRELIN.Device.ICleanFile cleanfile, 
            ZALRELIN.Device.IPhoto photoItem,
            ZALRELIN.Device.CleanKind Kind)
        {
            // cleanfile is accepted but not stored; the size comes from the photo, not from the
            // file.
            this.photoItem = photoItem;
            this.Kind = Kind;
            cleanSize = photoItem.Size;
        }

        public CleanContentChangedEventArgs(long size,ZALRELIN.Device.IPhoto photoItem, ZALRELIN.Device.CleanKind Kind)
        {
            this.photoItem = photoItem;
            cleanSize = size;
            this.Kind = Kind;
        }

        public CleanContentChangedEventArgs(
            ZALRELIN.Device.IDeviceAppItem AppItem,
            ZALRELIN.Device.CleanKind Kind)
        {
            this.Kind = Kind;
            this.AppItem = AppItem;
            // The total adds data, cache and app size; 10 + 5 + 50 MB gives 65 MB.
            cleanSize = AppItem.DataSize + AppItem.CacheSize + AppItem.Size;
        }
    }
}
