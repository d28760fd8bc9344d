using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The items of one kind, kept as records in an XML file of the archive folder. A list may own
    /// only part of the file (the messages of one thread); the other records stay as they are.
    /// Saving the list writes the items it holds; saving an item writes that item alone.
    /// </summary>
    internal abstract class ArchiveList<T, TI, TRecord> : ReadWriteSyncItemList<T, TI>, IArchiveStore
        where T : ArchiveItem<TRecord>, TI
        where TRecord : ArchiveRecord, new()
    {
        private readonly string fileName;

        protected ArchiveList(ArchiveDevice device, string fileName)
        {
            this.Device = device;
            this.fileName = fileName;
        }

        public ArchiveDevice Device { get; private set; }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.All; }
        }

        public override MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.List | MobileSyncMethods.Item; }
        }

        private string FilePath
        {
            get { return this.Device.GetDataFile(this.fileName); }
        }

        protected abstract T CreateItem(TRecord record);

        /// <summary>Whether the record of the file belongs to this list.</summary>
        protected virtual bool Owns(TRecord record)
        {
            return true;
        }

        /// <summary>Called for each record taken out of the file, e.g. to delete its media file.</summary>
        protected virtual void OnRemoved(TRecord record)
        {
        }

        /// <summary>A record with an id not used yet in the file.</summary>
        protected TRecord NewRecord()
        {
            return new TRecord { Id = this.Device.NextId(this.fileName, this.ReadRecords) };
        }

        /// <summary>Adds a new item for the record.</summary>
        protected T AddNew(TRecord record)
        {
            T item = this.CreateItem(record);
            this.Add(item);
            return item;
        }

        public T FindItem(int id)
        {
            foreach (TI item in this)
            {
                if (((T)item).Id == id)
                {
                    return (T)item;
                }
            }
            return null;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            lock (this.SyncRoot)
            {
                List<TRecord> records = this.ReadRecords();
                this.ListClear();
                foreach (TRecord record in records)
                {
                    if (this.Owns(record))
                    {
                        this.ListAdd(this.CreateItem(record));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the items of the list in place of its records. A list never loaded (new items
        /// added to it only) writes its items and leaves the records of the file as they are.
        /// </summary>
        protected override bool OnSave(AsyncTask task, object userState)
        {
            if (this.SyncState != SyncState.Loaded)
            {
                foreach (TI item in this)
                {
                    this.SaveItem((T)item);
                }
                return true;
            }
            List<TRecord> current = new List<TRecord>();
            foreach (TI item in this)
            {
                current.Add(((T)item).SaveRecord);
            }
            List<TRecord> removed;
            lock (this.Device.SyncRoot)
            {
                List<TRecord> records = this.ReadRecords();
                removed = records.FindAll(r => this.Owns(r) && !current.Exists(c => c.Id == r.Id));
                records.RemoveAll(this.Owns);
                records.AddRange(current);
                this.WriteRecords(records);
            }
            removed.ForEach(this.OnRemoved);
            return true;
        }

        public bool SaveItem(IDataItem dataItem)
        {
            T item = (T)dataItem;
            TRecord removed = null;
            lock (this.Device.SyncRoot)
            {
                List<TRecord> records = this.ReadRecords();
                int index = records.FindIndex(r => r.Id == item.Id);
                if (item.ItemState == DataItemState.Deleted)
                {
                    if (index >= 0)
                    {
                        removed = records[index];
                        records.RemoveAt(index);
                    }
                }
                else if (index >= 0)
                {
                    records[index] = item.SaveRecord;
                }
                else
                {
                    records.Add(item.SaveRecord);
                }
                this.WriteRecords(records);
            }
            if (removed != null)
            {
                this.OnRemoved(removed);
            }
            item.AcceptChanges();
            return true;
        }

        /// <summary>Takes every record of this list out of the file, but those kept, and empties the list.</summary>
        public bool Erase(Predicate<TRecord> kept = null)
        {
            List<TRecord> removed;
            lock (this.Device.SyncRoot)
            {
                List<TRecord> records = this.ReadRecords();
                removed = records.FindAll(r => this.Owns(r) && (kept == null || !kept(r)));
                records.RemoveAll(removed.Contains);
                this.WriteRecords(records);
            }
            removed.ForEach(this.OnRemoved);
            this.ListClear();
            return true;
        }

        private List<TRecord> ReadRecords()
        {
            lock (this.Device.SyncRoot)
            {
                return RecordFile.Read<TRecord>(this.FilePath);
            }
        }

        private void WriteRecords(List<TRecord> records)
        {
            RecordFile.Write(this.FilePath, records);
            this.Device.IsChanged = true;
        }
    }
}
