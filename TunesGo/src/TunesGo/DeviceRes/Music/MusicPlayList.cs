/*
 * Presents a plain list as a media-player playlist. MusicPlayList holds the name, shuffle and
 * repeat settings and sums track durations, and it hands out a MusicPlayTrackCollection that wraps
 * the caller's list. When the collection is enumerated, a private enumerator walks the underlying
 * list and yields each element's Music. The indexer maps elements to tracks in the same way.
 * Lookup by play order and assignment by index throw NotSupportedException.
 */
using System;
using System.Collections;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using ZALRELIN.UI.MediaPlay;

namespace TunesGo.DeviceRes.Music
{
    public class MusicPlayList : IMediaPlayList
    {
        private int id;
        private string name;
        private bool shuffle;
        private PlayListRepeatMode repeatMode;
        private MusicPlayTrackCollection tracks;

        public MusicPlayList(IList list)
        {
            // Every instance gets id 1 and the name "Music". The list is stored by reference, not
            // copied, so later changes to the caller's list show up in Tracks.
            this.id = 1;
            this.name = "Music";
            this.tracks = new MusicPlayTrackCollection(list);
        }

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public double Duration
        {
            get
            {
                // The total is the sum of each enumerated track's Duration; for example, tracks of
                // 180 and 240 give 420, and an empty list gives 0.
                double sumDuration = 0;
                foreach(IPlayTrack item in Tracks)
                    sumDuration += item.Duration;
                return sumDuration;
            }
        }

        public bool Shuffle
        {
            get { return shuffle; }
            set { shuffle = value; }
        }

        public PlayListRepeatMode RepeatMode
        {
            set { repeatMode = value; }
            get { return repeatMode; }
        }

        public IPlayTrackCollection Tracks
        {
            get { return tracks; }
        }
    }

    public class MusicPlayTrackCollection : IPlayTrackCollection, IEnumerable
    {
        /// <summary>
        /// This is the caller's list, shared and not copied, and it is read on every call.
        /// </summary>
        private IList list;

        public MusicPlayTrackCollection(IList list)
        {
            this.list = list;
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The wrapper turns each element into its Music, so every consumer of foreach gets
            // tracks rather than MusicListItem objects.
            return new LibraryPlayListEnumerator(list.GetEnumerator());
        }

        #endregion

        #region IPlayTrackCollection Members

        public IPlayTrack GetItemByName(string name)
        {
            // The cast to IEnumerable selects the explicit implementation, so names are compared
            // on the unwrapped tracks. The first track whose name matches exactly is returned, and
            // the result is null when none matches or the list is empty.
            foreach(IPlayTrack track in (IEnumerable)this)
                if(track.Name == name)
                    return track;
            return null;
        }

        public IPlayTrack GetItemByPlayOrder(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Like enumeration, this yields each item's Music; an element that is not a MusicListItem
        /// yields null unless the stored element is itself an IPlayTrack.
        /// </summary>
        public IPlayTrack this[int index]
        {
            get
            {
                MusicListItem item = list[index] as MusicListItem;
                return item != null ? item.Music as IPlayTrack : list[index] as IPlayTrack;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public int Count
        {
            get { return list.Count; }
        }

        #endregion

        private sealed class LibraryPlayListEnumerator : IEnumerator, ICloneable
        {
            private IEnumerator source;

            internal LibraryPlayListEnumerator(IEnumerator source)
            {
                this.source = source;
            }

            public object Clone()
            {
                // The clone is shallow and shares the same source enumerator, so advancing either
                // one moves both.
                return this.MemberwiseClone();
            }

            public bool MoveNext()
            {
                return source.MoveNext();
            }

            public void Reset()
            {
                source.Reset();
            }

            public object Current
            {
                // Each element must be a MusicListItem; any other element makes this cast throw
                // InvalidCastException.
                get { return ((MusicListItem)source.Current).Music; }
            }
        }
    }
}
