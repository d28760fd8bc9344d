namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// An item of an archive folder. Save writes it alone to the file of its list.
    /// </summary>
    internal abstract class ArchiveItem<T> : DataItem<T>, IMobileItemSync
        where T : ArchiveRecord, new()
    {
        private readonly IArchiveStore store;

        protected ArchiveItem(IArchiveStore store, T record)
            : base(record)
        {
            this.store = store;
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        /// <summary>Whether the item was deleted while new: it left its list for good, and a save writes nothing.</summary>
        protected bool Dropped { get; private set; }

        /// <summary>The record as it is written to the file, with the parts the item keeps apart.</summary>
        internal virtual T SaveRecord
        {
            get { return this.Record; }
        }

        public virtual IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return ArchiveTask.Run(t => this.Dropped || this.store.SaveItem(this), this, completed, userState);
        }

        public override void Delete()
        {
            this.Dropped |= this.ItemState == DataItemState.New;
            base.Delete();
        }
    }
}
