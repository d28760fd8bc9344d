/*
 * Exposes the read-only SMS data of a backup folder. When the thread list loads, it pulls
 * DataContext, which parses Message.sms in the device folder into an SmsDataSet on first use and
 * keeps it. SmsThreadList.OnLoad then builds threads and their items from that dataset. Every
 * write entry point throws InvalidOperationException. Subscribers are notified only through
 * OnSmsNotification.
 */
using System;
using System.IO;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class SMSManager : ISmsManager
    {
        public const string SMSListName = @"Message.sms";
        /// <summary>
        /// Advertises receiving and removal only; sending, clearing and saving all throw below.
        /// </summary>
        const SmsCapacitabilities capacitities =
                SmsCapacitabilities.Receiving |
                SmsCapacitabilities.Removable;

        BackupDevice device;
        SmsThreadList threads;
        /// <summary>
        /// Holds the parsed message file. DataContext creates it lazily and keeps it for the
        /// manager's lifetime; it stays null while the file is missing.
        /// </summary>
        SmsDataSet dataContext;

        public SMSManager(BackupDevice device)
        {
            this.device = device;
            this.threads = new SmsThreadList(this);
        }

        internal void Reset()
        {
            threads.Reset();
        }

        public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        internal void OnSmsNotification(SmsNotificationEventArgs e)
        {
            SmsNotificationEventHandler sms = SmsNotification;
            if (sms != null)
                sms(this, e);
        }

        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        /// <summary>
        /// get total sms entity
        /// </summary>
        public int SMSCount
        {
            // Sums the item counts of every thread currently in the list. Nothing triggers a load
            // here, so it returns 0 before the threads have been loaded.
            get
            {
                int _count = 0;
                foreach (SmsThread thread in threads)
                {
                    _count += thread.Items.Count;
                }
                return _count;
            }
        }

        public BackupDevice Device
        {
            get { return device; }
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
            get { return null; }
        }

        internal SmsDataSet DataContext
        {
            get
            {
                // A missing file leaves dataContext null, so each later access checks the disk
                // again. Callers must handle a null result, as SmsThreadList.OnLoad does.
                if (dataContext == null)
                {
                    string _messageFile = Path.Combine(device.Path, SMSListName);
                    if (File.Exists(_messageFile))
                    {
                        dataContext = new SmsDataSet();
                        // IgnoreSchema skips any inline schema and reads only the data that fits
                        // the typed dataset's own tables and columns.
                        dataContext.ReadXml(_messageFile, System.Data.XmlReadMode.IgnoreSchema);
                    }
                }
                return dataContext;
            }
        }

        public SmsCapacitabilities Capacitabilities
        {
            get { return capacitities; }
        }

        public event SmsNotificationEventHandler SmsNotification;
    }
}
