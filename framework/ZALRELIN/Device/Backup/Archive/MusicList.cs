namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The songs, kept in Music.xml; a song added by name alone goes into the Music folder of the storage.</summary>
    internal class MusicList : MediaList<Music, IAudio>, IAudioList
    {
        public MusicList(ArchiveDevice device)
            : base(device, "Music.xml", null)
        {
        }

        public IAudio Add(string destFileName)
        {
            return this.Add(destFileName, MediaCategoryType.Music);
        }

        public IAudio Add(string destFileName, MediaCategoryType category)
        {
            return this.AddFile(destFileName, "Music", MediaType.Audio, category);
        }

        protected override Music CreateItem(MediaRecord record)
        {
            return new Music(this.Device, this, record);
        }
    }
}
