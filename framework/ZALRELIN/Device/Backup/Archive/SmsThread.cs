using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A conversation with its numbers. Until its messages are loaded, their count, the unread
    /// count and the snippet are those the thread list last read or saved with it.
    /// </summary>
    internal class SmsThread : ArchiveItem<SmsThreadRecord>, ISmsThread
    {
        private readonly IArchiveStore store;
        private readonly SmsItemList items;
        private int messageCount;
        private int unReadCount;
        private string snippet;

        public SmsThread(ArchiveDevice device, IArchiveStore store, SmsThreadRecord record)
            : base(store, record)
        {
            this.store = store;
            this.Device = device;
            this.items = new SmsItemList(device, this);
        }

        internal ArchiveDevice Device { get; private set; }

        public int MessageCount
        {
            get { return this.items.SyncState == SyncState.Loaded ? this.items.Count : this.messageCount; }
        }

        public int UnReadCount
        {
            get
            {
                if (this.items.SyncState != SyncState.Loaded)
                {
                    return this.unReadCount;
                }
                int count = 0;
                foreach (ISmsItem item in this.items)
                {
                    count += item.Read ? 0 : 1;
                }
                return count;
            }
        }

        public string[] Numbers
        {
            get { return this.Record.Numbers ?? new string[0]; }
        }

        public string Snippet
        {
            get { return this.items.SyncState == SyncState.Loaded && this.items.Count > 0 ? this.items[this.items.Count - 1].Body : this.snippet; }
        }

        public DateTime Time
        {
            get { return this.Record.Time; }
        }

        /// <summary>Each number with the device's contact that has it (no name when none does); the contacts are read first if not yet.</summary>
        public SmsContactName[] Names
        {
            get
            {
                IContactList contacts = this.Device.ContactManager.Contacts;
                lock (contacts)
                {
                    if (contacts.SyncState == SyncState.None)
                    {
                        contacts.Load(null, null).WaitDone();
                    }
                }
                List<SmsContactName> names = new List<SmsContactName>();
                foreach (string number in this.Numbers)
                {
                    IContact contact = contacts.FindByNumber(number);
                    names.Add(contact == null ? new SmsContactName { ContactName = string.Empty, Number = number } : new SmsContactName { ContactId = contact.Id, ContactName = contact.FullName, Number = number });
                }
                return names.ToArray();
            }
        }

        public ISmsItemList Items
        {
            get { return this.items; }
        }

        IMsgItemList IMsgThread.Items
        {
            get { return this.items; }
        }

        public string ChatName
        {
            get { return string.Join(", ", this.Numbers); }
        }

        /// <summary>Writes the thread, then its messages.</summary>
        public override IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return ArchiveTask.Run(t => this.store.SaveItem(this) && (this.ItemState == DataItemState.Deleted || t.ExecuteTask(this.items.Save(null, null, null))), this, completed, userState);
        }

        internal void SetSummary(int count, int unread, string lastBody)
        {
            this.messageCount = count;
            this.unReadCount = unread;
            this.snippet = lastBody;
        }
    }
}
