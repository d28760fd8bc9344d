/*
 * Owns the call log list for a backup device and exposes it through ICallManager. Clearing is
 * wrapped in an AsyncTask whose work function, ClearWork, empties the list, marks it Synchronized
 * and gives it a new version. Blocked calls, hang-up and saving throw NotSupportedException, and
 * incoming-call handlers are discarded.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class CalllogManager : ICallManager, IMobileResManager
    {
        private QuavilorBackupDevice device;
        private CallItemList callList;

        public CalllogManager(QuavilorBackupDevice device)
        {
            this.device = device;
            this.callList = new CallItemList(this);
        }

        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            // The list is not touched here; ClearWork does the clearing as the task's work
            // function.
            return new AsyncTask(this.ClearWork, null, completed, userState);
        }

        private bool ClearWork(AsyncTask task, object userState)
        {
            this.callList.ListClear();
            this.callList.SyncState = SyncState.Synchronized;
            // Raising the version marks the emptied list as a new state, separate from what was
            // loaded before.
            this.callList.IncVersion();

            return true;
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }


        #region IMobileResManager Members

        public QuavilorBackupDevice Device
        {
            get { return this.device; }
        }

        #endregion

        #region ICallManager Members

        public ICallItemList CallLog
        {
            get { return this.callList; }
        }

        public IBlockedCallList BlockedList
        {
            get { throw new NotSupportedException(); }
        }

        public IAsyncTask Hangup(SyncCompletedHandler completed)
        {
            throw new NotSupportedException();
        }

        public event CallInEventHandler CallInNotification
        {
            add { }
            remove { }
        }

        /// <summary>
        /// No call features are declared for a backup.
        /// </summary>
        public CallCapacitabilities Capacitabilities
        {
            get
            {
                return CallCapacitabilities.None;
            }
        }

        #endregion

    }
}
