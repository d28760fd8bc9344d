namespace ZALRELIN.Device.Backup.Archive
{
    internal class SmsManager : ArchiveManager, ISmsManager
    {
        private readonly SmsThreadList threads;
        private readonly SmsItemList allSms;

        public SmsManager(ArchiveDevice device)
            : base(device)
        {
            this.threads = new SmsThreadList(device);
            this.allSms = new SmsItemList(device, null);
        }

        /// <summary>Raised for each message the device sends (written to it, not received), once written.</summary>
        public event SmsNotificationEventHandler SmsNotification;

        public ISmsThreadList Threads
        {
            get { return this.threads; }
        }

        public ISmsItemList AllSms
        {
            get { return this.allSms; }
        }

        public int SMSCount
        {
            get
            {
                int count = 0;
                foreach (ISmsThread thread in this.threads)
                {
                    count += thread.MessageCount;
                }
                return count;
            }
        }

        internal void OnSmsNotification(SmsNotificationEventArgs e)
        {
            SmsNotificationEventHandler handler = this.SmsNotification;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.threads, this.allSms);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.threads);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.threads.Erase() && this.allSms.Erase();
        }
    }
}
