/*
 * Background task that rebuilds the manager's shared SMS and thread lists from the BlackBerry 10
 * message database. OnWork marks both lists Loading, clears them, then wraps each ThreadRecord in
 * an SmsThread and each of its SmsRecord items in an SmsItem. Both lists end Completed with true
 * on success, or Failed with false after any exception is traced.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using System.Diagnostics;

namespace ZALRELIN.Device.BlackBerry
{
    class SmsLoadTask : AsyncTask
    {
        SMSManager manager;
        public SmsLoadTask(SMSManager manager, SyncCompletedHandler handler, object userState)
            : base(handler, userState)
        {
            this.manager = manager;
        }

        protected override bool OnWork(object workUserState)
        {
            manager.smsList.SyncState = SyncState.Loading;
            manager.threadList.SyncState = SyncState.Loading;

            // Clearing happens before the try, so a failure part way leaves the lists empty or
            // partly filled.
            manager.smsList.ListClear();
            manager.threadList.ListClear();
            try
            {
                // Passing false drops threads in which no message was parsed.
                List<ThreadRecord> threadList = manager.Device.SimSMSDB.GetSimThreadList(false);
                foreach (ThreadRecord dr in threadList)
                {
                    SmsThread thread = new SmsThread(manager, dr);
                    manager.threadList.Add(thread);
                    foreach (SmsRecord r in dr.Items)
                    {
                        SmsItem item = new SmsItem(thread, r);
                        manager.smsList.Add(item);
                    }
                }

                manager.smsList.SyncState = SyncState.Completed;
                manager.threadList.SyncState = SyncState.Completed;
                return true;
            }
            catch (Exception ex)
            {
                manager.smsList.SyncState = SyncState.Failed;
                manager.threadList.SyncState = SyncState.Failed;
                Trace.WriteLine("<MT_BB> Load Sms Task Error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            Trace.Flush();
            return false;
        }
    }
}
