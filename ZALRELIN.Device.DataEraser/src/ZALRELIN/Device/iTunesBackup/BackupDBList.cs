using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// A list read from one database of the backup folder. It is read only: the eraser edits the
    /// databases itself. A backup without the database has none of its items.
    /// </summary>
    internal abstract class BackupDBList<T, TI> : ReadSyncDataItemList<T, TI>, IMobileWayReadSync, IMobileListSync
        where T : class, TI, IDataItem
    {
        protected BackupDBList(iTunesBackupDevice device)
        {
            this.Device = device;
        }

        public iTunesBackupDevice Device { get; private set; }

        protected abstract string DatabaseFile { get; }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Load(SyncLoadKind kind, MobileResLoadWay way, SyncCompletedHandler completed, object userState)
        {
            return this.Load(completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            string file = this.DatabaseFile;
            if (File.Exists(file))
            {
                using (SqliteHelper db = new SqliteHelper(file))
                {
                    this.Read(db);
                }
            }
            return true;
        }

        protected abstract void Read(SqliteHelper db);
    }
}
