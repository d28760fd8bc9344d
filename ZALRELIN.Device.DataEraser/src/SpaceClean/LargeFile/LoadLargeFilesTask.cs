/*
 * Scans the device file system from the root, recursing into every directory, and adds each file
 * that passes the filter to the manager's list as a LargeFiles item, announcing each addition to
 * the SpaceCleanManager as it is found. IsMatch is passed to the listing call as the filter: it
 * leaves out a fixed set of database and library files and thumbnail files, while directories
 * always pass so they can be descended. The task applies no size check of its own. Progress is
 * shared out by splitting each directory's weight evenly among its entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.SpaceClean.LargeFile
{
    internal class LoadLargeFilesTask : AsyncTask
    {
        private LargeFileManager owner;
        private CleanFileList fileList;
        /// <summary>
        /// Full device paths compared against each entry's FullName ignoring case; a match is kept
        /// out of the results.
        /// </summary>
        string[] filterFiles = new string[]{
                                               "/PhotoData/Photos.sqlite",
                                               "/PhotoData/Photos.sqlite-wal",
                                               "/PhotoData/Photos.sqlite-shm",
                                               "/iTunes_Control/iTunes/IC-Info.sidf",
                                               "/iTunes_Control/iTunes/iTunesCDB",
                                               "/iTunes_Control/iTunes/MediaLibrary.sqlitedb",
                                               "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm",
                                               "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal",
                                               "/iTunes_Control/iTunes/IC-Info.sidl",
                                               "/iTunes_Control/iTunes/IC-Info.sidf",
                                               "/iTunes_Control/iTunes/IC-Info.sidv",
                                               "/Recordings/Recordings.db",
                                               "/Recordings/Recordings.db-shm",
                                               "/Recordings/Recordings.db-wal",
                                               "/Recordings/AssetManifest.plist",
                                               "/Recordings/CloudRecordings.db",
                                               "/Recordings/CloudRecordings.db-shm",
                                               "/Recordings/CloudRecordings.db-wal"
                                           };

        public LoadLargeFilesTask(LargeFileManager owner, CleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            // The root gets the whole weight of 1, which the recursion subdivides.
            this.ScanCleanFiles(owner.Owner.Device.BaseDevice.FileService, "/", 1);

            return true;
        }

        /// <summary>
        /// Files and symbolic links are rejected when they are .ithmb files under
        /// /PhotoData/Thumbnails or appear in filterFiles; entries of any other type, directories
        /// included, are accepted.
        /// </summary>
        private bool IsMatch(IFileSystemInfo fileinfo)
        {
            if (fileinfo.FileType == FileSystemType.File || fileinfo.FileType == FileSystemType.SymbolicLink)
            {
                // The prefix test uses StartsWith with its default culture-sensitive,
                // case-sensitive comparison, unlike the extension test beside it.
                if (fileinfo.FullName.StartsWith("/PhotoData/Thumbnails")
                    && fileinfo.Extension.Equals("ithmb", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                foreach (string file in filterFiles)
                {
                    if (fileinfo.FullName.Equals(file, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Example: a root with 4 entries gives each 0.25; a subdirectory among them holding 5
        /// entries gives each of its files 0.05. A file reports its share through OnStepChanged, a
        /// directory passes its share to the recursive call, and a directory whose listing is null
        /// or empty reports its whole share at once.
        /// </summary>
        private void ScanCleanFiles(AFCFileService fileSystem, string scandir, double stepWeight)
        {
            double w = stepWeight;
            System.Collections.Generic.ICollection<IFileSystemInfo> fileitems = fileSystem.GetFilesInfo(null, scandir, IsMatch, false);
            if (fileitems != null && fileitems.Count > 0)
            {
                w = stepWeight / fileitems.Count;
                foreach (IFileSystemInfo fileinfo in fileitems)
                {
                    // Returning ends only this level, but each caller checks IsCancelled before
                    // its next entry, so the whole scan unwinds.
                    if (this.IsCancelled)
                    {
                        return;
                    }
                    if (fileinfo.FileType == FileSystemType.Directory)
                    {
                        ScanCleanFiles(fileSystem, fileinfo.FullName, w);
                    }
                    else
                    {
                        Loger.WriteLine(string.Format("Find file is: {0} , Size is: {1}", fileinfo.FullName, fileinfo.GetLength()), LogLevel.Debug);
                        CleanFile cleanFile = fileList.Add(fileinfo.FullName, fileinfo.GetLength(), CleanKind.LargeFiles);
                        owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(cleanFile, CleanKind.LargeFiles), null);
                        base.OnStepChanged(w);
                    }
                }
            }
            else
            {
                base.OnStepChanged(stepWeight);            
            }
            return;
        }
    }
}
