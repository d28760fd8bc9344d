using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The categories the library takes, whether its media are loaded or not.</summary>
    internal class MediaCategoryList : IMediaCategoryList
    {
        private static readonly MediaCategoryType[] categories =
        {
            MediaCategoryType.Music, MediaCategoryType.Movie, MediaCategoryType.HomeVideo, MediaCategoryType.MusicVideo,
            MediaCategoryType.TVShow, MediaCategoryType.Podcast, MediaCategoryType.AudioBook, MediaCategoryType.iTunesU,
            MediaCategoryType.Ringtone, MediaCategoryType.Voice,
        };

        public IEnumerator<IMediaCategory> GetEnumerator()
        {
            foreach (MediaCategoryType category in categories)
            {
                yield return new MediaCategory(category);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
