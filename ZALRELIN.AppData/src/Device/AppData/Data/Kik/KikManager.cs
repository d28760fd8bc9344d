/*
 * Serves Kik data read from an Android data source at a given path. It owns the thread list and
 * the account object. Load hands off to the thread list, whose loader task fills the threads,
 * writes the total message count back through MsgCount and replaces the account through
 * SetAccount. The load way from the last Load call is kept, so later statistics loads reuse it.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.App;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    public class KikManager : IKikManager
    {
        private KikThreadList threadList;
        private KikAccount account;
        private string sourcePath;
        private MobileResLoadWay loadWay;

        /// <summary>
        /// Starts with an empty thread list and an empty account, so Account is non-null before any
        /// load.
        /// </summary>
        public KikManager(string sourcePath)
        {
            this.sourcePath = sourcePath;
            this.loadWay = MobileResLoadWay.Std;
            threadList = new KikThreadList(this);
            account = new KikAccount();
        }

        #region IDisposable

        public void Dispose()
        {
            if (threadList != null)
            {
                threadList.Dispose();
                threadList = null;
            }
            account = null;
        }

        #endregion

        #region IMobileResManager

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.Std, completed, userState);
        }

        /// <summary>
        /// Stores the load way before delegating, so KikThreadList.OnLoadStatWork can later reload
        /// the same way.
        /// </summary>
        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            this.loadWay = loadWay;
            return threadList.Load(loadWay, completed, userState);
        }

        #endregion

        #region IMessageResManager

        /// <summary>
        /// Reads 0 once Dispose has released the thread list. The thread loader uses the setter to
        /// reset the total and then add to it.
        /// </summary>
        public int MsgCount
        {
            get
            {
                if (threadList == null)
                    return 0;
                return threadList.MsgCount;
            }
            internal set
            {
                if (threadList != null)
                    threadList.MsgCount = value;
            }
        }

        public KikThreadList Threads
        {
            get { return threadList; }
        }

        IMsgThreadList IMsgResManager.Threads
        {
            get { return Threads; }
        }

        #endregion

        #region IKikManager

        public IKikAccount Account
        {
            get { return account; }
        }

        #endregion

        #region IAppMessageBackup

        public IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate)
        {
            throw new System.NotSupportedException();
        }

        public IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate)
        {
            throw new System.NotSupportedException();
        }
        #endregion

        public string SourcePath
        {
            get { return sourcePath; }
        }

        /// <summary>
        /// Only swaps the path. Load does not reload a thread list already in the Loaded state, so
        /// the new path is read only when the list is in some other state.
        /// </summary>
        public void UpdateSourcePath(string sourcePath)
        {
            this.sourcePath = sourcePath;
        }

        internal MobileResLoadWay LoadWay
        {
            get { return loadWay; }
        }


        /// <summary>
        /// Replaces a null account from the loader with an empty one, keeping Account non-null.
        /// </summary>
        internal void SetAccount(KikAccount account)
        {
            this.account = account ?? new KikAccount();
        }
    }
}
