using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Device.AppData.Data.WhatsApp;
using ZALRELIN.AppData.Data;
using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device.AppData.Data.Kik;
using ZALRELIN.Device.AppData.Data.Line;
using ZALRELIN.Device.AppData.Data.Gmail;
using ZALRELIN.Device.AppData.Common;
using ZALRELIN.Device.AppData.Data.Snapchat;

namespace ZALRELIN.Device.AppData
{
    public class AppDataManager
    {
        private ISocialAppWeChatManager wechatmanager;
        private IWhatsappManager whatsappmanager;
        private IKikManager kikmanager;
        private ILineManager lineManager;
        private ISnapchatManager snapchatManager;
        private IGmailManager gmailManager;
        private Data.Chrome.ChromeHistoryManager chromeHistoryManager;
        private Data.Chrome.ChromeBookmarksManager chormeBookmarksManager;
        private Data.Google.GoogleHistoryManager googleHistoryManager;

        /// <summary>
        /// Returns null when backupPath is not an existing directory, or when the app kind has no
        /// loader for the platform.
        /// </summary>
        public IAsyncTask LoadData(LoadKind loadKind, BackupAppKind appKind, string backupPath, SyncCompletedHandler completed, object userState, bool loadDeleted = false)
        {
            Loger.WriteLine("Start LoadData", LogLevel.VERBOSE);

            if (Directory.Exists(backupPath))
            {
                //ios
                if (loadKind == LoadKind.IOS)
                {
                    return this.LoadiOSData(appKind, backupPath, completed, userState, loadDeleted);
                }

                //android
                string messagepath = string.Empty;
                string deletemessagepath = string.Empty;
                string accountPath = string.Empty;
                return this.LoadAndroidData(appKind, backupPath, messagepath, deletemessagepath, accountPath, completed, userState, loadDeleted);

            }

            Loger.WriteLine(backupPath + "  path is empty ", LogLevel.VERBOSE);
            return null;
        }

        /// <summary>
        /// Each manager is created once and then reused, so a later call with a different
        /// backupPath still reads the first path.
        /// </summary>
        private IAsyncTask LoadiOSData(BackupAppKind appKind, string backupPath, SyncCompletedHandler completed, object userState, bool loadDeleted = false)
        {
            if (appKind == BackupAppKind.Wechat)
            {
                if (this.wechatmanager == null)
                {
                    this.wechatmanager = new WeChatManager(backupPath);
                }

                return ((WeChatManager)this.wechatmanager).Load(completed, userState, loadDeleted);

            }
            // Whatsapp and WBWhatsapp share one field, so whichever kind loads first decides the
            // third constructor flag for both. This loader ignores the completed callback and
            // userState.
            if (appKind == BackupAppKind.Whatsapp)
            {
                if (this.whatsappmanager == null)
                {
                    this.whatsappmanager = new ZALRELIN.Device.AppData.Data.WhatsApp.WhatsAppManager(backupPath, false,false, true,150);
                }
                return this.whatsappmanager.Threads.Load(null, null);
            }
            else if (appKind == BackupAppKind.WBWhatsapp)
            {
                if ((this.whatsappmanager == null))
                {
                    this.whatsappmanager = new ZALRELIN.Device.AppData.Data.WhatsApp.WhatsAppManager(backupPath, false, true, true, 150);
                }
                return this.whatsappmanager.Threads.Load(null, null);
            }
            else if (appKind == BackupAppKind.Viber)
            {
            }
            else if (appKind == BackupAppKind.Line)
            {
            }
            else if (appKind == BackupAppKind.Kik)
            {
                if ((this.kikmanager == null))
                {
                    // A "databases" subfolder is used if present; otherwise the backup root is
                    // taken as the database folder.
                    string databasepath = Path.Combine(backupPath, "databases");
                    if (Directory.Exists(databasepath))
                    {
                        this.kikmanager = new Data.Kik.KikManager(databasepath);
                    }
                    else
                    {
                        this.kikmanager = new Data.Kik.KikManager(backupPath);
                    }
                }
                return this.kikmanager.Threads.Load(completed, userState);
            }
            return null;

        }

