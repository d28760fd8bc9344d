using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.UI.MediaPlay;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Videos of the photo albums as a play list; like MusicPlayList, enumerating its tracks
    /// yields the media themselves.
    /// </summary>
    public class CamVideoPlayList : IMediaPlayList, IPlayTrackCollection
    {
        private readonly List<IPhoto> videos;

        public CamVideoPlayList(List<IPhoto> videos)
        {
            this.videos = videos;
            Name = "Video";
        }

        public int Id
        {
            get { return 1; }
        }

        public string Name { get; set; }

        public double Duration
        {
            get { return 0; }
        }

        public bool Shuffle { get; set; }

        public PlayListRepeatMode RepeatMode { get; set; }

        public IPlayTrackCollection Tracks
        {
            get { return this; }
        }

        public int Count
        {
            get { return videos.Count; }
        }

        public IPlayTrack this[int index]
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public IPlayTrack GetItemByName(string name)
        {
            return null;
        }

        public IPlayTrack GetItemByPlayOrder(int index)
        {
            throw new NotSupportedException();
        }

        public IEnumerator GetEnumerator()
        {
            return videos.GetEnumerator();
        }
    }
}
