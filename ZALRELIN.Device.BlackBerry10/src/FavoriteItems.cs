/*
 * Keeps the entries of one FavoriteFolder and reports their changes upward, so editing an entry
 * marks the folder itself as modified.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	
	using ZALRELIN.Device;

internal class FavoriteItems : DataItemList<FavoriteItem, IFavoriteItem>, IFavoriteItems
{
	private FavoriteFolder	owner;

	internal FavoriteItems( FavoriteFolder owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Modified, Changed and NewsSent actions mark the owning folder modified, but only while that
	/// folder's ItemState is Loaded.
	/// </summary>
	protected override void OnItemChanged( DataItemChangeEventArgs e)
	{
		base.OnItemChanged( e);
		switch ( e.Action)
		{
		case DataItemAction.Modified:
		case DataItemAction.Changed:
		case DataItemAction.NewsSent:
			if ( owner.ItemState == DataItemState.Loaded)
				owner.SetModified();
			break;
		}
	}

	IFavoriteItem IFavoriteItems.Add( object folderId, object photoId)
	{
		return Add( (Guid)folderId, (Guid)photoId);
	}

	/// <summary>
	/// New entries are flagged as newly added and get order 0 through the chained constructor.
	/// </summary>
	public FavoriteItem Add( Guid folderId, Guid photoId)
	{
		FavoriteItem item = new FavoriteItem( owner, folderId, photoId, true);
		Add( item);
		return item;
	}

	IFavoriteItem IFavoriteItems.FindById( object id)
	{
		return FindById( (Guid)id);
	}

	public IFavoriteItem FindById( Guid id)
	{
		foreach ( FavoriteItem item in this)
		{
			if ( item.Id == id)
				return item;
		}
		return null;
	}

	bool IFavoriteItems.RemoveById( object id)
	{
		return RemoveById( (Guid)id);
	}

	/// <summary>
	/// Scans from the end, so with duplicate ids the last one is removed; returns false when
	/// nothing matches.
	/// </summary>
	public bool RemoveById( Guid id)
	{
		for ( int i = Count-1; i >= 0; i--)
		{
			FavoriteItem item = (FavoriteItem)this[i];
			if ( item.Id == id)
			{
				RemoveAt( i);
				return true;
			}
		}
		return false;
	}
	
	public new FavoriteItem this[int index]
	{ 
		get { return (FavoriteItem)base[index]; } 
		set { base[index] = value; } 
	}
}
	
}
