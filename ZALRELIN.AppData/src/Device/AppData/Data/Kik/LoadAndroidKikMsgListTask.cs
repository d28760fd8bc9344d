/*
 * Loads the messages of one Kik thread from the Android Kik database at the manager's source path
 * into the thread's message list. The list is first marked Loading and cleared. It is then filled
 * with one message item per database row keyed by the thread's BinId, each item carrying its
 * attachments. The outcome ends up in the list's SyncState: Loaded on success or when the database
 * is absent, Failed on cancellation or an exception.
 */
using System;
using System.Diagnostics;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.App;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    class LoadAndroidKikMsgListTask : AsyncTask
    {
        KikThread thread;

        public LoadAndroidKikMsgListTask(KikThread thread, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.thread = thread;
        }

        protected override bool OnWork(object workUserState)
        {
            Loger.WriteLine("LoadAndroidKikMsgListTask start. SourcePath=" + thread.Owner.SourcePath +
                ", BinId=" + thread.BinId,
                LogLevel.Detail);

            // Marks Loading and raises the version before clearing, so the list reads as in
            // progress and changed even if the database step below fails.
            thread.InnerItems.SyncState = SyncState.Loading;
            thread.InnerItems.SyncVersion++;
            thread.InnerItems.Clear();

            try
            {
                using (var db = new ZALRELIN.Device.AppData.Data.Kik.AndroidKik.AndroidKikDB(thread.Owner.SourcePath))
                {
                    // A missing database counts as success with an empty message list.
                    if (!db.Exists)
                    {
                        Loger.WriteLine("LoadAndroidKikMsgListTask end. Result=True, Reason=DbNotFound, SourcePath=" + thread.Owner.SourcePath +
                            ", BinId=" + thread.BinId,
                            LogLevel.Detail);
                        thread.InnerItems.SyncState = SyncState.Loaded;
                        return true;
                        
                    }

                    // Messages are selected by the BinId that the thread loader set. A null result
                    // leaves the list empty, and the load still ends as Loaded.
                    var items = db.GetMessages(thread.BinId);
                    if (items != null)
                    {
                        foreach (var line in items)
                        {
                            // Checked before each message, so a cancelled run keeps the messages
                            // added so far while the state reads Failed.
                            if (IsCancelled)
                            {
                                Loger.WriteLine("LoadAndroidKikMsgListTask end. Result=False, Reason=Cancelled, SourcePath=" + thread.Owner.SourcePath +
                                    ", BinId=" + thread.BinId,
                                    LogLevel.Detail);
                                thread.InnerItems.SyncState = SyncState.Failed;
                                return false;
                            }

                            // Each attachment is created with this item as its owner and added to
                            // it before the item goes into the thread's list.
                            KikMsgItem item = new KikMsgItem(thread, line.Record);

                            if (line.Attachments != null)
                            {
                                foreach (var attachRecord in line.Attachments)
                                {
                                    item.Attachments.Add(new KikAttachment(item, attachRecord));
                                }
                            }
                            thread.InnerItems.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from opening or reading the database is logged with its stack trace
                // and turned into a false result with the state set to Failed. Items already added
                // stay in the list.
                Loger.WriteLine("LoadAndroidKikMsgListTask failed: " + ex.Message, LogLevel.Error);
                Loger.WriteLine("LoadAndroidKikMsgListTask end. Result=False, SourcePath=" + thread.Owner.SourcePath +
                    ", BinId=" + thread.BinId,
                    LogLevel.Detail);
                Trace.WriteLine(ex.Message, "LoadAndroidKikMsgListTask");
                Trace.WriteLine(ex.StackTrace);
                thread.InnerItems.SyncState = SyncState.Failed;
                return false;
            }

            thread.InnerItems.SyncState = SyncState.Loaded;

            Loger.WriteLine("LoadAndroidKikMsgListTask end. Result=True" +
                ", MsgCount=" + thread.InnerItems.Count +
                ", SourcePath=" + thread.Owner.SourcePath +
                ", BinId=" + thread.BinId, 
                LogLevel.Detail);

            return true;
        }
    }
}
