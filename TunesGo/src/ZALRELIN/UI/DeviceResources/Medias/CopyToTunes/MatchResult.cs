using System.Collections.Generic;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// The songs (by media id) and playlists of a phone as matched in the iTunes library. A song's
    /// MediaMatchInfo finds its entry as its id does.
    /// </summary>
    public class MatchResult
    {
        public MatchResult()
        {
            this.Media = new Dictionary<object, MediaMatchInfo>(new MediaKeyComparer());
            this.Playlist = new Dictionary<object, PlaylistMatchInfo>();
        }

        public Dictionary<object, MediaMatchInfo> Media { get; private set; }

        public Dictionary<object, PlaylistMatchInfo> Playlist { get; private set; }

        private class MediaKeyComparer : IEqualityComparer<object>
        {
            private static object Key(object key)
            {
                MediaMatchInfo info = key as MediaMatchInfo;
                return info != null ? info.MediaId : key;
            }

            public new bool Equals(object x, object y)
            {
                return object.Equals(Key(x), Key(y));
            }

            public int GetHashCode(object key)
            {
                object value = Key(key);
                return value == null ? 0 : value.GetHashCode();
            }
        }
    }
}
