/*
 * Deletes the selected reminders from the backup's calendar database, then wipes deleted data from
 * that same file and updates its manifest entry. Each step runs only after the one before it
 * returned true. Progress is reported in equal shares per reminder, and a cancel request ends the
 * task with false.
 */
using System.Collections;
using System.IO;

using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class RemindersDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public RemindersDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            bool result = this.DeleteReminders();
            if (result)
            {
                // Reminders are stored in the calendar database, so the wipe and manifest update
                // target CalendarDBFullPath.
                result = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.CalendarDBFullPath);
                if (result)
                {
                    result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName,
                        owner.Version,
                        Path.GetFileName(owner.BackupDirectoryInfo.CalendarDBFullPath),
                        owner.BackupDirectoryInfo.CalendarDBFullPath);
                }
            }

            return result;
        }

        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                // Example: 8 reminders give 0.125 per step.
                result = 1.0 / checkDeletedList.Count;
            }
            return result;
        }

        private bool DeleteReminders()
        {
            // An empty list returns true, so wiping and manifest update still run on the calendar
            // database.
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                double perProess = this.GetPerProgress();

                // Unlike the Line and Kik tasks, the file is opened without first checking that it
                // exists.
                using (EraserRemindersDB eraserDB = new EraserRemindersDB(owner.BackupDirectoryInfo.CalendarDBFullPath))
                {
                    foreach (IReminder item in this.checkDeletedList)
                    {
                        // Progress advances before the cancel check, so recovered reminders also
                        // count toward the total.
                        this.OnStepChanged(perProess);

                        if (this.IsCancelled)
                        {
                            return false;
                        }

                        // Recovered reminders are skipped; the first failed delete stops the loop.
                        if (!item.IsRecovered() && !eraserDB.DeleteItem(item.Id))
                        {
                            // The log entry carries the reminder's description so the failing item
                            // can be traced.
                            Loger.WriteLine("Reminders data sync delete failed: " + item.Description, LogLevel.Error);
                            return false;
                        }
                    }
                }
            }
            // Reached when every reminder was deleted or skipped, or when there was nothing to
            // delete.
            return true;
        }
    }
}
