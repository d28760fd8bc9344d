/*
 * Models one favorite album: a FolderRecord holds its ids, title, sub-class and cover photo, and
 * the folder adds attribute flags, a FavoriteItems list of its entries and a link to the owning
 * PhotoManager. One constructor wraps a stored record; the other builds a new folder with fresh
 * ids and flags it NewAdd. The cover thumbnail comes from the key photo, looked up through the
 * owner.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	using System.Drawing;

	using ZALRELIN.Device;

internal class FavoriteFolder : DataItem<FavoriteFolder.FolderRecord>, IFavoriteFolder
{
	/// <summary>
	/// A new record starts virtual and in the Library category, although the folder's Category
	/// property reports Favorite whatever this field holds.
	/// </summary>
	public class FolderRecord : DataRecord
	{
		public int				id;
		public Guid				uid;
		public Guid				defaultfolderid;
		public string			title;
		public FavoriteSubClass	subClass;
		public Guid				keyPhotoId;
		public bool				isVirtual;
		public MediaFolderCategory	category = MediaFolderCategory.Library;

		public FolderRecord()
		{
			this.isVirtual = true;
		}
	}

	private PhotoManager		owner;
	private FavoriteItems		items;
	private MediaAttributes		attrs = MediaAttributes.Livable | MediaAttributes.ContainSelected | MediaAttributes.Editable | MediaAttributes.ContainPicture | MediaAttributes.Hidden;

	/// <summary>
	/// Wraps a stored record; the Photos, Camera, Videos and AllPhotos sub-classes keep the full
	/// default flag set, and any other sub-class is reduced to Hidden alone.
	/// </summary>
	public FavoriteFolder( PhotoManager owner, Guid defaultFolderId, FolderRecord albumInfo) : base( albumInfo)
	{
		this.owner = owner;
		items = new FavoriteItems( this);
		Record.defaultfolderid = defaultFolderId;

		var newAdd = attrs;
		switch (albumInfo.subClass)
		{
		case FavoriteSubClass.Photos:
		case FavoriteSubClass.Camera:
		case FavoriteSubClass.Videos:
		case FavoriteSubClass.AllPhotos:
			attrs |= MediaAttributes.Livable | MediaAttributes.ContainSelected | MediaAttributes.Editable | MediaAttributes.ContainPicture | MediaAttributes.Hidden;
			break;
		default:
			attrs = MediaAttributes.Hidden;
			break;
		}
		if ((newAdd & MediaAttributes.NewAdd) == MediaAttributes.NewAdd)
			attrs |= MediaAttributes.NewAdd;
	}

	/// <summary>
	/// Builds a new folder: the integer id comes from the owner, the uid is a fresh Guid, and
	/// NewAdd stays set until ResetNewAdded clears it.
	/// </summary>
	public FavoriteFolder( PhotoManager owner, Guid defaultFolderId, FavoriteSubClass subClass, string name)
	{
		this.owner = owner;
		Record.id = owner.CreateNewFolderId();
		attrs |= MediaAttributes.NewAdd;
		Record.defaultfolderid = defaultFolderId;
		Record.uid = Guid.NewGuid();
		Record.title = name;
		Record.subClass = subClass;
		items = new FavoriteItems( this);
	}
	
	private void ResetNewAdded()
	{
		attrs &= ~MediaAttributes.NewAdd;
	}

	public IAsyncTask Save( SyncItemCompletedHandler callback, object userState)
	{
		return null;
	}
	
	public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
	{
		// When no key photo is found, a DummyAsyncTask built with false is returned in place of a
		// delegated task.
		Photo photo = Owner.Find( KeyPhotoId);
		if ( photo != null)
			return photo.GetThumbnail( storage, resolution, completed, userState);
		return new DummyAsyncTask( false, completed, userState);;
	}
	
	public IAsyncTask SetThumbnail( IFileProvider provider, SyncCompletedHandler completed, object userState)
	{
		throw new NotSupportedException();
	}

	object IObjectIdKeyDataItem.Id => Record.uid;

	public int IntId => Record.id;

	public Guid UID => Record.uid;

	object IFavoriteFolder.DefaultFolderId => Record.defaultfolderid;

	public Guid DefaultFolderId => Record.defaultfolderid;
	
	/// <summary>
	/// The setter unboxes the value, so anything other than a boxed Guid throws.
	/// </summary>
	object IFavoriteFolder.CoverMediaId
	{
		get { return KeyPhotoId; }
		set { KeyPhotoId = (Guid)value; }
	}

	public Guid KeyPhotoId
	{
		get { return Record.keyPhotoId; }
		set { Record.keyPhotoId = value; }
	}
	
	public string Title
	{
		get { return Record.title; }
		set { Record.title = value; }
	}

	public MediaFolderCategory Category => MediaFolderCategory.Favorite;

	public MediaFolderKind Kind => MediaFolderKind.Folder;

	public FavoriteSubClass SubClass => Record.subClass;

	IFavoriteItems IFavoriteFolder.Items => items;

	public FavoriteItems Items => items;

	public MediaAttributes Attributes => attrs;

	public PhotoManager Owner => owner;
}
	
}
