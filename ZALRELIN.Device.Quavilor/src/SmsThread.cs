/*
 * Models one message conversation for SMSManager. SmsThread wraps a ThreadRecord, either empty or
 * built from a DBThread row, and owns an SmsItemList whose messages reach back to it through
 * Owner. Both constructors call LoadNames, which resolves each of the record's numbers against the
 * device contacts into Record.names and sets DisplayName from the first one. Setting Numbers later
 * does not repeat that lookup. MessageCount switches from the stored count to the loaded items
 * once the item list reports SyncState.Completed.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// One conversation, holding its ThreadRecord and the SmsItemList of its messages.
    /// </summary>
    internal class SmsThread : DataItem<SmsThread.ThreadRecord>, ISmsThread
    {
        private SMSManager owner;
        private SmsItemList items;
        internal int autoid;

        internal SmsThread(SMSManager owner)
        {
            this.owner = owner;
            this.items = new SmsItemList(this);
            LoadNames();
        }

        /// <summary>
        /// Raises owner.maxThreadId to the highest thread id loaded. Names are then resolved from
        /// whatever numbers the record already holds.
        /// </summary>
        internal SmsThread(SMSManager owner, ThreadRecord record)
            : base(record)
        {
            this.owner = owner;
            if (record.id > owner.maxThreadId)
            {
                owner.maxThreadId = record.id;
            }
            this.items = new SmsItemList(this);
            LoadNames();
        }

        /// <summary>
        /// Builds one SmsContactName per number, in order, using ContactId 0 and an empty name when
        /// no contact matches. DisplayName takes the first entry's name: with numbers ["111","222"]
        /// where only 222 is a contact, DisplayName is empty. With null or empty numbers,
        /// DisplayName is left unchanged.
        /// </summary>
        private void LoadNames()
        {
            List<SmsContactName> list = new List<SmsContactName>();
            if (Record.numbers != null)
            {
                foreach (string number in Record.numbers)
                {
                    // One contact lookup per number, through owner.Device, so owner must be set
                    // before this runs.
                    IContact contact = owner.Device.ContactManager.Contacts.FindByNumber(number);
                    if (contact != null)
                    {
                        list.Add(new SmsContactName { ContactId = contact.Id, ContactName = contact.FullName, Number = number });
                    }
                    else
                    {
                        list.Add(new SmsContactName { ContactId = 0, ContactName = string.Empty, Number = number });
                    }
                }
                if (list.Count > 0)
                {
                    this.DisplayName = list[0].ContactName;
                }
            }
            // Always replaces names, with an empty array when there were no numbers.
            this.Record.names = list.ToArray();
        }


        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(completed, userState);
            task.Start();
            return task;
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
        {
            throw new NotSupportedException();
        }

        public SMSManager Owner
        {
            get
            {
                return this.owner;
            }
        }

        public bool isFiltered
        {
            get
            {
                return false;
            }
        }

        public int Id
        {
            get
            {
                return Record.id;
            }
            set
            {
                Record.id = value;
            }
        }

        /// <summary>
        /// Until the items finish syncing, it returns the count stored with the thread row. Once
        /// they report SyncState.Completed, it returns the count actually loaded: a row saying 12
        /// with 10 loaded gives 10.
        /// </summary>
        public int MessageCount
        {
            get
            {
                if (items.SyncState == SyncState.Completed)
                {
                    return this.Items.Count;
                }
                else
                {
                    return Record.msgcount;
                }
            }
        }

        /// <summary>
        /// Always the stored count, never recomputed from the loaded items.
        /// </summary>
        public int UnReadCount
        {
            get
            {
                return Record.unreadcount;
            }
        }

        public string Snippet
        {
            get
            {
                return Record.snippet;
            }
        }

        public DateTime Time
        {
            get
            {
                return Record.time;
            }
            internal set
            {
                Record.time = value;
            }
        }

        public bool AllRead
        {
            get
            {
                return Record.read;
            }
        }

        public string[] Numbers
        {
            get
            {
                return Record.numbers;
            }
            // Does not rerun LoadNames, so Names and DisplayName keep the earlier numbers' values.
            set
            {
                Record.numbers = value;
            }
        }

        public SmsContactName[] Names
        {
            get
            {
                return Record.names;
            }
            internal set
            {
                Record.names = value;
            }
        }


        public string DisplayName
        {
            get
            {
                return Record.displayname;
            }
            set
            {
                Record.displayname = value;
            }
        }


        public SmsSendState LastState
        {
            get
            {
                return Record.laststate;
            }
        }

        public SmsItemList Items
        {
            get
            {
                return items;
            }
        }

        ISmsItemList ISmsThread.Items
        {
            get
            {
                return items;
            }
        }


        IMsgItemList IMsgThread.Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// More than one number makes a conference; zero or one makes an individual chat. Numbers
        /// must be non-null here.
        /// </summary>
        public SmsChatType ChatType
        {
            get
            {
                if (Numbers.Length > 1)
                {
                    return SmsChatType.Conference;
                }
                else
                {
                    return SmsChatType.Individual;
                }
            }
        }

        public string ChatName
        {
            get
            {
                return DisplayName;
            }
        }

        public IMsgNumberList NumberInfos
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Thread data as stored. numbers starts as an empty array, so LoadNames and ChatType see
        /// zero numbers rather than null.
        /// </summary>
        public class ThreadRecord : DataRecord
        {
            private int _id;
            private int _msgcount;
            private int _unreadcount;
            private string _snippet;
            private DateTime _time;
            private bool _read;
            public string[] numbers = new string[0];
            public SmsContactName[] names;
            public string displayname;
            public SmsSendState laststate;

            public ThreadRecord() {
            }

            /// <summary>
            /// The row supplies no numbers, names, display name or last state, so those keep their
            /// defaults.
            /// </summary>
            public ThreadRecord(DBThread thread)
            {
                this._id = thread._id;
                this._msgcount = thread.message_count;
                this._unreadcount = thread.unread_count;
                this._snippet = thread.snippet;
                this._time = Utility.Utility.UTCToDateTime(thread.date);
                // Any nonzero read value marks the whole thread as read.
                this._read = thread.read == 0 ? false : true;
            }

            public int id
            {
                get
                {
                    return this._id;
                }
                set
                {
                    this._id = value;
                }
            }

            public int msgcount
            {
                get
                {
                    return this._msgcount;
                }
                set
                {
                    this._msgcount = value;
                }
            }

            public int unreadcount
            {
                get
                {
                    return this._unreadcount;
                }
                set
                {
                    this._unreadcount = value;
                }
            }

            public string snippet
            {
                get
                {
                    return this._snippet;
                }
                set
                {
                    this._snippet = value;
                }
            }

            public DateTime time
            {
                get
                {
                    return this._time;
                }
                set
                {
                    this._time = value;
                }
            }

            public bool read
            {
                get
                {
                    return this._read;
                }
                set
                {
                    this._read = value;
                }
            }
        }
    }
}
