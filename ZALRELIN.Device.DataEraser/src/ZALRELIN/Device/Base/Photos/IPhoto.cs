namespace ZALRELIN.Device.Base.Photos
{
    /// <summary>A photo of an iPhone's photo library; its Record is an IOSPhotoRecord.</summary>
    public interface IPhoto : ZALRELIN.Device.IPhoto
    {
    }
}
