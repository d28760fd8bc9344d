namespace ZALRELIN.Device
{
    /// <summary>
    /// The media library of a device that keeps all its media in one database (as iOS does).
    /// </summary>
    public interface IMediaLibManager : IMobileResManager, IMobileSync, IMobileTransaction
    {
        IPlayableMediaList Medias { get; }

        IPlaylists Playlists { get; }

        IMediaCategoryList Categories { get; }
    }
}
