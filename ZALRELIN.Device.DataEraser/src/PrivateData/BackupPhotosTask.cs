/*
 * Copies the device's photo database and photo media files into a local backup folder, naming each
 * copy by a backup file id. OnWork first pulls /PhotoData/Photos.sqlite with its -shm and -wal
 * companions. Only if that main copy succeeds does it walk the file lists gathered from /DCIM,
 * /PhotoStreamsData and /PhotoData, copying each file and reporting an equal share of the
 * remaining progress per file. When the device's product major version is 10 or higher, each
 * output file goes into a subfolder named after the first two characters of its file id.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.IOS.Protocols;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class BackupPhotosTask : AsyncTask
    {
        private WipeDevice device;
        private string backupPath;
        /// <summary>
        /// Read once in the constructor from the device's product version; both export paths use it
        /// to decide whether to add the two-character subfolder.
        /// </summary>
        private int major = 0;



        #region ctor

        public BackupPhotosTask(WipeDevice device, string backupPath, SyncCompletedHandler completed = null, object userstate = null)
            : base(completed, userstate)
        {
            this.device = device;
            this.backupPath = backupPath;
            this.major = this.device.Device.BaseDevice.Info.ProductVersion.Major;
        }

        #endregion

        protected override bool OnWork(object userstate)
        {
            // The && short-circuits, so media files are copied only after the database copy
            // succeeded; a false from either stage fails the task.
            return BackupPhotoDB() && BackupPhotoOtherFiles();
        }

        private bool BackupPhotoOtherFiles()
        {
            var allphotos = GetAllPhotoFiles();
            if (allphotos != null && allphotos.Count > 0)
            {
                // The remaining progress weight is split evenly across the files, so stepping once
                // per file reports all of it by the end. An empty or null list skips the loop and
                // still returns true.
                double per = RemainWeight / allphotos.Count;

                foreach (var item in allphotos)
                {
                    // Cancelling returns false between files; files already copied stay on disk.
                    if (IsCancelled)
                    {
                        return false;
                    }

                    // ExportPhotoFile does not report success, so one file that fails to copy does
                    // not stop the loop.
                    this.ExportPhotoFile(item.FullName);

                    this.OnStepChanged(per);
                }


            }

            return true;
        }

        private void ExportPhotoFile(string photopath)
        {
            // An empty path or a file missing on the device is skipped silently; the caller still
            // steps progress for it.
            if (string.IsNullOrEmpty(photopath) || !device.Device.BaseDevice.FileService.FileExists(photopath))
            {
                return;
            }

            // The id comes from the camera roll domain plus the path under Media, and it becomes
            // the local file name.
            string fileid = BackupService.GetBackupFileId("CameraRollDomain", UnixPath.Combine("Media", photopath));
            string exportdir = backupPath;
            if (major >= 10)
            {
                // For example, an id starting with "ab" is written to backupPath/ab/<id>; the
                // folder is created on first use.
                exportdir = Path.Combine(exportdir, fileid.Substring(0, 2));
                if (!Directory.Exists(exportdir))
                {
                    Directory.CreateDirectory(exportdir);
                }
            }

            string localfile = Path.Combine(exportdir, fileid);

            // ExecuteTask's result is discarded here, so copy failures are not reported to the
            // caller.
            this.ExecuteTask(this.device.Device.BaseDevice.FileService.GetFile(photopath, localfile, null, null));

        }

        private bool BackupPhotoDB()
        {
            string devpath = "/PhotoData/Photos.sqlite";
            // Fixed local name for the database copy; on major version 10 or higher it gets the
            // same first-two-characters subfolder as the media files.
            string outfile = "12b144c0bd44f2b3dffd9186d3f9c05b917cee25";
            string exportpath = backupPath;
            if (major >= 10)
            { 
                exportpath = Path.Combine(exportpath, outfile.Substring(0, 2));
                if (!Directory.Exists(exportpath))
                {
                       Directory.CreateDirectory(exportpath);
                }
            }
            return this.ExportDevDB(devpath, exportpath, outfile);
        }

        private bool ExportDevDB(string devDB, string backupdir, string outputName)
        {
            string localfile = Path.Combine(backupdir, outputName);
            // Only the main database copy decides the result. The -shm and -wal companions are
            // copied after it and their results are ignored, so a missing companion does not fail
            // the backup.
            if (this.ExecuteTask(this.device.Device.BaseDevice.FileService.GetFile(devDB, localfile, null, null)))
            {

                this.ExecuteTask(this.device.Device.BaseDevice.FileService.GetFile(devDB + "-shm", localfile + "-shm", null, null));
                this.ExecuteTask(this.device.Device.BaseDevice.FileService.GetFile(devDB + "-wal", localfile + "-wal", null, null));
                
                return true;
            }

            return false;

        }



        /// <summary>
        /// Directories are never matched, whatever their name contains; files and links are
        /// matched; null is not.
        /// </summary>
        private bool PredicateMatchDir(IFileSystemInfo obj)
        {
            if (obj != null && obj.FileType == FileSystemType.Directory)
            {
                if (obj.FullName.Contains(file_misc))
                {
                    return false;
                }

                if (obj.FullName.Contains(file_thmb))
                {
                    return false;
                }

                return false;
            }

            if (obj != null)
            {
                if (obj.FileType == FileSystemType.Link ||
                    obj.FileType == FileSystemType.File)
                {
                    return true;
                }
            }


            return false;
        }

        private bool PredicateMatchExtensions(IFileSystemInfo obj)
        {
            // Extensions are listed without a leading dot and compared with the entry's Extension
            // ignoring case; only files and links can match.
            string[] matchextensions = new string[] {"jpg", "png", "jpeg", "bmp", "gif", "mp4", "mov", "avi", file_ithmb };

            if (obj != null)
            {
                if (obj.FileType == FileSystemType.File ||
                    obj.FileType == FileSystemType.Link)
                {
                    foreach (string strext in matchextensions)
                    {
                        if (obj.Extension.Equals(strext, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Entries from the three sources are appended in order with no de-duplication. /DCIM is
        /// queried without an existence check; the other two are read only if the directory exists,
        /// and a null result from any query is skipped.
        /// </summary>
        private ICollection<IFileSystemInfo> GetAllPhotoFiles()
        {
            List<IFileSystemInfo> list = new List<IFileSystemInfo>();
            AFCFileService service = device.Device.BaseDevice.FileService;

            var dcim = service.GetFilesInfo(null, "/DCIM", PredicateMatchDir, true);
            if (dcim != null)
            {
                list.AddRange(dcim);
            }

            if (service.DirectoryExists("/PhotoStreamsData"))
            {
                var stream = service.GetFilesInfo(null, "/PhotoStreamsData", PredicateMatchExtensions, true);
                if (stream != null)
                {
                    list.AddRange(stream);
                }
            }

            if (service.DirectoryExists("/PhotoData"))
            {
                // This source passes a type mask rather than a predicate, so files and links here
                // are taken regardless of extension.
                var photos = service.GetFilesInfo(null, "/PhotoData", FileSystemType.File | FileSystemType.Link, true);
                if (photos != null)
                {
                    list.AddRange(photos);
                }
            }

            return list;
        }
        #region parameter(private)

        /// <summary>
        /// Used by the two predicates: the extension list and the directory name checks.
        /// </summary>
        const string file_ithmb = "ithmb";
        const string file_misc = ".MISC";
        const string file_thmb = ".THMB";

        #endregion
    }
}
