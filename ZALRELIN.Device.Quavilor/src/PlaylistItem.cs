/*
 * Represents one track entry of a playlist, holding the media id it points to, an order and a
 * randomly drawn id. The Media reference and the Checked flag are plain values that callers set.
 * Saving throws NotSupportedException.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PlaylistItem : DataItem<PlaylistItem.ItemRecord>, IPlaylistItem
    {
        IPlayableMedia music;

        public PlaylistItem(int mediaid)
        {
            this.Record.mediaid = mediaid;
            // A fresh Random seeded from a new Guid's hash draws the id, a value from 0 to
            // int.MaxValue - 1; order is not set here.
            this.Record.id = new Random(Guid.NewGuid().GetHashCode()).Next();
        }

        public class ItemRecord : DataRecord
        {
            public ItemRecord() {}

            public int id;
            public int order;
            public int mediaid;
        }

        #region IPlaylistItem 成员

        public object MediaId
        {
            get
            {
                // Returns the media id boxed as an int, matching the int that PlaylistItems.Add
                // unboxes.
                return this.Record.mediaid;
            }
        }

        public int Order
        {
            get
            {
                return this.Record.order;
            }
            set
            {
                this.Record.order = value;
            }
        }

        #endregion

        #region IObjectIdKeyDataItem 成员

        object IObjectIdKeyDataItem.Id
        {
            // Boxed int id, compared by PlaylistItems.RemoveById through Equals.
            get { return this.Record.id; }
        }

        #endregion

        #region IPlaylistItem 成员


        public int Id
        {
            get
            {
                return this.Record.id;
            }
            set
            {
                this.Record.id = value;
            }
        }

        public IPlayableMedia Media
        {
            get
            {
                return this.music;
            }
            set
            {
                this.music = value;
            }
        }

        #endregion

        #region IDataItem 成员

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IPlaylistItem 成员


        public bool Checked
        {
            get;
            set;
        }

        #endregion


    }
}
