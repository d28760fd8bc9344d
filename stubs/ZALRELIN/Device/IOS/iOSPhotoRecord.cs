// Stand-in for the iPhone photo library: what it tells of a photo of the camera roll.
namespace ZALRELIN.Device.IOS
{
    public class iOSPhotoRecord : DataRecord
    {
        public int Id;
        public string Path;
        public long Size;
    }
}
