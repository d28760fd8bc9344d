/*
 * Erases selected call records from the call history database in the device's backup directory,
 * then updates the backup to match. OnWork picks the database path by iOS major version and
 * deletes the items through EraserCallHistoryDB. It then runs EraserDBDeletedData on that file and
 * updates its entry through MbdbFileHelper, each step running only if the previous one returned
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALRELIN.Common;
using System.IO;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class CallHistoryDataSync: AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public CallHistoryDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }
        protected override bool OnWork(object userstate)
        {
            // Major versions below 8 use the older path: 7.1 selects CalllogDBFullPath, while 8.0
            // or later keeps the iOS 8 path.
            string fullpath = owner.BackupDirectoryInfo.CalllogDBFullPath_iOS8;
            if (owner.Version.Major < 8)
            {
                fullpath = owner.BackupDirectoryInfo.CalllogDBFullPath;
            }

            bool bRet = DeleteCallLogs(fullpath);
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(fullpath);
                if (bRet)
                {
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(fullpath), fullpath);
                }
            }

            return bRet;
        }

        private bool DeleteCallLogs(string dbpath)
        {
            // An empty path or a missing file returns true without deleting anything, so OnWork
            // still runs the later steps.
            if(!string.IsNullOrEmpty(dbpath) && File.Exists(dbpath))
            {
                if (checkDeletedList != null && checkDeletedList.Count > 0)
                {
                    double per = GetPerProgress();
                    using (EraserCallHistoryDB db = new EraserCallHistoryDB(dbpath, owner.Version))
                    {
                        foreach (ICallItem item in checkDeletedList)
                        {
                            // Progress is stepped before the cancel and recovered checks, so
                            // skipped items also count.
                            OnStepChanged(per);
                            if (IsCancelled)
                            {
                                return false;
                            }

                            if (IRecoveryDataItemHelper.IsRecovered(item))
                            {
                                continue;
                            }

                            // A failed delete is logged with the item's number and stops the loop;
                            // earlier deletions remain.
                            if (!db.DeleteCallLogs(item))
                            {
                                Loger.WriteLine("DeleteCallLogs failed: " + item.Number, LogLevel.Error);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// 1 divided by the item count, for example 0.2 each for 5 items; 1 when the list is null
        /// or empty.
        /// </summary>
        private double GetPerProgress()
        {
            double per = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                per = 1 / (double)checkDeletedList.Count;
            }

            return per;
        }
    }
}
