/*
 * Removes chosen browser history entries from a device backup, then updates the backup manifest
 * for the changed file. OnWork picks the history file path from the device's major version: 8 and
 * up, 7, or below 7. From 8 up the file is a SQLite database that is edited with SQL and then
 * passed to EraserSqliteDBHelper.EraserDBDeletedData. Below 8 the file is a property list that is
 * rewritten as XML. Each step runs only if the step before it returned true, so the manifest
 * update runs last and only after a successful edit. Items that
 * IRecoveryDataItemHelper.IsRecovered reports as recovered are left in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SQLite;

using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Serialization;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class DeleteHistoryTask : AsyncTask
    {
        /// <summary>
        /// Supplies the OS version and the backup directory paths.
        /// </summary>
        private WipeDevice owner;
        /// <summary>
        /// The items to erase, which are enumerated as IBrowserHistory by both the SQL path and
        /// IsDeletedHistory.
        /// </summary>
        private ICollection checkDeletedList;

        public DeleteHistoryTask(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(Object userstate)
        {
            bool bRet = true;
            int iOS = owner.Version.Major;
            string dbPath = owner.BackupDirectoryInfo.BrowserHistoryDBFullPath_iOS8;
            // For example, Major 7 selects the iOS7 path and the plist branch, and Major 9 keeps
            // the iOS8 path and takes the SQL branch.
            if (iOS == 7)
                dbPath = owner.BackupDirectoryInfo.BrowserHistoryDBFullPath_iOS7;
            else if (iOS < 7)
                dbPath = owner.BackupDirectoryInfo.BrowserHistoryDBFullPath_iOS6;

            if (iOS >= 8)
                bRet = DelHistoryDBInfo(dbPath);
            else
                bRet = DelHistoryPlistInfo(dbPath);

            // The SQLite wipe only applies to the database form, so it is limited to version 8 and
            // up and to a delete that succeeded.
            if ((iOS >= 8) && bRet)
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(dbPath);

            // The manifest entry is found by the file name alone, and the full path supplies the
            // new content.
            if (bRet)
                bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(dbPath), dbPath);

            return bRet;
        }

      

        /// <summary>
        /// Errors are logged and false is returned, as on cancel; a failed delete stops the wipe
        /// and manifest steps.
        /// </summary>
        private bool DelHistoryDBInfo(string dbPath)
        {
            try
            {
                using (SqliteHelper wdb = new SqliteHelper(dbPath))
                {
                    foreach (IBrowserHistory item in checkDeletedList)
                    {
                        // Cancellation is checked before each item, and rows deleted for earlier
                        // items stay deleted.
                        if (IsCancelled)
                            return false;

                        if (!IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            // The one @url parameter serves both statements. Visits go first
                            // because their subquery finds rows through history_items ids, and the
                            // second statement removes those rows.
                            SQLiteParameter para1 = new SQLiteParameter("@url", item.Url);
                            wdb.ExecuteNonQuery("delete from history_visits where history_item in (select id from history_items where url = @url)", new SQLiteParameter[] { para1 });
                            wdb.ExecuteNonQuery("delete from history_items where url = @url", new SQLiteParameter[] { para1 });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DelHistoryDBInfo failed: ", ex);
                return false;
            }
            return true;
        }

        private bool DelHistoryPlistInfo(string filePath)
        {
            bool bRet = true;
            NSDictionary root = null;

            // FileMode.Open requires the file to exist, and this method has no catch, so any
            // exception leaves the method.
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                root = NSDictionary.FromStream(fs);
                if (root != null)
                {
                    // A missing key yields the empty default array, so nothing is removed and the
                    // file is still rewritten.
                    NSArray array1 = root.TryGetArray("WebHistoryDates", new NSArray());
                    if (array1 != null && array1.Count > 0)
                    {
                            // Walks backwards so Remove does not shift entries still to be
                            // visited; every matching entry down to index 0 is removed.
                            for (int i = array1.Count - 1; i >= 0; i--)
                            {
                                object child1 = array1[i];
                                // Each entry is used as a dictionary, and a string read from it is
                                // matched against the delete list.
                                if (IsDeletedHistory((child1 as NSDictionary).TryGetString("")))
                                {
                                    array1.Remove(child1);
                                }
                            }
                       
                    }
                }
                fs.Close();
            }

            // The old file is removed and the edited tree is saved as an XML property list at the
            // same path, whether or not any entry matched.
            if (root != null)
            {
                File.Delete(filePath);
                root.Save(filePath, NSPropertyListFormat.XmlFormat_v1_0);
            }

            // bRet is never changed, so a run without an exception returns true.
            return bRet;
        }

        private bool IsDeletedHistory(string url)
        {
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                foreach (IBrowserHistory item in checkDeletedList)
                {
                    if (!IRecoveryDataItemHelper.IsRecovered(item))
                    {
                        if (string.Equals(item.Url, url, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
            }
            return false;
        }
    }
}
