/*
 * Keeps the threads of one WeChat backup and decides when they must be read again. Load and
 * statistics tasks are created only while the list is not Completed, so calls after a full load
 * return null instead of reading again. A StatItem, dirty from construction, tells WeChatManager
 * whether to count messages live or use a stored count. Add gives each new thread an increasing
 * insertion number, which the time comparer uses to order threads with equal times.
 */
#region using
using System;
using System.Diagnostics;

using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Device.App;
#endregion

namespace ZALRELIN.AppData.Data
{
	internal class WeChatThreadList : DataItemList<WeChatThread, ISocialAppWeChatThread>, ISocialAppWeChatThreadList, IMobileStatistics, IDisposable
	{
        #region ctor & dtor
		internal WeChatThreadList(WeChatManager owner)
		{
            this.owner = owner;
            this.statItem = new StatItem();
            // Starting dirty makes WeChatManager.MsgTotalCount count messages from loaded threads
            // instead of relying on the stored Count.
            this.statItem.IsDirtied = true; // totally changed
		}
        #endregion

        #region Methods
        #region IMobileListSync Members
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return this.GetLoadTask(false, callback, userState, false);
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState, bool bLoadDeleted = false)
        {
            return this.GetLoadTask(false, callback, userState, bLoadDeleted);
        }

        /// <summary>
        /// forceReload bypasses the Completed check; otherwise a Completed list yields null and
        /// callers must test for it. The task receives this list and both flags and is started
        /// before it is returned.
        /// </summary>
        public IAsyncTask GetLoadTask(bool forceReload, SyncCompletedHandler completed, object userState, bool bLoadDeleted = false)
        {
            if (forceReload || this.SyncState != SyncState.Completed)
            {
                // load the items from db
                ZALRELIN.AppData.WeChat.LoadWeChatThreadListTask task = new AppData.WeChat.LoadWeChatThreadListTask(this, forceReload, completed, userState, bLoadDeleted);
                task.Start();
                return task;
            }

            return null;
        }

        #endregion

		#region IMobileStatistics Members
		/// <summary>
		/// GetLoadStat returns null once the list is Completed, so this returns null in that state.
		/// </summary>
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
			if (this.SyncState != SyncState.Completed)
			{
				return new AppData.WeChat.LoadWeChatStatTask(this, false, completed, userState);                
			}

			return null;
		}

		/// <summary>
		/// Setting the flag back to dirty makes the next MsgTotalCount recount from the threads.
		/// </summary>
		public void MarkStatDirtied()
		{
			this.statItem.IsDirtied = true;
		}
		#endregion
        #region IMobileWriteSync Members

        public IAsyncTask Save(SyncCompletedHandler callback, object userStat)
        {
            return this.Save(callback, null, null);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return this.GetSaveTask(completed, itemCallback, userState);
        }

        public AsyncTask GetSaveTask(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }


        #endregion

        /// <summary>
        /// Orders threads by ChatTime ascending, then by insertion number. A thread whose ChatTime
        /// is still DateTime.MinValue gets it filled from the latest ChatTime among its messages,
        /// and that value is written back, so comparing changes the threads compared. Example: two
        /// threads at 10:00 with autoid 2 and 5 compare as -1; a thread with no messages keeps
        /// MinValue and sorts first.
        /// </summary>
        private int TimeComparer(WeChatThread a, WeChatThread b)
        {
            int nRes;
            if (a.ChatTime == DateTime.MinValue && null != a.WeChatMsgItems)
            {
                DateTime tempTime = DateTime.MinValue;
                foreach (ISocialAppWeChatThread item in a.WeChatMsgItems)
                {
                    if (item.ChatTime > tempTime)
                    {
                        tempTime = item.ChatTime;
                    }
                }
                a.ChatTime = tempTime;
            }

            if (b.ChatTime == DateTime.MinValue && null != b.WeChatMsgItems)
            {
                DateTime tempTime = DateTime.MinValue;
                foreach (ISocialAppWeChatThread item in b.WeChatMsgItems)
                {
                    if (item.ChatTime > tempTime)
                    {
                        tempTime = item.ChatTime;
                    }
                }
                b.ChatTime = tempTime;
            }

            nRes = a.ChatTime.CompareTo(b.ChatTime);
            if (0 == nRes)
            {
                nRes = a.autoid.CompareTo(b.autoid);
            }

            return nRes;
        }
        #endregion

       

		#region ISmsThreadList Members
        ISocialAppWeChatThread ISocialAppWeChatThreadList.Find(string chatid)
        { 
            return this.Find(chatid);
        }

        /// <summary>
        /// Linear scan returning the first thread whose ChatId matches ignoring case under the
        /// invariant culture, so "Abc" finds "abc"; null when nothing matches.
        /// </summary>
        public WeChatThread Find(string chatid)
        {
            foreach (ISocialAppWeChatThread item in this)
            {
                WeChatThread thread = (WeChatThread)item;
                if (thread.ChatId.Equals(chatid, StringComparison.InvariantCultureIgnoreCase))
                {
                    return thread;
                }
            }

            return null;
        }

        /// <summary>
        /// Numbers threads from 1 upward in creation order through the list's own autoid counter;
        /// duplicate chatids are not checked, so Find returns the earliest one added.
        /// </summary>
        public WeChatThread Add(string chatid, DateTime modifytime, string strres, byte[] byres)
        {
            WeChatThread item = new WeChatThread(this.Owner);
            item.autoid = ++this.autoid;
            item.ChatId = chatid;
            item.StrRes = strres;
            item.ByteRes = byres;
            item.ChatTime = modifytime;
            this.ListAdd(item);
            return item;
        }

        ISocialAppWeChatThread ISocialAppWeChatThreadList.Add(string chatid, DateTime modifytime, string strres, byte[] byres)
        {
            return this.Add(chatid, modifytime, strres, byres);
        }
        #endregion

        #region Properties
        public WeChatManager Owner
        {
            get { return this.owner; }
        }

        #region IMobileListSync Members
        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Read | MobileSyncMethods.Delete | MobileSyncMethods.Write; }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can move the list between sync
        /// states.
        /// </summary>
        public SyncState SyncState
        {
            get { return this.syncState; }
            internal set { this.syncState = value; }
        }
        #endregion

        #region IMobileSync Members

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Temporary; }
        }
        #endregion

        #region IMobileStatistics Members

        public StatItem StatItem
        {
            get
            {
                return this.statItem;
            }
        }
        IStatItem IMobileStatistics.StatItem
        {
            get { return this.statItem; }
        }
        #endregion
        #endregion

        #region Fields
		private WeChatManager owner;
		private SyncState syncState;
		/// <summary>
		/// Last insertion number handed out by Add; starts at 0.
		/// </summary>
		int autoid;
		private StatItem statItem;
        #endregion

        /// <summary>
        /// Disposes every thread but leaves them in the list, which WeChatManager clears afterward;
        /// an exception ends the loop and is traced, not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (WeChatThread item in this)
                {
                    item.Dispose();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
    }
}
