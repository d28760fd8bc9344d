namespace ZALRELIN.Device.AppData.Common
{
    using System.IO;
    using ZALRELIN.Device.Recovery;

    /// <summary>
    /// Paths of a SQLite database and its -wal and -shm companion files.
    /// </summary>
    internal struct AndroidWalRecoveryFiles
    {
        public string DBPath;
        public string WalPath;
        public string ShmPath;

        public bool IsValid
        {
            get
            {
                // The -shm file is not required; only the database and the WAL must exist.
                return !string.IsNullOrEmpty(this.DBPath)
                    && File.Exists(this.DBPath)
                    && !string.IsNullOrEmpty(this.WalPath)
                    && File.Exists(this.WalPath);
            }
        }
    }

    internal static class AndroidWalRecoveryHelper
    {
        /// <summary>
        /// "a/msgstore.db" gives "a/msgstore.db-wal" and "a/msgstore.db-shm"; an empty path gives
        /// empty companions.
        /// </summary>
        public static AndroidWalRecoveryFiles FromDbPath(string dbPath)
        {
            return new AndroidWalRecoveryFiles
            {
                DBPath = dbPath,
                WalPath = string.IsNullOrEmpty(dbPath) ? string.Empty : dbPath + "-wal",
                ShmPath = string.IsNullOrEmpty(dbPath) ? string.Empty : dbPath + "-shm"
            };
        }

        /// <summary>
        /// Returns false without touching any file when the database or WAL is missing.
        /// </summary>
        public static bool Backup(AndroidWalRecoveryFiles files)
        {
            if (!files.IsValid)
            {
                return false;
            }

            return WalRecoverySession.BackupOriginal(files.DBPath, files.WalPath, files.ShmPath);
        }

        /// <summary>
        /// Returns an empty string when the database or WAL is missing.
        /// </summary>
        public static string Recover(AndroidWalRecoveryFiles files)
        {
            if (!files.IsValid)
            {
                return string.Empty;
            }

            return WalRecoverySession.Recover(files.DBPath, files.WalPath, files.ShmPath);
        }
    }
}
