namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The songs of a playlist, found and taken out by the id of the song.</summary>
    internal class PlaylistItems : DataItemList<PlaylistItem, IPlaylistItem>, IPlaylistItems
    {
        private readonly Playlist playlist;

        public PlaylistItems(Playlist playlist)
        {
            this.playlist = playlist;
        }

        public IPlaylistItem Add(object mediaId)
        {
            int id = 0;
            foreach (IPlaylistItem item in this)
            {
                id = System.Math.Max(id, (int)item.Id);
            }
            PlaylistItem added = new PlaylistItem(this.playlist, new PlaylistItemRecord { Id = id + 1, MediaId = int.Parse(mediaId.ToString()), Order = this.Count });
            base.Add(added);
            return added;
        }

        public IPlaylistItem FindById(object id)
        {
            foreach (IPlaylistItem item in this)
            {
                if (item.MediaId.ToString() == id.ToString())
                {
                    return item;
                }
            }
            return null;
        }

        public bool RemoveById(object id)
        {
            IPlaylistItem item = this.FindById(id);
            return item != null && this.Remove(item);
        }
    }
}
