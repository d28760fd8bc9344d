namespace ZALRELIN.Device.Backup.Archive
{
    internal class CallManager : ArchiveManager, ICallManager
    {
        private readonly CallItemList callLog;

        public CallManager(ArchiveDevice device)
            : base(device)
        {
            this.callLog = new CallItemList(device);
        }

        public ICallItemList CallLog
        {
            get { return this.callLog; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.callLog);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.callLog);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.callLog.Erase();
        }
    }
}
