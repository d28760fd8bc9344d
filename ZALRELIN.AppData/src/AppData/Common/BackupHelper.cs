using System;
using System.IO;
using System.Text;
using ZALRELIN.Common;

namespace ZALRELIN.AppData.Common
{
    /// <summary>
    /// Finds an app's files in an iOS backup folder, where each file is kept under the SHA-1 of
    /// "domain-relativePath".
    /// </summary>
    public static class BackupHelper
    {
        /// <summary>"AppDomain-com.x", "Documents/a.db" gives the SHA-1 of "AppDomain-com.x-Documents/a.db".</summary>
        public static string GetBackupFileName(string domain, string relativePath)
        {
            return HashHelper.ComputeSHA1(domain + "-" + relativePath, Encoding.UTF8, false);
        }

        /// <summary>
        /// The file in the backup folder: directly in it (before iOS 10) or in the subfolder named
        /// by its first two characters (iOS 10 and later, also when neither exists).
        /// </summary>
        public static string GetLocalPath(string backupDir, string backupFileName)
        {
            string flat = Path.Combine(backupDir, backupFileName);
            if (File.Exists(flat))
            {
                return flat;
            }
            return Path.Combine(Path.Combine(backupDir, backupFileName.Substring(0, 2)), backupFileName);
        }

        /// <summary>The first position at or after start where the UTF-8 bytes of key stand in data; -1 if none.</summary>
        public static int FindIndex(byte[] data, string key, int start)
        {
            return FindIndex(data, Encoding.UTF8.GetBytes(key), start);
        }

        public static int FindIndex(byte[] data, byte[] key, int start)
        {
            for (int i = Math.Max(start, 0); i <= data.Length - key.Length; i++)
            {
                int j = 0;
                while (j < key.Length && data[i + j] == key[j])
                {
                    j++;
                }
                if (j == key.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
