/*
 * Gathers every Kies backup into one list, sorted newest first. Sources are scanned in a fixed
 * order. First come the folders named in BackupHistory.xml files under roaming application data.
 * Next are the default Personal\quavilor\Kies and Kies3 Backup folders, and last the paths set in
 * the configuration. Every BackupDiretoryInfo shares the same list, so a folder entry recorded by
 * an earlier source is not scanned again when a later source reaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using ZALRELIN.Device.Quavilor.Utility;
using ZALRELIN.Configuration;
using ZALRELIN.Device;
using ZALRELIN.Device.Quavilor.Archive;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor.Archive
{
    /// <summary>
    /// 三星的备份管理
    /// </summary>
    public static class QuavilorBackupManager
    {
        /// <summary>
        /// 获取所有Kies备份文件的目录
        /// </summary>
        /// <returns> 
        ///     Kies2.0备份文件的存储路径:  
        ///     %Personal%\quavilor\Kies\Backup; 
        ///     Kies 3.0备份文件的存储路径:
        ///     %Personal%\quavilor\Kies3\Backup</returns>
        public static IBackupFileInfo[] GetAllBackupDiretoryInfo()
        {
            List<IBackupFileInfo> backupList = new List<IBackupFileInfo>();
            // The history files are read first, so folders they list are recorded before the
            // default folders are scanned.
            GetBackupByXmlConfig(backupList);
            //默认备份目录
            string defaultDirKies1 = GetDefaultBackup(backupList, "Kies");
            string defaultDirKies3 = GetDefaultBackup(backupList, "Kies3");
            //设备备份目录
            string[] backupPath = BaseConfig.Instance.Backup.QuavilorBackupPath;//用户指定的三星备份文件存储路径,通常是用户修改了Kies或者Kies3的备份路径
            if (backupPath.Length != 0)
            {
                foreach (string item in backupPath)
                {
                    // The comparison is an exact ordinal string match, so a configured path that
                    // differs from a default folder only by case or a trailing separator is
                    // scanned again.
                    if (!string.IsNullOrEmpty(item) && defaultDirKies1 != item && defaultDirKies3 != item)//不在已经列出的Kies的Bakcup目录下
                    {
                        BackupDiretoryInfo deviceBackupDir = new BackupDiretoryInfo(item, backupList);
                        // The returned array is ignored; the scan adds its results straight into
                        // backupList.
                        deviceBackupDir.GetFiles();
                    }
                }
            }
            // After sorting, the newest creation time comes first; see DateTimeComparer.
            backupList.Sort(new DateTimeComparer());
            return backupList.ToArray();
        }

        /// <summary>
        /// Scans Personal\quavilor\&lt;version&gt;\Backup and returns its path, or "" when it does
        /// not exist.
        /// </summary>
        private static string GetDefaultBackup(List<IBackupFileInfo> backupList, string kiesVersion)
        {
            // For "Kies3" this gives <Personal>\quavilor\Kies3\Backup.
            string dir1 = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "quavilor", kiesVersion, "Backup");
            if (Directory.Exists(dir1))
            {
                var bak1 = new BackupDiretoryInfo(dir1, backupList);
                bak1.GetFiles();
            }
            else
            {
                // An empty string never equals a configured path, because empty configured paths
                // are skipped before the comparison.
                dir1 = "";
            }
            return dir1;
        }

        private static void GetBackupByXmlConfig(List<IBackupFileInfo> backupList)
        {
            string appdataHomeDir = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quavilor");
            string dir1 = PathUtils.Combine(appdataHomeDir, "Kies", "BatchImportExport");
            // The history folder for version 3 is named "Kies3.0", not "Kies3" as in the default
            // backup folder.
            string dir2 = PathUtils.Combine(appdataHomeDir, "Kies3.0", "BackupHistory");
            GetBackupFromParseXML(backupList, dir1);
            GetBackupFromParseXML(backupList, dir2);
        }

        private static void GetBackupFromParseXML(List<IBackupFileInfo> backupList, string kies1)
        {
            if (Directory.Exists(kies1))
            {
                string BakHistory = PathUtils.Combine(kies1, "BackupHistory.xml");
                if (File.Exists(BakHistory))
                {
                    var batitems = Utility.Utility.ParseXMLContent<BatchInfomationData>(BakHistory);
                    // A missing file, a parse that returns null, or an empty item list adds
                    // nothing.
                    if (batitems != null && batitems.ItemsList != null && batitems.ItemsList.Datas.Length > 0)
                    {
                        foreach (var bas in batitems.ItemsList.Datas)
                        {
                            if (bas.Datas.Length > 0)
                            {
                                foreach (var bak in bas.Datas)
                                {
                                    // Each FolderPath is scanned as its own root, with the same
                                    // depth limit and duplicate checks.
                                    BackupDiretoryInfo deviceBackupDir = new BackupDiretoryInfo(bak.FolderPath, backupList);
                                    deviceBackupDir.GetFiles();
                                }
                            }
                        }
                    }
                }
            }
        }
        internal class DateTimeComparer : IComparer<IBackupFileInfo>
        {
            #region IComparer<IBackupFileInfo> 成员

            /// <summary>
            /// The arguments are reversed, which gives descending order: when x was created after
            /// y, y.CompareTo(x) is negative, so x sorts first.
            /// </summary>
            public int Compare(IBackupFileInfo x, IBackupFileInfo y)
            {
                return y.CreationTime.CompareTo(x.CreationTime);
            }

            #endregion
        }

    }
}
