/*
 * Erases data on the destination device, one content kind at a time, as a background task. OnWork
 * first reorders the transfer items so photos come first, then SMS, then the rest in their given
 * order. It then runs a clear or erase sub-task for each selected item and waits for it to finish
 * before moving on. Each sub-task's progress is routed through task_ProgressChanged, and the
 * completion callback TaskCompleted shifts the progress base. Contact and SMS step changes are
 * passed on through OnCurrentStepChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLAVIO.Ctrls;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using System.ComponentModel;
using ZALRELIN.Common;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// 用于擦除目的设备数据的异步任务
    /// </summary>
    public class EraseDestDeviceDataTask : AsyncTask
    {
        /// <summary>
        /// The signature matches the sub-tasks' StepChanged handler, so their step events can be
        /// passed on unchanged.
        /// </summary>
        public delegate void CurentStepChanged(object obj ,IAsyncTaskStepEventArgs e);


        /// <summary>
        /// Raised only for the contact and SMS erase sub-tasks, which are the ones subscribed to
        /// StepChangedForSmsOpreation.
        /// </summary>
        public event CurentStepChanged OnCurrentStepChanged;
        /// <summary>
        /// Grows by 100 for each sub-task that reports completion through TaskCompleted, and serves
        /// as the base for the overall percentage.
        /// </summary>
        private int currentPercent;
        private IMobileDevice destDevice;
        /// <summary>
        /// The whole list, including unselected items; its Count is the divisor of the overall
        /// progress.
        /// </summary>
        private IList<TransferContentsItem> transferItems;

        public EraseDestDeviceDataTask(IMobileDevice destDevice, IList<TransferContentsItem> transferItems)
        {
            this.destDevice = destDevice;
            this.transferItems = transferItems;
        }

        /// <summary>
        /// Runs on the task's worker. If destDevice is null nothing is erased, and the base result
        /// is still returned.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (destDevice != null)
            {

                try
                {

                    IMobilePrepareSaveSync prepare;
                    TransferContentsItem photoItem = null;
                    TransferContentsItem smsItem = null;
                    // 需要删除和播放列表相同的歌曲的标志
                    bool deleteMeidaInPlaylist = false;

                    // Holds the items in erase order; photo and SMS items are placed at the front
                    // after this loop.
                    IList<TransferContentsItem> prepareList = new List<TransferContentsItem>();
                    foreach (TransferContentsItem item in transferItems)
                    {
                        // Photo and SMS items are held apart; if several of one kind appear, only
                        // the last one seen is kept.
                        if (!(item is PhotoTransferItem) && !(item is SmsTransferItem))
                        {
                            if (item is PlaylistTransferItem)
                            {
                                // This is set for any playlist item, selected or not, because
                                // IsSelected is checked only in the erase loop.
                                deleteMeidaInPlaylist = true;
                            }
                            prepareList.Add(item);
                        }
                        else if (item is PhotoTransferItem)
                        {
                            photoItem = item;
                        }
                        else
                        {
                            smsItem = item;
                        }

                    }

                    if (smsItem != null)
                    {
                        // Inserting SMS at 0 and then photo at 0 gives photo, SMS, then the rest,
                        // e.g. [Music, Sms, Photo, Video] becomes [Photo, Sms, Music, Video].
                        prepareList.Insert(0, smsItem);
                    }

                    if (photoItem != null)
                    {
                        prepareList.Insert(0, photoItem);
                    }


                    foreach (TransferContentsItem item in prepareList)
                    {
                        //取消操作
                        if (IsCancelled)
                        {
                            // Cancellation is checked only between items; a sub-task already
                            // waiting in WaitDone runs to its end.
                            break;
                        }

                        if (item.IsSelected)
                        {
                            if (item is MusicTransferItem)
                            {

                                // The playlists are copied to an array before ClearAll so their
                                // titles are still at hand for rebuilding them afterwards.
                                Array playlist = Array.CreateInstance(typeof(IPlaylist), destDevice.MusicManager.Playlists.Count);
                                destDevice.MusicManager.Playlists.CopyTo(playlist, 0);

                                prepare = destDevice.MusicManager as IMobilePrepareSaveSync;
                                if (prepare != null)
                                {
                                    // Passing TaskCompleted adds 100 to currentPercent when the
                                    // clear ends; WaitDone blocks this worker until then.
                                    IAsyncTask clearTask = prepare.ClearAll(TaskCompleted, null);
                                    clearTask.ProgressChanged += task_ProgressChanged;
                                    clearTask.WaitDone();
                                }

                                // When playlists are not being erased as well, each playlist is
                                // recreated empty under its old title, and every save is awaited.
                                if (!deleteMeidaInPlaylist)
                                {
                                    foreach (IPlaylist tmpPlaylist in playlist)
                                    {
                                        // 新建播放列表
                                        IAsyncTask saveTask = destDevice.MusicManager.Playlists.Add(tmpPlaylist.Title)
                                                       .Save(null, null);
                                        saveTask.WaitDone();
                                    }
                                }


                            }
                            else if (item is PlaylistTransferItem)
                            {
                                if (destDevice.MusicManager.Playlists.Count > 0)
                                {

                                    // Deleting from the last index down keeps the indices of
                                    // entries not yet visited from shifting.
                                    for (int i = destDevice.MusicManager.Playlists.Count - 1; i >= 0; i--)
                                    {
                                        destDevice.MusicManager.Playlists[i].Delete();
                                    }

                                    // On Android and Symbian, the playlist save runs inside a
                                    // MediaManager transaction that is then committed; other
                                    // platforms save directly with progress reporting.
                                    if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Symbian)
                                    {
                                        destDevice.MediaManager.BeginTransaction();
                                        destDevice.MusicManager.Playlists.Save(null, null);

                                        IAsyncTask commitTask = IMobileTransactionHelper.Commit(destDevice.MediaManager, null, null);
                                        if (commitTask != null)
                                            commitTask.WaitDone();
                                    }
                                    else
                                    {
                                        IAsyncTask saveTask = destDevice.MusicManager.Playlists.Save(TaskCompleted, null);
                                        if (saveTask != null)
                                        {
                                            saveTask.ProgressChanged += task_ProgressChanged;
                                            saveTask.WaitDone();
                                            saveTask = null;
                                        }
                                    }
                                }

                            }
                            else if (item is VideoTransferItem)
                            {
                                prepare = destDevice.VideoManager as IMobilePrepareSaveSync;
                                if (prepare != null)
                                {
                                    IAsyncTask clearTask = prepare.ClearAll(TaskCompleted, null);
                                    clearTask.ProgressChanged += task_ProgressChanged;
                                    clearTask.WaitDone();
                                }
                            }
                            else if (item is PhotoTransferItem)
                            {
                                prepare = destDevice.PhotoManager as IMobilePrepareSaveSync;
                                if (prepare != null)
                                {
                                    IAsyncTask clearTask = prepare.ClearAll(TaskCompleted, null);
                                    clearTask.ProgressChanged += task_ProgressChanged;
                                    clearTask.WaitDone();
                                }
                            }
                            else if (item is ContactTransferItem)
                            {
                                prepare = destDevice.ContactManager as IMobilePrepareSaveSync;
                                if (prepare != null)
                                {
                                    IAsyncTask clearTask = null;
                                    // Contacts are erased through CheckSave with Erase rather than
                                    // ClearAll, with no completion callback, so currentPercent
                                    // does not advance for this item.
                                    clearTask = prepare.CheckSave(PurposeOfPrepareSave.Erase, null, null);

                                    if (clearTask != null)
                                    {
                                        clearTask.StepChanged += StepChangedForSmsOpreation;
                                        clearTask.ProgressChanged += task_ProgressChanged;
                                        clearTask.WaitDone();
                                        clearTask = null;
                                    }
                                }
                            }
                            else if (item is SmsTransferItem)
                            {
                                prepare = destDevice.SmsManager as IMobilePrepareSaveSync;
                                if (prepare != null)
                                {
                                    IAsyncTask clearTask = null;
                                    // SMS is handled the same way as contacts: CheckSave with
                                    // Erase, step and progress events forwarded, no completion
                                    // callback.
                                    clearTask = (prepare as IMobilePrepareSaveSync).CheckSave(PurposeOfPrepareSave.Erase, null, null);

                                    if (clearTask != null)
                                    {
                                        clearTask.StepChanged += StepChangedForSmsOpreation;
                                        clearTask.ProgressChanged += task_ProgressChanged;
                                        clearTask.WaitDone();
                                        clearTask = null;
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining items and is only logged; the method still
                    // returns the base result.
                    Loger.WriteLine(ex.Message, LogLevel.debug | LogLevel.error | LogLevel.critical | LogLevel.warning);
                }
            }
            return base.OnWork(workUserState);
        }

        private void StepChangedForSmsOpreation( object sender,IAsyncTaskStepEventArgs e)
        {
            if (OnCurrentStepChanged != null)
            {
                OnCurrentStepChanged(sender, e);
            }
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Adds the running sub-task's percentage to the completed base and averages over
                // all items, e.g. 3 items, one done (100) and the current one at 50 gives 150 / 3
                // = 50.
                base.OnProgress((this.currentPercent + e.ProgressPercentage) / this.transferItems.Count);
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message, LogLevel.debug | LogLevel.error | LogLevel.critical | LogLevel.warning);
            }
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Each completion counts as one full item (100) in the overall progress.
            this.currentPercent += 100;
        }

    }
}
