/*
 * Gives the BlackBerry call log through the call manager interface. It owns one CallItemList,
 * created along with it and handed out as CallLog, and clearing runs as an async task that empties
 * that list. Blocked calls and hangup throw NotSupportedException, and subscriptions to incoming
 * call events are dropped.
 */
using System;

using ZALRELIN.Device.Base;

using BDCalllogRecord = ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // CalllogManager Class /////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class CalllogManager : ICallManager
    {
        BlackBerryDevice device;
        CallItemList callList;
        
        public CalllogManager(BlackBerryDevice device)
        {
            this.device = device;
            this.callList = new CallItemList(this);
        }
        
        #region Clear
		public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
		{
			// The work is not done here; ClearWork runs when the returned task executes and
			// reports through completed.
			return new AsyncTask(ClearWork, null, completed, userState);
		}

		private bool ClearWork(AsyncTask task, object userState)
		{
			callList.ListClear();
			// Marks the emptied list as Loaded so it reads as a finished load with no calls rather
			// than as a list never loaded.
			callList.SyncState = SyncState.Loaded;

			((DataItemListInternal)this.callList).IncVersion();
			return true;
		}
		#endregion
        
		#region Save
		public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
		{
			throw new NotImplementedException();
        }
        #endregion
        
        public BlackBerryDevice Device
        {
            get { return device; }
        }
        
		#region ICallManager Members
		public ICallItemList CallLog
		{
			get { return callList; }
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

        public CallCapacitabilities Capacitabilities
        {
            get { return CallCapacitabilities.None; }
        }
		#endregion
    }
}
