using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.CustomWipe
{
    /// <summary>
    /// Runs the erase of deleted records on one SQLite file at dbPath. The task succeeds exactly
    /// when the helper returns true.
    /// </summary>
    public class EraserSqliteDBTask : AsyncTask
    {
        private string dbPath;

        public EraserSqliteDBTask(string dbPath, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.dbPath = dbPath;
        }

        protected override bool OnWork(object userstate)
        {
            return EraserSqliteDBHelper.EraserDBDeletedData(dbPath);
        }
    }
}
