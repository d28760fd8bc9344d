/*
 * Holds a description of one album. The constructor fixes the id, kind and photo count, and only
 * the title can change afterwards. PhotoFolder.Assign takes such a description and copies its Id
 * and Title into a folder record.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	public class AlbumInfo : IAlbumInfo
	{
		private int id;

		private AlbumKind kind;

		private string title;

		private int photoCount;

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
			set
			{
				this.title = value;
			}
		}

		public int PhotoCount
		{
			get
			{
				return this.photoCount;
			}
		}

		public AlbumKind Kind
		{
			get
			{
				return this.kind;
			}
		}

		public AlbumInfo(int id, AlbumKind kind, string title, int photoCount)
		{
			this.id = id;
			this.title = title;
			this.photoCount = photoCount;
			this.kind = kind;
		}
	}
}
