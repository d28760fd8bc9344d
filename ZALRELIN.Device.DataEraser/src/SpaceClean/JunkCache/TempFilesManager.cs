/*
 * Collects deletable temp entries from four fixed device folders and removes them again. The load
 * task walks each folder recursively and adds every entry whose path contains no filtered name.
 * The delete task removes the entries of its list from the device, last to first, and clears the
 * list when it is not cancelled. Both report progress in equal parts of 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    class LoadTempFileTask : AsyncTask
    {
        static string[] TempPaths = new string[] { @"/PublicStaging", @"/general_storage", @"/UDisk",@"/Downloads"};
        /// <summary>
        /// Any path that contains one of these names, case-insensitively, is left off the clean
        /// list.
        /// </summary>
        static string[] extFilterFiles = new string[] { 
            @"downloads.28.sqlitedb"
        };

        private TempFileManager owner;
        private CleanFileList fileList;
     
        public LoadTempFileTask(TempFileManager owner, CleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            var fileService = owner.Owner.Device.BaseDevice.FileService; 
            // With four folders, each one is worth 25 points, and 25, 50, 75, 100 are reported
            // after the folders finish. Cancellation stops before the next folder starts.
            var moveLength = 100.0 / TempPaths.Length;
            var percent = moveLength;
            foreach (var scandir in TempPaths)
            {
                if (IsCancelled) break;
                ScanCleanFiles(fileService, scandir,extFilterFiles);
                OnProgress(percent);
                percent += moveLength;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the path contains any filter name, case-insensitively, so that entry
        /// is skipped. A null or empty path is also skipped. A null or empty filter list returns
        /// false, so nothing is filtered.
        /// </summary>
        bool IsInFilter(string[] filenames, string path)
        {
            bool ret = false;
            if (filenames != null && filenames.Length > 0)
            {
                foreach (string filename in filenames)
                {
                    if (string.IsNullOrEmpty(path) || path.ToLower().Contains(filename.ToLower()))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Lists scandir's direct entries with directories included, so folders are added as
        /// entries too, then recurses into each subfolder. Cancellation is checked after each entry
        /// and before each recursion.
        /// </summary>
        void ScanCleanFiles(AFCFileService fileSystem, string scandir, string[] extfilenames = null)
        {
            var files =fileSystem.GetFilesInfo(null,scandir, FileSystemType.Directory | FileSystemType.File | FileSystemType.Link, false);
            if (files != null)
            {
                foreach (var fso in files)
                {
                    if (!IsInFilter(extfilenames, fso.FullName))
                    {
                        var cf = fileList.Add(fso.FullName, fso.GetLength(), ZALRELIN.Device.CleanKind.TempFiles);
                        owner.Owner.OnChangeItemHandle(
                        new ZALRELIN.Device.CleanContentChangedEventArgs(cf, ZALRELIN.Device.CleanKind.TempFiles),null);
                    }

                    if (IsCancelled) return;
                }
            }
            var dires = fileSystem.GetDirectories(scandir);
            if (dires != null && dires.Count > 0)
            {
                foreach (string dire in dires)
                {
                    if(IsCancelled) return;
                    ScanCleanFiles(fileSystem, dire,extfilenames);
                }
            }
        }
    }


    class DeletedTempFileTask : AsyncTask
    {
        private TempFileManager owner;
        private CleanFileList fileList;

        public DeletedTempFileTask(TempFileManager owner, CleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            return DeletedCleanFiles(owner.Owner.Device.BaseDevice.FileService);
        }

        /// <summary>
        /// Walks from the last index down so that removing the current entry never shifts entries
        /// not yet visited. Each file is worth 100 / count: 4 files report 0, 25, 50, 75. Progress
        /// is reported only while RemainingProgressPercentage is below 98. A failed DeleteFile
        /// leaves the entry in place until the final clear.
        /// </summary>
        bool DeletedCleanFiles(AFCFileService fileSystem)
        {
            bool ret = true;
            if (fileSystem != null && fileList != null && fileList.Count > 0)
            {
                double percentMove = 0.0;
                double step = 100.0 / fileList.Count;
                for (int i = fileList.Count - 1; i >= 0; i--)
                {
                    var cf = fileList[i];
                    if (IsCancelled) { ret = false; break; }
                    if (fileSystem.DeleteFile(cf.FullName))
                    {
                        fileList.Remove(cf);
                        owner.Owner.OnChangeItemHandle(

                        new ZALRELIN.Device.CleanContentChangedEventArgs(cf, ZALRELIN.Device.CleanKind.TempFiles), null);
                    }
                    if ((int)(this.RemainingProgressPercentage) < 98)
                    {
                        OnProgress(percentMove);
                        percentMove += step;
                    }
                }
            }
            // On completion, the whole list is cleared, including entries whose deletion failed.
            // After a cancel, the remaining entries are kept and false is returned.
            if (!IsCancelled)
                fileList.Clear();
            return ret;
        }
    }

}
