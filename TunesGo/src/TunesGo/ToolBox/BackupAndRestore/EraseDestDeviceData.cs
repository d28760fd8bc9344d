/*
 * Erases the destination device's data before a restore, one selected category at a time, on the
 * AsyncTask worker. OnWork reorders the restore items so the photo item runs first and the SMS
 * item second, then has the matching device manager either clear itself with ClearAll or run its
 * erase-all preparation with CheckSave. It blocks on each returned task with WaitDone. Progress
 * from those tasks goes through task_ProgressChanged, which adds the task's percent to
 * currentPercent; TaskCompleted raises currentPercent by 100 each time a ClearAll task finishes.
 * Step notifications from CheckSave tasks are passed on through OnCurrentStepChanged.
 */
namespace TunesGo.ToolBox.BackupAndRestore
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALRELIN.Common;
    using ZALRELIN.Conversion;
    using ZALRELIN.Device;

    public class EraseDestDeviceData : AsyncTask
    {
        /// <summary>
        /// This package name and the next one are the only non-system apps left installed when apps
        /// are erased; both are compared ignoring case.
        /// </summary>
        protected string MobileGoPackageName = "com.syromex.mobilego";
        protected string dormeTiaPackageName = "com.dormetia.connector";
        /// <summary>
        /// Accumulated base for overall progress, in steps of 100, one step per finished ClearAll
        /// task.
        /// </summary>
        private int currentPercent;
        private IMobileDevice destDevice;
        private IList<BackupRestoreItem> restoreItems;
        /// <summary>
        /// Set by OnWork when an AppDataBackupRestoreItem is present; task_ProgressChanged then
        /// divides by one less than the item count.
        /// </summary>
        private bool containsAppdata = false;

        public event CurentStepChanged OnCurrentStepChanged;

        public EraseDestDeviceData(IMobileDevice destDevice, IList<BackupRestoreItem> restoreItems)
        {
            this.destDevice = destDevice;
            this.restoreItems = restoreItems;
        }

        protected override bool OnWork(object workUserState)
        {
            // With no destination device nothing is erased and the result comes straight from the
            // base class.
            if (destDevice != null)
            {
                try
                {
                    BackupRestoreItem photoItem = null;
                    BackupRestoreItem smsItem = null;
                    IList<BackupRestoreItem> tempList = new List<BackupRestoreItem>();
                    // Items other than photo and SMS keep their input order. If several photo or
                    // SMS items appear, only the last of each kind is kept.
                    foreach (var item in restoreItems)
                    {
                        if (!(item is PhotoBackupRestoreItem) && !(item is SmsBackupRestoreItem))
                        {
                            if (item is AppDataBackupRestoreItem)
                            {
                                containsAppdata = true;
                            }

                            tempList.Add(item);
                            continue;
                        }
                        else if (item is PhotoBackupRestoreItem)
                        {
                            photoItem = item;
                        }
                        else if (item is SmsBackupRestoreItem)
                        {
                            smsItem = item;
                        }
                    }

                    // The SMS item is inserted at the front first and the photo item after it, so
                    // the final order is photo, SMS, then the rest; for example [Music, Sms,
                    // Contact, Photo] becomes [Photo, Sms, Music, Contact].
                    if (smsItem != null)
                    {
                        tempList.Insert(0, smsItem);
                    }

                    if (photoItem != null)
                    {
                        tempList.Insert(0, photoItem);
                    }

                    foreach (var item in tempList)
                    {
                        // Cancellation is only checked between items; an erase already waiting in
                        // WaitDone runs to its end.
                        if (IsCancelled)
                        {
                            break;
                        }

                        // Unselected items are skipped here but still count in the progress
                        // divisor used by task_ProgressChanged.
                        if (item.IsSelected)
                        {
                            if (item is MusicBackupRestoreItem)
                            {
                                var pluArray = Array.CreateInstance(typeof(IPlaylist), ((ICollection)((IPlaylistManager)destDevice.MusicManager).Playlists).Count);
                                ((ICollection)((IPlaylistManager)destDevice.MusicManager).Playlists).CopyTo(pluArray, 0);
                                var mgr = destDevice.MusicManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    // TaskCompleted is passed as the completion callback, so
                                    // currentPercent grows by 100 when this clear finishes;
                                    // WaitDone keeps the items strictly one after another.
                                    var task = mgr.ClearAll(TaskCompleted);
                                    task.ProgressChanged += task_ProgressChanged;
                                    task.WaitDone();
                                }
                            }
                            else if (item is VideoBackupRestoreItem)
                            {
                                var mgr = destDevice.VideoManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    var task = mgr.ClearAll(TaskCompleted);
                                    task.ProgressChanged += task_ProgressChanged;
                                    task.WaitDone();
                                }
                            }
                            else if (item is PhotoBackupRestoreItem)
                            {
                                var mgr = destDevice.PhotoManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    var task = mgr.ClearAll(TaskCompleted);
                                    task.ProgressChanged += task_ProgressChanged;
                                    task.WaitDone();
                                }
                            }
                            else if (item is ContactBackupRestoreItem)
                            {
                                var mgr = destDevice.ContactManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    IAsyncTask opt = null;
                                    // Contacts are erased through CheckSave with the erase-all
                                    // purpose rather than ClearAll; a null task means there is
                                    // nothing to run. No completion callback is given, so
                                    // currentPercent does not grow for this item.
                                    opt = mgr.CheckSave(PurposeOfPrepareSave.Restore_EraseAllData);
                                    if (opt != null)
                                    {
                                        opt.StepChanged += StepChangedForSmsOpreation;
                                        opt.WaitDone();
                                        opt = null;
                                    }
                                }
                            }
                            else if (item is CalllogBackUpRestoreItem)
                            {
                                var mgr = destDevice.CallManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    IAsyncTask opt = null;
                                    opt = mgr.CheckSave(PurposeOfPrepareSave.Restore_EraseAllData);
                                    if (opt != null)
                                    {
                                        opt.StepChanged += StepChangedForSmsOpreation;
                                        opt.WaitDone();
                                        opt = null;
                                    }
                                }
                            }
                            else if (item is CalendarBackUpRestoreItem)
                            {
                                var mgr = destDevice.CalendarManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    IAsyncTask opt = null;
                                    opt = mgr.CheckSave(PurposeOfPrepareSave.Restore_EraseAllData);
                                    if (opt != null)
                                    {
                                        opt.StepChanged += StepChangedForSmsOpreation;
                                        opt.WaitDone();
                                        opt = null;
                                    }
                                    else
                                    {
                                        // Calendars fall back to ClearAll when CheckSave returns
                                        // no task, and this path reports both steps and progress.
                                        opt = mgr.ClearAll(TaskCompleted);
                                        opt.StepChanged += StepChangedForSmsOpreation;
                                        opt.ProgressChanged += task_ProgressChanged;
                                        opt.WaitDone();
                                        opt = null;
                                    }
                                }
                            }
                            else if (item is SmsBackupRestoreItem)
                            {
                                var mgr = destDevice.SmsManager as IMobilePrepareSaveSync;
                                if (mgr != null)
                                {
                                    IAsyncTask opt = null;
                                    opt = mgr.CheckSave(PurposeOfPrepareSave.Restore_EraseAllData);
                                    if (opt != null)
                                    {
                                        opt.StepChanged += StepChangedForSmsOpreation;
                                        opt.WaitDone();
                                        opt = null;
                                    }
                                }
                            }
                            else if (item is AppBackupRestoreItem)
                            {
                                var totalAppCount = 0;
                                // The application list is loaded first when it is not already
                                // loaded, so the counts below see every installed app.
                                if (destDevice.AppManager.Applications.SyncState != SyncState.Loaded)
                                {
                                    destDevice.AppManager.Applications.Load().WaitDone();
                                }

                                var appList = destDevice.AppManager.Applications;
                                // The first pass only counts the apps that will be deleted, using
                                // the same filter as the second pass, so progress has a fixed
                                // total.
                                for (var i = appList.Count - 1; i >= 0; i--)
                                {
                                    var app = appList[i];
                                    if (!app.IsSystem
                                        && !string.Equals(app.PackageName, this.MobileGoPackageName, StringComparison.CurrentCultureIgnoreCase)
                                        && !string.Equals(app.PackageName, this.dormeTiaPackageName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        totalAppCount++;
                                    }
                                }

                                var curAppCount = 0;
                                // Each matching app is marked deleted and then saved; the wait on
                                // the save keeps the deletions in sequence.
                                for (var i = appList.Count - 1; i >= 0; i--)
                                {
                                    var app = appList[i];
                                    if (!app.IsSystem
                                        && !string.Equals(app.PackageName, this.MobileGoPackageName, StringComparison.CurrentCultureIgnoreCase)
                                        && !string.Equals(app.PackageName, this.dormeTiaPackageName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        curAppCount++;
                                        app.Delete();
                                        var task = ((IMobileItemSync)app).Save();
                                        if (task != null)
                                        {
                                            task.WaitDone();
                                        }

                                        // Reports the app share, for example 3 of 4 apps gives 3 *
                                        // 100 / 4 = 75. totalAppCount is at least 1 here, because
                                        // this line runs only for an app the first pass also
                                        // counted.
                                        this.task_ProgressChanged(null, new System.ComponentModel.ProgressChangedEventArgs(curAppCount * 100 / totalAppCount, null));
                                        task = null;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining items; it is logged and the method still
                    // returns the base result.
                    Loger.WriteLine(ex.ToString(), LogLevel.Error);
                }
            }

            // The return value comes from the base class whether or not the erase steps succeeded.
            return base.OnWork(workUserState);
        }

        private void StepChangedForSmsOpreation(object sender, IAsyncTaskStepEventArgs e)
        {
            // Steps are passed on only when a subscriber is attached.
            if (this.OnCurrentStepChanged != null)
            {
                this.OnCurrentStepChanged(sender, e);
            }
        }

        private void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try
            {
                // Overall percent is the finished-task hundreds plus the current task's percent,
                // divided by the item count. For example, with 4 items, two finished clears (200)
                // and a task at 50, the result is 250 / 4 = 62; with app data present the divisor
                // is 3, giving 83. Exceptions while computing or reporting are logged and
                // swallowed.
                base.OnProgress((this.currentPercent + e.ProgressPercentage) / (this.containsAppdata ? this.restoreItems.Count - 1 : this.restoreItems.Count));
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message, LogLevel.Error);
            }
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Runs as the completion callback of each ClearAll task.
            currentPercent += 100;
        }

        public delegate void CurentStepChanged(object obj, IAsyncTaskStepEventArgs e);
    }
}
