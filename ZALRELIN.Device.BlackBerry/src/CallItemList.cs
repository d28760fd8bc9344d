/*
 * Holds the call log read from the device. Loading replaces the list with every call log record
 * that the device's file manager returns, and Add creates an entry numbered one past the highest
 * id seen so far. Lookup by id is a linear scan, both Save overloads throw
 * NotImplementedException, and SupportSyncMethods reports None.
 */
using System;

using BDCalllogRecord = ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord;

using IO=System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // CallItemList Class /////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class CallItemList : ReadSyncDataItemList<CallItem, ICallItem>, ICallItemList
    {
        const string CallListName = "Calllogs.list";
        CalllogManager owner;
        /// <summary>
        /// Highest id seen in loads and adds; nothing here lowers it, even when the list is cleared
        /// and loaded again.
        /// </summary>
        int maxId;
        
        public CallItemList(CalllogManager owner)
        {
            this.owner = owner;
        }

        #region Load
        ///////////////////////////////////////////////////////////////////////
        protected override bool OnLoad(AsyncTask task, object userState)
		{
            ListClear();            
            var records = this.owner.Device.FileManager.LoadContent<BDCalllogRecord>();
            // A null result leaves the list empty and still counts as a successful load.
            if(records !=  null)
            {
                foreach(var rec in records)
                {
                    var callItem = new CallItem(owner, rec);
			        ListAdd(callItem);
			        maxId = Math.Max(maxId, callItem.Id);
			        // Marks the freshly loaded item as unchanged, so the loaded state is the
			        // baseline for later edits.
			        callItem.AcceptChanges();
		        }
	        }
            return true;
		}
		#endregion
		
	    #region Add/Find
	    
        public ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype)
		{
            var item = new CallItem(owner, number, time, duration, calltype);
            // maxId is raised here and by loading, so a new id does not collide
            // with an id already read from the file.
            item.Id = ++maxId;
            
            base.Add(item);
            return item;
		}
		
		/// <summary>
		/// Returns the first item whose id matches, or null when none does; for example, after
		/// loading ids 3 and 7 and adding one item, Find(8) returns the new item.
		/// </summary>
		public ICallItem Find(int id)
		{
		    ICallItem found = null;
			foreach (ICallItem i in this)
			{
                if (i.Id == id)
				{
				    found = i;
				    break;
				}
			}
			return found;
		}
		#endregion

		#region Save
		public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			throw new NotImplementedException();
		}


        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }
		#endregion
    }
}
