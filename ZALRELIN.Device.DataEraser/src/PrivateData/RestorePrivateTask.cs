/*
 * Puts backed-up private data back onto an iOS device for the categories in a PrivateCategory
 * mask. Photos, and voice memos before iOS 15, are restored by copying their SQLite database files
 * into the device file system through ImportDevDB. The files of the items recorded in DeletedList
 * are then removed. GetBackupCustom turns every other selected category into a CustomContentTypes
 * mask, which is handed to the connection's CustomRestore as one task. When a database was copied
 * and no custom restore ran, the device is restarted at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class RestorePrivateTask : AsyncTask
    {
        WipeDevice device;
        PrivateCategory category;
        /// <summary>
        /// Holds the CustomRestore task once it starts; it is assigned only when at least one
        /// category needs the custom restore.
        /// </summary>
        IAsyncTask restoretask;

        public RestorePrivateTask(WipeDevice device, PrivateCategory category, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.device = device;
            this.category = category;
        }

        /// <summary>
        /// After each file-level restore runs, it reports a fixed 0.1 of progress; the custom
        /// restore then takes whatever weight remains.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            bool isChangedPhoto = false;
            bool isChangeVoice = false;
            if ((category & PrivateCategory.Photo) == PrivateCategory.Photo)
            {
                isChangedPhoto = RestorePhotos();
                OnStepChanged(0.1);
            }
            // Before iOS 15, voice memos are restored here by copying their database; from iOS 15
            // on, they are left to the custom restore as CloudRecording.
            if ((category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo
                && device.DeviceInfo.OSVersionCode.Major < 15)
            {
                isChangeVoice = ResoreVoiceMemo();
                OnStepChanged(0.1);
            }
            // If the task is cancelled after the database copies, the custom restore is skipped,
            // but the restart check below still runs.
            if (!IsCancelled)
            {
                // && binds tighter than ||, so this reads: before iOS 15, any flag other than
                // Photo and VoiceMemo; from iOS 15, any flag other than Photo. For example,
                // Photo|VoiceMemo starts a custom restore on iOS 16 but none on iOS 14.
                if (((category & (~PrivateCategory.Photo)) & (~PrivateCategory.VoiceMemo)) != 0 && device.DeviceInfo.OSVersionCode.Major < 15
                    || device.DeviceInfo.OSVersionCode.Major >= 15 && (category & (~PrivateCategory.Photo)) != 0)
                {
                    // The backup folder path and the mapped content types are passed along with an
                    // empty string and null; this task's result becomes the result of OnWork.
                    restoretask = device.Device.IOSConnection.CustomRestore(device.BackupDirectoryInfo.FullName, string.Empty,
                        GetBackupCustom(category), null, userstate);
                    // Returning here means the restart below runs only when no custom restore was
                    // needed.
                    return ExecuteTask(restoretask, RemainWeight);
                }
            }

            if (isChangedPhoto || isChangeVoice)
            {
                // Restarts the device once the photo or voice memo database on it was replaced.
                device.Device.Connection.Shutdown(DeviceShutdownKind.Restart, null, null);
            }
            return true;
        }

        /// <summary>
        /// Returns true once the photo database and its -shm and -wal files are copied, whether or
        /// not the cleanup after it finishes; returns false if any copy failed.
        /// </summary>
        private bool RestorePhotos()
        {
            if (ImportDevDB(device.BackupDirectoryInfo.PhotoDBFullPath, "/PhotoData/Photos.sqlite"))
            {
                // Any exception in the cleanup, including a Record that is not an IOSPhotoRecord,
                // silently ends the cleanup.
                try
                {
                    if (device.Device.BaseDevice.FileService.FileExists("/PhotoData/MISC/PreviewWellImage.tiff"))
                    {
                        device.Device.BaseDevice.FileService.DeleteFile("/PhotoData/MISC/PreviewWellImage.tiff");
                    }

                    // DeletedList maps a category to the items recorded as deleted; for each
                    // photo, its file is removed, then its thumbnail, found under
                    // PhotoData/Thumbnails/V2 followed by the photo path.
                    if (device.DeletedList.TryGetValue(PrivateCategory.Photo, out System.Collections.ICollection photos))
                    {
                        var fileService = device.Device.BaseDevice.FileService;
                        foreach (ZALRELIN.Device.Base.Photos.IPhoto photo in photos)
                        {
                            var path = ((ZALRELIN.Device.Base.Photos.IOSPhotoRecord)photo.Record).path;
                            if (fileService.FileExists(path))
                            {
                                fileService.DeleteFile(path);
                            }
                            var thumbPath = "PhotoData/Thumbnails/V2/" + path;
                            // Only one thumbnail name is removed: 5003.JPG when it exists,
                            // otherwise 5005.JPG.
                            var jpgFile = UnixPath.Combine(thumbPath, "5003.JPG");
                            if (fileService.FileExists(jpgFile))
                            {
                                fileService.DeleteFile(jpgFile);
                            }
                            else
                            {
                                jpgFile = UnixPath.Combine(thumbPath, "5005.JPG");
                                if (fileService.FileExists(jpgFile))
                                {
                                    fileService.DeleteFile(jpgFile);
                                }
                            }
                        }
                    }
                }
                catch
                { }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The product major version picks the database: version 11 uses /Recordings/Recordings.db
        /// with RecordingDBFullPath, while 12 and later use /Recordings/CloudRecordings.db with
        /// RecordingDBFullPath_iOS12.
        /// </summary>
        private bool ResoreVoiceMemo()
        {
            var ver = device.Device.BaseDevice.Info.ProductVersion.Major;
            var devDB = "/Recordings/CloudRecordings.db";
            var localDB = device.BackupDirectoryInfo.RecordingDBFullPath_iOS12;
            if (ver < 12)
            {
                devDB = "/Recordings/Recordings.db";
                localDB = device.BackupDirectoryInfo.RecordingDBFullPath;
            }
            if (ImportDevDB(localDB, devDB))
            {
                // After the database copy, each recording listed as deleted has its file removed
                // from the device by its Path, with no existence check.
                if (device.DeletedList.TryGetValue(PrivateCategory.VoiceMemo, out System.Collections.ICollection recordings))
                {
                    foreach (Base.VoiceMemo.IRecordingMedia media in recordings)
                    {
                        device.Device.BaseDevice.FileService.DeleteFile(media.Path);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies a local SQLite database to devDB on the device together with its -shm and -wal
        /// companions, each only after the one before succeeded; a weight of 0 keeps these copies
        /// out of the progress, and the first failed copy returns false.
        /// </summary>
        private bool ImportDevDB(string localpath, string devDB)
        {
            var task = device.Device.BaseDevice.FileService.PutFile(devDB, localpath, null, null);
            if (ExecuteTask(task, 0))
            {
                // A missing local companion is created empty and pushed anyway, so a -shm or -wal
                // already on the device is overwritten rather than left beside the new database,
                // where SQLite could replay an old write-ahead log into it.
                string sourceFile = localpath + "-shm";
                if (!File.Exists(sourceFile))
                { File.Create(sourceFile).Close(); }
                task = device.Device.BaseDevice.FileService.PutFile(devDB + "-shm", sourceFile, null, null);
                if (ExecuteTask(task, 0))
                {
                    sourceFile = localpath + "-wal";
                    if (!File.Exists(sourceFile))
                    { File.Create(sourceFile).Close(); }
                    task = device.Device.BaseDevice.FileService.PutFile(devDB + "-wal", sourceFile, null, null);
                    return ExecuteTask(task, 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the content-type mask by OR-ing one flag per selected category onto zero; an
        /// attachment flag maps to the same type as its base category, so Messages|NotesAttachment
        /// gives SMS|Notes. Photo is never mapped, since RestorePhotos handles it.
        /// </summary>
        private CustomContentTypes GetBackupCustom(PrivateCategory Category)
        {
            var customType = (CustomContentTypes)0;
            // VoiceMemo maps to CloudRecording only from iOS 15, matching OnWork, which copies the
            // voice memo database itself on older versions.
            if (device.Version.Major >= 15 && ((Category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo))
            {
                customType |= CustomContentTypes.CloudRecording;
            }
            if ((Category & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                customType |= CustomContentTypes.AddressBook;
            }
            if ((Category & PrivateCategory.Messages) == PrivateCategory.Messages
                || (Category & PrivateCategory.MessagesAttachment) == PrivateCategory.MessagesAttachment)
            {
                customType |= CustomContentTypes.SMS;
            }
            if ((Category & PrivateCategory.Notes) == PrivateCategory.Notes
                || (Category & PrivateCategory.NotesAttachment) == PrivateCategory.NotesAttachment)
            {
                customType |= CustomContentTypes.Notes;
            }
            if ((Category & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                customType |= CustomContentTypes.CallHistory;
            }
            if ((Category & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                customType |= CustomContentTypes.Calendar;
            }
            if ((Category & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                customType |= CustomContentTypes.Reminder;
            }
            if ((Category & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                customType |= CustomContentTypes.Bookmark;
            }
            if ((Category & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                customType |= CustomContentTypes.History;
            }
            if ((Category & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
            {
                customType |= CustomContentTypes.Cache;
            }
            if ((Category & PrivateCategory.Cookies) == PrivateCategory.Cookies)
            {
                customType |= CustomContentTypes.Cookie;
            }
            if ((Category & PrivateCategory.Voicemail) == PrivateCategory.Voicemail)
            {
                customType |= CustomContentTypes.Voicemail;
            }
            if ((Category & PrivateCategory.Viber) == PrivateCategory.Viber
                || (Category & PrivateCategory.ViberAttachment) == PrivateCategory.ViberAttachment)
            {
                customType |= CustomContentTypes.Viber;
            }
            if ((Category & PrivateCategory.Kik) == PrivateCategory.Kik
                || (Category & PrivateCategory.KikAttachment) == PrivateCategory.KikAttachment)
            {
                customType |= CustomContentTypes.Kik;
            }
            if ((Category & PrivateCategory.Line) == PrivateCategory.Line
                || (Category & PrivateCategory.LineAttachment) == PrivateCategory.LineAttachment)
            {
                customType |= CustomContentTypes.Line;
            }
            if ((Category & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp
                || (Category & PrivateCategory.WhatsAppAttachment) == PrivateCategory.WhatsAppAttachment)
            {
                customType |= CustomContentTypes.WhatsApp;
            }
            if ((Category & PrivateCategory.WeChat) == PrivateCategory.WeChat)
            {
                customType |= CustomContentTypes.WeChat;
            }
            return customType;
        }
    }
}
