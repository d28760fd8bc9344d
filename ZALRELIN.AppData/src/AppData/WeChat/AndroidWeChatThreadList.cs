namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Collections.Generic;
    using ZALRELIN.AppData.Data;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// Holds the chat threads read from one phone, and hands out a per-list autoid so that threads
    /// with equal chat times still sort in a fixed order.
    /// </summary>
    internal class AndroidWeChatThreadList :
        DataItemList<AndroidWeChatThread, ISocialAppWeChatThread>, ISocialAppWeChatThreadList, IMobileStatistics
    {
        private AndroidWeChatManager owner;
        private SyncState syncState;
        private int autoid;
        private StatItem statItem;

        internal AndroidWeChatThreadList(AndroidWeChatManager owner)
        {
            this.owner = owner;

            statItem = new StatItem();
            // Starts out dirtied so that the first statistics request treats the counts as stale.
            statItem.IsDirtied = true;
        }

        #region IMobileListSync Members

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return GetLoadTask(false, callback, userState);
        }

        /// <summary>
        /// Same as the two-argument Load, but bLoadDeleted is passed through so deleted threads can
        /// be included.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState, bool bLoadDeleted = false)
        {
            return GetLoadTask(false,callback,userState,bLoadDeleted);
        }

        public IAsyncTask GetLoadTask(bool forceReload, SyncCompletedHandler completed, object userState, bool bLoadDeleted=false)
        {
            // Once the list has reached Completed, a load without forceReload starts no task and
            // returns null, so callers must check for null before waiting on the result.
            if (forceReload || SyncState != SyncState.Completed)
            {
                AndroidLoadWeChatThreadListTask task =
                    new AndroidLoadWeChatThreadListTask(this, forceReload, completed, userState,bLoadDeleted);
                task.Start();
                return task;
            }

            return null;
        }

        #endregion

        #region IMobileStatistics Members
        public IAsyncTask LoadStat(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = GetLoadStat(completed, userState);
            if (task != null)
            {
                task.Start();
            }
            return task;
        }

        public AsyncTask GetLoadStat(SyncCompletedHandler completed, object userState)
        {
            // Always null, so LoadStat never starts a task and also returns null.
            return null;
        }

        public void MarkStatDirtied()
        {
            this.statItem.IsDirtied = true;
        }
        #endregion

        #region IMobileWriteSync Members
        public IAsyncTask Save(SyncCompletedHandler callback, object userStat)
        {
            // userStat is dropped here, and the completion callback receives null as its user
            // state.
            return Save(callback, null, null);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return GetSaveTask(completed, itemCallback, userState);
        }

        public ZALRELIN.Device.AsyncTask GetSaveTask(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Sorts by chat time and breaks ties with autoid, so the order stays the same between
        /// sorts.
        /// </summary>
        private int TimeComparer(WeChatThread a, WeChatThread b)
        {
            // A thread without its own time takes the latest time of its messages and keeps it, so
            // this comparison writes to the threads it compares. A thread with no messages stays
            // at MinValue and sorts first.
            if ((a.ChatTime == DateTime.MinValue) && (a.WeChatMsgItems != null))
            {
                DateTime maxtime = DateTime.MinValue;
                foreach (ISocialAppWeChatThread msg in a.WeChatMsgItems)
                {
                    if (msg.ChatTime > maxtime)
                    {
                        maxtime = msg.ChatTime;
                    }
                }
                a.ChatTime = maxtime;
            }
            if ((b.ChatTime == DateTime.MinValue) && (b.WeChatMsgItems != null))
            {
                DateTime maxtime = DateTime.MinValue;
                foreach (ISocialAppWeChatThread msg in b.WeChatMsgItems)
                {
                    if (msg.ChatTime > maxtime)
                    {
                        maxtime = msg.ChatTime;
                    }
                }
                b.ChatTime = maxtime;
            }
            int result = a.ChatTime.CompareTo(b.ChatTime);
            if (result == 0)
                result = a.autoid.CompareTo(b.autoid);
            return result;
        }


        #region ISocialAppWeChatThreadList Members

        ISocialAppWeChatThread ISocialAppWeChatThreadList.Find(string chatid)
        {
            return this.Find(chatid);
        }

        /// <summary>
        /// Linear scan that ignores case. A thread whose ChatId is null throws here rather than
        /// being skipped.
        /// </summary>
        public AndroidWeChatThread Find(string chatid)
        {
            using (IEnumerator<ISocialAppWeChatThread> e = this.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    AndroidWeChatThread item = (AndroidWeChatThread)e.Current;
                    if (item.ChatId.Equals(chatid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public AndroidWeChatThread Add(string chatid, DateTime modifytime, string strres, byte[] byres)
        {
            AndroidWeChatThread item = new AndroidWeChatThread(this.owner);

            // Pre-increment, so the first thread gets 1, the next gets 2, and so on. Nothing is
            // checked, so duplicate chat ids are allowed.
            item.autoid = ++this.autoid;
            item.ChatId = chatid;
            item.StrRes = strres;
            item.ByteRes = byres;
            item.ChatTime = modifytime;
            base.ListAdd(item);
            return item;
        }

        ISocialAppWeChatThread ISocialAppWeChatThreadList.Add(string chatid, DateTime modifytime, string strres, byte[] byres)
        {
            return this.Add(chatid, modifytime, strres, byres);
        }
        #endregion

        #region IMobileSync Members

        public AndroidWeChatManager Owner
        {
            get
            {
                return this.owner;
            }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get
            {
                return MobileSyncMethods.Load | MobileSyncMethods.Save | MobileSyncMethods.Merge;
            }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Save; }
        }

        #endregion

        public StatItem StatItem
        {
            get { return statItem; }
        }

        IStatItem IMobileStatistics.StatItem
        {
            get { return statItem; }
        }

        public void Dispose()
        {
            try
            {
                // An exception from one thread ends the loop, and the threads after it are not
                // disposed.
                foreach (AndroidWeChatThread thread in this)
                {
                    thread.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }


    }
}
