using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.Quavilor.Archive;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The backups Restore offers from a folder, each read by the part that knows its kind: the
    /// program's own backups (files and unpacked folders), old backup folders (the folder and those
    /// in it), vendor backups and BlackBerry backups. New backups are the program's own.
    /// </summary>
    public static class BackupFileManager
    {
        private static IMobileDevice lastDevice;
        private static string lastPath;

        /// <summary>The backups in the directory; filter is the pattern of the backup files, all when empty.</summary>
        public static IBackupFileInfo[] GetFiles(string directory, string filter)
        {
            List<IBackupFileInfo> files = new List<IBackupFileInfo>();
            if (!Directory.Exists(directory))
            {
                return files.ToArray();
            }
            foreach (string path in Directory.GetFileSystemEntries(directory, string.IsNullOrEmpty(filter) ? "*" : filter))
            {
                if (BackupFileInfo.IsBackup(path))
                {
                    files.Add(new BackupFileInfo(path));
                }
                else if (path.EndsWith(".bbb", StringComparison.OrdinalIgnoreCase))
                {
                    IBackupFileInfo file = GetBlackBerryFile(path);
                    if (file != null)
                    {
                        files.Add(file);
                    }
                }
            }
            List<string> folders = new List<string>(Directory.GetDirectories(directory));
            folders.Insert(0, directory);
            files.AddRange(FolderBackup.BackupFileManager.GetFiles(folders.ToArray()));
            files.AddRange(new BackupDiretoryInfo(directory).GetFiles());
            return files.ToArray();
        }

        /// <summary>The BlackBerry backup of the file, classic or BlackBerry 10, as the BlackBerry manager takes it in.</summary>
        private static IBackupFileInfo GetBlackBerryFile(string path)
        {
            BB10BackupManager manager = BB10BackupManager.Instance;
            if (manager.LoadPacketState != SyncState.Completed)
            {
                manager.GetBackupPackets(null, null).WaitDone();
            }
            foreach (IBBBackupFileInfo file in manager.BackupFileArray)
            {
                if (string.Equals(file.FilePath, Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return manager.AddPacket(path);
        }

        /// <summary>The device of a backup written by an earlier version; the 1.3.23 backups are the old backup folders.</summary>
        public static IMobileDevice CreateDevice(string path, string version, BackupRestoreMode mode)
        {
            if (version == "TunesGo1323")
            {
                return new FolderBackup.OldBackupFileInfo(path).Device;
            }
            return new BackupFileInfo(path).Device;
        }

        /// <summary>Where a new backup of the device goes: the last backup folder, named after the device and the time.</summary>
        public static string GetBackupFilePath(IMobileDevice device)
        {
            lastDevice = device;
            lastPath = Path.Combine(TunesGo.TGConfig.AppConfig.Backup.LastestDirectory, BackupFileInfo.GetFileName(device, DateTime.Now));
            return lastPath;
        }

        /// <summary>A new backup of the device, at the path last given for it.</summary>
        public static IBackupFileInfo CreateBackupFileInfo(IMobileDevice device)
        {
            return new BackupFileInfo(device == lastDevice ? lastPath : GetBackupFilePath(device), device);
        }
    }
}
