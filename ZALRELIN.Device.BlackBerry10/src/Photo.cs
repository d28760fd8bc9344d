/*
 * Represents one media file on the device as a data item backed by a PhotoRecord. A Photo is built
 * either for a new file path, taking a fresh integer id from the PhotoManager and a new Guid, or
 * from an existing record or a PhotoManager.PhotoInfo that is copied into the record. Properties
 * read and write the record directly, while attribute flags such as NewAdd live outside it. File
 * content is reached through Path, which Get copies to a consumer and Open reads as a stream.
 */
using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.BlackBerry
{
	using ZALRELIN.Common;
	using ZALRELIN.Device;

internal class Photo : DataItem<Photo.PhotoRecord>, IPhoto
{
	/// <summary>
	/// Coordinates start at positive infinity, a value no real latitude or longitude takes, and
	/// thumbnailindex starts at -1.
	/// </summary>
	public class PhotoRecord : DataRecord
	{
		public int              id;
		public Guid             uid;
		public string			title;
		public string			filename;
		public string			extension;
		public string			path;
		public long				filesize;
		public DateTime			addedTime;
		public DateTime			modifiedTime;
		public double			longitude;
		public double			latitude;
		public double			duration;
		public Size				resolution;
		public PhotoOrientation	orientation;
		public StoreMedium		storeMedium = StoreMedium.Gallery;
		public MediaType		mediaType = MediaType.Audio;
		public string			mimetype = string.Empty;
		public int				thumbnailindex = -1;

		public PhotoRecord()
		{
			this.longitude		= double.PositiveInfinity;
			this.latitude		= double.PositiveInfinity;
		}

		/// <summary>
		/// Invalid file-name characters become underscores first; for "IMG_1.jpg" the title is
		/// "IMG_1", the filename "IMG_1.jpg" and the extension "jpg" without its dot. The record
		/// keeps only these parts and its path is set to empty; an empty path leaves all three
		/// unset.
		/// </summary>
		public void Create( int id, Guid uid, string path, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
		{
            path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
			if ( !string.IsNullOrEmpty( path ))
			{
				this.title		= System.IO.Path.GetFileNameWithoutExtension( path);
				this.filename	= System.IO.Path.GetFileName( path);
				this.extension	= System.IO.Path.GetExtension( path).TrimStart( new char[] { '.' });
				this.path		= string.Empty;
			}
			this.id				= id;
			this.uid			= uid;
			this.mediaType		= mediaType;
			this.addedTime		= createTime;
			this.modifiedTime	= DateTime.MinValue;
			this.longitude		= double.PositiveInfinity;
			this.latitude		= double.PositiveInfinity;
		}
	}
	
	private PhotoFolder		folder;
	private MediaAttributes	attrs;

	/// <summary>
	/// Flags the photo NewAdd and draws its integer id from the folder's owner, so folder and its
	/// Owner are dereferenced here.
	/// </summary>
	public Photo( PhotoFolder folder, string path, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
	{
		this.folder				= folder;
		attrs					= MediaAttributes.NewAdd;
		var id = folder.Owner.CreateNewPhotoId();
		var guidId = Guid.NewGuid();

		Record.Create(id, guidId, path, mediaType, createTime, modifiedTime);
	}
	
	/// <summary>
	/// Wraps an existing record, then replaces a negative file size with the length read from disk.
	/// </summary>
	public Photo(PhotoFolder folder, PhotoRecord photoInfo) : base(photoInfo)
	{
		this.folder	= folder;

		FixVeryLargeFileSize();
	}
	
	public Photo(PhotoManager.PhotoInfo photoInfo, PhotoFolder folder)
	{
		Assign(photoInfo);
		this.folder = folder;
	}

	/// <summary>
	/// The extension comes from the path with its dot trimmed and null turned into empty, and the
	/// MIME type is looked up by that extension. The record path is replaced only when PhotoInfo
	/// carries a non-empty one, and the media type ends up as photoInfo.Type.
	/// </summary>
	internal void Assign( PhotoManager.PhotoInfo photoInfo)
	{
		Record.id						= photoInfo.Id;
		Record.addedTime				= photoInfo.CreateTime;
		Record.extension				= (System.IO.Path.GetExtension(photoInfo.Path) ?? string.Empty).TrimStart( new char[] { '.' });
		Record.title					= photoInfo.Title;
		Record.filename					= System.IO.Path.GetFileName( photoInfo.Path);
		Record.storeMedium				= StoreMedium.Phone;
		switch ( photoInfo.Type)
		{
		case MediaType.Image:
			Record.mediaType			= MediaType.Image;
			break;
		case MediaType.Audio:
			Record.mediaType			= MediaType.Audio;
			break;
		}
		if ( !string.IsNullOrEmpty( photoInfo.Path))
			Record.path					= photoInfo.Path;
		Record.mediaType				= photoInfo.Type;
		Record.filesize					= photoInfo.Size;
		Record.mimetype					= MimeTypes.MimeTypeByExtension( Record.extension);
	}

	internal void Assign( PhotoRecord record)
	{
		Record = record;
		FixVeryLargeFileSize();
	}

	/// <summary>
	/// A negative stored size is replaced by the length of the file at the record path; a missing
	/// file makes FileInfo.Length throw FileNotFoundException.
	/// </summary>
	private void FixVeryLargeFileSize()
	{
		if ( Record.filesize < 0)
		{
			FileInfo fileInfo = new FileInfo( Record.path);
			if ( fileInfo != null)
				Record.filesize = fileInfo.Length;
		}
	}

	public IAsyncTask Save( SyncItemCompletedHandler callback, object userState)
	{
		return null;
	}

	private bool OnSaveWorker(AsyncTask sender, object userState)
	{
		return true;
	}

	private void OnAdded( object sender, SyncCompletedEventArgs e)
	{
		ResetNewAdded();
	}

	private void OnDeleted( object sender, SyncCompletedEventArgs e)
	{
		attrs &= ~MediaAttributes.Moveable;
	}

	public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
	{
		return null;
	}

	public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
	{
		return null;
	}
	
	public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Copies the file at Path into the consumer; the task is already started when it is returned.
	/// </summary>
	public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
	{
		FileProvider fileProvider = new FileProvider(Path);
		AsyncTask task = fileProvider.CopyToAsync(storage, completed, userState);
		task.Start();
		return task;
	}
	
	/// <summary>
	/// The access and options arguments are not consulted: the file at Path is opened read-only,
	/// and a missing file throws.
	/// </summary>
	public Stream Open( FileStreamAccess access, FileOptions options)
	{
		return File.Open( Path, FileMode.Open, FileAccess.Read);
	}

	internal void ResetNewAdded()
	{
		attrs &= ~(MediaAttributes.NewAdd | MediaAttributes.NewSent);
	}

	public PhotoFolder Folder => folder;

	public PhotoManager PhotoManager => folder != null ? folder.Owner : null;

	object IObjectIdKeyDataItem.Id => UID;

	public int IntId => Record.id;

	public Guid Id => Record.uid;

	public Guid UID => Record.uid;

	public string Title
	{
		get { return Record.title; }
		set { Record.title = value; }
	}

	public string FileName => Record.filename;

	public string Extension => Record.extension;

	public string Path
	{
		get { return Record.path; }
		set { Record.path = value;}
	}

	public long Size
	{
		get { return Record.filesize; }
		set { Record.filesize = value; }
	}

	public DateTime AddedTime
	{
		get { return Record.addedTime; } 
		set { Record.addedTime = value;}
	}

	public DateTime ModifiedTime
	{
		get { return Record.modifiedTime; } 
		set { Record.modifiedTime = value;}
	}
	
	public double Latitude
	{
		get { return Record.latitude; } 
		set { Record.latitude = value;}
	}

	public double Longitude
	{
		get { return Record.longitude; } 
		set { Record.longitude = value;}
	}

	public int ThumbnailIndex => Record.thumbnailindex;

	public PhotoOrientation Orientation => Record.orientation;

	public Guid FolderId => Folder.Id;

	public StoreMedium StoreMedium => Record.storeMedium;

	public MediaType MediaType
	{
		get => Record.mediaType;
	    set => Record.mediaType = value;
	}

	public string MimeType => Record.mimetype;

	public MediaAttributes Attributes => attrs;

	/// <summary>
	/// Images in a folder of category ImageCapture count as ImageCameraRoll, other images as Image,
	/// and every non-image type as Audio.
	/// </summary>
	public MediaCategoryType Category
	{
		get
		{
			MediaCategoryType category;
			if (MediaType == MediaType.Image)
				category = Folder.Category == MediaFolderCategory.ImageCapture ? MediaCategoryType.ImageCameraRoll : MediaCategoryType.Image;
			else
				category = MediaCategoryType.Audio;
			return category;
		}
	}

	public Size Resolution
	{
		get { return Record.resolution;}
		set { Record.resolution = value;}
	}

	public double Duration => Record.duration;

	/// <summary>
	/// Artist, Album, Genre and Year have no backing data: getters return empty or zero, and
	/// setters discard the value.
	/// </summary>
	public string Artist
	{
		get	{ return string.Empty; }
		set	{}
	}

	public string Album
	{
		get	{ return string.Empty; }
		set	{}
	}

	public string Genre
	{
		get	{ return string.Empty; }
		set	{}
	}

	public int Year
	{
		get	{ return 0; }
		set	{}
	}
}
	
}
