/*
 * A playlist entry that stores the id of a media item and takes its own id from a static counter
 * shared by all PlaylistItem instances, so ids keep rising across every playlist.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using ZALRELIN.Device.Base;

	internal class PlaylistItem : DeviceObject<PlaylistItemRecord>, IPlaylistItem
	{
		private Playlist owner;
		private IPlayableMedia music;
		private static int maxId;

		public PlaylistItem(Playlist owner, long mediaid)
		{
			this.owner = owner;

			Record.MediaId = mediaid;

			// The first entry created in the process gets id 1.
			Record.Id = ++maxId;
		}

		public object MediaId
		{
			get { return Record.MediaId; }
		}

		public int Order
		{
			get { return Record.Order; }
			set { Record.Order = value; }
		}

		public bool Checked
		{
			get;
			set;
		}

		object IObjectIdKeyDataItem.Id
		{
			get { return Record.Id; }
		}

		/// <summary>
		/// 必须实现
		/// </summary>
		public int Id
		{
			get { return (int)Record.Id; }
			set { Record.Id = value; }
		}

		public IPlayableMedia Media
		{
			get { return music; }
			set { music = value; }
		}

	}
}
