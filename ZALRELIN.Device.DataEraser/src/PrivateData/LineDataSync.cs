/*
 * Deletes the selected Line chat threads from the backup copy of the account's Line message
 * database, then wipes deleted data from that file and updates its manifest entry. GetDBPath reads
 * the account id from a plist in the backup, stores it in accountMid, and turns it into the backup
 * path of that account's database. OnWork runs thread deletion, wiping and the manifest update in
 * that order and stops at the first false. A missing path, or a file of 1024 bytes or less,
 * returns false without changing anything. Progress is split evenly across the selected threads.
 */
using System.Collections;
using System.IO;

using ZALRELIN.Serialization;

using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{

    /// <summary>
    /// Line数据同步（删除其中的会话）
    /// </summary>
    internal class LineDataSync : AsyncTask
    {
        /// <summary>
        /// Supplies the backup directory, its file paths and the device version.
        /// </summary>
        private WipeDevice owner;
        private ICollection checkDeletedList;
        /// <summary>
        /// Written by GetDBPath on every run and used to build the database path.
        /// </summary>
        private string accountMid;

        public LineDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            // An empty string comes back when the plist, its mid value or the file id cannot be
            // found.
            string dbpath = GetDBPath();
            if (!string.IsNullOrEmpty(dbpath) && File.Exists(dbpath))
            {
                FileInfo fInfo = new FileInfo(dbpath);
                // Unlike Kik, a file of exactly 1024 bytes is rejected too.
                if (fInfo.Exists && fInfo.Length > 1024)
                {
                    // Only when this succeeds do the wipe and manifest update run on the same
                    // file.
                    bool result = DeleteThreads(dbpath);

                    if (result)
                    {
                        result = EraserSqliteDBHelper.EraserDBDeletedData(dbpath);
                        if (result)
                        {
                            result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(dbpath), dbpath);
                        }
                    }
                    return result;
                }
            }
            else
            {
                // Logged only for a missing path or file; a file that is too small returns false
                // with no log entry.
                Loger.WriteLine("Line db path is null, please login", LogLevel.Error);
            }
            return false;
        }

        private string GetDBPath()
        {
            // Reset so a previous run's account id never leaks into this lookup.
            accountMid = string.Empty;

            string dbpath = string.Empty;

            // The account info plist is found through a fixed backup file id.
            string lineinfoplist = owner.BackupDirectoryInfo.GetBackupFilePath("57d414db0dcad3bdb4b651f0684b483343854064");

            if (File.Exists(lineinfoplist))
            {
                NSDictionary nSDic = NSDictionary.FromFile(lineinfoplist);
                if (nSDic != null)
                {
                    // An empty mid leaves dbpath empty, which OnWork reports as an error.
                    accountMid = nSDic.TryGetString("mid");
                    if (!string.IsNullOrEmpty(accountMid))
                    {
                        // Example: mid "u1" gives .../PrivateStore/P_u1/Messages/Line.sqlite in
                        // the Line app group domain.
                        string chatdbPath = UnixPath.Combine("Library/Application Support/PrivateStore", string.Format("P_{0}", accountMid), "Messages", "Line.sqlite");
                        // Backup files are stored under an id derived from the domain and relative
                        // path, so the same derivation locates the database.
                        string fileid = BackupService.GetBackupFileId("AppDomainGroup-group.com.linecorp.line", chatdbPath);

                        dbpath = owner.BackupDirectoryInfo.GetBackupFilePath(fileid);
                    }
                }
            }

            return dbpath;
        }


        private bool DeleteThreads(string dbpath)
        {
            // Unlike Kik, an empty list returns true here, so wiping and manifest update still
            // run.
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0
                 && !string.IsNullOrEmpty(dbpath)
                 && File.Exists(dbpath))
            {
                double perProgress = this.GetPerProgress();
                // The using block closes the database on every return, including cancel and
                // failure.
                using (EraserLineDB eraserDB = new EraserLineDB(dbpath))
                {
                    foreach (ILineThread item in checkDeletedList)
                    {
                        // Progress is reported before the cancel check, so recovered threads and a
                        // cancelled step still take their share.
                        OnStepChanged(perProgress);

                        if (base.IsCancelled)
                        {
                            return false;
                        }

                        // Recovered threads are left alone; the first failed delete stops the
                        // loop.
                        if (!item.IsRecovered() && !eraserDB.DeleteThread(item))
                        {
                            // The thread's chat name goes into the log so the failing thread can
                            // be identified.
                            Loger.WriteLine("Line delete thred failed: " + item.ChatName, LogLevel.Error);
                            return false;
                        }
                    }
                }
            }
            // Reached when every thread was deleted or skipped, and also when the list is null or
            // empty or the file is missing.
            return true;
        }

        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                // Example: 5 threads give 0.2 per step.
                result = 1.0 / this.checkDeletedList.Count;
            }
            return result;
        }
    }
}
