using System;
using System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The messages of a thread, kept in Sms.xml with the thread's id; without a thread, the
    /// messages of all threads.
    /// </summary>
    internal class SmsItemList : ArchiveList<SmsItem, ISmsItem, SmsRecord>, ISmsItemList
    {
        private readonly SmsThread thread;

        public SmsItemList(ArchiveDevice device, SmsThread thread)
            : base(device, "Sms.xml")
        {
            this.thread = thread;
        }

        IMsgItem IMobileList<IMsgItem>.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>Adds a message to the thread, at the time now until given another.</summary>
        public ISmsItem Add(SmsType smsType, string number, string body)
        {
            if (this.thread == null)
            {
                throw new NotSupportedException("A message is added to its thread.");
            }
            SmsRecord record = this.NewRecord();
            record.ThreadId = this.thread.Id;
            record.SmsType = smsType;
            record.Number = number;
            record.Body = body;
            record.Time = DateTime.Now;
            return this.AddNew(record);
        }

        public IMsgItem Add(string number, string body)
        {
            return this.Add(SmsType.SMS, number, body);
        }

        public ISmsItem Find(int id)
        {
            return this.FindItem(id);
        }

        public bool Remove(IMsgItem item)
        {
            return this.Remove(item as ISmsItem);
        }

        protected override bool Owns(SmsRecord record)
        {
            return this.thread == null || record.ThreadId == this.thread.Id;
        }

        /// <summary>A message taken out takes its attachments with it.</summary>
        protected override void OnRemoved(SmsRecord record)
        {
            string folder = this.Device.GetDataFile("Attachments/" + record.Id);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        protected override SmsItem CreateItem(SmsRecord record)
        {
            return new SmsItem(this.Device, this, record);
        }
    }
}
