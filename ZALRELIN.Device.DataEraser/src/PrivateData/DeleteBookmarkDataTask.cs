/*
 * Deletes the selected bookmarks from the backup's bookmark database, then wipes deleted data from
 * that file, then updates its manifest entry. OnWork runs these three steps in order, and each
 * runs only when the step before it returned true, so the task reports false at the first failure.
 * Progress is reported through OnStepChanged in equal shares, one per selected bookmark, and a
 * cancel request is honored between bookmarks.
 */
using System;
using System.IO;
using System.Collections;

using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;
using System.Collections.Generic;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 书签数据的删除
    /// </summary>
    internal class DeleteBookmarkDataTask : AsyncTask
    {
        /// <summary>
        /// Supplies the backup directory paths and the device version that every step uses.
        /// </summary>
        private WipeDevice owner;
        /// <summary>
        /// Each item is read as an IBookmark, and its count sets the size of each progress step.
        /// </summary>
        private ICollection checkDeletedList;

        public DeleteBookmarkDataTask(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            bool result = this.DeleteBookmarks();
            if (result)
            {
                // Runs only after all selected rows are gone, so the wipe also covers the rows
                // just deleted.
                result = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.BookmarkDBFullPath);
                if (result)
                {
                    // Runs last so the manifest describes the file after both deleting and wiping.
                    result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName,
                        owner.Version,
                        Path.GetFileName(owner.BackupDirectoryInfo.BookmarkDBFullPath),
                        owner.BackupDirectoryInfo.BookmarkDBFullPath);
                }
            }
            return result;
        }

        private bool DeleteBookmarks()
        {
            // An empty list or missing database returns false, so no wipe or manifest update
            // follows.
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0
                && File.Exists(owner.BackupDirectoryInfo.BookmarkDBFullPath))
            {
                // Computed once before the loop, so every bookmark advances progress by the same
                // amount.
                double perProess = this.GetPerProgress();

                // The using block disposes the database on every exit, including the early returns
                // for cancel and failure.
                using (EraserBookmarkDB eraserDB = new EraserBookmarkDB(owner.BackupDirectoryInfo.BookmarkDBFullPath, owner.Version))
                {
                    foreach (IBookmark item in this.checkDeletedList)
                    {
                        // Skipped (recovered) bookmarks still advance progress, so the shares add
                        // up to the whole list.
                        this.OnStepChanged(perProess);

                        if (this.IsCancelled)
                        {
                            return false;
                        }

                        // Recovered bookmarks are skipped; one failed delete aborts the rest.
                        if (!item.IsRecovered() && !eraserDB.DeletItem(item))
                        {
                            return false;
                        }
                    }
                    // Reached only when every bookmark was either skipped or deleted.
                    return true;
                }
            }
            return false;
        }

        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                // Example: 10 bookmarks give 0.1 per step.
                result = 1.0 / checkDeletedList.Count;
            }
            return result;
        }
    }
}
