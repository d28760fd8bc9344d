using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A message thread of the backup's sms.db.</summary>
    internal class SmsThread : DataItem<SmsThreadRecord>, ISmsThread
    {
        private readonly SmsItemList items;

        public SmsThread(iTunesBackupDevice device, SmsThreadRecord record)
            : base(record)
        {
            this.items = new SmsItemList(device);
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public SmsItemList Items
        {
            get { return this.items; }
        }

        ISmsItemList ISmsThread.Items
        {
            get { return this.items; }
        }

        IMsgItemList IMsgThread.Items
        {
            get { return this.items; }
        }

        public string ChatName
        {
            get { return string.IsNullOrEmpty(this.Record.Name) ? this.Record.Number : this.Record.Name; }
        }

        public int MessageCount
        {
            get { return this.items.Count; }
        }

        public int UnReadCount
        {
            get
            {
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
            get
            {
                List<string> numbers = new List<string> { this.Record.Number };
                foreach (ISmsItem item in this.items)
                {
                    if (!string.IsNullOrEmpty(item.Number) && !numbers.Contains(item.Number))
                    {
                        numbers.Add(item.Number);
                    }
                }
                return numbers.ToArray();
            }
        }

        public string Snippet
        {
            get { return this.items.Count > 0 ? this.items[this.items.Count - 1].Body : string.Empty; }
        }

        public DateTime Time
        {
            get { return this.items.Count > 0 ? this.items[this.items.Count - 1].Time : DateTime.MinValue; }
        }

        public SmsContactName[] Names
        {
            get { return new SmsContactName[] { new SmsContactName { Number = this.Record.Number, ContactName = this.ChatName } }; }
        }
    }
}
