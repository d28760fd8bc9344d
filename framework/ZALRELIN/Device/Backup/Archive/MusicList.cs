using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The songs, kept in Music.xml; a song added by name alone goes into the Music folder of the
    /// storage. They are also the media of the device's media library.
    /// </summary>
    internal class MusicList : MediaList<Music, IAudio>, IAudioList, IPlayableMediaList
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

        IPlayableMedia IMobileList<IPlayableMedia>.this[int index]
        {
            get { return this[index]; }
        }

        bool IMobileList<IPlayableMedia>.Remove(IPlayableMedia item)
        {
            return this.Remove(item as IAudio);
        }

        IEnumerator<IPlayableMedia> IEnumerable<IPlayableMedia>.GetEnumerator()
        {
            foreach (IAudio song in this)
            {
                yield return song;
            }
        }

        protected override Music CreateItem(MediaRecord record)
        {
            return new Music(this.Device, this, record);
        }
    }
}
