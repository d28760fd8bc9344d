using System.IO;
using System.Text;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;
using ZALRELIN.AppData.Common;
using ZALRELIN.Serialization;
using System;


namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// 读取WeChat具体实现。
    /// 失败的话：返回False
    /// </summary>
    internal class LoadWeChatDBTask : AsyncTask
    {
        private Data.WeChatManager owner;
        private string wechatRootPath;
        private string wechatthreaddbPath;    /// wechat in device contains data for chat with friends
        private string wechatmsgdbpath;    
        private string wechatcontactpath;   ///wechat in computer contains data for friends
        private string wechatftsmsgpath; //for search message
        private bool forceReload;
        private string accountimagepath;
        private string accountdir;
        public LoadWeChatDBTask(Data.WeChatManager owner, bool forceReload, string accdir, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            this.accountdir = accdir;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;
            // The paths are resolved on every run, forceReload or not, since the callers open the
            // databases at these paths.
            this.StepCount = 1;

            this.wechatRootPath = owner.BackupPath;
            // The result of ReloadDBFile is not used here; success depends only on the file
            // checks below.
            ReloadDBFile();

            if (!string.IsNullOrEmpty(wechatmsgdbpath) && !string.IsNullOrEmpty(wechatmsgdbpath))
            {
                FileInfo threadDbInfo = new FileInfo(wechatthreaddbPath);
                // Success needs the session database to exist and be at least 1024 bytes;
                // smaller files are treated as having no usable data.
                success = threadDbInfo.Exists && threadDbInfo.Length >= 1024;
            }

            return success;
        }

        private bool ReloadDBFile()
        {
            bool success = false;

            // Returns an empty account when the login plist is missing, so the Id is null and no
            // paths are set.
            Data.WeChatAccount WeChatAccount = this.GetCurrentWeChatId();
            this.owner.SetWeChatAccount(WeChatAccount.Id, WeChatAccount.PhoneNumber, WeChatAccount.Name);
            string accountId = WeChatAccount.Id;
            if (!string.IsNullOrEmpty(accountId))
            {
                success = true;

                // The account directory name in the backup is the lowercase-style MD5 of the
                // account id. Every database path below is built from it.
                this.accountdir = HashHelper.ComputeMD5(accountId, Encoding.UTF8, false);
                this.owner.AccountDir = this.accountdir;
                string dbFilePath = string.Format("Documents/{0}/DB/MM.sqlite", this.accountdir);
                // Backup files are stored under a name derived from the domain and the relative
                // path, so each device path goes through GetBackupFileName before GetLocalPath.
                string wechatdbName = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", dbFilePath);
                this.wechatmsgdbpath = BackupHelper.GetLocalPath(owner.BackupPath, wechatdbName);
                //联系人数据库
                string contactdbFilePath = string.Format("Documents/{0}/DB/WCDB_Contact.sqlite", this.accountdir);
                string contactdbName = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", contactdbFilePath);
                wechatcontactpath = BackupHelper.GetLocalPath(owner.BackupPath, contactdbName);
                //两个人的会话数据库
                string contactdbFile = string.Format("Documents/{0}/session/session.db", this.accountdir);
                string threaddbName = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", contactdbFile);
                wechatthreaddbPath = BackupHelper.GetLocalPath(owner.BackupPath, threaddbName);
                //搜索数据库
                string ftsdbFile = string.Format("Documents/{0}/fts/fts_message.db", this.accountdir);
                string ftsdbName = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", ftsdbFile);
                wechatftsmsgpath = BackupHelper.GetLocalPath(owner.BackupPath, ftsdbName);
                //当前账号使用的头像
                string accountheadImgPath = string.Format("share/{0}/session/headImg/{0}.pic", accountdir);
                string accountheadImageName = BackupHelper.GetBackupFileName("AppDomainGroup-group.com.tencent.xin", accountheadImgPath);
                accountimagepath = BackupHelper.GetLocalPath(owner.BackupPath, accountheadImageName);
                this.owner.Account.HeadImage = accountimagepath;
            }

            return success;
        }

        ///<summary>
        ///获取wechat account id
        ///</summary>
        private Data.WeChatAccount GetCurrentWeChatId()
        {
            var account = new Data.WeChatAccount();
            string wechatAccountIdPath = "4cdbfaba117c3a12ae120d4cb37b969f50299c56";
            string strInfoType = string.Empty;

            string localPath = BackupHelper.GetLocalPath(owner.BackupPath, wechatAccountIdPath);
            if (File.Exists(localPath))
            {
                var wechatLoginPlist = NSPropertyList.FromFile(localPath);

                NSArray contentArray = (NSArray)wechatLoginPlist.ContentDict.TryGetArray("$objects");
                if (contentArray != null)
                {
                    foreach (object info in (System.Collections.ArrayList)contentArray)
                    {
                        // strInfoType is only used for its type, so this test keeps string entries
                        // and skips all others.
                        if (info.GetType() == strInfoType.GetType())
                        {
                            string md5Key = HashHelper.ComputeMD5(info as string, System.Text.Encoding.UTF8, false);
                            string dbFilePath = string.Format("Documents/{0}/DB/MM.sqlite", md5Key);
                            string searchDBFile = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin",
                                dbFilePath);
                            if (File.Exists(BackupHelper.GetLocalPath(owner.BackupPath, searchDBFile)) && string.IsNullOrEmpty(account.Id))
                            {
                                // Setting strInfoType here has no effect on the type test, because
                                // its type stays string.
                                account.Id = strInfoType = info as string;
                            }
                            else if (!string.IsNullOrEmpty(account.Id) && string.IsNullOrEmpty(account.PhoneNumber))
                            {
                                account.PhoneNumber = info as string;
                            }
                            else if (!string.IsNullOrEmpty(account.Id) && !string.IsNullOrEmpty(account.PhoneNumber) &&
                                string.IsNullOrEmpty(account.Name))
                            {
                                string name = info as string;
                                if (!name.Contains("UICTContent"))
                                {
                                    account.Name = name;
                                }
                            }
                        }
                        // Stops as soon as all three fields are filled; later strings are ignored.
                        if (!string.IsNullOrEmpty(account.Id) && !string.IsNullOrEmpty(account.PhoneNumber) &&
                            !string.IsNullOrEmpty(account.Name))
                        {
                            break;
                        }
                    }
                }
            }

            return account;
        }

        /// <summary>
        /// Errors while deleting are swallowed, so a locked or missing folder leaves no trace.
        /// </summary>
        private void ClearFolder(string tempDir)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(tempDir);
                if (info.Exists)
                {
                    info.Delete(true);
                }
            }
            catch (System.Exception)
            {

            }
        }

        public string WeChatFtsMessagePath
        {
            get { return wechatftsmsgpath; }
        }

        public string WeChatThreadDBPath
        {
            get { return wechatthreaddbPath; }
        }
        public string WeChatContactPath
        {
            get { return wechatcontactpath; }
        }
        public string WeChatMsgDBPath
        {
            get { return wechatmsgdbpath; }
        }
        public string WeChatRootPath
        {
            get { return wechatRootPath; }
        }

        public string AccountHeadImage
        {
            get { return accountimagepath; }
        }
    }
}
