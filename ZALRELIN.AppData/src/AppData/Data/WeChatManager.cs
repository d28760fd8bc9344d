/*
 * Owns the thread list, contact list and account for one WeChat backup and exposes them through
 * the social-app manager interfaces. Loading runs contacts first, waiting for them to finish, then
 * threads; the public Threads property blocks on a load when the list is not yet Completed.
 * MsgTotalCount gives either a live sum over loaded threads or a stored statistic, depending on
 * the thread list's dirty flag.
 */
#region
using System;
#endregion

namespace ZALRELIN.AppData.Data
{
    internal class WeChatManager : ZALRELIN.Device.SocialApp.ISocialAppWeChatManager, ZALRELIN.Device.IMobileResManager, IDisposable
    {
        private WeChatThreadList threads;
        private WeChatContactItemList contacts;
        private WeChatAccount wechatAccount;
        private string accountdir;
        private string backuppath;

        public WeChatManager(string backuppath)
        {
            this.backuppath = backuppath;
            this.threads = new WeChatThreadList(this);
            this.contacts = new WeChatContactItemList(this);
            this.wechatAccount = new WeChatAccount();
        }

        /// <summary>
        /// Passing false skips all teardown; only an explicit Dispose disposes and clears the
        /// lists.
        /// </summary>
        ~WeChatManager()
        {
            this.Dispose(false);
        }

        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each list is disposed before Clear so its items release their own data while still
        /// reachable, then the field is nulled; a second call finds nulls and does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.threads != null)
                {
                    this.threads.Dispose();
                    this.threads.Clear();
                    this.threads = null;
                }

                if (this.contacts != null)
                {
                    this.contacts.Dispose();
                    this.contacts.Clear();
                    this.contacts = null;
                }

                if (this.wechatAccount != null)
                {
                    this.wechatAccount = null;
                }
            }
        }
        #endregion Dispose

        #region ISocialAppSms Members
        /// <summary>
        /// A dirty statistic means counting live: threads holding 3 and 5 messages give 8, but a
        /// list not yet Completed gives 0 rather than a partial sum. A clean statistic returns its
        /// stored Count instead. The thread list starts dirty, so the live path is the default.
        /// </summary>
        public int MsgTotalCount
        {
            get
            {
                int nCount = 0;
                if (this.threads.StatItem.IsDirtied)
                {
                    if (this.threads.SyncState == ZALRELIN.Device.SyncState.Completed)
                    {
                        foreach (WeChatThread thread in this.threads)
                        {
                            nCount += thread.WeChatMsgItems.Count;
                        }
                        return nCount;
                    }

                    return 0;
                }
                
                return this.threads.StatItem.Count;
            }
        }

        public WeChatThreadList Threads
        {
            get
            {
                // Loads synchronously on first access; GetLoadTask returns null for a list that is
                // already Completed, hence the null check before waiting.
                if (this.threads == null || this.threads.SyncState != ZALRELIN.Device.SyncState.Completed)
                {
                    ZALRELIN.Device.IAsyncTask task = this.threads.Load(null, null);
                    if (task != null)
                    {
                        task.WaitDone();
                    }
                }

                return this.threads;
            }
        }


        #region ISocialSmsManager Members

        /// <summary>
        /// Unlike the public Threads property, this interface path returns the list as it stands,
        /// with no load, so a caller may see it empty.
        /// </summary>
        ZALRELIN.Device.SocialApp.ISocialAppWeChatThreadList ZALRELIN.Device.SocialApp.ISocialAppWeChatManager.Threads
        {
            get { return this.threads; }
        }

        public WeChatContactItemList Contacts
        {
            get
            {
                return this.contacts;
            }
        }

        ZALRELIN.Device.SocialApp.ISocialAppWeChatContactItemList ZALRELIN.Device.SocialApp.ISocialAppWeChatManager.Contacts
        {
            get 
            { 
                return this.contacts;
            }
        }

        public ZALRELIN.Device.SmsCapacitabilities Capacitabilities
        {
            get { return ZALRELIN.Device.SmsCapacitabilities.Sent ; }
        }

        public ZALRELIN.Device.IAsyncTask LoadContactsTask(ZALRELIN.Device.SyncCompletedHandler completed, object userstate)
        {
            return this.contacts.Load(completed, userstate);
        }

        /// <summary>
        /// Blocks until the contact load finishes, and only then starts the thread load, returning
        /// its task so the caller can wait or receive the completed callback; bLoadDeleted passes
        /// straight to the thread list.
        /// </summary>
        public ZALRELIN.Device.IAsyncTask Load(ZALRELIN.Device.SyncCompletedHandler completed, object userState, bool bLoadDeleted)
        {
            this.contacts.Load(null, null).WaitDone();
            return this.threads.Load(completed, userState, bLoadDeleted);
        }
        #endregion
        #endregion ISocialAppSms Members

        #region IMobileResManager Members

        public void SetWeChatAccount(string wechatid, string phonenumber, string name)
        {
            this.wechatAccount = new WeChatAccount(wechatid, phonenumber, name);
        }

        public string BackupPath
        {
            get { return this.backuppath; }
            set { this.backuppath = value; }
        }

        public ZALRELIN.Device.SocialApp.ISocialAppWeChatAccount Account
        {
            get { return this.wechatAccount; }
            // Copies Id, PhoneNumber and Name into a fresh WeChatAccount rather than keeping the
            // caller's object; HeadImage is not copied.
            set { this.wechatAccount = new WeChatAccount(value.Id, value.PhoneNumber, value.Name); }
        }

        public string AccountDir
        {
            get { return this.accountdir; }
            set { this.accountdir = value; }
        }
        #endregion
    }
}
