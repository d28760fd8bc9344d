namespace ZALRELIN.Device
{
    public interface IPlaylist : IBaseFolder, ITimeObject
    {
        PlaylistType Type { get; }

        bool IsSmart { get; }

        IPlaylistItems Items { get; }
    }
}
