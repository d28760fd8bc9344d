/*
 * Copies the application data folders of each non-system app from a source device to the
 * same-package app on a destination device. OnWork first attaches root-confirmation handlers, then
 * walks the source apps. For each one with data entries it calls CategoryData, which clears the
 * destination's data, picks a pacing delay from the destination memory size and copies each
 * entry's folder tree through TransferFolder and TransferFile. Files pass through a local cache
 * file, and paths under /data/data/ get their owner set to the destination app's Id. curTask and
 * IsCancelled let Cancel stop the running task and the loops, and the destination app list is
 * saved in a finally block.
 */
using System;
using System.Linq;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Device.Android;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreAppData : TransferMediaBase
    {
        /// <summary>
        /// Task currently being waited on; Cancel aborts it. TransferFile's cache read uses a local
        /// task, so that read is not reachable from here.
        /// </summary>
        protected IAsyncTask curTask = null;
        /// <summary>
        /// Pause in milliseconds before each folder and each file copy. CategoryData sets it from
        /// the destination memory size and it starts at 0.
        /// </summary>
        private int delayMilliseconds = 0;

        /// <summary>
        /// Folder name skipped, compared case-insensitively, at every depth of TransferFolder.
        /// </summary>
        private readonly string ignoreFolderName = "lib";

        public BackupRestoreAppData(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
        }

        /// <summary>
        /// Also sets IsCancelled, so the loops in OnWork, CategoryData and TransferFile stop even
        /// when no task is running.
        /// </summary>
        public override void Cancel()
        {
            if (curTask != null)
            {
                curTask.Cancel();
            }
            IsCancelled = true;
        }
        public void PrepareTransfer()
        {

            if (IsCancelled) return;

            // The handler is attached only to a device that reports the DaemonManager capability
            // and has a non-null manager.
            if ((sourceDevice.Capacitabilities & DeviceCapacitabilities.DaemonManager) == DeviceCapacitabilities.DaemonManager)
            {
                if (sourceDevice.DaemonManager != null)
                {
                    //  attach event handler
                    sourceDevice.DaemonManager.ElevationRootConfirm -= SafeDaemonManager_DaemonRequestRootPowerHandler;
                    // Removing the handler before adding it keeps a single subscription when
                    // PrepareTransfer runs more than once on the same device.
                    sourceDevice.DaemonManager.ElevationRootConfirm += SafeDaemonManager_DaemonRequestRootPowerHandler;
                }
            }

            if ((destDevice.Capacitabilities & DeviceCapacitabilities.DaemonManager) == DeviceCapacitabilities.DaemonManager)
            {
                if (destDevice.DaemonManager != null)
                {
                    //  attach event handler
                    destDevice.DaemonManager.ElevationRootConfirm -= SafeDaemonManager_DaemonRequestRootPowerHandler;
                    destDevice.DaemonManager.ElevationRootConfirm += SafeDaemonManager_DaemonRequestRootPowerHandler;
                }
            }

        }
        /// <summary>
        /// Maps the raising daemon manager back to its device and asks backupRestoreItem for
        /// confirmation. The device is null when the sender is not an IDaemonManager or matches
        /// neither device.
        /// </summary>
        void SafeDaemonManager_DaemonRequestRootPowerHandler(object sender, EventArgs e)
        {
            IDaemonManager daemonManager = sender as IDaemonManager;
            IMobileDevice belongDevice = null;
            if (daemonManager != null)
            {
                if (daemonManager == this.sourceDevice.DaemonManager)
                {
                    belongDevice = sourceDevice;
                }
                else if (daemonManager == this.destDevice.DaemonManager)
                {
                    belongDevice = destDevice;
                }
            }

            this.backupRestoreItem.RequestRootPowerConfirm(belongDevice);
        }


        protected override bool OnWork(object workUserState)
        {
            try
            {
                PrepareTransfer();

                Loger.WriteLine("Begin Transfer Application", LogLevel.TRANSFER_RESTORE_MEDIA);
                foreach (var app in sourceDevice.AppManager.Applications)
                {
                    IAppDataAppItem sourceApp = app as IAppDataAppItem;

                    if (sourceApp != null)
                    {
                        // Which device must stay online depends on the direction: the source for
                        // Backup, the destination for Restore. Losing it or cancelling ends the
                        // whole transfer with false.
                        if (IsCancelled || (backupRestoreItem.CurTransferType == TransferType.Backup && !sourceDevice.Connection.IsOnline) || (backupRestoreItem.CurTransferType == TransferType.Restore && !destDevice.Connection.IsOnline))
                        {
                            return false;
                        }
                        // System apps and apps with no data entries are skipped without counting
                        // and without a progress event.
                        if (app.IsSystem || sourceApp.Appdatas.Count <= 0)
                        {
                            continue;
                        }

                        //Find the destDevice app.
                        IAppDataAppItem destApp = GetSameNameApp(app.PackageName, destDevice.AppManager);

                        // A missing counterpart, one that is not an IAppDataAppItem, or a system
                        // app on the destination counts as a failure.
                        if (destApp != null && !destApp.IsSystem && CategoryData(sourceApp, destApp))
                        {
                            transferedCount++;
                        }
                        else
                        {
                            // Failures raise both counters, so transferedCount is the number of
                            // processed apps. The title then shows processed/total, not successes.
                            transferFailedCount++;
                            transferedCount++;
                        }

                        backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                    }
                    // Raised for each source app that reaches this point, including items that are
                    // not IAppDataAppItem.
                    OnProgressChange();
                }

                // Returns true even when some apps failed; per-app failures appear only in
                // transferFailedCount. The finally runs BatchSaveInner on every exit, including
                // the early false return and exceptions.
                return true;
            }
            finally
            {
                BatchSaveInner();
            }
        }
        void OnProgressChange()
        {
            ProgressChangedEventArgs progressE = new ProgressChangedEventArgs(0, 1);
            OnProgress(progressE);
        }

        /// <summary>
        /// Replaces the destination app's data with the source's: it clears it, then registers and
        /// copies each data entry. Returns the result of the last folder copied, or false when
        /// cancelled, offline, when any copy fails, or when no entry had a source path.
        /// </summary>
        private bool CategoryData(IAppDataAppItem appItem, IAppDataAppItem destApp)
        {
            if (IsCancelled || (backupRestoreItem.CurTransferType == TransferType.Backup && !sourceDevice.Connection.IsOnline) || (backupRestoreItem.CurTransferType == TransferType.Restore && !destDevice.Connection.IsOnline))
            {
                return false;
            }
            // A failed clear is only logged, and copying continues on top of whatever is left.
            curTask = destApp.ClearAppdata(null);
            if (!curTask.WaitDone())
            {
                Loger.WriteLine(string.Format("Transfer Appdatas clear Error, App :{0}", appItem.PackageName), LogLevel.TRANSFER_RESTORE_MEDIA);
            }

            if (IsCancelled || (backupRestoreItem.CurTransferType == TransferType.Backup && !sourceDevice.Connection.IsOnline) || (backupRestoreItem.CurTransferType == TransferType.Restore && !destDevice.Connection.IsOnline))
            {
                return false;
            }

            bool ret = false;
            // For example "512MB" parses to 536870912 and gives a 1000 ms delay, and "2GB" gives 0
            // ms. A string that cannot be parsed yields 0, which also gives 1000 ms. A non-Android
            // destination or an empty capacity leaves the previous delay.
            if (destDevice.DeviceInfo is IAndroidDeviceInfo)
            {
                IAndroidDeviceInfo androidDeviceInfo = destDevice.DeviceInfo as IAndroidDeviceInfo;
                if (!string.IsNullOrEmpty(androidDeviceInfo.MemoryCapacity))
                {
                    long capacity = ParseCapacityStr(androidDeviceInfo.MemoryCapacity);

                    // less than half GB
                    if (capacity <= (536870912))
                    {
                        delayMilliseconds =  1000;
                    }
                    else if (capacity < 1024 * 1024 * 1024)
                    {
                        delayMilliseconds = (int)(((capacity - 536870912) / (1024 * 1024 * 1024)) * 1000);
                    }
                    else
                    { // more than 1 GB
                        delayMilliseconds = 0;
                    }
                }
            }
            if (IsCancelled)
            {
                return false;
            }
            foreach (var data in appItem.Appdatas)
            {
                if (IsCancelled || (backupRestoreItem.CurTransferType == TransferType.Backup && !sourceDevice.Connection.IsOnline) || (backupRestoreItem.CurTransferType == TransferType.Restore && !destDevice.Connection.IsOnline))
                {
                    return false;
                }
                // The entry is registered and committed before copying; on failure it is undone
                // with Delete followed by AcceptChanges.
                IAppDataItem destData = destApp.Appdatas.Add(data.Directory, data.Path, data.StoreMedium);
                destData.AcceptChanges();

                string srcAppPath = CombineAppDataSrcPath(sourceDevice, data);
                // An entry whose storage medium has no storage on the source gets an empty path.
                // It is skipped and leaves ret unchanged.
                if (!string.IsNullOrEmpty(srcAppPath))
                {
                    string destAppPath = CombineAppDataDestPath(destDevice, destData, data);
                    bool hasFiles = false;
                    // The destination app's Id is passed down so copied folders and files can get
                    // that app as owner.
                    ret = TransferFolder(appItem, sourceDevice.FileManager, srcAppPath, destDevice.FileManager, destAppPath, ((IIntIdKeyDataItem)destApp).Id, ref hasFiles);

                    if (!ret)
                    {
                        destData.Delete();
                        destData.AcceptChanges();
                        DeleteDirectorySilence(destDevice.FileManager, destAppPath);
                        Loger.WriteLine(string.Format("Transfer Application data Error {0}",srcAppPath), LogLevel.TRANSFER_RESTORE_MEDIA);
                        // The first failing entry ends the loop; entries copied before it stay on
                        // the destination.
                        break;
                    }

                }
            }

            return ret;
        }

        /// <summary>
        /// Catches and logs any exception so that cleanup never aborts the calling path.
        /// </summary>
        private void DeleteDirectorySilence(IFileManager fileManager, string path)
        {
            try
            {
                fileManager.DeleteDirectory(path);
            }
            catch (Exception ex)
            {
                Loger.WriteLine(string.Format("Directory Path:{0} Exception :{1}", path, ex.Message), LogLevel.TRANSFER_RESTORE_MEDIA);
            }
            return;
        }

        /// <summary>
        /// Recursively copies one folder. hasFiles becomes true when at least one file was copied
        /// into this folder or a nested one, and callers use it to delete folders left empty.
        /// </summary>
        private bool TransferFolder(IDeviceAppItem appItem, IFileManager srcFileManager, string srcPath, IFileManager destFileManager, string destPath,int id, ref bool hasFiles)
        {
            // The destination folder is created before the source is listed; if creation fails,
            // the folder fails with nothing copied.
            if (destFileManager.CreateDirectory(destPath))
            {
                if (delayMilliseconds > 0)
                {
                    Thread.Sleep(delayMilliseconds);
                }
                IDeviceFileInfo[] fileInfos = null;
                try
                {
                    fileInfos = srcFileManager.GetFileAndDirectories(srcPath);
                }
                catch (MobileIOException myE)
                {
                    // Any MobileIOException while listing fails the folder; only EBusy is logged.
                    if (myE.ErrorCode == MobileFileErrorCode.EBusy)
                    {
                        Loger.WriteLine(string.Format("TransferAppdata TransferFolder Error, ErrorCode:{0} ErrorText{1} ", myE.ErrorCode, myE.Message), LogLevel.TRANSFER_RESTORE_MEDIA);
                    }
                    return false;
                }

                foreach (var fileInfo in fileInfos)
                {
                    if (fileInfo.IsFolder)
                    {
                        bool isIgnoreFolder = string.Compare(fileInfo.Name, ignoreFolderName,true) == 0;
                        // Skips the ignored folder and any folder whose Path differs from its
                        // ShortCutPath, so they are not copied and do not affect hasFiles.
                        if (fileInfo.Path == fileInfo.ShortCutPath && !isIgnoreFolder)
                        {
                            bool hasSubFiles = false;
                            if (!TransferFolder(appItem, srcFileManager, fileInfo.Path, destFileManager, destFileManager.Path.Combine(destPath, Global.GetFileName(fileInfo.Path)), id, ref hasSubFiles))
                            {
                                // A failed subfolder is removed only when nothing was copied into
                                // it. The failure then propagates upward, and remaining siblings
                                // are not copied.
                                if (!hasSubFiles)
                                {
                                    DeleteDirectorySilence(destFileManager, destFileManager.Path.Combine(destPath, Global.GetFileName(fileInfo.Path)));
                                }
                                Loger.WriteLine(string.Format("TransferFolder TransferFolder Error, Folder Path:{0}", fileInfo.Path), LogLevel.TRANSFER_RESTORE_MEDIA);
                                return false;
                            }
                            else
                            {
                                // A successful but empty subfolder is removed; otherwise the
                                // parent is marked as having files.
                                if (!hasSubFiles)
                                {
                                    DeleteDirectorySilence(destFileManager, destFileManager.Path.Combine(destPath, Global.GetFileName(fileInfo.Path)));
                                }
                                else
                                {
                                    hasFiles = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        string destFilePath = destFileManager.Path.Combine(destPath, Global.GetFileName(fileInfo.Path));
                        try
                        {
                            // Any exception from TransferFile is logged and fails the whole
                            // folder.
                            if (TransferFile(appItem.DisplayName,srcFileManager, fileInfo.Path, destFileManager, destFilePath,id))
                            {
                                hasFiles = true;
                            }
                            else
                            {
                                Loger.WriteLine(string.Format("TransferFolder TransferFile Error, src:{0}, dest:{1}",fileInfo.Path, destFilePath), LogLevel.TRANSFER_RESTORE_MEDIA);
                                return false;
                            }

                        }
                        catch (Exception myE)
                        {
                            Loger.WriteLine(string.Format("TransferFile({0}) Exception:{1}",fileInfo.Path,myE), LogLevel.TRANSFER_RESTORE_MEDIA);
                            return false;
                        }
                    }
                }

                // After its contents are copied, a folder under /data/data/ on a file manager that
                // supports IUpdateDirectoryUserID gets its owner set to id. A failed update fails
                // the folder.
                if (destFileManager as ZALRELIN.Device.Android.IUpdateDirectoryUserID != null)
                {
                    ZALRELIN.Device.Android.IUpdateDirectoryUserID updateUserIDContainer = destFileManager as ZALRELIN.Device.Android.IUpdateDirectoryUserID;

                    if (destPath.StartsWith("/data/data/"))
                    {
                        // The path is wrapped in single quotes, and each embedded quote becomes
                        // '\'' , e.g. a'b becomes 'a'\''b'.
                        if (!updateUserIDContainer.UpdateDirectoryUserId(id, string.Format("'{0}'", destPath.Replace("'", "'\\''"))))
                        {
                            Loger.WriteLine(string.Format("TransferFolder Error UpdateDirectoryUserID Path{0}", destPath), LogLevel.TRANSFER_RESTORE_MEDIA);
                            return false;
                        }
                    }
                }

                return true;
            }
            else
            {
                Loger.WriteLine(string.Format("Create Dir Failed:{0}", destPath), LogLevel.TRANSFER_RESTORE_MEDIA);
                return false;
            }
        }

        /// <summary>
        /// Copies one file through a local cache: it reads the source into the cache, puts the
        /// cache to the destination, sets the owner under /data/data/ and deletes the cache file.
        /// </summary>
        private bool TransferFile(string appName, IFileManager srcFileManager, string sourceFile, IFileManager destFileManager, string destPath, int id)
        {
            if (IsCancelled)
            {
                return false;
            }

            bool ret = false;
            try
            {
                if (delayMilliseconds > 0)
                {
                    Thread.Sleep(delayMilliseconds);
                }
                // The cache file is named after the source file name only and lives in the
                // configured transfer cache path.
                string cacheFile = System.IO.Path.Combine(TGConfig.AppConfig.WorkingDirectory.TransferCachePath, Global.GetFileName(sourceFile));

                // The read task is disposed after its wait, and its outcome is not used directly;
                // success is judged by the put that follows.
                using (
                    IAsyncTask localCurTask = IFileManagerHelper.ReadFile(srcFileManager, sourceFile, cacheFile,  null))
                {
                    localCurTask.WaitDone();
                }

                SyncResultHost resultHost = new SyncResultHost();

                // The callback stores its completion args in resultHost through UserState for
                // logging, and curTask lets Cancel abort the put.
                this.curTask = destFileManager.PutFile(destPath, FileProvider.FromFile(cacheFile), delegate(object sender, SyncCompletedEventArgs e)
                        {
                            (e.UserState as SyncResultHost).Result = e;
                        }, resultHost);

                ret = this.curTask.WaitDone();
                curTask = null;

                Loger.WriteLine(string.Format("Restore File complete: {0}", resultHost.Result != null ? resultHost.Result.Result.ToString() : string.Empty), LogLevel.TRANSFER_RESTORE_MEDIA);
                if (ret)
                {
                    //if android platform set file OwnerID
                    if (destFileManager as ZALRELIN.Device.Android.IUpdateDirectoryUserID != null)
                    {
                        ZALRELIN.Device.Android.IUpdateDirectoryUserID updateUserIDContainer = destFileManager as ZALRELIN.Device.Android.IUpdateDirectoryUserID;

                        if (destPath.StartsWith("/data/data/"))
                        {
                            if (!updateUserIDContainer.UpdateDirectoryUserId(id, string.Format("'{0}'", destPath.Replace("'", "'\\''"))))
                            {
                                Loger.WriteLine(string.Format("TransferFolder Error UpdateDirectoryUserID Path{0}", destPath), LogLevel.TRANSFER_RESTORE_MEDIA);
                                return false;
                            }
                        }
                    }
                }

                // A zero-length cache file counts as success whatever the put returned, e.g. when
                // the source file is empty.
                if (FileProvider.FromFile(cacheFile).Length == 0)
                {
                    ret = true;
                }

                if (File.Exists(cacheFile))
                {
                    File.Delete(cacheFile);
                }
                // Cancellation during the copy turns an otherwise successful copy into false.
                return ret && !IsCancelled;
            }
            catch (MobileIOException myE)
            {
                // A destination file that already exists is treated as copied.
                if (myE.ErrorCode == MobileFileErrorCode.EExist)
                {
                    return true;
                }
                return false;
            }
        }



        /// <summary>
        /// Joins the root of the source storage that matches the entry's medium with the entry's
        /// Directory. Returns empty when that storage is missing or the medium matches no case.
        /// </summary>
        private string CombineAppDataSrcPath(IMobileDevice srcDevice, IAppDataItem srcAppPath)
        {
            IStorageSpaceInfo sourceRootPath = null;
            switch (srcAppPath.StoreMedium)
            {
                case StoreMedium.Memory:
                    sourceRootPath = srcDevice.StorageInfos.Memory;
                    break;
                case StoreMedium.Card:
                    sourceRootPath = srcDevice.StorageInfos.Card;
                    break;
                case StoreMedium.ExternalCard:
                    sourceRootPath = srcDevice.StorageInfos.ExternalCard;
                    break;
            }

            if (sourceRootPath == null)
            {
                return string.Empty;
            }

            return srcDevice.FileManager.Path.Combine(sourceRootPath.RootPath, srcAppPath.Directory);
        }

        /// <summary>
        /// Uses the first destination storage with Available &gt; 0, tried in a fallback order set
        /// by the source medium; e.g. for Card the order is Card, ExternalCard, then Memory.
        /// Returns empty when none has space.
        /// </summary>
        private string CombineAppDataDestPath(IMobileDevice destDevice, IAppDataItem destAppPath, IAppDataItem srcAppPath)
        {
            string rootPath = string.Empty;
            IStorageSpaceInfo destStorage = null;
            IStorageSpaceInfo destStorage2 = null;
            IStorageSpaceInfo destStorage3 = null;

            switch (srcAppPath.StoreMedium)
            {
                case StoreMedium.Memory:
                    destStorage = destDevice.StorageInfos.Memory;
                    destStorage2 = destDevice.StorageInfos.Card;
                    destStorage3 = destDevice.StorageInfos.ExternalCard;
                    break;
                case StoreMedium.Card:
                    destStorage = destDevice.StorageInfos.Card;
                    destStorage2 = destDevice.StorageInfos.ExternalCard;
                    destStorage3 = destDevice.StorageInfos.Memory;
                    break;
                case StoreMedium.ExternalCard:
                    destStorage = destDevice.StorageInfos.ExternalCard;
                    destStorage2 = destDevice.StorageInfos.Card;
                    destStorage3 = destDevice.StorageInfos.Memory;
                    break;
            }

            if (destStorage != null && destStorage.Available > 0)
            {
                rootPath = destStorage.RootPath;
            }
            else if (destStorage2 != null && destStorage2.Available > 0)
            {
                rootPath = destStorage2.RootPath;
            }
            else if (destStorage3 != null && destStorage3.Available > 0)
            {
                rootPath = destStorage3.RootPath;
            }
            else
            {
                return string.Empty;
            }

            return destDevice.FileManager.Path.Combine(rootPath, srcAppPath.Directory);
        }

        /// <summary>
        /// Converts a size with a KB, MB or GB suffix (any case) into bytes, e.g. "256MB" gives
        /// 268435456. Any other suffix, a non-numeric prefix or an empty value gives 0.
        /// </summary>
        private long ParseCapacityStr(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                long capacity =0;
                if (value.EndsWith("KB",StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(value.Substring(0, value.Length - 2), out capacity))
                    {
                        return capacity * 1024;
                    }
                }
                else if (value.EndsWith("MB", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(value.Substring(0, value.Length - 2), out capacity))
                    {
                        return capacity * 1024 * 1024;
                    }
                }
                else if (value.EndsWith("GB", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(value.Substring(0, value.Length - 2), out capacity))
                    {
                        return capacity * 1024 * 1024 * 1024;
                    }
                }
            }
            return 0;   
        }

        /// <summary>
        /// Unlike the app transfer's lookup, it does not load the destination list first. It
        /// returns the first exact, case-sensitive match, or null when that match is not an
        /// IAppDataAppItem.
        /// </summary>
        private IAppDataAppItem GetSameNameApp(string packageName, IAppManager destAppManager)
        {
            foreach (var destApp in destAppManager.Applications)
            {
                if (string.Equals(packageName, destApp.PackageName, StringComparison.InvariantCulture))
                {
                    return destApp as IAppDataAppItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same save condition as the app transfer and logs at the app-data level; a null
        /// task or failed wait is not reported.
        /// </summary>
        protected void BatchSaveInner()
        {
            if ((this.destDevice.AppManager.Applications.SupportSyncMethods & MobileSyncMethods.ReadWrite) == MobileSyncMethods.Write)
            {
                IAsyncTask task = this.destDevice.AppManager.Applications.Save(null);
                Loger.WriteLine("Transfer Applications Save", LogLevel.TRANSFER_RESTORE_APPDATA);
                curTask = task;
                if (task != null && task.WaitDone())
                {
                    Loger.WriteLine("Transfer Applications Save Complate", LogLevel.TRANSFER_RESTORE_APPDATA);
                }
                curTask = null;
            }
        }
    }
}
