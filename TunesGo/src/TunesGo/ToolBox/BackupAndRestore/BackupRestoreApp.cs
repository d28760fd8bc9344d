/*
 * Copies user-installed applications from a source device to a destination device, one app at a
 * time. OnWork walks the source app list and uses Filter to drop system apps and two fixed package
 * names. For each remaining app it looks up a destination app with the same package, then usually
 * calls InstallApp, which pulls the package file into a local cache and installs it on the
 * destination, blocking on each async task. The task being waited on is kept in curTask so Cancel
 * can abort whichever read, load, install or save is running. Success and failure counts drive the
 * title text and progress events, and the destination app list may be saved at the end.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Common;
using System.ComponentModel;
using ZALRELIN.Device.Android;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreApp : TransferMediaBase
    {
        /// <summary>
        /// Filter compares both fixed package names case-insensitively, and apps with either name
        /// are never transferred.
        /// </summary>
        protected string MobileGoPackageName = "com.syromex.tunesgo";

        protected string dormeTiaPackageName = "com.dormetia.connector";

        /// <summary>
        /// Optional cache folder for package files; when null or empty, InstallApp uses the
        /// configured transfer cache path instead.
        /// </summary>
        protected string transferCachePath;

        /// <summary>
        /// The task currently being waited on, shared by InstallApp, GetSameNameApp and
        /// BatchSaveInner and reset to null between tasks, so Cancel only reaches live work.
        /// </summary>
        private IAsyncTask curTask = null;

        public BackupRestoreApp(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
        }

        /// <summary>
        /// Aborts only the running task and does not set IsCancelled, so the OnWork loop goes on to
        /// the next app unless something else marks the transfer cancelled.
        /// </summary>
        public override void Cancel()
        {
            if (curTask != null)
            {
                curTask.Cancel();
            }
        }

        protected override bool OnWork(object workUserState)
        {
            Loger.WriteLine("Begin Transfer Application", LogLevel.TRANSFER_RESTORE_MEDIA);
            if (IsCancelled) return false;
            foreach (var app in sourceDevice.AppManager.Applications)
            {
                if (IsCancelled) return false;
                if (Filter(app))
                {
                    IDeviceAppItem sameNameApp = null;
                    sameNameApp = GetSameNameApp(app.PackageName, destDevice.AppManager);

                    // A same-package system app on the destination counts as a failure with no
                    // install attempt. A same-package non-system app, or no match at all, leads to
                    // an install, and its result decides success.
                    if (sameNameApp != null && sameNameApp.IsSystem)
                    {
                        sameNameApp = null;
                    }
                    else
                    {
                        sameNameApp = InstallApp(app);
                    }
                    if (sameNameApp != null)
                    {
                        transferedCount++;
                    }
                    else
                    {
                        transferFailedCount++;
                    }
                    // Title holds a format placeholder: with 3 apps installed out of a TotalCount
                    // of 10 it becomes "(3/10)". Here transferedCount counts successes only.
                    backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                    OnProgressChange();
                }
            }

            // Casts backupRestoreItem to AppBackupRestoreItem and saves the destination list only
            // when its ChildItem is not selected.
            if (!(backupRestoreItem as AppBackupRestoreItem).ChildItem.IsSelected)
                BatchSaveInner();
            Loger.WriteLine("End Transfer Application", LogLevel.TRANSFER_RESTORE_MEDIA);

            backupRestoreItem.TransferedFileCount = transferedCount;

            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Raises one progress event per processed app, with 0 as the percentage and 1 as the user
        /// state.
        /// </summary>
        void OnProgressChange()
        {
            ProgressChangedEventArgs progressE = new ProgressChangedEventArgs(0, 1);
            OnProgress(progressE);
        }

        protected void BatchSaveInner()
        {
            Loger.WriteLine("Transfer Application Try Save", LogLevel.TRANSFER_RESTORE_MEDIA);
            // Saves only when masking SupportSyncMethods with ReadWrite leaves exactly the Write
            // value; otherwise nothing is written. A null task or a failed wait is not reported as
            // an error.
            if ((destDevice.AppManager.Applications.SupportSyncMethods & MobileSyncMethods.ReadWrite) == MobileSyncMethods.Write)
            {

                IAsyncTask saveTask = destDevice.AppManager.Applications.Save(null);
                Loger.WriteLine("Transfer Applications Save", LogLevel.TRANSFER_RESTORE_MEDIA);

                curTask = saveTask;
                if (saveTask != null && saveTask.WaitDone())
                {
                    Loger.WriteLine("Transfer Applications Save Complate", LogLevel.TRANSFER_RESTORE_MEDIA);
                }
                curTask = null;
            }
        }

        /// <summary>
        /// Keeps only non-system apps whose package name matches neither excluded name.
        /// </summary>
        private bool Filter(IDeviceAppItem appItem)
        {
            return !appItem.IsSystem && !string.Equals(appItem.PackageName, MobileGoPackageName, StringComparison.CurrentCultureIgnoreCase)
                && !string.Equals(appItem.PackageName, dormeTiaPackageName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the source package into a cache file, installs it on the destination and returns
        /// the new destination item, or null when the read or the install fails.
        /// </summary>
        private IDeviceAppItem InstallApp(IDeviceAppItem appItem)
        {
            string cachePath;
            if (!string.IsNullOrEmpty(this.transferCachePath))
                cachePath = this.transferCachePath;
            else
                cachePath = TGConfig.AppConfig.WorkingDirectory.TransferCachePath;

            IDeviceAppItem transferedApp = null;

            // The cache name is the package name plus the source file's extension, e.g. package
            // "a.b" with file "x.apk" gives "a.b.apk" inside cachePath.
            string cacheFile = Global.GetCacheFile(cachePath, appItem.PackageName + Global.GetExtension(appItem.FileName));
            curTask = IFileMediaHelper.Read(appItem, cacheFile, null);
            // If the read fails, no install is attempted and transferedApp stays null.
            if (curTask.WaitDone())
            {
                curTask = null;
                bool reinstall;
                do
                {
                    reinstall = false;
                    Loger.WriteLine(string.Format("TransferApp Install App:{0}", appItem.PackageName), LogLevel.TRANSFER_RESTORE_MEDIA);

                    SyncResultHost resultHost = new SyncResultHost();
                    // The callback stores its completion args in resultHost through UserState so
                    // they can be read after WaitDone. The install task comes back through out
                    // curTask so Cancel can reach it.
                    transferedApp = IDeviceAppItemHelper.Install(destDevice.AppManager.Applications, cacheFile, null, AppInstallMedia.Auto, true, delegate(object sender, SyncCompletedEventArgs e)
                    {
                        (e.UserState as SyncResultHost).Result = e;
                    }, resultHost, out curTask);
                    if (transferedApp != null && curTask != null)
                    {
                        IMobileAssignable inter = transferedApp as IMobileAssignable;
                        if (inter != null)
                            inter.Assign(appItem);

                        // A failed wait drops the item unless HandleErrorReinstall asks for a
                        // retry. A non-null item returned with a null task is kept and counted as
                        // installed.
                        if (!curTask.WaitDone())
                        {
                            curTask = null;
                            SyncCompletedEventArgs complateArgs = resultHost.Result;
                            if (complateArgs != null)
                                Loger.WriteLine(string.Format("TransferAppdata TransferFile Error, Code :{0} ErrorText:{1}", complateArgs.ErrorCode, complateArgs.ErrorText), LogLevel.TRANSFER_RESTORE_MEDIA);
                            if (complateArgs != null && this.HandleErrorReinstall(appItem, complateArgs))
                            {
                                reinstall = true;
                            }
                            else
                            {
                                transferedApp = null;
                            }
                        }
                    }
                }
                while (reinstall);
            }
            curTask = null;
            if (transferedApp == null)
            {
                Loger.WriteLine(string.Format("TransferApp Error,Install App Error, App:{0}", appItem.PackageName), LogLevel.TRANSFER_RESTORE_MEDIA);
            }

            return transferedApp;
        }

        /// <summary>
        /// On Cancelled it sets IsCancelled so OnWork stops at the next app, and on Failed it logs
        /// the error. It returns false in every branch, so the caller treats the install as failed
        /// and the do loop runs once.
        /// </summary>
        private bool HandleErrorReinstall(IDeviceAppItem appItem, SyncCompletedEventArgs complateArgs)
        {
            switch (complateArgs.Result)
            {
                case SyncResult.Cancelled:
                    IsCancelled=true;
                    break;
                case SyncResult.Failed:
                    Loger.WriteLine(string.Format("TransferApp Install App:{0} Failed,ErrorCode:{1} ErrorText:{2}", appItem.PackageName, complateArgs.ErrorCode, complateArgs.ErrorText), LogLevel.TRANSFER_RESTORE_MEDIA);
                    break;
                default:
                    break;
            }
            return false;
        }

        private IDeviceAppItem GetSameNameApp(string packageName, IAppManager destAppManager)
        {
            // Loads the destination list first if it has not finished syncing; the outcome of the
            // load is not checked before searching.
            if (destAppManager.Applications.SyncState != ZALRELIN.Device.SyncState.Completed)
            {
                curTask = destAppManager.Applications.Load(null);
                curTask.WaitDone();
                curTask = null;
            }
            foreach (var destApp in destAppManager.Applications)
            {
                // The match is exact and case-sensitive.
                if (string.Equals(packageName, destApp.PackageName, StringComparison.InvariantCulture))
                {
                    return destApp;
                }
            }

            return null;
        }

    }

    /// <summary>
    /// Mutable holder passed as the user state of async calls, so the completion callback can hand
    /// its SyncCompletedEventArgs back to the method waiting on the task.
    /// </summary>
    class SyncResultHost
    {
        public SyncCompletedEventArgs Result { get; set; }
    }
}
