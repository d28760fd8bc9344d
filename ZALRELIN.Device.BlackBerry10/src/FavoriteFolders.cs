/*
 * Holds the favorite folders of one PhotoManager, creates new ones on request and finds them by
 * scanning for a matching uid.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	
	using ZALRELIN.Device;
	
internal class FavoriteFolders : DataItemList<FavoriteFolder, IFavoriteFolder>, IFavoriteFolders
{
	private PhotoManager		owner;
	private SyncState			syncState;

	public FavoriteFolders( PhotoManager owner)
	{
		this.owner = owner;
	}

	public IAsyncTask Load( SyncCompletedHandler callback, object userState)
    {
		return null;
	}

	public AsyncTask GetLoadTask( SyncCompletedHandler callback, object userState)
	{
		return null;
	}

	public AsyncTask Load( bool forceReload)
	{
		return null;
	}

	public IAsyncTask Save( SyncCompletedHandler callback, object userState)
	{
		return null;
	}

	public IAsyncTask Save( SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
    {
		return null;
	}
	
	/// <summary>
	/// Without a sub-class the new folder is a Photos favorite.
	/// </summary>
	public IFavoriteFolder Add( object defaultFolderId, string name)
	{
		return Add( defaultFolderId, FavoriteSubClass.Photos, name);
	}

	/// <summary>
	/// The id arrives as an object and is unboxed to a Guid, so any other type throws; the folder
	/// is appended to the list before it is returned.
	/// </summary>
	public IFavoriteFolder Add( object defaultFolderId, FavoriteSubClass subClass, string name)
	{
		FavoriteFolder folder = new FavoriteFolder( owner, (Guid)defaultFolderId, subClass, name);
		Add( folder);
		return folder;
	}

	IFavoriteFolder IFavoriteFolders.Find( object id)
	{
		return Find( (Guid)id);
	}

	/// <summary>
	/// Linear scan by uid; the first match wins, and null means no folder has that id.
	/// </summary>
	public IFavoriteFolder Find( Guid id)
	{
		foreach ( FavoriteFolder folder in this)
		{
			if ( folder.UID == id)
				return folder;
		}
		return null;
	}

	public MobileSyncMethods SupportSyncMethods => MobileSyncMethods.ReadAll;

	public SyncState SyncState => syncState;

	public MobileSyncSupports SyncSupports => MobileSyncSupports.MetaInfo | MobileSyncSupports.Thumbnail;
}

}
