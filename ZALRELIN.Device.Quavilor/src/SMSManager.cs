/*
 * Serves the SMS data of a backup device through two lists built in the constructor: a thread
 * list, whose load task groups messages into conversations, and a flat list in load-all mode. It
 * also owns the id counters that new threads and messages draw from, and the lock object that the
 * thread loader holds for its whole run. SMSCount reads from whichever list has finished syncing.
 */
using System;
using System.Xml.Serialization;
using ZALRELIN.Device.Quavilor.Serialization;
using ZALRELIN.Device.Quavilor.Utility;

namespace ZALRELIN.Device.Quavilor
{
    class SMSManager : ISmsManager
    {
        private QuavilorBackupDevice device;

        private SmsThreadList threads;

        private SmsItemList allSms;

        /// <summary>
        /// SmsThreadList.Add increments this before use to give a new thread its Id; because it
        /// starts at 0, the first thread added that way gets Id 1.
        /// </summary>
        internal int maxThreadId;

        /// <summary>
        /// Every SmsItemList of this manager shares this counter: SmsItemList.Add pre-increments
        /// it, so added items get distinct ids across threads.
        /// </summary>
        internal int maxMsgId;

        private SmsCapacitabilities capacitities = SmsCapacitabilities.Insert | SmsCapacitabilities.ClearAllSupport | SmsCapacitabilities.InstantiatedWebService;
        
        /// <summary>
        /// The thread load task locks this through SyncObj with Monitor.Enter for its whole run, so
        /// two thread loads of this manager never overlap.
        /// </summary>
        private object syncObj = new object();

        public SMSManager(QuavilorBackupDevice device)
        {
            this.device = device;

            threads = new SmsThreadList(this);
            // This list is built in load-all mode and has no owning thread.
            allSms = new SmsItemList(this);
        }
       
        ~SMSManager()
        {
            Dispose(false);
        }

        #region IMobileResManager Members
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
        }

        internal void AddTask(AsyncTask task)
        {
        }
        #endregion


        #region ISmsManager Members

        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        private bool ClearWorker(AsyncTask task, object userState)
        {
            return false;
        }

        private void OnClearAll(object sender, SyncCompletedEventArgs e)
        {
        }

        public ZALRELIN.Device.IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, Object userState)
        {
            throw new NotImplementedException();
        }

        #region Properties
        public QuavilorBackupDevice Device
        {
            get { return device; }
        }

        public int SMSCount
        {
            get
            {
                // Prefers the thread list once it has synced and sums each thread's item count,
                // e.g. threads holding 3 and 4 messages give 7. Otherwise it falls back to the
                // flat list's count, and it returns 0 while neither list has completed.
                if (threads.SyncState == SyncState.SyncCompleted)
                {
                    int count = 0;
                    foreach (SmsThread thread in threads)
                    {
                        count += thread.Items.Count;
                    }
                    return count;
                }
                else if (allSms.SyncState == SyncState.SyncCompleted)
                {
                    return this.AllSms.Count;
                }

                return 0;
            }
        }

        ISmsThreadList ISmsManager.Threads
        {
            get { return threads; }
        }

        public SmsThreadList Threads
        {
            get { return threads; }
        }

        ISmsItemList ISmsManager.AllSms
        {
            get { return AllSms; }
        }

        public SmsItemList AllSms
        {
            get
            {
                return allSms;
            }
        }

        public SmsCapacitabilities Capacitabilities
        {
            get
            {
                return capacitities;
            }
        }

        public string[] SupportFileExtensions
        {
            get { return null; }
        }

        public object SyncObj
        {
            get { return syncObj; }
        }
        #endregion

        #region Events
        public event SmsNotificationEventHandler SmsNotification
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion
        #endregion

        #region ISmsManager Members


        public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
