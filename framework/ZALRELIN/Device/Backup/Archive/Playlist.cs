using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class Playlist : ArchiveItem<PlaylistRecord>, IPlaylist
    {
        private readonly PlaylistItems items;

        public Playlist(ArchiveDevice device, IArchiveStore store, PlaylistRecord record)
            : base(store, record)
        {
            this.Device = device;
            this.items = new PlaylistItems(this);
            foreach (PlaylistItemRecord item in record.Items ?? new List<PlaylistItemRecord>())
            {
                this.items.ListAdd(new PlaylistItem(this, item));
            }
        }

        internal ArchiveDevice Device { get; private set; }

        internal override PlaylistRecord SaveRecord
        {
            get
            {
                this.Record.Items = new List<PlaylistItemRecord>(this.items.GetRecords<PlaylistItemRecord>());
                return this.Record;
            }
        }

        object IObjectIdKeyDataItem.Id
        {
            get { return this.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public MediaFolderCategory Category
        {
            get { return MediaFolderCategory.Playlists; }
        }

        public MediaFolderKind Kind
        {
            get { return MediaFolderKind.Normal; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable | MediaAttributes.Renamable | MediaAttributes.CanDelete; }
        }

        public DateTime AddedTime
        {
            get { return this.Record.AddedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return this.Record.ModifiedTime; }
        }

        public PlaylistType Type
        {
            get { return PlaylistType.Common; }
        }

        public bool IsSmart
        {
            get { return false; }
        }

        public IPlaylistItems Items
        {
            get { return this.items; }
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            this.items.AcceptChanges();
        }

        public override void RejectChanges()
        {
            base.RejectChanges();
            this.items.RejectChanges();
        }
    }
}
