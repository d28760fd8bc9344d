/*
 * Represents one conversation in the backup as a view over a MsgThreadRecord, and owns the
 * SmsItemList of its messages. It is built in one of two ways. SmsThreadList.OnLoad passes a
 * number array and last time. The other path passes a single number plus a snippet, and an empty
 * name there triggers a contact lookup on the device. Times are stored in UTC and exposed as local
 * time, the chat type follows from how many numbers the thread has, and AcceptChanges cascades to
 * the items. Saving throws, while Load and SendSms neither read nor send anything.
 */
using System;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class SmsThread : DataItem<MsgThreadRecord>, ISmsThread
    {
        SMSManager owner;
        SmsItemList sms;

        /// <summary>
        /// Set only by the eight-argument constructor; the other constructors leave it false.
        /// </summary>
        bool isAllThread;

        internal SmsThread(SMSManager owner, int id, string[] numbers, DateTime lastTime)
            : base()
        {
            this.owner = owner;
            // The item list is created before the record fields are set. This works because
            // SmsItem reads the thread's Id only when items are constructed later.
            sms = new SmsItemList(this);

            this.Record.Id = id;
            this.Record.Numbers = numbers;
            this.Record.Time = DateTimeUtility.LocalToUtc(lastTime);
        }

        internal SmsThread(SMSManager owner, int id, string number, int contactId, string name, string content, DateTime time)
            : this (owner, id, number, contactId, name, content, time, false)
        {
        }

        internal SmsThread(SMSManager owner, int id, string number, int contactId, string name, string content, DateTime time, bool isAllThread)
            : base()
        {
            this.owner = owner;
            this.isAllThread = isAllThread;
            sms = new SmsItemList(this);

            this.Record.Id = id;
            this.Record.Snippet = content;
            this.Record.Time = DateTimeUtility.LocalToUtc(time);
            // The contact lookup runs only when no name was given but a number was. It needs the
            // device's contact manager to be reachable through the owner.
            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(number))
            {
                IContact contact = owner.Device.ContactManager.Contacts.FindByNumber(number);
                if (contact != null)
                {
                    contactId = contact.Id;
                    name = contact.FullName;
                }
            }
            // This path always produces a single-number thread, so ChatType reports a private chat
            // for it.
            this.Record.Numbers = new string[] { number };
        }

        /// <summary>
        /// Accepting the thread also accepts every item in its list, which is why the loader
        /// accepts each thread after adding its items.
        /// </summary>
        public override void AcceptChanges()
        {
            base.AcceptChanges();
            Items.AcceptChanges();
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // Nothing is read here, because SmsThreadList.OnLoad fills the items. This returns a
            // DummyAsyncTask built with false and the caller's completion handler.
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        /// <summary>
        /// Unlike the manager's SendSms, this returns null and a null task instead of throwing.
        /// </summary>
        public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
        {
            task = null;
            return null;
        }

        internal SMSManager Owner
        {
            get { return owner; }
        }

        public bool isFiltered
        {
            get { return false; }
        }

        public int Id
        {
            get { return Record.Id; }
            internal set { Record.Id = value; }
        }

        public int MessageCount
        {
            get { return Record.MessageCount; }
            set { Record.MessageCount = value; }
        }

        public int UnReadCount
        {
            get { return Record.UnReadCount; }
            set { Record.UnReadCount = value; }
        }

        public string Snippet
        {
            get { return Record.Snippet; }
            set { Record.Snippet = value; }
        }

        public DateTime Time
        {
            get { return DateTimeUtility.UtcToLocal(Record.Time); }
            set { Record.Time = DateTimeUtility.LocalToUtc(value); }
        }

        public bool AllRead
        {
            get { return Record.AllRead; }
            set { Record.AllRead = value; }
        }

        public string[] Numbers
        {
            get { return Record.Numbers; }
        }

        public string DisplayName
        {
            get { return Record.DisplayName; }
        }

        public SmsItemList Items
        {
            get { return sms; }
        }

        ISmsItemList ISmsThread.Items
        {
            get { return this.sms; }
        }

        IMsgItemList IMsgThread.Items
        {
            get { return this.sms; }
        }

        public bool IsAllThread
        {
            get { return isAllThread; }
        }

        public SmsContactName[] Names
        {
            get { return null; }
        }

        public SmsChatType ChatType
        {
            // Example: numbers {"123", "456"} give GroupChat, and a single number gives
            // PrivateChat. Numbers must not be null here.
            get { return (this.Numbers.Length > 1) ? SmsChatType.GroupChat : SmsChatType.PrivateChat; }
        }

        public string ChatName
        {
            get { return this.DisplayName; }
        }

        public IMsgNumberList NumberInfos
        {
            get { return null; }
        }
    }
}
