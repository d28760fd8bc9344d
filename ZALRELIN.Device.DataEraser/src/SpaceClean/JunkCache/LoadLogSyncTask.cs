/*
 * Scans the file tree of the named AFC service from its root and adds every file to the shared
 * list as a system-log item. Paths that contain "security" or "wifi-buf" in any letter case are
 * skipped. Each added file is announced to the manager's change handler. The list is not cleared
 * here; LogsManager.Load clears it before starting this task.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using System.IO;
using System.Collections.Generic;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class LoadLogSyncTask : AsyncTask
    {
        const string ServiceName = "com.apple.crashreportcopymobile";

        SpaceCleanManager owner = null;
        CleanFileList fileList = null;

        public LoadLogSyncTask(SpaceCleanManager owner, CleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            using (AFCFileService fileSystem = new AFCFileService(owner.Device.BaseDevice, ServiceName))
            {
                ScanCleanFiles(fileSystem, "/", new string[] { "security", "wifi-buf" });
            }

            return true;
        }

        /// <summary>
        /// Returns true, meaning exclude, when any filter is a case-insensitive substring of path;
        /// for example, "/WiFi-Buf/a.log" matches "wifi-buf". With no filters nothing is excluded;
        /// with filters present, a null or empty path is always excluded.
        /// </summary>
        bool IsInFilter(string[] filenames, string path)
        {
            bool blnfilter = false;

            if (filenames != null && filenames.Length > 0)
            {
                foreach (var item in filenames)
                {
                    if (string.IsNullOrEmpty(path) || path.ToLower().Contains(item.ToLower()))
                    {
                        blnfilter = true;
                        break;
                    }
                }
            }

            return blnfilter;
        }

        /// <summary>
        /// Depth-first: a directory's files are added before its subdirectories are scanned
        /// recursively. A cancel returns from the current level, and each calling level checks the
        /// flag before going on.
        /// </summary>
        void ScanCleanFiles(AFCFileService fileSystem, string scandir, string[] extfilenames = null)
        {
            System.Collections.Generic.IEnumerable<IFileSystemInfo> files = fileSystem.GetFilesInfo(null, scandir, FileSystemType.File, false);

            if (files != null)
            {
                foreach (IFileSystemInfo item in files)
                {
                    if (this.IsCancelled)
                        return;

                    if (!IsInFilter(extfilenames, item.FullName))
                    {
                        CleanFile cleanfile = fileList.Add(item.FullName, item.GetLength(), CleanKind.SystemLog);
                        owner.OnChangeItemHandle(new CleanContentChangedEventArgs(cleanfile, CleanKind.SystemLog), null);
                    }
                }
            }

            ICollection<string> dirs = fileSystem.GetDirectories(scandir);

            if (dirs != null && dirs.Count > 0)
            {
                foreach (string dir in dirs)
                {
                    if (this.IsCancelled)
                        return;

                    ScanCleanFiles(fileSystem, dir, extfilenames);
                }
            }
        }
    }
}
