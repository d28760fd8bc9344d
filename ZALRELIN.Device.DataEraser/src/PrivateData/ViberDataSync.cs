/*
 * Deletes chosen chat threads from an app's chat database in the device backup, then wipes
 * leftover deleted data in that file and updates the backup manifest for it. OnWork chains the
 * three steps, so each runs only after the one before returned true. Threads marked recovered are
 * skipped, and progress advances a fixed share per thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class ViberDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public ViberDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(Object userstate)
        {
            bool bRet = DeleteThread();
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.ViberDBFullPath);
                if (bRet)
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(owner.BackupDirectoryInfo.ViberDBFullPath), owner.BackupDirectoryInfo.ViberDBFullPath);
            }
            return bRet;
        }

        private bool DeleteThread()
        {
            // A null or empty list returns true, so the wipe and manifest update still run on the
            // unchanged database.
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                double perProgress = GetPerProgress();


                using (EraserViberDB db = new EraserViberDB(owner.BackupDirectoryInfo.ViberDBFullPath))
                {

                    foreach (IViberThread item in checkDeletedList)
                    {
                        // Progress is reported before the cancel check. A cancel is logged and
                        // returns false, which skips the wipe and manifest steps.
                        OnStepChanged(perProgress);
                        if (IsCancelled)
                        {
                            Loger.WriteLine("Viber delete canclled", LogLevel.Warning);
                            return false;
                        }

                        if (!IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            // The first failed delete ends the run, and threads deleted before it
                            // stay deleted.
                            if (!db.DeleteThread(item))
                            {
                                Loger.WriteLine("Viber delete thread failed: " + item.ChatName, LogLevel.Warning);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For example, 5 threads give 0.2 per step, and an empty list gives 1.
        /// </summary>
        private double GetPerProgress()
        {
            double stepValue = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
                stepValue = 1d / checkDeletedList.Count;

            return stepValue;
        }
    }
}
