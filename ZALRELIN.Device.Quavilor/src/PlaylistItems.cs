/*
 * Holds the entries of one Playlist, creating each from a boxed int media id and finding or
 * removing entries by id.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PlaylistItems : DataItemList<PlaylistItem, IPlaylistItem>, IPlaylistItems
    {
        Playlist owner;

        public PlaylistItems(Playlist owner)
        {
            this.owner = owner;
        }

        #region IPlaylistItems 成员

        IPlaylistItem IPlaylistItems.Add(object mediaId)
        {
            PlaylistItem item = new PlaylistItem((int)mediaId);
            this.Add(item);
            return item;
        }

        public IPlaylistItem FindById(object id)
        {
            foreach (PlaylistItem item in this)
            {
                // int.Equals(object) matches only a boxed int of equal value; a boxed long 5 does
                // not match id 5 and throws nothing.
                if (item.Id.Equals(id))
                {
                   return item;
                }
            }

            return null;
        }

        public bool RemoveById(object id)
        {
            // Scans from the end and removes only the first match it finds, returning false for an
            // empty list or when nothing matches.
            for (int i = this.Count - 1; i >= 0; --i)
            {
                if (((IObjectIdKeyDataItem)this[i]).Id.Equals(id))
                {
                    this.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
