/*
 * An audio item for the backup folder that takes its FileManager from the owning MusicManager's
 * device and sets its media type to audio.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using ZALRELIN.Device.Base;

	// 音乐信息的实现类/默认的媒体信息也可以直接使用此类实例化。
	internal class Music : PlayableMedia<AudioRecord>, IAudio
	{
		MusicManager owner;

		public Music(MusicManager owner, long id, string fullName, MediaCategoryType category)
			: base(fullName, category)
		{
			this.owner = owner;
			this.Id = id;
			MediaType = MediaType.Audio;
		}


		public override FileManager FileManager
		{
			get
			{
				return owner.Device.FileManager;
			}
		}
	}
}
