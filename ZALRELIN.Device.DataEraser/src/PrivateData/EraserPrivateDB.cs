/*
 * Background task that scrubs deleted data from one backup database file, found by its backup file
 * id, and then records the changed file in the backup manifest. The manifest step runs only when
 * the scrub reports success, and the task returns false if either step fails.
 */
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 修改Private数据库中的文件.
    /// </summary>
    internal class EraserPrivateDB : AsyncTask
    {
        private WipeDevice owner;
        private string dbPath;
        private string filedId;

        public EraserPrivateDB(WipeDevice owner, string filedId, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.dbPath = this.owner.BackupDirectoryInfo.GetBackupFilePath(filedId);
            this.filedId = filedId;
        }

        protected override bool OnWork(object userstate)
        {
            bool result = EraserSqliteDBHelper.EraserDBDeletedData(dbPath);

            if (result)
            {
                result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, filedId, dbPath);
            }
            return result;
        }
    }
}
