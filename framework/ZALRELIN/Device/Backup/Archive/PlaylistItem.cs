namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A song of a playlist; it is saved with its playlist.</summary>
    internal class PlaylistItem : DataItem<PlaylistItemRecord>, IPlaylistItem
    {
        private readonly Playlist playlist;

        public PlaylistItem(Playlist playlist, PlaylistItemRecord record)
            : base(record)
        {
            this.playlist = playlist;
        }

        public object Id
        {
            get { return this.Record.Id; }
        }

        public object MediaId
        {
            get { return this.Record.MediaId; }
        }

        public int Order
        {
            get { return this.Record.Order; }
            set { this.Record.Order = value; }
        }

        /// <summary>The song, from the songs of the device as loaded.</summary>
        public IPlayableMedia Media
        {
            get { return this.playlist.Device.MusicManager.Musics.Find(this.Record.MediaId); }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return this.playlist.Save(completed, userState);
        }
    }
}
