using System;
using System.Collections.Generic;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The conversations, kept in SmsThreads.xml; their messages are in Sms.xml.</summary>
    internal class SmsThreadList : ArchiveList<SmsThread, ISmsThread, SmsThreadRecord>, ISmsThreadList, IMobileStatistics
    {
        private readonly ArchiveStatItem statItem = new ArchiveStatItem();

        public SmsThreadList(ArchiveDevice device)
            : base(device, "SmsThreads.xml")
        {
        }

        public IStatItem StatItem
        {
            get { return this.statItem; }
        }

        IMsgThread IMobileList<IMsgThread>.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>A new conversation; the id is one of this device, not the given one.</summary>
        public ISmsThread Add(int id)
        {
            SmsThreadRecord record = this.NewRecord();
            record.Time = DateTime.Now;
            return this.AddNew(record);
        }

        /// <summary>The conversation with the numbers, its time moved on to a later last time; or a new one.</summary>
        public ISmsThread Add(int id, string[] numbers, DateTime lastTime)
        {
            ISmsThread thread = this.Find(numbers);
            if (thread == null)
            {
                SmsThreadRecord record = this.NewRecord();
                record.Numbers = numbers;
                record.Time = lastTime;
                thread = this.AddNew(record);
            }
            else if (lastTime > thread.Time)
            {
                ((SmsThread)thread).Record.Time = lastTime;
            }
            return thread;
        }

        public ISmsThread Find(int id)
        {
            return this.FindItem(id);
        }

        /// <summary>The conversation with the same numbers, in any order.</summary>
        public ISmsThread Find(string[] numbers)
        {
            if (numbers == null)
            {
                return null;
            }
            foreach (ISmsThread thread in this)
            {
                if (thread.Numbers.Length == numbers.Length && Array.TrueForAll(numbers, n => Array.Exists(thread.Numbers, m => PhoneNumberUtils.compare(m, n))))
                {
                    return thread;
                }
            }
            return null;
        }

        IMsgThread IMsgThreadList.Find(string[] numbers)
        {
            return this.Find(numbers);
        }

        public bool Remove(IMsgThread item)
        {
            return this.Remove(item as ISmsThread);
        }

        public IAsyncTask LoadStat(SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(delegate
            {
                this.statItem.Count = this.ReadMessages().Count;
                this.statItem.IsDirtied = false;
                return true;
            }, completed, userState);
        }

        /// <summary>Reads the threads with the count, unread count and last message of each.</summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            base.OnLoad(task, userState);
            this.statItem.Count = this.ReadSummaries();
            this.statItem.IsDirtied = false;
            return true;
        }

        /// <summary>Gives each thread the count, unread count and last message of its messages on file; the count of all.</summary>
        private int ReadSummaries()
        {
            List<SmsRecord> messages = this.ReadMessages();
            foreach (ISmsThread item in this)
            {
                SmsThread thread = (SmsThread)item;
                List<SmsRecord> own = messages.FindAll(m => m.ThreadId == thread.Id);
                thread.SetSummary(own.Count, own.FindAll(m => !m.Read).Count, own.Count > 0 ? own[own.Count - 1].Body : string.Empty);
            }
            return messages.Count;
        }

        /// <summary>
        /// Saves the list; then, as a phone tells of the messages it sent, the manager raises
        /// SmsNotification for each new message not received, in a task of its own (a handler may
        /// wait for the UI thread, which may wait for the save).
        /// </summary>
        public override IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            List<SmsNotificationEventArgs> sent = new List<SmsNotificationEventArgs>();
            foreach (ISmsThread thread in this)
            {
                foreach (ISmsItem sms in thread.Items)
                {
                    if (sms.ItemState == DataItemState.Added && sms.SendState != SmsSendState.Received)
                    {
                        sent.Add(new SmsNotificationEventArgs(thread, sms));
                    }
                }
            }
            return base.Save(delegate(object sender, SyncCompletedEventArgs e)
            {
                if (e.Result == SyncResult.Success && sent.Count > 0)
                {
                    new AsyncTask((t, s) => { sent.ForEach(((SmsManager)this.Device.SmsManager).OnSmsNotification); return true; }, null, null, null).Start();
                }
                if (allCompleted != null)
                {
                    allCompleted(sender, e);
                }
            }, itemCompleted, userState);
        }

        /// <summary>Writes the threads, then the messages of each, and reads the threads' summaries again.</summary>
        protected override bool OnSave(AsyncTask task, object userState)
        {
            bool success = base.OnSave(task, userState);
            foreach (ISmsThread thread in this)
            {
                success &= task.ExecuteTask(thread.Items.Save(null, null, null));
            }
            this.ReadSummaries();
            this.statItem.IsDirtied = true;
            return success;
        }

        /// <summary>A thread taken out takes its messages with it.</summary>
        protected override void OnRemoved(SmsThreadRecord record)
        {
            ((SmsItemList)this.CreateItem(record).Items).Erase();
        }

        protected override SmsThread CreateItem(SmsThreadRecord record)
        {
            return new SmsThread(this.Device, this, record);
        }

        private List<SmsRecord> ReadMessages()
        {
            lock (this.Device.SyncRoot)
            {
                return RecordFile.Read<SmsRecord>(this.Device.GetDataFile("Sms.xml"));
            }
        }
    }
}