        /// <summary>
        /// srcdir feeds every manager except WeChat, which takes the three path arguments instead.
        /// </summary>
        private IAsyncTask LoadAndroidData(BackupAppKind appKind, string srcdir, string messagePath, string deleteMessagePath, string accountPath, SyncCompletedHandler completed, object userState, bool loadDeleted = false)
        {
            if (appKind == BackupAppKind.Wechat)
            {
                if (this.wechatmanager == null)
                {
                    this.wechatmanager = new AndroidWeChatManager(messagePath, deleteMessagePath, accountPath);
                }
                return ((AndroidWeChatManager)this.wechatmanager).Load(completed, userState, loadDeleted);
            }
            else if (appKind == BackupAppKind.Whatsapp)
            {
                if ((this.whatsappmanager == null))
                {
                    this.whatsappmanager = new ZALRELIN.Device.AppData.Data.WhatsApp.WhatsAppManager(srcdir, false, false, true, 150);
                }

                // The completed callback and userState are not passed here, so the caller learns
                // of completion only through the returned task.
                return this.whatsappmanager.Threads.Load(null, null);
            }
            else if (appKind == BackupAppKind.WBWhatsapp)
            {
                if ((this.whatsappmanager == null))
                {
                    this.whatsappmanager = new ZALRELIN.Device.AppData.Data.WhatsApp.WhatsAppManager(srcdir, false, true, true, 150);
                }
                return this.whatsappmanager.Threads.Load(null, null);
            }
            else if (appKind == BackupAppKind.Viber)
            {
            }
            else if (appKind == BackupAppKind.Line)
            {
                if ((this.lineManager == null))
                {
                    this.lineManager = new ZALRELIN.Device.AppData.Data.Line.LineManager(srcdir);
                }
                return ((Data.Line.LineManager)this.lineManager).Load(MobileResLoadWay.ThreadsThreadMessages, completed, userState);
            }
            else if (appKind == BackupAppKind.Kik)
            {
                if ((this.kikmanager == null))
                {
                    this.kikmanager = new Data.Kik.KikManager(srcdir);
                }
                return this.kikmanager.Threads.Load(null, null);
            }
            else if (appKind == BackupAppKind.Gmail)
            {
                if ((this.gmailManager == null))
                {
                    this.gmailManager = new Data.Gmail.GmailManager(srcdir);
                }
                // With loadDeleted set, the deleted-records load is requested instead of threads
                // and messages.
                return ((Data.Gmail.GmailManager)this.gmailManager).Load(loadDeleted? MobileResLoadWay.LoadDeleted : MobileResLoadWay.ThreadsThreadMessages, completed, userState);
            }
            else if (appKind == BackupAppKind.Snapchat)
            {
                if ((this.snapchatManager == null))
                {
                    this.snapchatManager = new Data.Snapchat.SnapchatManager(srcdir);
                }
                return ((Data.Snapchat.SnapchatManager)this.snapchatManager).Load(loadDeleted ? MobileResLoadWay.LoadDeleted : MobileResLoadWay.ThreadsThreadMessages, completed, userState);
            }
            else if(appKind==BackupAppKind.Chrome)
            {
                if (this.chromeHistoryManager == null)
                 {
                   this.chromeHistoryManager = new Data.Chrome.ChromeHistoryManager(srcdir);
                
                 }

                if (this.chormeBookmarksManager == null)
                {
                    this.chormeBookmarksManager = new Data.Chrome.ChromeBookmarksManager(srcdir);

                }
                // History and bookmarks load as two child tasks under one task, which reports
                // through completed once they finish.
                MultiAsyncTask task = new MultiAsyncTask(completed, userState);
                task.Add(this.chromeHistoryManager.GetLoadTask(null, null));
                task.Add(this.chormeBookmarksManager.GetLoadTask(null,null));
                return task.Start(ExpectTaskState.Completed);
                 
            }
            else if(appKind == BackupAppKind.GoogleQuickSearchBox)
            {
                if (this.googleHistoryManager == null)
                {
                   this.googleHistoryManager = new Data.Google.GoogleHistoryManager(srcdir);
              
                }

                return this.googleHistoryManager.Histories.Load(completed, userState);
            }
            return null;
        }




        public ISocialAppWeChatManager WeChatManager
        {
            get { return this.wechatmanager; }
        }

        public IWhatsappManager WhatsAppManager
        {
            get { return this.whatsappmanager; }
        }

        public IKikManager KikManager
        {
            get { return this.kikmanager; }
        }

        public ILineManager LineManager
        {
            get { return this.lineManager; }
        }

        public IGmailManager GmailManager
        {
            get { return gmailManager; }
        }

        public ISnapchatManager SnapchatManager
        {
            get { return snapchatManager; }
        }

        /// <summary>
        /// Starts the extraction right away and returns the task that is already running.
        /// </summary>
        public IAsyncTask AndroidExtractAppData(string deviceSn, BackupAppKind appKind, string backupPath, string logPath, bool walLoadFlg, SyncCompletedHandler completed, object userState)
        {
            var task = new AndroidExtractAppDataTask(deviceSn, appKind, backupPath, logPath, walLoadFlg, completed, userState);
            task.Start();

            return task;
        }

        public Data.Chrome.ChromeHistoryManager ChromeHistoryManager
        {
            get { return this.chromeHistoryManager; }
        }
        public Data.Chrome.ChromeBookmarksManager ChormeBookmarksManager
        {
            get { return this.chormeBookmarksManager; }
        }

        public Data.Google.GoogleHistoryManager GoogleHistoryManager
        {
            get { return this.googleHistoryManager; }
        }
    }


}   
