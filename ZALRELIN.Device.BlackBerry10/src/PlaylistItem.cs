/*
 * Links one playlist entry to a media id, with a random id and a play order held in its record.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Media play list item class 
	/// </summary>
	internal class PlaylistItem : DataItem<PlaylistItem.ItemRecord>, IPlaylistItem
	{
		IPlayableMedia music;
		public PlaylistItem(int mediaid)
		{
			this.Record.mediaid = mediaid;
			// Random is seeded from the hash of a fresh GUID, so items made in quick succession do
			// not share a seed. Next gives a non-negative int, and no check is made that ids
			// differ between items.
			this.Record.id = new Random(Guid.NewGuid().GetHashCode()).Next();
		}

		#region IPlaylistItem Members

		public object MediaId
		{
			get { return Record.mediaid; }
		}

		public int Order
		{
			get { return Record.order; }
			set { Record.order = value; }
		}

		public bool Checked
		{
			// Checked is kept outside the record.
			get;
			set;
		}

		#endregion

		#region IUniqueKeyDataItem members

		object IObjectIdKeyDataItem.Id
		{
			get { return Record.id; }
		}

		public int Id
		{
			get { return Record.id; }
			set { Record.id = value; }
		}

		#endregion

		public IPlayableMedia Media
		{
			get { return music; }
			set { music = value; }
		}

		public class ItemRecord : DataRecord
		{
			public ItemRecord()
			{ }
			public int id;
			public int order;
			public int mediaid;
		}
	}
}
