/*
 * Deletes chosen chat threads or single attachments from an app's chat database in the device
 * backup, and marks the matching attachment files through the backup manifest helper.
 * WhatsAppDataSync reads each unrecovered thread's attachments before deleting the thread and
 * collects them, then handles their files after the database is closed. It then wipes leftover
 * deleted data in the database file and updates the manifest entry for it.
 * WhatsAppAttachmentDataSync deletes attachment rows one at a time and handles each file at once,
 * without the wipe or manifest step. Files are looked up in the shared group domain, first by
 * their stored path and then under a Message folder.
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
    internal class WhatsAppDataSync : AsyncTask
    {
        /// <summary>
        /// Backup domain used to compute the file ids of attachments.
        /// </summary>
        private const string WhatsAppDomainGroup = "AppDomainGroup-group.net.whatsapp.WhatsApp.shared";
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public WhatsAppDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(Object userstate)
        {
            bool bRet = DeleteThread();
            // Each stage runs only if the one before it returned true.
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.WhatsappDBFullPath);
                if (bRet)
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(owner.BackupDirectoryInfo.WhatsappDBFullPath), owner.BackupDirectoryInfo.WhatsappDBFullPath);
            }
            return bRet;
        }

        private double GetPerProgress()
        {
            double stepValue = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
                stepValue = 1d / checkDeletedList.Count;

            return stepValue;
        }

        private bool DeleteThread()
        {
            // A null or empty list returns true, so the wipe and manifest update still run.
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                double perProgress = GetPerProgress();
                List<AttachmentInfo> attachments = new List<AttachmentInfo>();


                using (EraserWhatsAppDB db = new EraserWhatsAppDB(owner.BackupDirectoryInfo.WhatsappDBFullPath))
                {

                    foreach (IWhatsappThread item in checkDeletedList)
                    {
                        OnStepChanged(perProgress);
                        if (IsCancelled)
                            return false;

                        if (!IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            // The attachments are read before the delete, and they join the
                            // collected list only once that delete succeeds.
                            List<AttachmentInfo> attachmentInfos = db.GetThreadAttachments(item);

                            if (!db.DeleteThread(item))
                            {
                                Loger.WriteLine("Whatsapp data sync delete failed: " + item.ChatName, LogLevel.Warning);
                                // Returning here skips DeleteThreadAttachments, so files collected
                                // for threads deleted earlier are not processed.
                                return false;
                            }
                            attachments.AddRange(attachmentInfos);
                        }
                    }
                }
                // Runs after the using block has closed the database. Its result is not used.
                DeleteThreadAttachments(attachments);
            }
            return true;
        }

        /// <summary>
        /// 删除聊天对应的附件
        /// </summary>
        private bool DeleteThreadAttachments(List<AttachmentInfo> attachments)
        {
            if (attachments != null && attachments.Count > 0)
            {
                foreach (AttachmentInfo attachment in attachments)
                {
                    // For example, a stored path "Media/x.jpg" is tried first as is and then as
                    // "Message/Media/x.jpg". A file found under neither path is skipped.
                    string udid = BackupService.GetBackupFileId(WhatsAppDomainGroup, attachment.path);

                    String filePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);
                    if (!File.Exists(filePath))
                    {
                        udid = BackupService.GetBackupFileId(WhatsAppDomainGroup, System.IO.UnixPath.Combine("Message", attachment.path));
                        filePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);
                    }

                    // The manifest helper's result is ignored, so this method returns true for any
                    // input.
                    if (File.Exists(filePath))
                        MbdbFileHelper.SetNewFileMbdb(owner.BackupDirectoryInfo.FullName, owner.Version, udid, filePath);
                }
            }
            return true;
        }
    }

    internal class WhatsAppAttachmentDataSync : AsyncTask
    {
        private const string WhatsAppDomainGroup = "AppDomainGroup-group.net.whatsapp.WhatsApp.shared";
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public WhatsAppAttachmentDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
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
            // A null or empty list returns true without opening the database.
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                List<AttachmentInfo> attachments = new List<AttachmentInfo>();


                using (EraserWhatsAppDB db = new EraserWhatsAppDB(owner.BackupDirectoryInfo.WhatsappDBFullPath))
                {
                    foreach (IWhatsappAttachment item in checkDeletedList)
                    {
                        if (!IRecoveryDataItemHelper.IsRecovered(item))
                        {
                            // A failed row delete returns false at once, and rows deleted before
                            // it stay deleted.
                            if (!db.DeleteAttachment(item))
                                return false;

                            DeleteAttachmentFile(item);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same two-step lookup as the thread task and returns true whether or not a file
        /// was found or marked.
        /// </summary>
        private bool DeleteAttachmentFile(IWhatsappAttachment item)
        {
            if (item != null)
            {
                string udid = BackupService.GetBackupFileId(WhatsAppDomainGroup, item.Path);

                String filePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);
                if (!File.Exists(filePath))
                {
                    udid = BackupService.GetBackupFileId(WhatsAppDomainGroup, System.IO.UnixPath.Combine("Message", item.Path));
                    filePath = owner.BackupDirectoryInfo.GetBackupFilePath(udid);
                }

                if (File.Exists(filePath))
                    MbdbFileHelper.SetNewFileMbdb(owner.BackupDirectoryInfo.FullName, owner.Version, udid, filePath);
            }
            return true;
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
