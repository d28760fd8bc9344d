/*
 * Fills a Kik manager's thread list from the Android Kik database at its source path, then
 * refreshes the account. The list is reset first, each chat row becomes a KikThread with its BinId
 * and message count, and the counts are summed into the manager's MsgCount. The thread list's
 * SyncState records the outcome, and KikThreadList.Load and OnLoadStatWork use it to decide
 * whether to load again.
 */
using System;
using System.Diagnostics;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.App;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    class LoadAndroidKikThreadListTask : AsyncTask
    {
        KikManager manager;
        MobileResLoadWay loadWay;

        public LoadAndroidKikThreadListTask(KikManager manager, MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
            this.loadWay = loadWay;
        }

        protected override bool OnWork(object workUserState)
        {
            Loger.WriteLine("LoadAndroidKikThreadListTask start. SourcePath=" + manager.SourcePath +
                ", LoadWay=" + loadWay,
                LogLevel.Detail);

            // The version is raised and the list cleared before any reading, so a failed or
            // cancelled load leaves an empty or partial list rather than the previous threads.
            // Clear also marks the statistics dirty.
            manager.Threads.SyncState = SyncState.Loading;
            manager.Threads.SyncVersion++;
            manager.Threads.Clear();
            manager.MsgCount = 0;

            try
            {
                using (var db = new ZALRELIN.Device.AppData.Data.Kik.AndroidKik.AndroidKikDB(manager.SourcePath))
                {
                    // With no database the load succeeds with no threads. SetAccount below is
                    // skipped, so the earlier account is kept.
                    if (!db.Exists)
                    {
                        Loger.WriteLine("LoadAndroidKikThreadListTask end. Result=True, Reason=DbNotFound, SourcePath=" + manager.SourcePath, LogLevel.Detail);
                        manager.Threads.SyncState = SyncState.Loaded;
                        return true;

                    }

                    var threads = db.GetThreads();
                    if (threads != null)
                    {
                        foreach (var item in threads)
                        {
                            if (IsCancelled)
                            {
                                Loger.WriteLine("LoadAndroidKikThreadListTask end. Result=False, Reason=Cancelled, SourcePath=" + manager.SourcePath, LogLevel.Detail);
                                manager.Threads.SyncState = SyncState.Failed;
                                return false;
                            }

                            KikThread thread = new KikThread(manager, item.Record);
                            thread.BinId = item.BinId;
                            // Sets the thread's message count from the record before any message
                            // is loaded; with chats of 3 and 5 messages, MsgCount ends at 8.
                            thread.Items.Count = item.Record.msgcount;
                            manager.Threads.Add(thread);
                            manager.MsgCount += item.Record.msgcount;
                        }
                    }

                    // The account is read only after all threads are added, so a cancellation or
                    // exception before this point leaves the account unchanged.
                    manager.SetAccount(KikAccount.FromData(db.GetAccount()));
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("LoadAndroidKikThreadListTask failed: " + ex.Message, LogLevel.Error);
                Loger.WriteLine("LoadAndroidKikThreadListTask end. Result=False, SourcePath=" + manager.SourcePath, LogLevel.Detail);
                Trace.WriteLine(ex.Message, "LoadAndroidKikThreadListTask");
                Trace.WriteLine(ex.StackTrace);

                manager.Threads.SyncState = SyncState.Failed;

                return false;
            }

            manager.Threads.SyncState = SyncState.Loaded;


            Loger.WriteLine("LoadAndroidKikThreadListTask end. Result=True" +
                ", ThreadCount=" + manager.Threads.Count +
                ", MsgCount=" + manager.MsgCount +
                ", SourcePath=" + manager.SourcePath,
                LogLevel.Detail);

            return true;
        }
    }
}
