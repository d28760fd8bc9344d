/*
 * Recovers a database from its write-ahead and shared-memory files by calling a native routine on
 * backup copies rather than on the live files. WalRecoverySession drives the flow: BackupOriginal
 * must run first to create the "_tmp" copies, then Recover passes those copies through
 * WALRecovery.RecoverToDatabase into the native call. The output lands beside the original with a
 * "_walrec.db" suffix. The configured module name, read with a fallback to empty, picks the log
 * folder. Failures are logged and come back as an error code or an empty path, not as exceptions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ZALRELIN.Common;
using ZALRELIN.Configuration;

namespace ZALRELIN.Device.Recovery
{
    internal class WALRecovery
    {
        /// <summary>
        /// Thin forwarder to the native entry point; note its argument order is database, shm, wal,
        /// output, log, which differs from the public RecoverToDatabase signature.
        /// </summary>
        private static int walrecover_to_database(
            [MarshalAs(UnmanagedType.LPWStr)] string database_path,
            [MarshalAs(UnmanagedType.LPWStr)] string shm_path,
            [MarshalAs(UnmanagedType.LPWStr)] string wal_path,
            [MarshalAs(UnmanagedType.LPWStr)] string output_path,
            [MarshalAs(UnmanagedType.LPWStr)] string log_path) => walrecover.NativeMethods.walrecover_to_database(database_path, shm_path, wal_path, output_path, log_path);

        /// <summary>
        /// Takes wal before shm and reorders them for the native call; a null shm path is sent as
        /// an empty string, so the native side always receives a non-null string.
        /// </summary>
        public static WALRecoveryErrorCode RecoverToDatabase(
            string dbPath,
            string walPath,
            string shmPath,
            string outputPath,
            string logPath)
        {
            try
            {
                int rawCode = walrecover_to_database(
                    dbPath,
                    shmPath == null ? string.Empty : shmPath,
                    walPath,
                    outputPath,
                    logPath);

                // The raw int is cast without range checking, so an undefined code still passes
                // through; logging both the number and the enum keeps such values readable.
                WALRecoveryErrorCode result = (WALRecoveryErrorCode)rawCode;
                if (result != WALRecoveryErrorCode.Success)
                {
                    Loger.WriteLine(string.Format("walrecover_to_database failed, code={0}({1}), db={2}",
                        rawCode,
                        result,
                        dbPath),
                        LogLevel.DEBUG);
                }

                return result;
            }
            catch (Exception ex)
            {
                Loger.Error("walrecover_to_database call error, db=" + dbPath, ex);
                // Any managed exception around the call, such as a failure to load or bind the
                // native library, is reported as NativeCallFailed instead of propagating.
                return WALRecoveryErrorCode.NativeCallFailed;
            }
        }

    }
    internal static class WalRecoverySession
    {
        public const string TempSuffix = "_tmp";
        public const string RecoveredDBSuffix = "_walrec.db";

        public const string RecoverModuleName = "Recover";

        private const string LogFileName = "walrec.log";

        /// <summary>
        /// A config read that throws is logged and treated as an empty module name, so callers fall
        /// back to the root log folder instead of failing.
        /// </summary>
        public static string ModuleName
        {
            get
            {
                try
                {
                    return BaseConfig.Instance.System.Module;
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("WalRecovery read [System] Module failed: " + ex.Message, LogLevel.WARN);
                    return string.Empty;
                }
            }
        }

        public static bool IsRecoverModule
        {
            get
            {
                // Comparison ignores case, so "recover" and "RECOVER" both match.
                return string.Equals(ModuleName, RecoverModuleName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// For example, module "Recover" gives MyAppDataPath\Log\Recover\walrec.log, and an empty
        /// module gives MyAppDataPath\Log\walrec.log.
        /// </summary>
        public static string GetLogPath()
        {
            string module = ModuleName;
            if (string.IsNullOrEmpty(module))
            {
                return PathUtils.Combine(BaseConfig.MyAppDataPath, "Log", LogFileName);
            }

            return PathUtils.Combine(BaseConfig.MyAppDataPath, "Log", module, LogFileName);
        }

        /// <summary>
        /// Appends "_tmp" to the full path, so "x.db-wal" becomes "x.db-wal_tmp"; empty or null
        /// input yields empty, and File.Exists on that is false.
        /// </summary>
        public static string GetTempPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return path + TempSuffix;
        }

        public static string GetRecoveredDBPath(string dbPath)
        {
            if (string.IsNullOrEmpty(dbPath))
            {
                return string.Empty;
            }
            return dbPath + RecoveredDBSuffix;
        }

        /// <summary>
        /// Returns true early once both the db and wal backups exist, even if no shm backup exists.
        /// The wal file is required, while the shm file is copied only when present.
        /// </summary>
        public static bool BackupOriginal(string dbPath, string walPath, string shmPath)
        {
            try
            {
                if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
                {
                    return false;
                }

                string dbTempPath = GetTempPath(dbPath);
                string walTempPath = GetTempPath(walPath);
                if (File.Exists(dbTempPath) && File.Exists(walTempPath))
                {
                    return true;
                }

                if (string.IsNullOrEmpty(walPath) || !File.Exists(walPath))
                {
                    Loger.WriteLine("WalRecovery backup skipped, wal not found: " + dbPath, LogLevel.WARN);
                    return false;
                }

                // Existing backups are never overwritten, so rerunning after a partial backup
                // fills in only the missing copies and keeps the first snapshot.
                CopyIfNotExists(dbPath, dbTempPath);
                CopyIfNotExists(walPath, walTempPath);
                if (!string.IsNullOrEmpty(shmPath) && File.Exists(shmPath))
                {
                    CopyIfNotExists(shmPath, GetTempPath(shmPath));
                }

                Loger.WriteLine("WalRecovery backup done: " + dbPath, LogLevel.WARN);
                return true;
            }
            catch (Exception ex)
            {
                Loger.Error("WalRecovery backup error, db=" + dbPath, ex);
                return false;
            }
        }

        /// <summary>
        /// Works only on the "_tmp" copies made by BackupOriginal and never touches the originals.
        /// It returns the recovered database path, or empty when the backups are missing, the
        /// native code reports an error, or no output file appears.
        /// </summary>
        public static string Recover(string dbPath, string walPath, string shmPath)
        {
            try
            {
                if (string.IsNullOrEmpty(dbPath))
                {
                    return string.Empty;
                }

                string dbTempPath = GetTempPath(dbPath);
                string walTempPath = GetTempPath(walPath);
                if (!File.Exists(dbTempPath) || !File.Exists(walTempPath))
                {
                    Loger.WriteLine("WalRecovery recover skipped, backup not found: " + dbPath, LogLevel.WARN);
                    return string.Empty;
                }

                string shmTempPath = GetTempPath(shmPath);
                // The shm backup is optional; when it is absent, an empty path is passed on.
                if (string.IsNullOrEmpty(shmTempPath) || !File.Exists(shmTempPath))
                {
                    shmTempPath = string.Empty;
                }

                string outPath = GetRecoveredDBPath(dbPath);
                string logPath = GetLogPath();
                // Any earlier output is removed first, so the File.Exists check below reflects
                // this run's result.
                SafeDelete(outPath);

                WALRecoveryErrorCode result = WALRecovery.RecoverToDatabase(
                    dbTempPath,
                    walTempPath,
                    shmTempPath,
                    outPath,
                    logPath);

                if (result != WALRecoveryErrorCode.Success || !File.Exists(outPath))
                {
                    return string.Empty;
                }

                Loger.WriteLine("WalRecovery recover done: " + outPath, LogLevel.WARN);
                return outPath;
            }
            catch (Exception ex)
            {
                Loger.Error("WalRecovery recover error, db=" + dbPath, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Leaves an existing target untouched; errors from File.Copy propagate to the caller's
        /// catch.
        /// </summary>
        private static void CopyIfNotExists(string source, string target)
        {
            if (File.Exists(target))
            {
                return;
            }

            File.Copy(source, target, true);
        }

        /// <summary>
        /// Delete failures are logged and swallowed so that cleanup never aborts a recovery
        /// attempt.
        /// </summary>
        private static void SafeDelete(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("WalRecovery delete file failed: " + path + ", " + ex.Message, LogLevel.WARN);
            }
        }
    }
}
