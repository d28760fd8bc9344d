/*
 * Loads the device's playlists from a binary-serialized dictionary of playlist names to track
 * titles in the backup directory. Each title is resolved to tracks in the device's music manager.
 * Playlists get ids from a counter that Add also uses, and lookup through the interface converts
 * the id to int first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    internal class Playlists : ReadWriteSyncItemList<Playlist, IPlaylist>, IPlaylists
    {
        BackupDevice device;

        internal Playlists(BackupDevice device)
        {
            this.device = device;
        }

        public const string PlayListName = "PlayList.dat";

        /// <summary>
        /// The list is cleared before reading; with no file the list stays empty and the load still
        /// returns true.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            string fileName = Path.Combine(device.Path, PlayListName);
            if (File.Exists(fileName))
            {
                using(FileStream stream = new FileStream(fileName, FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new AppItemList.AppListBinder();
                    // Each key becomes one playlist, and each value holds the titles of its tracks
                    // in order.
                    Dictionary<string, List<string>> playlists = (Dictionary<string, List<string>>)bf.Deserialize(stream);
                    foreach (KeyValuePair<string, List<string>> kv in playlists)
                    {
                        Playlist playlist = new Playlist(this, kv.Key);
                        // Ids start at 1 on the first load, but OnLoad does not reset maxId, so a
                        // second load continues from the previous highest id.
                        playlist.Id = ++maxId;
                        this.ListAdd(playlist);
                        foreach (string t in kv.Value)
                        {
                            // Every title is checked against every track in
                            // device.MusicManager.Musics as it stands at this moment. Each track
                            // whose title is equal (ordinal ==) is added, so a title shared by two
                            // tracks adds both, and a title with no match adds nothing.
                            foreach (IAudio item in device.MusicManager.Musics)
                            {
                                if (((IRenamableTitledObject)item).Title == t)
                                {
                                    // The track's Id is unboxed with (long), so it must be a boxed
                                    // long or the cast throws.
                                    PlaylistItem playlistItem = new PlaylistItem(playlist, (long)((IObjectIdKeyDataItem)item).Id);
                                    playlist.Items.ListAdd(playlistItem);
                                    playlistItem.AcceptChanges();
                                }
                            }
                        }
                        playlist.AcceptChanges();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Convert.ToInt32 accepts ints, longs, numeric strings and similar values, and throws
        /// OverflowException for values outside the int range.
        /// </summary>
        IPlaylist IPlaylists.Find(object id)
        {
            return this.Find(Convert.ToInt32(id));
        }

        /// <summary>
        /// Returns the first playlist with that id, or null.
        /// </summary>
        public Playlist Find(int id)
        {
            foreach (Playlist list in this)
            {
                if (list.Id == id)
                    return list;
            }

            return null;
        }

        /// <summary>
        /// Uses the same counter as OnLoad, so ids added after a load continue after the loaded
        /// playlists.
        /// </summary>
        public IPlaylist Add(string name)
        {
            Playlist playlist = new Playlist(this, name);
            playlist.Id = ++maxId;
            this.Add(playlist);
            return playlist;
        }

        int maxId;


        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports { get { return MobileSyncSupports.List; } }
    }
}
