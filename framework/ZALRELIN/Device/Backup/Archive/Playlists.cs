using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The playlists, kept in Playlists.xml with their songs.</summary>
    internal class Playlists : ArchiveList<Playlist, IPlaylist, PlaylistRecord>, IPlaylists
    {
        public Playlists(ArchiveDevice device)
            : base(device, "Playlists.xml")
        {
        }

        public IPlaylist Add(string name)
        {
            PlaylistRecord record = this.NewRecord();
            record.Title = name;
            record.AddedTime = record.ModifiedTime = DateTime.Now;
            return this.AddNew(record);
        }

        public IPlaylist Find(object id)
        {
            int value;
            return id != null && int.TryParse(id.ToString(), out value) ? this.FindItem(value) : null;
        }

        protected override Playlist CreateItem(PlaylistRecord record)
        {
            return new Playlist(this.Device, this, record);
        }
    }
}
