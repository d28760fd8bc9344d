/*
 * Wraps a camera item description as a Photo that also answers the video and playable-media
 * interfaces. Its media properties return fixed empty values (zero duration and year, empty
 * strings) and discard any assignment.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class CamPhoto : Photo, IPhoto, IVisualMedia, IMedia, IFileMedia, IBaseMedia, IRenamableTitledObject, ITitledObject, ITimeObject, IDataItem, IRecoveryDataItem, IMobileItemSync, IThumbnailMedia, IVideo, IPlayableMedia, IBaseMetaInfo, IObjectIdKeyDataItem
	{
		public double Duration
		{
			get
			{
				return 0.0;
			}
			set
			{
			}
		}

		public string Artist
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public string Album
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public string Genre
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public int Year
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Passing null as the folder leaves Parent unset, so PhotoManager returns null for these
		/// items.
		/// </summary>
		public CamPhoto(IPhotoInfo photoInfo)
			: base(photoInfo, null)
		{
		}
	}
}
