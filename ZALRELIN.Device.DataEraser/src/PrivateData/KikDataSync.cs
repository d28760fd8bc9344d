/*
 * Background task that removes selected chat threads from one account's chat database inside a
 * backup, then scrubs and re-registers that database. OnWork first resolves the database path.
 * GetLastUsedUsername reads the last user name from one plist, GetKikAccount finds the matching
 * ':username' key in a second plist to get the account key, and GetDBPath turns the account folder
 * path into a backup file id. DeleteThreads then removes each unrecovered thread, after which the
 * deleted data is scrubbed and the manifest updated, each step running only if the one before
 * succeeded.
 */
using System;
using System.Collections;
using System.IO;
using ZALRELIN.Serialization;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// Kik数据同步（删除其中的会话）
    /// </summary>
    internal class KikDataSync : AsyncTask
    {

        private const string GroupKikPlistName = "43b56e105817676afa778cf3bf17bb611d02c728";
        private const string KikPlistName = "2210c77048cee3a939ad5f281f4754e7caafea9e";
        private const string KikDBName = "kik.sqlite";
        private WipeDevice owner;
        private ICollection checkDeletedList;
        /// <summary>
        /// Set as a side effect of GetDBPath, through the out parameter of GetKikAccount; it stays
        /// unset until then.
        /// </summary>
        private string accountKeyId;

        public KikDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            string dbpath = GetDBPath();
            if (!string.IsNullOrEmpty(dbpath) && File.Exists(dbpath))
            {
                FileInfo fInfo = new FileInfo(dbpath);
                // Files shorter than 1024 bytes are left untouched, and the task returns false.
                if (fInfo.Exists && fInfo.Length >= 1024)
                {
                    bool result = DeleteThreads(dbpath);

                    if (result)
                    {
                        result = EraserSqliteDBHelper.EraserDBDeletedData(dbpath);
                        if (result)
                        {
                            result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(dbpath), dbpath);
                        }
                    }
                    return result;
                }
            }
            else
            {
                // Reached only when no path was resolved or the file does not exist. A file that
                // exists but is too small falls through to return false without this log line.
                Loger.WriteLine("Kik db path is null, please login", LogLevel.Error);
            }
            return false;
        }

        private string GetDBPath()
        {
            string dbpath = string.Empty;

            string groupkikplist = owner.BackupDirectoryInfo.GetBackupFilePath(GroupKikPlistName);
            string kikplist = owner.BackupDirectoryInfo.GetBackupFilePath(KikPlistName);

            if (GetKikAccount(groupkikplist, kikplist, out accountKeyId))
            {
                // For example, account key K gives the relative path cores/private/K/kik.sqlite,
                // which together with the app group domain yields the backup file id.
                string chatdbPath = UnixPath.Combine("cores", "private", accountKeyId, KikDBName);

                string fileid = BackupService.GetBackupFileId("AppDomainGroup-group.com.kik.chat", chatdbPath);

                dbpath = owner.BackupDirectoryInfo.GetBackupFilePath(fileid);
            }
            return dbpath;
        }


        private bool GetKikAccount(string groupkikplist, string kikplist, out string kikKey)
        {
            bool result = false;
            kikKey = string.Empty;
            string lastUsedName = GetLastUsedUsername(kikplist);

            if (!string.IsNullOrEmpty(lastUsedName))
            {
                ZALRELIN.Device.iTunesBackup.KikAccount kAccount = new ZALRELIN.Device.iTunesBackup.KikAccount();
                kAccount.UserName = lastUsedName;
                NSDictionary nSDic = NSDictionary.FromFile(groupkikplist);
                if (nSDic != null)
                {
                    string keyid = string.Empty;
                    if (nSDic.TryFindKey(lastUsedName, out keyid))
                    {
                        // The key found for the user name has its ':username' suffix stripped.
                        // What remains is the prefix that the account's other keys share, such as
                        // ':email' and ':loginTime'.
                        kikKey = StringUtils.RemoveEnd(keyid, ":username");

                        if (!string.IsNullOrEmpty(kikKey))
                        {
                            kAccount.Email = nSDic.TryGetString(kikKey + ":email");
                            kAccount.PhoneNumber = nSDic.TryGetString(kikKey + ":phoneNumber");
                            kAccount.FirstName = nSDic.TryGetString(kikKey + ":firstName");
                            kAccount.LastName = nSDic.TryGetString(kikKey + ":lastName");

                            // A missing login time defaults to 0 before it is converted with
                            // DateTimeFrom1970.
                            double loginTime = nSDic.TryGetValue(kikKey + ":loginTime", 0d);

                            kAccount.LoginTime = DateTimeUtils.DateTimeFrom1970(loginTime);
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        private string GetLastUsedUsername(string filepath)
        {
            string username = string.Empty;
            if (File.Exists(filepath))
            {
                NSDictionary nSDic = NSDictionary.FromFile(filepath);

                if (nSDic != null)
                {
                    username = nSDic.TryGetString("lastUsedUsername");
                }
            }
            return username;
        }

        /// <summary>
        /// Returns false for a null or empty selection, a missing file, cancellation, or the first
        /// failed DeleteThead. Items that report IsRecovered are skipped with no database call.
        /// Progress advances one share before each item, including the item on which cancellation
        /// is seen.
        /// </summary>
        private bool DeleteThreads(string dbpath)
        {
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0
                && !string.IsNullOrEmpty(dbpath)
                && File.Exists(dbpath))
            {
                double perProgress = this.GetPerProgress();
                using (EraserKikDB eraserDB = new EraserKikDB(dbpath))
                {
                    foreach (IKikThread item in this.checkDeletedList)
                    {
                        this.OnStepChanged(perProgress);

                        if (this.IsCancelled)
                        {
                            return false;
                        }

                        if (!item.IsRecovered() && !eraserDB.DeleteThead(item))
                        {
                            Loger.WriteLine("Kik deleteThread failed: " + item.ChatName, LogLevel.Error);
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Progress share per item: with 4 items each step reports 0.25, and an empty or null list
        /// gives 1.0.
        /// </summary>
        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                result = 1.0 / this.checkDeletedList.Count;
            }
            return result;
        }
    }
}
