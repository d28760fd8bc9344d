/*
 * Photo node bound to one album, exposed read-only.
 */
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public interface IAlbumNode : IResNode
    {
        IPhotoAlbum Album { get; }
    }
}
