/*
 * The entries of one playlist, which mark their owning playlist modified on insert, update or
 * delete and offer lookup and removal by id.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using System;

	using ZALRELIN.Device.Base;

	/// <summary>
	/// The playlist items class.
	/// </summary>
	internal class PlaylistItems : DataItemList<PlaylistItem, IPlaylistItem>, IPlaylistItems
	{
		private Playlist owner;

		public PlaylistItems(Playlist owner)
		{
			this.owner = owner;
		}

		protected override void OnItemChanged(DataItemChangeEventArgs e)
		{
			base.OnItemChanged(e);

			switch (e.Action)
			{
				case DataItemAction.Delete:
				case DataItemAction.Update:
				case DataItemAction.Insert:
					// Only a playlist in the Normal state is marked modified; one in any other
					// state is left as it is.
					if (owner.ItemState == DataItemState.Normal)
					{
						owner.SetModified();
					}
					break;
				default:
					break;
			}
		}

		#region IPlaylistItems 成员

		IPlaylistItem IPlaylistItems.Add(object mediaId)
		{
			// The media id is unboxed with a cast to long, so a boxed int throws
			// InvalidCastException.
			PlaylistItem item = new PlaylistItem(owner, (long)mediaId);

			Add(item);

			return item;
		}

		public IPlaylistItem FindById(object id)
		{
			foreach (PlaylistItem item in this)
			{
				// Compare through the interface id, which has the same boxed type as the id passed in.
				if (((IObjectIdKeyDataItem)item).Id.Equals(id))
					return item;
			}

			return null;
		}

		public bool RemoveById(object id)
		{
			// Scanning backward removes the last matching entry and stops after one removal.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (((IObjectIdKeyDataItem)base[i]).Id.Equals(id))
				{
					RemoveAt(i);
					return true;
				}
			}

			return false;
		}
		#endregion
	}
}
