using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the songs, then the playlists with the songs copied.</summary>
    public class MusicTransferTask : ContentTransferTask
    {
        private readonly Dictionary<string, object> destIds = new Dictionary<string, object>();

        public MusicTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.MusicManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.MusicManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.SourceDevice.MusicManager.Musics;
        }

        protected override bool TransferItem(object item)
        {
            IAudio music = (IAudio)item;
            IAudio dest = FindSame(this.DestDevice.MusicManager.Musics, music);
            if (dest == null)
            {
                dest = this.DestDevice.MusicManager.Musics.Add(music.FileName, music.Category);
                if (!PutMedia(music, dest))
                {
                    return false;
                }
            }
            this.destIds[music.Id.ToString()] = dest.Id;
            return true;
        }

        /// <summary>Each playlist of the source that holds copied songs, by its title.</summary>
        protected override bool SaveDest()
        {
            IPlaylists sourceLists = this.SourceDevice.MusicManager.Playlists;
            IPlaylists destLists = this.DestDevice.MusicManager.Playlists;
            if (sourceLists.SyncState != SyncState.Loaded && !sourceLists.Load(null, null).WaitDone())
            {
                return false;
            }
            foreach (IPlaylist source in sourceLists)
            {
                if (source.IsSmart)
                {
                    continue;
                }
                IPlaylist dest = null;
                foreach (IPlaylistItem entry in source.Items)
                {
                    object id;
                    if (entry.MediaId == null || !this.destIds.TryGetValue(entry.MediaId.ToString(), out id))
                    {
                        continue;
                    }
                    if (dest == null)
                    {
                        foreach (IPlaylist list in destLists)
                        {
                            if (string.Equals(list.Title, source.Title, StringComparison.OrdinalIgnoreCase))
                            {
                                dest = list;
                            }
                        }
                        dest = dest ?? destLists.Add(source.Title);
                    }
                    if (dest.Items.FindById(id) == null)
                    {
                        dest.Items.Add(id);
                    }
                }
            }
            return base.SaveDest();
        }
    }
}
