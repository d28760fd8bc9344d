/*
 * Represents one picture or video on the handset as a DataItem whose PhotoRecord holds all
 * per-item state; nearly every property reads or writes that record. An instance is filled either
 * by the explicit constructor or from an IPhotoInfo through Assign. Assign derives the file name,
 * extension, media type and MIME type from the info's path and type. The owning PhotoFolder links
 * the item to its PhotoManager, and Get follows that chain to reach the device's file manager.
 * Open reads the record's path straight from the local file system.
 */
using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class Photo : DataItem<Photo.PhotoRecord>, IPhoto, IVisualMedia, IMedia, IFileMedia, IBaseMedia, IRenamableTitledObject, ITitledObject, ITimeObject, IDataItem, IRecoveryDataItem, IMobileItemSync, IThumbnailMedia, IObjectIdKeyDataItem
	{
		public class PhotoRecord : DataRecord
		{
			public int id;

			public string name;

			public string filename;

			public string extension;

			public string path;

			public long filesize;

			public DateTime addedTime;

			/// <summary>
			/// Neither constructor nor Assign writes modifiedTime or orientation, so instances
			/// built in this class keep these two defaults.
			/// </summary>
			public DateTime modifiedTime = DateTime.MinValue;

			public PhotoOrientation orientation = PhotoOrientation.OtherRotate1;

			/// <summary>
			/// Stays Modem for items made by the explicit constructor; Assign switches it to
			/// Mobile.
			/// </summary>
			public StoreMedium storeMedium = StoreMedium.Modem;

			/// <summary>
			/// Assign overwrites this only for the Picture and Video photo types; any other type
			/// leaves the earlier value in place.
			/// </summary>
			public MediaType type = MediaType.Photo;

			public PhotoType photoType;

			public string mimetype = "";
		}

		private PhotoFolder folder;

		private MediaAttributes attrs;

		public PhotoFolder Parent
		{
			get
			{
				return this.folder;
			}
			internal set
			{
				this.folder = value;
			}
		}

		/// <summary>
		/// Resolved through the parent folder, so it is null while the photo has no folder, as for
		/// a CamPhoto.
		/// </summary>
		public PhotoManager PhotoManager
		{
			get
			{
				if (this.folder != null)
				{
					return this.folder.PhotoManager;
				}
				return null;
			}
		}

		/// <summary>
		/// Boxes the integer id for the object-keyed interface; PhotoList.Find expects an int in
		/// this same form.
		/// </summary>
		object ZALRELIN.Device.IObjectIdKeyDataItem.Id
		{
			get
			{
				return this.Id;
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
				return this.Record.name;
			}
			set
			{
				this.Record.name = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.Record.filename;
			}
		}

		public string Extension
		{
			get
			{
				return this.Record.extension;
			}
		}

		public string Path
		{
			get
			{
				return this.Record.path;
			}
			set
			{
				this.Record.path = value;
			}
		}

		public long Size
		{
			get
			{
				return this.Record.filesize;
			}
		}

		public DateTime AddedTime
		{
			get
			{
				return this.Record.addedTime;
			}
		}

		public DateTime ModifiedTime
		{
			get
			{
				return this.Record.modifiedTime;
			}
		}

		public PhotoOrientation Orientation
		{
			get
			{
				return this.Record.orientation;
			}
		}

		public PhotoType PhotoType
		{
			get
			{
				return this.Record.photoType;
			}
		}

		/// <summary>
		/// Dereferences Parent, so a folder must be set before this is read.
		/// </summary>
		public int FolderId
		{
			get
			{
				return this.Parent.Id;
			}
		}

		public StoreMedium StoreMedium
		{
			get
			{
				return this.Record.storeMedium;
			}
		}

		public MediaType MediaType
		{
			get
			{
				return this.Record.type;
			}
		}

		public string MimeType
		{
			get
			{
				return this.Record.mimetype;
			}
		}

		public MediaAttributes Attributes
		{
			get
			{
				return this.attrs;
			}
		}

		public MediaCategoryType Category
		{
			get
			{
				// Only Video maps to the video category; every other media type counts as a photo.
				if (MediaType == MediaType.Video)
				{
					return MediaCategoryType.Video;
				}
				return MediaCategoryType.Photo;
			}
		}

		public double Longitude
		{
			get
			{
				return 0.0;
			}
		}

		public double Latitude
		{
			get
			{
				return 0.0;
			}
		}

		public System.Drawing.Size Resolution
		{
			get
			{
				return new System.Drawing.Size(0, 0);
			}
		}

		public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			throw new NotImplementedException();
		}

		public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
		{
			// Walks folder, PhotoManager, Device and FileManager to fetch the file at Path, so it
			// needs a parent folder.
			return folder.PhotoManager.Device.FileManager.GetFile(Path, storage, completed, userState);
		}

		public Stream Open(FileStreamAccess access, FileOptions options)
		{
			// Always opens the path read-only, whatever access and options are passed.
			return File.OpenRead(Path);
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
		{
			throw new NotImplementedException();
		}

		public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			throw new NotImplementedException();
		}

		public Photo(int id, string name, string path, DateTime createTime, MediaType mediaType)
		{
			// For the path "a/b/pic.JPG" this gives filename "pic.JPG" and extension "JPG"; the
			// leading dot is trimmed but the case is kept.
			Record = new PhotoRecord
			{
				id = id,
				name = name,
				filename = System.IO.Path.GetFileName(path),
				extension = System.IO.Path.GetExtension(path).TrimStart('.'),
				path = path,
				addedTime = createTime,
				type = mediaType
			};
		}

		public Photo(IPhotoInfo photoInfo, PhotoFolder folder)
		{
			// The record is filled from the info first; the folder link is stored afterwards and
			// may be null.
			Assign(photoInfo);
			this.folder = folder;
		}

		internal void Assign(IPhotoInfo photoInfo)
		{
			Record.id = photoInfo.Id;
			Record.addedTime = photoInfo.CreateTime;
			// The extension is computed early because the MIME lookup at the end of the method
			// reads it.
			Record.extension = System.IO.Path.GetExtension(photoInfo.Path).TrimStart('.');
			Record.name = photoInfo.Title;
			Record.filename = System.IO.Path.GetFileName(photoInfo.Path);
			Record.storeMedium = StoreMedium.Mobile;
			switch (photoInfo.Type)
			{
			case ZALRELIN.Device.BlackBerry.PhotoType.Picture:
				Record.type = MediaType.Photo;
				break;
			case ZALRELIN.Device.BlackBerry.PhotoType.Video:
				Record.type = MediaType.Video;
				break;
			}
			// An empty info path leaves any earlier path in place.
			if (!string.IsNullOrEmpty(photoInfo.Path))
			{
				Record.path = photoInfo.Path;
			}
			Record.photoType = photoInfo.Type;
			Record.filesize = photoInfo.Size;
			Record.mimetype = MimeTypes.MimeTypeByExtension(Record.extension);
		}

		internal void Assign(int id)
		{
			// Replaces only the id; every other record field stays as it was.
			Record.id = id;
		}

		internal void ResetNewAdded()
		{
			// Clears just the NewAdded bit and leaves the other attribute bits as they are.
			attrs &= ~MediaAttributes.NewAdded;
		}
	}
}
