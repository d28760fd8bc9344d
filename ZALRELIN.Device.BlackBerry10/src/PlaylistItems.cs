using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;


namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Media play music item collection class
	/// </summary>
	internal class PlaylistItems : DataItemList<PlaylistItem, IPlaylistItem>, IPlaylistItems, IDataItemList
	{
		private Playlist owner;
		public PlaylistItems(Playlist owner)
		{
			this.owner = owner;
		}
		#region IPlaylistItems Members

		IPlaylistItem IPlaylistItems.Add(Object mediaId)
		{
			// Throws InvalidCastException if mediaId is not a boxed int.
			PlaylistItem item = new PlaylistItem((int)mediaId);
			Add(item);
			return item;
		}

		/// <summary>
		/// Find playlist item
		/// </summary>
		/// <param name="id">item id</param>
		/// <returns></returns>
		public IPlaylistItem FindById(object id)
		{
			foreach (PlaylistItem i in this)
				if (i.Id.Equals(id))
					return i;
			return null;
		}

		/// <summary>
		/// Remove item
		/// </summary>
		/// <param name="id">item id</param>
		public bool RemoveById(object id)
		{
			// Walks backwards so RemoveAt does not shift entries still to be checked; only the
			// last match is removed.
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].Id.Equals(id))
				{
					RemoveAt(i);
					return true;
				}
			return false;
		}
		#endregion
	}
}
