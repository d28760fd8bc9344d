namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>An attachment row of a note (iOS 9 and later).</summary>
    internal class NoteAttachment : DataItem<NoteRecord>, INoteAttachment
    {
        public NoteAttachment(NoteRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
        }
    }
}
