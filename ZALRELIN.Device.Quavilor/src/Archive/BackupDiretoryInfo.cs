/*
 * Scans a backup folder tree and appends each backup it finds to a list. GetFiles starts the
 * recursive GetBackups at the root path unless an entry already in the list has that path.
 * GetBackups checks each directory's files. If backupHistoryInfo.xml is present, the directory
 * itself is recorded. Otherwise each .spb file is copied into its own cache folder and recorded.
 * Recursion stops at a fixed depth below the root, and subdirectories whose path is already
 * recorded are skipped. The list can be passed in by the caller, so several instances can fill one
 * shared list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;
using System.Diagnostics;
namespace ZALRELIN.Device.Quavilor.Archive
{
    /// <summary>
    /// 备份文件目录
    /// </summary>
    public class BackupDiretoryInfo
    {
        private int baseDepth = 0;
        string filePath = "";
        /// <summary>
        /// GetFiles returns this list. The two-argument constructor replaces it with the caller's
        /// list, so results pile up in that shared list, not in a private copy.
        /// </summary>
        List<IBackupFileInfo> backups = new List<IBackupFileInfo>();

        public BackupDiretoryInfo(string backupPath)
            : this(backupPath, new List<IBackupFileInfo>())
        {

        }

        public BackupDiretoryInfo(string backupPath, List<IBackupFileInfo> files)
        {
            this.filePath = backupPath;
            // Counts the segments produced by splitting on the separator. "C:\a\Backup" gives 3,
            // but "C:\a\Backup\" gives 4 because of the empty last segment, which moves the depth
            // limit in GetBackups by one level.
            baseDepth = this.filePath.Split(Path.DirectorySeparatorChar).Length;
            this.backups = files;
        }

        /// <summary>
        /// 获取backup目录的所有的子集
        /// </summary>
        public IBackupFileInfo[] GetFiles()
        {
            // A missing root adds nothing, and the current contents of the list are returned as
            // they are.
            if (System.IO.Directory.Exists(filePath))
            {
                try
                {
                    if (!IsExitBackup(filePath))//判断当前搜索到的对象是否已经存在
                    {
                        GetBackups(filePath);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }

            // The array holds every entry in the list, including those added earlier by other
            // scans that share it.
            return backups.ToArray();
        }

        /// <summary>
        /// 获取目录的名称
        /// </summary>
        public string Name
        {
            get
            {
                return Path.GetFileName(filePath);
            }
        }

        /// <summary>
        /// 获取完整的目录路径
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
        }

        /// <summary>
        /// 获取目录的创建时间
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return Directory.GetCreationTime(filePath);
            }
        }

        private void GetBackups(string directoryPath)
        {
            try
            {
                List<string> files = new List<string>(Directory.GetFiles(directoryPath));
                if (files.Count > 0)
                {
                    //如果有backupHistoryInfo.xml，就是三星backup;有单个差分包，做为三星联系人备份
                    var bBak = files.Contains(Path.Combine(directoryPath, "backupHistoryInfo.xml"));
                    foreach (var file in files)
                    {
                        // A history file marks the whole directory as one backup, so the loop
                        // stops and no .spb file in that directory is recorded.
                        if (file.Contains("backupHistoryInfo.xml"))
                        {
                            this.backups.Add(new BackupFileInfo(directoryPath));
                            break;
                        }
                        else if (!bBak && Path.GetExtension(file) == ".spb")//有单个差分包，做为三星联系人备份
                        {
                            string tempPath = PathUtils.Combine(ZALRELIN.Configuration.BaseConfig.Instance.WorkingDirectory.TransferCachePath, "KiesContact", Guid.NewGuid().ToString().Replace("-", ""), Path.GetFileNameWithoutExtension(file));
                            Directory.CreateDirectory(tempPath);
                            System.IO.File.Copy(file, Path.Combine(tempPath, Path.GetFileName(file)));
                            this.backups.Add(new BackupFileInfo(file, tempPath, new FileInfo(file).CreationTime));
                        }
                    }
                }
                // Files at a depth three segments below the root are still scanned, but their
                // subdirectories are not. With root "C:\a\Backup" (3 segments),
                // "C:\a\Backup\x\y\z" has 6 segments, 6 - 3 = 3, so the method returns here.
                if (directoryPath.Split(Path.DirectorySeparatorChar).Length - baseDepth == 3)//只要遍历当前目录以及子目录的内容
                {
                    return;
                }
                string[] subDirectoryPath = Directory.GetDirectories(directoryPath);

                if (subDirectoryPath.Length > 0)
                {
                    foreach (string subPath in subDirectoryPath)
                    {
                        // The match is case-insensitive under the current culture. Only entries
                        // whose FilePath equals the directory path match; .spb entries carry file
                        // paths.
                        if (!IsExitBackup(subPath))//判断当前搜索到的对象是否已经存在
                        {
                            try
                            {
                                // A failure in one subdirectory is swallowed so its siblings are
                                // still searched.
                                GetBackups(subPath);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries added before the failure stay in the list.
                System.Diagnostics.Trace.WriteLine("Can't search backup file:" + ex.Message);
            }
        }

        /// <summary>
        /// Linear scan of the shared list, so the cost grows with every backup already found.
        /// </summary>
        private bool IsExitBackup(string directory)
        {
            foreach (var item in backups)
            {
                if (String.Equals(item.FilePath, directory, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
