/*
 * Holds the playlists of a MusicManager and finds them by integer id with a linear search. Adding
 * and saving throw NotSupportedException, and loading succeeds without reading anything.
 */
using System;
using System.Drawing.Imaging;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Playlists
	/// </summary>
	internal class Playlists : ReadSyncDataItemList<Playlist, IPlaylist>, IPlaylists
	{
		private MusicManager owner;
		public Playlists(MusicManager owner)
		{
			this.owner = owner;
		}

		#region IPlaylists Members

		IPlaylist IPlaylists.Find(Object id)
		{
			// The object id is unboxed as int, so any other boxed type throws
			// InvalidCastException.
			return Find((int)id);
		}

		public Playlist Find(int id)
		{
			foreach (Playlist list in this)
				if (list.Id == id)
					return list;
			return null;
		}

		public MobileSyncMethods SupportSyncMethods
		{
			get { return MobileSyncMethods.Synchronous | MobileSyncMethods.Asynchronous; }
		}

		public IPlaylist Add(string name)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Save(SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			throw new NotSupportedException();
		}
		#endregion

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			// Returns true without filling the list, leaving whatever it already holds.
			return true;
		}
	}
}
