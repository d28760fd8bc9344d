/*
 * Models a photo folder or album. Its FolderRecod holds the id, title, path and category, and the
 * folder owns a PhotoList of its items. Construction wires the list's change event back to the
 * folder and marks the folder NewAdded, and ResetNewAdded clears that mark later.
 * Assign(IAlbumInfo) rebuilds the record from an album description as a Custom folder with no
 * attributes. Photos reach their PhotoManager through this folder's owner.
 */
using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class PhotoFolder : DataItem<PhotoFolder.FolderRecod>, IPhotoFolder, IMediaFolder, IBaseFolder, IRenamableTitledObject, ITitledObject, IObjectIdKeyDataItem, IDataItem, IRecoveryDataItem, IMobileItemSync, IPhotoAlbum, IThumbnailMedia
	{
		public class FolderRecod : DataRecord
		{
			public int id;

			public string title;

			public string path;

			public MediaFolderCategory category;

			/// <summary>
			/// The title comes from the last path segment, so "a/Camera" gives "Camera"; an empty
			/// path leaves the title untouched.
			/// </summary>
			public void From(int id, string path, MediaFolderCategory category)
			{
				this.id = id;
				this.path = path;
				this.category = category;
				if (!string.IsNullOrEmpty(path))
				{
					this.title = System.IO.Path.GetFileName(path);
				}
			}
		}

		private PhotoList photos;

		private PhotoManager owner;

		private string path = "";

		private MediaAttributes attributes;

		public PhotoManager PhotoManager
		{
			get
			{
				return this.owner;
			}
		}

		public MediaFolderCategory Category
		{
			get
			{
				return this.Record.category;
			}
		}

		public MediaFolderKind Kind
		{
			get
			{
				return MediaFolderKind.User;
			}
		}

		public MediaAttributes Attributes
		{
			get
			{
				return this.attributes;
			}
		}

		object ZALRELIN.Device.IObjectIdKeyDataItem.Id
		{
			get
			{
				return this.Record.id;
			}
		}

		public int Id
		{
			get
			{
				return this.Record.id;
			}
		}

		public string Title
		{
			get
			{
				return this.Record.title;
			}
			set
			{
				// An equal value skips the write, so setting the same title again leaves the
				// record alone.
				if (this.Title != value)
				{
					this.Record.title = value;
				}
			}
		}

		public string Path
		{
			get
			{
				// The record path wins when it is non-null; otherwise Path falls back to the
				// field, which starts as an empty string and is not reassigned in this class.
				return this.Record.path ?? this.path;
			}
		}

		public PhotoList Items
		{
			get
			{
				return this.photos;
			}
		}

		IPhotoList IPhotoFolder.Items
		{
			get
			{
				return this.photos;
			}
		}

		public event SyncItemCompletedHandler SyncItem
		{
			add
			{
			}
			remove
			{
			}
		}

		internal PhotoFolder(PhotoManager owner, int id, string path, MediaFolderCategory category, MediaAttributes attributes)
		{
			this.owner = owner;
			this.photos = new PhotoList(this);
			this.photos.ItemChanged += new DataItemChangeEventHandler(this.photos_ItemChanged);
			this.Record.From(id, path, category);
			// Whatever attributes are passed, NewAdded is added on top until ResetNewAdded removes
			// it.
			this.attributes = attributes | MediaAttributes.NewAdded;
		}

		private void photos_ItemChanged(object sender, DataItemChangeEventArgs e)
		{
			DataItemAction action = e.Action;
			if (action == DataItemAction.Add || action == DataItemAction.Remove || action == DataItemAction.Clear)
			{
				if (base.ItemState == DataItemState.Modified)
				{
					base.SetModified();
				}
			}
		}

		internal void Assign(IAlbumInfo albumInfo)
		{
			this.Record.id = albumInfo.Id;
			this.Record.title = albumInfo.Title;
			this.Record.category = MediaFolderCategory.Custom;
			// Drops every attribute, including the NewAdded mark set by the constructor; the path
			// is not touched and keeps its earlier value.
			attributes = MediaAttributes.None;
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
		{
			throw new NotImplementedException();
		}

		public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			throw new NotImplementedException();
		}

		internal void Assign(int id)
		{
			// Changes only the id; the title, path and category stay as they were.
			this.Record.id = id;
		}

		internal void ResetNewAdded()
		{
			this.attributes &= ~MediaAttributes.NewAdded;
		}
	}
}
