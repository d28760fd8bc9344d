/*
 * Represents a playlist whose id and title live in a ListRecord, with fixed answers for kind,
 * type, attributes and category. Its items are exposed both as PlaylistItems and through
 * IPlaylist. Most IMobilePlaylist members, GetThumbnail and Save throw NotImplementedException.
 */
using System;
using System.Drawing;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class Playlist : DataItem<Playlist.ListRecord>, IPlaylist
    {
        #region Constructors

        public Playlist() {}
        #endregion
        PlaylistItems items;
        #region IPlaylist 成员

        object IObjectIdKeyDataItem.Id
        {
            // Boxes the int id; Playlists.Find compares by the int Id property instead.
            get { return this.Record.id; }
        }

        /// <summary>
        /// Id and Title are the only values a caller can change; the constructor sets neither.
        /// </summary>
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

        public string Title
        {
            get
            {
                // Title is stored in the record's name field.
                return this.Record.name;
            }
            set
            {
                this.Record.name = value;
            }
        }

        public MediaFolderKind Kind
        {
            // Kind, Type, Attributes and Category below are constants: Memory, Standard, None and
            // Playlists.
            get { return MediaFolderKind.Memory; }
        }

        public PlaylistType Type
        {
            get { return PlaylistType.Standard; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.None; }
        }

        public MediaFolderCategory Category
        {
            get { return MediaFolderCategory.Playlists; }
        }

        IPlaylistItems IPlaylist.Items
        {
            // Both Items properties return the same items field.
            get { return this.items; }
        }

        public PlaylistItems Items
        {
            get { return this.items; }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDataItem

        /// <summary>
        /// Saving throws NotImplementedException, matching the pull-only Playlists list.
        /// </summary>
        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobilePlaylist 成员


        /// <summary>
        /// Reading any of the members from here through SmartInfo throws NotImplementedException.
        /// </summary>
        public bool IsSmart
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFolder
        {
            get { throw new NotImplementedException(); }
        }

        public bool Shuffled
        {
            get { throw new NotImplementedException(); }
        }

        public bool ShuffleItems
        {
            get { throw new NotImplementedException(); }
        }

        public object ParentId
        {
            get { throw new NotImplementedException(); }
        }

        public int PlayOrder
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime AddedTime
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime ModifiedTime
        {
            get { throw new NotImplementedException(); }
        }

        public byte[] SmartCriteria
        {
            get { throw new NotImplementedException(); }
        }

        public byte[] SmartInfo
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsAppleMusic
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Holds only the id and name; no other playlist attribute is stored.
        /// </summary>
        public class ListRecord : DataRecord
        {
            public ListRecord() { }

            public int id;
            public string name;
        }

    }
}
