namespace ZALRELIN.Device.Base.Photos
{
    /// <summary>An asset of Photos.sqlite; path is the file's path in the phone's media folder (DCIM/...).</summary>
    public class IOSPhotoRecord : DataRecord
    {
        public int Id;
        public string path;
        public string FileName;
        public long Size;
        public int Width;
        public int Height;
        public double DateCreated;
        public double DateModified;
    }
}
