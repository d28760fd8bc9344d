/*
 * Erases chosen message threads or single attachments from the messages database in a device
 * backup. SmsDataSync deletes each unrecovered thread through EraserSmsDB and passes that thread's
 * attachment files to MbdbFileHelper.SetNewFileMbdb. It then wipes leftover deleted data in the
 * database file and updates the manifest entry for it, and each stage runs only if the one before
 * returned true. SmsAttachmentsDataSync deletes single attachment rows and their files, and it
 * does no wipe or manifest update. Both tasks report progress as a fixed share per list item and
 * stop at the next item once cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class SmsDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public SmsDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(Object userstate)
        {
            // DeleteThread also returns false for a null or empty list or a missing database, so
            // the wipe and manifest update are skipped and the task reports failure.
            bool bRet = DeleteThread();
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.SMSDBFullPath);
                if (bRet)
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version,Path.GetFileName(owner.BackupDirectoryInfo.SMSDBFullPath), owner.BackupDirectoryInfo.SMSDBFullPath);
            }
            return bRet;
        }

        private bool DeleteThread()
        {
            if (checkDeletedList != null
                && checkDeletedList.Count > 0
                && File.Exists(owner.BackupDirectoryInfo.SMSDBFullPath))
            {
                // For example, 4 threads give 0.25 per step.
                double perProgress = GetPerProgress();

                
                using (EraserSmsDB db = new EraserSmsDB(owner.BackupDirectoryInfo.SMSDBFullPath, owner.Version))
                {

                    foreach (ISmsThread item in checkDeletedList)
                    {
                        // Progress is reported before the cancel check, so the item that sees the
                        // cancellation is still counted.
                        OnStepChanged(perProgress);
                        if (IsCancelled)
                            return false;

                        if(!IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            // The first failed thread delete stops the loop, and threads deleted
                            // before it stay deleted in the open database.
                            if (!db.DeleteThread(item))
                            {
                                Loger.WriteLine("Sms data sync delete failed: " + item.ChatName, LogLevel.Warning);
                                return false;
                            }

                            //delete attachements
                            DeleteAttachments(item);
                        }
                    }
                }
                    
                return true;
            }
            return false;
        }

        /// <summary>
        /// A cancel seen between items returns from the whole method. Inside the attachment loop a
        /// cancel only breaks the inner loop, and the next item check then returns. The results of
        /// DeleteAttachmentFile are not used.
        /// </summary>
        private void DeleteAttachments(ISmsThread item)
        {
            if (item != null
                && item.Items != null 
                && item.Items.Count > 0)
            {
                foreach (ISmsItem child in item.Items)
                {
                    if (IsCancelled)
                        return;

                    if (child.Attachments != null
                        && child.Attachments.Count > 0)
                    {
                        foreach (IAttachment attatchment in child.Attachments)
                        {
                            if (IsCancelled)
                                break;

                            DeleteAttachmentFile(attatchment);
                        }
                    }
                }
            }
        }

        private bool DeleteAttachmentFile(IAttachment item)
        {
            if (item != null)
            {
                // Thread attachments are looked up in MediaDomain by their path from the Library/SMS folder.
                string filepath = item.Path;
                // The path is cut to begin at its first Library/SMS folder match. For example,
                // "/var/mobile/Library/SMS/Attachments/ab/x.jpg" becomes
                // "Library/SMS/Attachments/ab/x.jpg", and any other path is used unchanged.
                if (!String.IsNullOrEmpty(filepath) && filepath.Contains("Library/SMS/Attachments"))
                    filepath = filepath.Substring(filepath.IndexOf("Library/SMS/Attachments"));
                else if (!String.IsNullOrEmpty(filepath) && filepath.Contains("Library/SMS/Parts"))
                    filepath = filepath.Substring(filepath.IndexOf("Library/SMS/Parts"));
                // The backup file id comes from the MediaDomain domain and the relative path, and
                // that id names the file inside the backup directory.
                string udid = BackupService.GetBackupFileId("MediaDomain", filepath);
                String filePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);
                // When the backup holds no such file there is nothing to mark, and the method
                // returns true.
                if (File.Exists(filePath))
                    return MbdbFileHelper.SetNewFileMbdb(owner.BackupDirectoryInfo.FullName, owner.Version, udid, filePath);
            }
            return true;
        }


        /// <summary>
        /// Returns 1 for a null or empty list, otherwise 1 divided by the item count.
        /// </summary>
        private double GetPerProgress()
        {
            double stepValue = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
                stepValue = 1d / checkDeletedList.Count;

            return stepValue;
        }
    }

    internal class SmsAttachmentsDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public SmsAttachmentsDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(Object userstate)
        {
            return DeleteAttachments();
        }


        private bool DeleteAttachments()
        {
            if (checkDeletedList != null)
            {
                // The database is opened even for an empty list, which then returns true without
                // any work.
                using (EraserSmsDB db = new EraserSmsDB(owner.BackupDirectoryInfo.SMSDBFullPath, owner.Version))
                {
                    double perProgress = GetPerProgress();
                    foreach (IAttachment item in checkDeletedList)
                    {
                        OnStepChanged(perProgress);
                        if (IsCancelled)
                            return false;

                        // The file step runs only when the row delete reports success. A failed
                        // row is passed over silently, and this loop does not check the recovered
                        // state.
                        if (db.DeleteAttachmete(item))
                            DeleteAttachmentFile(item);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Uses the same path trimming and lookup as the thread version and returns the manifest
        /// helper's result, which DeleteAttachments does not use.
        /// </summary>
        private bool DeleteAttachmentFile(IAttachment item)
        {
            bool ret = true;
            if (item != null)
            {
                string filepath = item.Path;
                if (!String.IsNullOrEmpty(filepath))
                {
                    if (filepath.Contains("Library/SMS/Attachments"))
                    {
                        filepath = filepath.Substring(filepath.IndexOf("Library/SMS/Attachments"));
                    }
                    else if (filepath.Contains("Library/SMS/Parts"))
                    {
                        filepath = filepath.Substring(filepath.IndexOf("Library/SMS/Parts"));
                    }

                    string udid = BackupService.GetBackupFileId("MediaDomain", filepath);

                    string deviceFilePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);

                    if (File.Exists(deviceFilePath))
                        ret = MbdbFileHelper.SetNewFileMbdb(owner.BackupDirectoryInfo.FullName, owner.Version, udid, deviceFilePath);

                }
            }

            return ret;
        }


        private double GetPerProgress()
        {
            double stepValue = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
                stepValue = 1d / checkDeletedList.Count;

            return stepValue;
        }
    }
}
