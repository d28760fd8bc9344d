using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A note of the backup, with its attachments (iOS 9 and later keep them as rows of their own).</summary>
    internal class NoteItem : DataItem<NoteRecord>, INoteItem
    {
        private readonly List<INoteAttachment> attachments = new List<INoteAttachment>();

        public NoteItem(NoteRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
        }

        public List<INoteAttachment> Attachments
        {
            get { return this.attachments; }
        }

        ICollection INoteItem.Attachments
        {
            get { return this.attachments; }
        }
    }
}
