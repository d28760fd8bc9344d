namespace ZALRELIN.Device
{
    /// <summary>A manager that keeps playlists.</summary>
    public interface IPlaylistManager
    {
        IPlaylists Playlists { get; }
    }
}
