/*
 * Holds the photos of one PhotoFolder. Lookup is a linear scan by id, and adding by file name is
 * not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class PhotoList : DataItemList<Photo, IPhoto>, IPhotoList
	{
		private PhotoFolder folder;

		public PhotoList(PhotoFolder folder)
		{
			this.folder = folder;
		}

		public IPhoto Find(object id)
		{
			using (System.Collections.Generic.IEnumerator<IPhoto> enumerator = base.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Photo photo = (Photo)enumerator.Current;
					// The id must be a boxed int, or the cast throws. The first photo with that id
					// is returned, or null when there is none.
					if (photo.Id == (int)id)
					{
						return photo;
					}
				}
				return null;
			}
		}

		public IPhoto Add(string destFileName)
		{
			throw new NotSupportedException();
		}

		public IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
		{
			throw new NotSupportedException();
		}
	}
}
