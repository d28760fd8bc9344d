/*
 * Represents one entry in a favorite folder: its record links a media id to a folder id with a
 * sort order, while the resolved media and folder objects are cached on the item itself and are
 * not part of the record.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;

	using ZALRELIN.Device;

internal class FavoriteItem : DataItem<FavoriteItem.ItemRecord>, IFavoriteItem
{
	public class ItemRecord : DataRecord
	{
		public Guid		id;
		public Guid		mediaId;
		public Guid		folderid;
		public int		order;
		public MediaFolderCategory category;
	}
	
	private FavoriteFolder	parent;
	private IMediaFolder	folder;
	private IMedia			media;
	private bool			isNewAdded;
	
	public FavoriteItem( FavoriteFolder parent, Guid folderId, ItemRecord record) : base(record)
	{
		this.parent				= parent;
		Record.folderid			= folderId;
	}

	/// <summary>
	/// A new entry gets a fresh Guid as its own id; the photo id, folder id and order are stored as
	/// given.
	/// </summary>
	public FavoriteItem( FavoriteFolder parent, Guid folderId, Guid photoId, int order, bool isNewAdded)
	{
		this.parent				= parent;
		this.isNewAdded			= isNewAdded;
		Record.id				= Guid.NewGuid();
		Record.folderid			= folderId;
		Record.mediaId			= photoId;
		Record.order			= order;
	}

	/// <summary>
	/// Chains to the constructor above with order 0.
	/// </summary>
	public FavoriteItem( FavoriteFolder parent, Guid folderId, Guid photoId, bool isNewAdded) : this( parent, folderId, photoId, 0, isNewAdded)
	{
	}
	
	private void ResetNewAdded()
	{
		isNewAdded = false;
	}

	public IAsyncTask Save( SyncItemCompletedHandler callback, object userState)
	{
		return null;
	}

	public Guid Id => Record.id;
	
	public Guid MediaId => Record.mediaId;

	object IObjectIdKeyDataItem.Id => Record.id;

	object IFavoriteItem.FolderId => Record.folderid;

	public Guid FolderId => Record.folderid;
	
	object IFavoriteItem.MediaId => Record.mediaId;

	public int Order
	{
		get	{ return Record.order; }
		set	{ Record.order = value; }
	}
	
	/// <summary>
	/// Media and Folder are plain cached references set by callers; nothing here resolves them from
	/// the stored ids.
	/// </summary>
	public IMedia Media
	{
		get { return media; }
		set { media = value; }
	}

	public IMediaFolder Folder
	{
		get { return folder; }
		set { folder = value; }
	}
}
	
}
