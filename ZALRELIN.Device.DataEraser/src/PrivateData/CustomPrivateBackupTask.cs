/*
 * Runs a device backup limited to the content types selected by a category mask, and reports
 * certain databases as they arrive. OnWork builds the backup task, adds a content filter from
 * GetBackupCustom, hooks AfterBackupFile, starts the task, and returns what ExecuteTask gives for
 * it. For each backed-up file, the handler matches the file id against known ids, copies matched
 * files into the WipeDevice's backup directory, and calls findHandle with a category and local
 * path. Contacts are reported only once the account, contact and contact image files have all
 * arrived. Messages and call history also wait for those three, and if they arrived earlier they
 * are reported right after contacts.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class CustomPrivateBackupTask : AsyncTask
    {
        private WipeDevice device;
        private string backupPath;
        private PrivateCategory category;

        /// <summary>
        /// Kept so Cancel can stop the running backup; it is set to null once cancelled.
        /// </summary>
        private ICustomBackupTask backupTask;
        private int major;
        /// <summary>
        /// Per-file scratch value; it is reset to None at the start of each AfterBackupFile call.
        /// </summary>
        private PrivateCategory findCategory;
        /// <summary>
        /// Receives the detected category and the local path of its file; it may be null, in which
        /// case nothing is reported but files are still copied.
        /// </summary>
        private BackupFindHandle findHandle;


        /// <summary>
        /// These flags persist across files. The first three record which contact databases have
        /// arrived and together gate every contacts, messages and call history report.
        /// </summary>
        private bool bAccount;
        private bool bContactImage;
        private bool bContactDB;
        private bool bMessageDB;
        /// <summary>
        /// bFindSms and bFindCallLog record that messages or call history were already reported, so
        /// the deferred report after contacts happens at most once.
        /// </summary>
        private bool bFindSms;
        private bool bCallLogDB;
        private bool bFindCallLog;
        #region ctor

        public CustomPrivateBackupTask(WipeDevice device, string backupPath, PrivateCategory category, BackupFindHandle findHandle, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.device = device;
            this.backupPath = backupPath;
            this.category = category;
            this.major = this.device.Device.BaseDevice.Info.ProductVersion.Major;
            this.findCategory = PrivateCategory.None;
            this.findHandle = findHandle;
        }

        #endregion

        /// <summary>
        /// Marks the task cancelled and cancels the inner backup if one has been created.
        /// </summary>
        public override void Cancel()
        {
            base.IsCancelled = true;
            if (backupTask != null)
            {
                backupTask.Cancel();
                backupTask = null;
            }
        }

        protected override bool OnWork(object userstate)
        {
            backupTask = this.device.Device.IOSConnection.CustomBackup(ExpectTaskState.Waiting,
                new MutableDirectoryInfo(backupPath),
                null,
                userstate,
                true);

            // The filter and the handler are attached before Start, so events from the first
            // backed-up file are also seen.
            backupTask.AddContentFilter(GetBackupCustom(category));

            backupTask.AfterBackupFile += task_AfterBackupFile;

            backupTask.Start();


            return this.ExecuteTask(backupTask);
        }

        private void task_AfterBackupFile(object sender, BackupFileEventArgs e)
        {
            // Only the file handled in this call can set a category, so each call reports at most
            // its own category plus the deferred ones below.
            findCategory = PrivateCategory.None;

            if (e != null)
            {
                // The id is lower-cased before matching, and all the constants are lower-case, so
                // matching ignores case.
                switch (e.FileID.ToLower())
                {
                    // Each of the three contact databases is copied on arrival. Whichever one
                    // completes the set triggers the Contacts report, with its own path.
                    case ACCOUNT_DB_ID:
                        bAccount = true;
                        string fullpathaccount = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                        File.Copy(e.FileInfo.FullName, fullpathaccount, true);
                        if (bAccount && bContactImage && bContactDB)
                        {
                            this.findCategory = PrivateCategory.Contacts;
                        }
                        break;
                    // Bookmark, notes and chat files only set the category here; they are copied
                    // after the switch.
                    case BOOKMARK_DB_ID:
                        findCategory = PrivateCategory.SafariBookmark;
                        break;
                    // Two notes ids exist, and only the one matching the device's major version is
                    // used: the older id below 9, the other from 9 on.
                    case NOTES_DB_ID:
                        if (major < 9)
                        {
                            findCategory = PrivateCategory.Notes;
                        }
                        break;
                    case NOTES_DB_ID_IOS9:
                        if (major >= 9)
                        {
                            findCategory = PrivateCategory.Notes;
                        }
                        break;
                    // The same split applies to call logs at major version 8. A matching file is
                    // always copied, but it is reported only if the contact set is already
                    // complete; otherwise it waits for the deferred report.
                    case CALLLOG_DB_ID:
                        if (major < 8)
                        {
                            bCallLogDB = true;
                            string fullpathcalllog = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                            File.Copy(e.FileInfo.FullName, fullpathcalllog, true);
                            if (bAccount && bContactImage && bContactDB)
                            {
                                this.findCategory = PrivateCategory.CallHistory;
                                this.bFindCallLog = true;
                            }
                        }
                        break;
                    case CALLLOG_DB_ID_IOS8:
                        if (major >= 8)
                        {
                            bCallLogDB = true;
                            string fullpathcalllog8 = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                            File.Copy(e.FileInfo.FullName, fullpathcalllog8, true);
                            if (bAccount && bContactImage && bContactDB)
                            {
                                this.findCategory = PrivateCategory.CallHistory;
                                this.bFindCallLog = true;
                            }
                        }
                        break;
                    case CHAT_DB_ID:
                        findCategory = PrivateCategory.WeChat;
                        break;
                    // The SMS database is copied on arrival and reported now only if the contact
                    // set is complete; otherwise the deferred report after contacts handles it.
                    case SMS_DB_ID:
                        bMessageDB = true;

                        string fullpathsms = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                        File.Copy(e.FileInfo.FullName, fullpathsms, true);
                        if (bAccount && bContactImage && bContactDB)
                        {
                            this.findCategory = PrivateCategory.Messages;
                            this.bFindSms = true;
                        }
                        break;
                    case CONTACT_DB_ID:
                        bContactDB = true;
                        string fullpathcontact = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                        File.Copy(e.FileInfo.FullName, fullpathcontact, true);
                        if (bAccount && bContactImage && bContactDB)
                        {
                            this.findCategory = PrivateCategory.Contacts;
                        }
                        break;
                    case CONTACT_IMAGE_DB_ID:
                        bContactImage = true;
                        string fullpathimage = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                        File.Copy(e.FileInfo.FullName, fullpathimage, true);
                        if (bAccount && bContactImage && bContactDB)
                        {
                            this.findCategory = PrivateCategory.Contacts;
                        }
                        break;
                }
            }

            // Local destination for the current file's id, passed to findHandle below.
            string path = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
            // Copies the file for categories the switch did not copy itself: bookmarks, notes and
            // chat.
            if (this.findCategory != PrivateCategory.None && this.findCategory != PrivateCategory.Contacts && this.findCategory != PrivateCategory.Messages && this.findCategory != PrivateCategory.CallHistory)
            {
                path = device.BackupDirectoryInfo.GetBackupFilePath(e.FileID);
                File.Copy(e.FileInfo.FullName, path, true);
            }


            if (this.findHandle != null && this.findCategory != PrivateCategory.None)
            {
                this.findHandle(this.findCategory, path);
            }

            // Deferred report. Example: files arrive as SMS, account, contact, contact image. The
            // SMS file is copied but not reported; the image file completes the set and reports
            // Contacts; then, after a 100 ms pause, Messages is reported with SMSDBFullPath.
            if (this.findCategory == PrivateCategory.Contacts && this.findHandle != null && this.bMessageDB && !this.bFindSms)
            {
                this.Sleep(100);
                this.findCategory = PrivateCategory.Messages;
                this.findHandle(this.findCategory, device.BackupDirectoryInfo.SMSDBFullPath);
                this.bFindSms = true;
            }

            // Same deferred pattern for a call log that arrived before the contact set was
            // complete.
            if (this.findCategory == PrivateCategory.Contacts && this.findHandle != null && this.bCallLogDB && !this.bFindCallLog)
            {
                this.Sleep(100);
                this.findCategory = PrivateCategory.CallHistory;
                // Reports the call log path that matches the device's major version.
                this.findHandle(this.findCategory, major < 8 ? device.BackupDirectoryInfo.GetBackupFilePath(CALLLOG_DB_ID) : device.BackupDirectoryInfo.CalllogDBFullPath_iOS8);
                this.bFindCallLog = true;
            }

        }

        /// <summary>
        /// Translates the category mask into backup content types. Contacts, messages and call
        /// history all add Account, because the handler needs the contact databases before it
        /// reports them. Example: Messages | Notes yields Account | Sms | Note.
        /// </summary>
        private CustomContentTypes GetBackupCustom(PrivateCategory Category)
        {
            CustomContentTypes retCustom = CustomContentTypes.None;

            if ((Category & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                retCustom |= CustomContentTypes.Account;
            }

            if ((Category & PrivateCategory.Messages) == PrivateCategory.Messages || (Category & PrivateCategory.MessagesAttachment) == PrivateCategory.MessagesAttachment)
            {
                if ((retCustom & CustomContentTypes.Account) != CustomContentTypes.Account)
                {
                    retCustom |= CustomContentTypes.Account;
                }

                retCustom |= CustomContentTypes.Sms;
            }

            if ((Category & PrivateCategory.Notes) == PrivateCategory.Notes || (Category & PrivateCategory.NotesAttachment) == PrivateCategory.NotesAttachment)
            {
                retCustom |= CustomContentTypes.Note;
            }

            if ((Category & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                retCustom |= CustomContentTypes.CallHistory;

                if ((retCustom & CustomContentTypes.Account) != CustomContentTypes.Account)
                {
                    retCustom |= CustomContentTypes.Account;
                }
            }

            if ((Category & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                retCustom |= CustomContentTypes.Calendar;
            }

            if ((Category & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                retCustom |= CustomContentTypes.Reminder;
            }

            if ((Category & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                retCustom |= CustomContentTypes.Safari;
            }

            if ((Category & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                retCustom |= CustomContentTypes.History;
            }


            if ((Category & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
            {
                retCustom |= CustomContentTypes.Webapplicationcache;
            }

            if ((Category & PrivateCategory.Cookies) == PrivateCategory.Cookies)
            {
                retCustom |= CustomContentTypes.webkit;
            }

            if ((Category & PrivateCategory.Voicemail) == PrivateCategory.Voicemail)
            {
                retCustom |= CustomContentTypes.Voicemail;
            }

            if ((Category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                retCustom |= CustomContentTypes.Voice;
            }

            // Each attachment category selects the same content type as its parent, so either flag
            // is enough.
            if ((Category & PrivateCategory.Viber) == PrivateCategory.Viber || (Category & PrivateCategory.ViberAttachment) == PrivateCategory.ViberAttachment)
            {
                retCustom |= CustomContentTypes.Viber;
            }

            if ((Category & PrivateCategory.Kik) == PrivateCategory.Kik || (Category & PrivateCategory.KikAttachment) == PrivateCategory.KikAttachment)
            {
                retCustom |= CustomContentTypes.Kik;
            }

            if ((Category & PrivateCategory.Line) == PrivateCategory.Line || (Category & PrivateCategory.LineAttachment) == PrivateCategory.LineAttachment)
            {
                retCustom |= CustomContentTypes.Line;
            }

            if ((Category & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp || (Category & PrivateCategory.WhatsAppAttachment) == PrivateCategory.WhatsAppAttachment)
            {
                retCustom |= CustomContentTypes.WhatsApp;
            }

            if ((Category & PrivateCategory.WeChat) == PrivateCategory.WeChat)
            {
                retCustom |= CustomContentTypes.WeChat;
            }
            return retCustom;
        }

        #region parameter(private)

        /// <summary>
        /// Backup file ids compared with the lower-cased FileID, so they must stay lower-case.
        /// </summary>
        private const string ACCOUNT_DB_ID = "943624fd13e27b800cc6d9ce1100c22356ee365c";
        private const string BOOKMARK_DB_ID = "d1f062e2da26192a6625d968274bfda8d07821e4";
        private const string NOTES_DB_ID = "ca3bc056d4da0bbf88b5fb3be254f3b7147e639c";
        private const string NOTES_DB_ID_IOS9 = "4f98687d8ab0d6d1a371110e6b7300f6e465bef2";
        private const string CALLLOG_DB_ID = "2b2b0084a1bc3a5ac8c27afdf14afb42c61a19ca";
        private const string CALLLOG_DB_ID_IOS8 = "5a4935c78a5255723f707230a451d79c540d2741";
        private const string CHAT_DB_ID = "2041457d5fe04d39d0ab481178355df6781e6858";
        private const string SMS_DB_ID = "3d0d7e5fb2ce288813306e4d4636395e047a3d28";
        private const string CONTACT_DB_ID = "31bb7ba8914766d4ba40d6dfb6113c8b614be442";
        private const string CONTACT_IMAGE_DB_ID = "cd6702cea29fe89cf280a76794405adb17f9a0ee";

        #endregion

    }
}
