/*
 * Background work that refills a CallManager's call log from the backup database. It clears the
 * list, adds one CallItem per record returned by CalllogDB, and calls AcceptChanges on each item
 * after it is added. It then marks the list Loaded and returns true, even when no records were
 * found because the database was missing or the read failed.
 */
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    internal class CalllogDBLoadTask : AsyncTask
    {
        private CallManager owner;
        private string localDBPath;
        private VersionKind version;
        public CalllogDBLoadTask(CallManager manager, string dir, VersionKind version, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = manager;
            this.localDBPath = dir;
            this.version = version;
        }

        protected override bool OnWork(object workUserState)
        {
            this.owner.CallLog.ListClear();

            CalllogDB db = new CalllogDB(this.version, localDBPath);
            foreach (BaseCalllogRecord callLogItem in db.GetCalllogList())
            {
                CallItem item = new CallItem(owner);
                item.Record = callLogItem;
                owner.CallLog.Add(item);
                item.AcceptChanges();
            }
            
            owner.CallLog.SyncState = SyncState.Loaded;
            return true;
        }
    }
}
