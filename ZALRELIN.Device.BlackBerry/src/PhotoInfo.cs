/*
 * Read-only description of one device item: id, title, path, creation time, picture-or-video type
 * and size, all fixed by the constructor. Photo.Assign copies it into a PhotoRecord and derives
 * the file name, extension and MIME type from Path.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	public class PhotoInfo : IPhotoInfo
	{
		private int id;

		private string title;

		private string path;

		private DateTime createTime;

		private PhotoType type;

		private long size;

		public int Id
		{
			get
			{
				return this.id;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
		}

		public string Path
		{
			get
			{
				return this.path;
			}
		}

		public DateTime CreateTime
		{
			get
			{
				return this.createTime;
			}
		}

		public PhotoType Type
		{
			get
			{
				return this.type;
			}
		}

		public long Size
		{
			get
			{
				return this.size;
			}
		}

		public PhotoInfo(int id, string title, string path, DateTime createTime, PhotoType type, long size)
		{
			this.id = id;
			this.title = title;
			this.path = path;
			this.createTime = createTime;
			this.type = type;
			this.size = size;
		}
	}
}
