namespace ZALRELIN.Device
{
    public interface IPhotoFolder : IMediaFolder, IPhotoAlbum
    {
        IPhotoList Items { get; }
    }
}
