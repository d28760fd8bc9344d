/*
 * A playlist backed by a PlaylistRecord that owns a PlaylistItems collection of its entries. Each
 * read of Record refreshes the record's Items from that collection, and AcceptChanges settles both
 * the playlist and its entries. Identity and title come from the record; the other IPlaylist
 * members return fixed values or throw NotSupportedException.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using System;

	using ZALRELIN.Device.Base;

	internal class Playlist : DeviceObject<PlaylistRecord>, IPlaylist
	{
		private Playlists owner;
		private PlaylistItems items;

		private MediaAttributes attrs = MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable;

		internal Playlist(Playlists owner, string name)
		{
			this.owner = owner;
			items = new PlaylistItems(this);

			Record.Title = name;
		}

		/// <summary>
		/// Every read of Record, including those in this class, copies the current entries into
		/// Items first, so the record never shows a stale entry list; each access rebuilds it.
		/// </summary>
		public override PlaylistRecord Record
		{
			get
			{
				var r = base.Record;
				r.Items = items.GetRecords<PlaylistItemRecord>();
				return r;
			}
		}

		public override void AcceptChanges()
		{
			base.AcceptChanges();
			items.AcceptChanges();
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
		{
			// Playlists have no thumbnail task; callers get null instead of a task.
			return null;
		}

		#region Realize IDataItem

		/// <summary>
		/// The interface Id returns the record id boxed as stored, while the public Id casts it to
		/// int.
		/// </summary>
		object IObjectIdKeyDataItem.Id
		{
			get { return Record.Id; }
		}

		public int Id
		{
			get { return (int)Record.Id; }
			set { Record.Id = value; }
		}

		public string Title
		{
			get { return Record.Title; }
			set { Record.Title = value; }
		}

		public MediaFolderKind Kind
		{
			get { return MediaFolderKind.BaseFolder; }
		}

		public MediaAttributes Attributes
		{
			get { return attrs; }
		}

		public MediaFolderCategory Category
		{
			get { return MediaFolderCategory.Automatic; }
		}

		public PlaylistType Type
		{
			get { return PlaylistType.Common; }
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

		public bool IsSmart
		{
			get { throw new NotSupportedException(); }
		}

		public bool IsFolder
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public bool Shuffled
		{
			get { throw new NotSupportedException(); }
		}

		public bool ShuffleItems
		{
			get { throw new NotSupportedException(); }
		}

		public object ParentId
		{
			get { throw new NotSupportedException(); }
		}

		public int PlayOrder
		{
			get { throw new NotSupportedException(); }
		}

		public DateTime AddedTime
		{
			get { throw new NotSupportedException(); }
		}

		public DateTime ModifiedTime
		{
			get { throw new NotSupportedException(); }
		}

		public byte[] SmartCriteria
		{
			get { throw new NotSupportedException(); }
		}

		public byte[] SmartInfo
		{
			get { throw new NotSupportedException(); }
		}

		public bool IsAppleMusic
		{
			get { return false; }
		}
	}
}
