/*
 * Lists the photo folders of one PhotoManager and finds the library and camera folders by
 * category, creating the library folder on first access when the list has none.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	
	using ZALRELIN.Device;
	using ML			= DORLAVIO.Localization.ML;

internal class PhotoFolderList : DataItemList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
{
	private PhotoManager	owner;

	internal PhotoFolderList( PhotoManager owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Path and category are not used; the result is the library folder, created if missing.
	/// </summary>
	public IPhotoFolder Add( string path, MediaFolderCategory category)
	{
		return LibraryFolder; ;
	}

	/// <summary>
	/// Reading LibraryFolder creates the library folder if missing; CameraFolder only searches and
	/// creates nothing.
	/// </summary>
	public void InitDefaultFolders()
	{
		var temp = LibraryFolder;
		temp = CameraFolder;
	}
	
	public PhotoFolder CameraFolder
	{
		get
		{
			foreach ( IPhotoFolder folder in this)
			{
				PhotoFolder photoFolder = (PhotoFolder)folder;
				if ( photoFolder.Category == MediaFolderCategory.ImageCapture)
					return photoFolder;
			}
			return null;
		}
	}

	IPhotoFolder IPhotoFolderList.CameraFolder => CameraFolder;

	public PhotoFolder LibraryFolder
	{
		get
		{
			foreach ( IPhotoFolder folder in this)
			{
				PhotoFolder photoFolder = (PhotoFolder)folder;
				if ( photoFolder.Category == MediaFolderCategory.Library)
					return photoFolder;
			}
			// The new library folder has integer id 0 and a localized title, is added through the
			// internal list interface, and has its changes accepted before it is returned.
			PhotoFolder newFolder = new PhotoFolder( owner, 0, Guid.NewGuid(), ML.GetText( "INF_PhotoLibrary", "Photo Library"), MediaFolderCategory.Library);
			((DataItemListInternal)this).ListAdd( newFolder);
			newFolder.AcceptChanges();
			return newFolder;
		}
	}

	public PhotoFolder Find( string path)
	{
		foreach ( IPhotoFolder folder in this)
		{
			PhotoFolder photoFolder = (PhotoFolder)folder;
			if ( string.Compare( photoFolder.Path, path, true) == 0)
				return photoFolder;
		}
		return null;
	}

	IPhotoFolder IPhotoFolderList.Find( string path)
	{
		return Find( path);
	}
}
	
}
