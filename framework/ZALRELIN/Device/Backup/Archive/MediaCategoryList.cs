using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The categories the media of the library are in, as loaded.</summary>
    internal class MediaCategoryList : IMediaCategoryList
    {
        private readonly IPlayableMediaList medias;

        public MediaCategoryList(IPlayableMediaList medias)
        {
            this.medias = medias;
        }

        public IEnumerator<IMediaCategory> GetEnumerator()
        {
            List<MediaCategoryType> seen = new List<MediaCategoryType>();
            foreach (IPlayableMedia media in this.medias)
            {
                MediaCategoryType category = ((IMedia)media).Category;
                if (!seen.Contains(category))
                {
                    seen.Add(category);
                    yield return new MediaCategory(category);
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
