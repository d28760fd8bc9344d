namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The messages of the backup; read only.</summary>
    internal class SmsManager : ISmsManager
    {
        private readonly SmsThreadList threads;

        public SmsManager(iTunesBackupDevice device)
        {
            this.threads = new SmsThreadList(device);
        }

        public event SmsNotificationEventHandler SmsNotification;

        public ISmsThreadList Threads
        {
            get { return this.threads; }
        }

        public ISmsItemList AllSms
        {
            get { return null; }
        }

        public int SMSCount
        {
            get
            {
                int count = 0;
                foreach (SmsThread thread in this.threads)
                {
                    count += thread.MessageCount;
                }
                return count;
            }
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask ClearAll(SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
