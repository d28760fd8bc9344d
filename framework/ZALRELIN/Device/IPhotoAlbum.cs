namespace ZALRELIN.Device
{
    public interface IPhotoAlbum : IBaseFolder, IThumbnailMedia
    {
    }
}
