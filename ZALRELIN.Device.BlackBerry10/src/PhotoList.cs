/*
 * Holds the photos of one PhotoFolder, creating new photos for file paths and finding them by uid.
 */
namespace ZALRELIN.Device.BlackBerry
{
	using System;
	
	using ZALRELIN.Device;

internal class PhotoList : DataItemList<Photo, IPhoto>, IPhotoList
{
	private PhotoFolder	folder;

	public PhotoList( PhotoFolder folder)
	{
		this.folder = folder;
	}

	/// <summary>
	/// Each committed photo bumps the version of the owning manager's folder list.
	/// </summary>
	protected override void OnItemCommited( DataItemCommitEventArgs e)
	{
		base.OnItemCommited( e);
		((DataItemListInternal)folder.Owner.Folders).IncVersion();
	}

	IPhoto IPhotoList.Find( object id)
	{
		return Find( (Guid)id);
	}

	public Photo Find( Guid id)
	{
		foreach ( Photo photo in this)
		{
			if ( photo.UID == id)
				return photo;
		}
		return null;
	}

	/// <summary>
	/// Both timestamps are the local time now, and the media type defaults to Photo.
	/// </summary>
	public IPhoto Add( string destFileName)
	{
		DateTime now = DateTime.Now;
		return Add( destFileName, MediaType.Photo, now, now);
	}

	/// <summary>
	/// The Photo constructor draws a new integer id and Guid and flags the photo NewAdd before it
	/// is appended here.
	/// </summary>
	public IPhoto Add( string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
	{
		Photo newPhoto = new Photo( folder, destFileName, mediaType, createTime, modifiedTime);
		Add( newPhoto);
		return newPhoto;
	}
}

}
