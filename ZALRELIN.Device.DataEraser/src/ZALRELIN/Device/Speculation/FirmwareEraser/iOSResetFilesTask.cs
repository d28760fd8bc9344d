using System;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.Speculation.FirmwareEraser
{
    /// <summary>
    /// Writes into a backup folder the files that, restored to a phone, put its settings back as new:
    /// empty trust, certificate and store databases, an empty keychain, and (unless only the iCloud
    /// account is cleared) empty home screen, springboard, sharing and mail preferences.
    /// </summary>
    internal class iOSResetFilesTask : AsyncTask
    {
        // Domain, path on the phone, and whether it is a database (else a property list).
        private static readonly string[][] StoreFiles =
        {
            new[] { "KeychainDomain", "TrustStore.sqlite3", "db" },
            new[] { "KeychainDomain", "keychain-backup.plist", "plist" },
            new[] { "HomeDomain", "Library/com.apple.itunesstored/kvs.sqlitedb", "db" },
            new[] { "HomeDomain", "Library/com.apple.itunesstored/itunesstored_private.sqlitedb", "db" },
            new[] { "HomeDomain", "Library/com.apple.itunesstored/itunesstored2.sqlitedb", "db" },
        };

        private static readonly string[][] SettingFiles =
        {
            new[] { "HomeDomain", "Library/SpringBoard/IconState.plist", "plist" },
            new[] { "HomeDomain", "Library/Preferences/com.apple.springboard.plist", "plist" },
            new[] { "HomeDomain", "Library/Preferences/com.apple.identityservices.idstatuscache.plist", "plist" },
            new[] { "HomeDomain", "Library/Preferences/com.apple.sharingd.plist", "plist" },
            new[] { "HomeDomain", "Library/Preferences/com.apple.storebookkeeper.plist", "plist" },
            new[] { "HomeDomain", "Library/Preferences/com.apple.homesharing.plist", "plist" },
        };

        private readonly string backupPath;
        private readonly bool cleariCloud;
        private readonly Version version;

        public iOSResetFilesTask(string backupPath, bool cleariCloud, Version version, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.backupPath = backupPath;
            this.cleariCloud = cleariCloud;
            this.version = version;
        }

        protected override bool OnWork(object userstate)
        {
            if (this.version < new Version(10, 3))
            {
                this.Write(new[] { "KeychainDomain", "ocspcache.sqlite3", "db" });
            }
            foreach (string[] file in StoreFiles)
            {
                this.Write(file);
            }
            if (!this.cleariCloud)
            {
                foreach (string[] file in SettingFiles)
                {
                    this.Write(file);
                }
                if (this.version.Major > 5 && this.version.Major <= 10)
                {
                    this.Write(new[] { "HomeDomain", "Library/Mail/Recents", "db" });
                }
            }
            return true;
        }

        private void Write(string[] file)
        {
            string id = BackupService.GetBackupFileId(file[0], file[1]);
            string local = this.version.Major >= 10 ? Path.Combine(this.backupPath, id.Substring(0, 2), id) : Path.Combine(this.backupPath, id);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            if (File.Exists(local))
            {
                File.Delete(local);
            }
            if (file[2] == "db")
            {
                // An empty database: VACUUM writes its header.
                using (SqliteHelper db = new SqliteHelper(local))
                {
                    db.ExecuteNonQuery("vacuum");
                }
            }
            else
            {
                new NSDictionary().Save(local, NSPropertyListFormat.Binary);
            }
        }
    }
}
