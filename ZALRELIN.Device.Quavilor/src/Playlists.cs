/*
 * Holds a MusicManager's playlists as a pull-only list. Loading reports success without changing
 * the list, and adding or saving throws NotImplementedException.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class Playlists : ReadSyncDataItemList<Playlist, IPlaylist>, IPlaylists
    {
        MusicManager owner;

        public Playlists(MusicManager owner)
        {
            this.owner = owner;
        }

        #region IPlaylists 成员

        IPlaylist IPlaylists.Find(object id)
        {
            // id must be a boxed int, or the cast throws InvalidCastException.
            return Find((int)id);
        }

        public Playlist Find(int id)
        {
            // A linear scan that returns the first playlist with a matching Id, or null when none
            // matches.
            foreach (Playlist playlist in this)
            {
                if (playlist.Id == id)
                {
                    return playlist;
                }
            }
            return null;
        }

        public MobileSyncMethods SupportSyncMethods
        {
            // Advertises pull only, since Add and both Save overloads throw.
            get { return MobileSyncMethods.Pull; }
        }

        public IPlaylist Add(string name)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobileReadSync 成员

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region SampleDataItemList<Playlist>

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // Unlike FavoriteFolders, the list is not cleared here, so whatever it already held
            // stays after a load.
            return true;
        }

        #endregion
    }
}
