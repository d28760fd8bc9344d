using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The media library of a device that keeps all its media in one database (as iOS does).
    /// </summary>
    public interface IMediaLibManager : IMobileResManager, IMobileReadSync, IMobileSync, IMobileTransaction
    {
        IMobileList<IPlayableMedia> Medias { get; }

        IPlaylists Playlists { get; }

        IMediaCategoryList Categories { get; }
    }
}
