/*
 * Represents a photo folder whose record holds ids, title, category and a virtual flag, and whose
 * PhotoList holds the photos. Both constructors subscribe to the list's ItemChanged event so that
 * changes to photos mark the folder modified once it is loaded. Path is simply the title, which is
 * what PhotoFolderList matches paths against.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	using System.Drawing;
	using System.IO;

	using ZALRELIN.Device;

internal class PhotoFolder : DataItem<PhotoFolder.FolderRecord>, IPhotoFolder
{
	public class FolderRecord : DataRecord
	{
		public int					id;
		public Guid					uid;
		public string				title;
		public MediaFolderCategory	category;
		public bool					isVirtual;

		public FolderRecord()
		{
		}

		public FolderRecord( int id, Guid uid, string title, MediaFolderCategory category, bool isVirtual)
		{
			this.id				= id;
			this.uid			= uid;
			this.title			= title;
			this.category		= category;
			this.isVirtual		= isVirtual;
		}
	}
	
	private PhotoManager		owner;
	private PhotoList			photos;
	private MediaAttributes		attrs = MediaAttributes.Livable | MediaAttributes.ContainSelected | MediaAttributes.Editable | MediaAttributes.ContainPicture | MediaAttributes.Hidden;

	/// <summary>
	/// Builds a folder in memory: the record gets a fresh Guid and is not virtual, and the folder
	/// carries the full default attribute set.
	/// </summary>
	internal PhotoFolder( PhotoManager owner, int id, Guid uid, string title, MediaFolderCategory category)
	{
		this.owner				= owner;
		photos					= new PhotoList( this);
		attrs					= MediaAttributes.Livable | MediaAttributes.ContainSelected | MediaAttributes.Editable | MediaAttributes.ContainPicture | MediaAttributes.Hidden;
		((DataItemListInternal)photos).ItemChanged += new DataItemChangeEventHandler(photos_ItemChanged);

		Record					= new FolderRecord( id, Guid.NewGuid(), title, category, false);
	}

	/// <summary>
	/// Wraps a stored record and derives attributes from its category: Library gives
	/// ContainSelected and ContainPicture, ImageCapture gives ContainSelected only, and any other
	/// category leaves none set.
	/// </summary>
	internal PhotoFolder( PhotoManager owner, FolderRecord albumInfo) : base( albumInfo)
	{
		this.owner				= owner;
		photos					= new PhotoList( this);
		((DataItemListInternal)photos).ItemChanged += new DataItemChangeEventHandler(photos_ItemChanged);

		attrs				 = 0;
		switch ( albumInfo.category)
		{
		case MediaFolderCategory.Library:
				attrs			|= MediaAttributes.ContainSelected | MediaAttributes.ContainPicture;
			break;
		case MediaFolderCategory.ImageCapture:
				attrs			|= MediaAttributes.ContainSelected;
			break;
		}
	}

	/// <summary>
	/// Modified, Changed and NewsSent actions mark this folder modified only while its ItemState is
	/// Loaded; in any other state they leave it unmarked.
	/// </summary>
	private void photos_ItemChanged(object sender, DataItemChangeEventArgs e)
	{
		switch ( e.Action)
		{
		case DataItemAction.Modified:
		case DataItemAction.Changed:
		case DataItemAction.NewsSent:
			if ( ItemState == DataItemState.Loaded)
				SetModified();
			break;
		}
	}

	internal void Assign( int id)
	{
		Record.id				= id;
	}

	public IAsyncTask Save( SyncItemCompletedHandler callback, object userState)
	{
		return null;
	}

	public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
	{
		throw new NotSupportedException();
	}

	public IAsyncTask SetThumbnail( IFileProvider provider, SyncCompletedHandler completed, object userState)
	{
		throw new NotSupportedException();
	}

	internal void ResetNewAdded()
	{
		attrs &= ~MediaAttributes.NewAdd;
	}
	
	public PhotoManager Owner => owner;

	public MediaFolderCategory Category => Record.category;

	public MediaFolderKind Kind => MediaFolderKind.Folder;

	public MediaAttributes Attributes => attrs;

	public bool IsVirtual => Record.isVirtual;

	public PhotoList Items => photos;

	IPhotoList IPhotoFolder.Items => photos;

	object IObjectIdKeyDataItem.Id => Record.uid;

	public int IntId => Record.id;

	public Guid Id => UID;

	public Guid UID => Record.uid;

	public string Title
	{
		get { return Record.title;}
		// Writes only when the value differs, using ordinal string inequality.
		set
		{
			if ( Title != value)
				Record.title = value;
		}
	}

	/// <summary>
	/// PhotoFolderList.Find compares this value case-insensitively against the path it is given.
	/// </summary>
	public string Path => Title;

	public Guid KeyPhotoId => Guid.Empty;
}
	
}
