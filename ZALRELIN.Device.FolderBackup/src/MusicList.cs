namespace ZALRELIN.Device.FolderBackup
{
	using ZALRELIN.Device.Base;

	internal class MusicList : ObjectKeyMediaList<Music, IAudio>, IAudioList
	{

		const string musicFolder = "Music";

		#region 变量
		private MusicManager owner;
		internal long maxId;
		#endregion

		internal MusicList(MusicManager owner)
		{
			this.owner = owner;
		}

		public IAudio Add(string destFileName)
		{
			return Add(destFileName, MediaCategoryType.Audio);
		}

		public IAudio Add(string destFileName, MediaCategoryType category)
		{
			// New items go under Music on the card root, joined with '/'.
			var path = Util.PathCombile(owner.Device.StorageInfos.Card.RootPath, Util.PathCombile(musicFolder, destFileName));
			// Loading raises maxId to the last loaded id, so ids given here follow the loaded ones.
			Music item = new Music(owner, ++maxId, path, MediaCategoryType.Audio);
			Add(item);

			return item;
		}
	}
}
