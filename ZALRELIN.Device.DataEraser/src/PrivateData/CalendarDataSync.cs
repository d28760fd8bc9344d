/*
 * Erases selected calendar items from the calendar database in the device's backup directory, then
 * updates the backup to match. OnWork runs three stages in order, each only if the one before
 * returned true: delete the items through EraserRemindersDB, run EraserDBDeletedData on the same
 * database file, and update that file's entry through MbdbFileHelper.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using System.IO;
using System.Collections;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class CalendarDataSync: AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public CalendarDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            bool bRet = DeleteReminders();
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.CalendarDBFullPath);
                if (bRet)
                {
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(owner.BackupDirectoryInfo.CalendarDBFullPath), owner.BackupDirectoryInfo.CalendarDBFullPath);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Equal progress share per item: 4 items give 0.25 each. A null or empty list gives 1.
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

        private bool DeleteReminders()
        {
            // With a null or empty list no database is opened and true is returned, so the later
            // stages in OnWork still run.
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                double per = this.GetPerProgress();
                using (EraserRemindersDB db = new EraserRemindersDB(owner.BackupDirectoryInfo.CalendarDBFullPath))
                {
                    foreach (ICalendarEvent item in checkDeletedList)
                    {
                        // Progress is stepped before the cancel and recovered checks, so every
                        // item counts toward the total, including skipped ones.
                        OnStepChanged(per);
                        if (IsCancelled)
                        {
                            return false;
                        }

                        if (IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            continue;
                        }

                        // The first failed delete returns false; items deleted before it stay
                        // deleted.
                        if (!db.DeleteItem(item.Id))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
