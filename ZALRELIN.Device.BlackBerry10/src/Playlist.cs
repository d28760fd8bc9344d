/*
 * Describes one built-in audio playlist that carries only an id and a name in its ListRecord.
 * Kind, type and category are fixed constants. The smart-folder members, thumbnails and saving all
 * throw NotSupportedException, so changes made through the Id and Title setters stay in memory.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Playlist class for BB10
	/// </summary>
	internal class Playlist : DataItem<Playlist.ListRecord>
		, IPlaylist
		, IMobileItemSync
	{
		private PlaylistItems items;

		/// <summary>
		/// Leaves the record at its defaults: id 0 and a null name.
		/// </summary>
		public Playlist()
		{ }

		public Playlist(int id,string name)
		{
			Record.id = id;
			Record.name = name; 
		}

		public class ListRecord : DataRecord
		{
			public ListRecord()
			{ }
			public int id;
			public string name;
		}

		#region IPlaylist Members

		object IObjectIdKeyDataItem.Id
		{
			get { return Record.id; }
		}

		public int Id
		{
			get { return Record.id; }
			set { Record.id = value; }
		}

		public string Title
		{
			get { return Record.name; }
			set { Record.name = value; }
		}

		public MediaFolderKind Kind
		{
			get { return MediaFolderKind.BuildIn; }
		}

		public PlaylistType Type
		{
			get { return PlaylistType.Common; }
		}

		public MediaAttributes Attributes
		{
			get { return MediaAttributes.None; }
		}

		public MediaFolderCategory Category
		{
			get { return MediaFolderCategory.Audio; }
		}

		IPlaylistItems IPlaylist.Items
		{
			get { return items; }
		}

		public PlaylistItems Items
		{
			get { return items; }
		}

		#endregion


		public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			throw new NotSupportedException();
		}

		#region IMobileSmartFolder Members
		/// <summary>
		/// IsSmart
		/// </summary>
		public bool IsSmart
		{
			// Every member of this region throws rather than returning a value, so callers must
			// not read them for this playlist.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// IsFolder
		/// </summary>
		public bool IsFolder
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Shuffled
		/// </summary>
		public bool Shuffled
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// ShuffleItems
		/// </summary>
		public bool ShuffleItems
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// ParentId
		/// </summary>
		public Object ParentId
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// PlayOrder
		/// </summary>
		public int PlayOrder
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// AddedTime
		/// </summary>
		public DateTime AddedTime
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// ModifiedTime
		/// </summary>
		public DateTime ModifiedTime
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// SmartCriteria
		/// </summary>
		public byte[] SmartCriteria
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// SmartInfo
		/// </summary>
		public byte[] SmartInfo
		{
			get { throw new NotSupportedException(); }
		}
		#endregion

		#region IMobileAppleMusicFolder Members
		/// <summary>
		/// IsAppleMusic
		/// </summary>
		public bool IsAppleMusic
		{
			// Returns false instead of throwing like the smart-folder members above.
			get { return false; }
		}
		#endregion
	}
}
