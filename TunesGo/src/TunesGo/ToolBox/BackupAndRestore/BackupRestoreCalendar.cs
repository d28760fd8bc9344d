/*
 * Copies calendar events from a source device to a destination device as one step of a backup or
 * restore run, driven through the base class's OnWork. For a restore, the destination calendar
 * manager is first prepared through a prepare-save task, which can erase it, and that task's step
 * events are forwarded to subscribers. Calendars and events on both devices are then loaded where
 * needed, and source events are grouped by calendar title. Each group is matched to a destination
 * calendar, or one is created, and its events are added and saved item by item, in committed
 * transaction batches, or by a final batch save of the whole lists. curTask holds whichever task
 * is being awaited so Cancel can stop it, and IsCancelled is checked between steps and inside the
 * loops.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// BackupRestoreCalendar
    /// </summary>
    public class BackupRestoreCalendar : TransferMediaBase
    {
        #region OnLoadStep
        public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);

        /// <summary>
        /// OnLoadStepChanged
        /// </summary>
        public event OnLoadStepChanged OnloadStepChanged;

        #endregion

        #region Member variables

        /// <summary>
        /// curTask
        /// </summary>
        protected IAsyncTask curTask;
        /// <summary>
        /// Task
        /// </summary>
        private IAsyncTask loadTask;
        /// <summary>
        /// 标记设备是否已经被擦除
        /// </summary>
        bool IsErased;
        #endregion

        #region Constructor and Deconstructor
        /// <summary>
        /// BackupRestoreCalendar
        /// </summary>
        /// <param name="sourceDevice"></param>
        /// <param name="destDevice"></param>
        /// <param name="backupRestoreItem"></param>
        public BackupRestoreCalendar(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem, bool isErased = false)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
            // Only PerpareTransfer reads this flag, where it picks FormatBackup as the prepare
            // purpose instead of Backup|Resotre.
            this.IsErased = isErased;
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Stops the task currently being waited on, if any, then sets IsCancelled, which OnWork,
        /// TransferEvent and BatchSaveInner check before doing further work.
        /// </summary>
        public override void Cancel()
        {
            if (curTask != null)
            {
                curTask.Cancel();
            }
            IsCancelled = true;
        }

        /// <summary>
        /// Runs the whole transfer synchronously in this order: prepare (restore only), load both
        /// sides, transfer events, batch save, then the base class's work. It returns false when
        /// cancellation is seen before loading, but once the transfer has started it still reaches
        /// base.OnWork.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (IsCancelled)
            {
                return false;
            }

            if (backupRestoreItem.CurTransferType == TransferType.Restore)
                PerpareTransfer();
            if (IsCancelled)
            {
                return false;
            }

            // Source lists are reloaded only when either list is empty and that list is not
            // already Loaded. For example, 3 calendars and 0 events give true, so an unloaded
            // calendar list is loaded as well as the events.
            bool isNeedLoad = sourceDevice.CalendarManager.Calendars.Count == 0 || sourceDevice.CalendarManager.Events.Count == 0;
            

            if ((sourceDevice.CalendarManager.Calendars.SyncState != SyncState.Loaded) && isNeedLoad)
            {
                curTask = sourceDevice.CalendarManager.Calendars.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            if ((sourceDevice.CalendarManager.Events.SyncState != SyncState.Loaded) && isNeedLoad)
            {
                curTask = sourceDevice.CalendarManager.Events.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            // Destination calendars are always brought to Loaded, because TransferEvent matches
            // calendars by title against this list.
            if (destDevice.CalendarManager.Calendars.SyncState != SyncState.Loaded)
            {
                curTask = destDevice.CalendarManager.Calendars.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            if (destDevice.CalendarManager.Events.SyncState != SyncState.Loaded)
            {
                curTask = destDevice.CalendarManager.Events.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            bool deviceSmartSync = (destDevice.CalendarManager.Events.SupportSyncMethods & MobileSyncMethods.Item) == MobileSyncMethods.Item;
            TransferEvent(deviceSmartSync);

            // Lists that support only batch saving are written here, after every event has been
            // added in memory.
            BatchSaveInner();
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// 擦除恢复数据前准备，主要对设备进行擦除
        /// </summary>
        /// <returns></returns>
        private bool PerpareTransfer()
        {
            // Only a calendar manager that implements IMobilePrepareSaveSync is prepared;
            // otherwise nothing happens. The method always returns true and OnWork ignores the
            // result.
            IMobilePrepareSaveSync pss = destDevice.CalendarManager as IMobilePrepareSaveSync;
            if (pss != null)
            {
                PurposeOfPrepareSave pts = PurposeOfPrepareSave.Backup | PurposeOfPrepareSave.Resotre;
                if (IsErased)
                {
                    pts = PurposeOfPrepareSave.FormatBackup;
                }

                loadTask = pss.PrepareSave(pts, null, null);
                if (loadTask != null)
                {
                    // The handler is attached before waiting, so each step is forwarded and a
                    // cancel request raised during preparation can stop it.
                    loadTask.StepChanged += new IAsyncTaskStepEventHandler(OnLoadSMSStepChanged);
                    loadTask.WaitDone();
                    loadTask = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Subscribers see the step first, so they can set e.Cancel. When it is set, the prepare
        /// task is cancelled and disposed and IsCancelled is raised, so OnWork returns false right
        /// after preparation.
        /// </summary>
        private void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (this.OnloadStepChanged != null)
            {
                this.OnloadStepChanged(sender, e);
            }
            if (e.Cancel == true)
            {
                this.loadTask.Cancel();
                this.loadTask.Dispose();
                IsCancelled = true;
                this.Cancel();
            }
        }

        /// <summary>
        /// Groups source events by calendar title and maps each group to a destination calendar,
        /// creating one when none has that title and the group has events. It then adds every event
        /// under that calendar's id. Saving is per item when the manager supports Item sync; with
        /// an open transaction, saves are committed every batchCount items. Whatever transaction is
        /// still open at the end is committed in finally, or rolled back on cancellation.
        /// </summary>
        private void TransferEvent(bool supportSmartSync)
        {
            MobileSyncMethods syncMethods = destDevice.CalendarManager.SupportSyncMethods;
            // Transactions are used only when the manager both advertises Transaction and
            // implements IMobileTransaction.
            bool supportTran = (syncMethods & MobileSyncMethods.Transaction) == MobileSyncMethods.Transaction;
            IMobileTransaction tranSync = destDevice.CalendarManager as IMobileTransaction;
            bool useTran = supportTran && tranSync != null;
            bool supportItemSync = (syncMethods & MobileSyncMethods.Item) == MobileSyncMethods.Item;

            int currentCount = 0;
            // The default of 100 is replaced by the transaction's BatchCount, and it only matters
            // while a transaction is open.
            int batchCount = 100;
            bool tranStarted = false;
            if (useTran)
            {
                batchCount = tranSync.BatchCount;
                // If BeginTransaction returns false, tranStarted stays false and each item save
                // below is awaited on its own.
                tranStarted = tranSync.BeginTransaction();
            }

            try
            {
                Dictionary<ICalendar, List<ICalendarEvent>> calendarEventDictionary = new Dictionary<ICalendar, List<ICalendarEvent>>();

                Dictionary<string, ICalendar> sourceCalendarMap = new Dictionary<string, ICalendar>();
                System.Diagnostics.Trace.WriteLine(string.Format("<BR_Calendar> {0}_{1}", sourceDevice.CalendarManager.Calendars.Count, sourceDevice.CalendarManager.Events.Count));
                foreach (ICalendar sourceCalendar in sourceDevice.CalendarManager.Calendars)
                {
                    // Only the first calendar with a given title is kept. Events of later
                    // same-titled calendars still land in that first calendar's group, because
                    // events are matched by title.
                    if (sourceCalendarMap.ContainsKey(sourceCalendar.Title) == false)
                    {
                        sourceCalendarMap.Add(sourceCalendar.Title, sourceCalendar);
                        calendarEventDictionary.Add(sourceCalendar, new List<ICalendarEvent>());
                    }
                }
                foreach (ICalendarEvent sourceCalendarEvent in sourceDevice.CalendarManager.Events)
                {
                    if (IsCancelled)
                    {
                        return;
                    }
                    // Events that start more than one second after they end are skipped. For
                    // example, start 10:00:02 and end 10:00:00 gives 10:00:02 <= 10:00:01, which
                    // is false, so the event is dropped; a start of 10:00:01 passes.
                    if (sourceCalendarEvent.StartTime <= sourceCalendarEvent.EndTime.AddSeconds(1))
                    {
                        // An event without a calendar name gets its title from its CalendarId.
                        // Events whose title cannot be resolved, or is not in the source map, are
                        // silently left out.
                        string calendarTitle = sourceCalendarEvent.CalendarName;
                        if (string.IsNullOrEmpty(calendarTitle))
                        {
                            var idCalendar =
                                sourceDevice.CalendarManager.Calendars.Find(sourceCalendarEvent.CalendarId);
                            calendarTitle = idCalendar != null ? idCalendar.Title : null;
                        }
                        ICalendar sourceCalendar;
                        if (calendarTitle != null && sourceCalendarMap.TryGetValue(calendarTitle, out sourceCalendar))
                        {
                            calendarEventDictionary[sourceCalendar].Add(sourceCalendarEvent);
                        }
                    }
                }

                // CalendarMap by title
                Dictionary<string, ICalendar> targetCalendarMap = new Dictionary<string, ICalendar>();
                // Matching is by title only; the first destination calendar with a given title is
                // the one used.
                foreach (ICalendar calendar in destDevice.CalendarManager.Calendars)
                {
                    if (targetCalendarMap.ContainsKey(calendar.Title) == false)
                    {
                        targetCalendarMap.Add(calendar.Title, calendar);
                    }
                }

                // Set CalendarId
                foreach (KeyValuePair<ICalendar, List<ICalendarEvent>> kv in calendarEventDictionary)
                {
                    // The id stays 0 only when there is no match and the group is empty, and then
                    // no event uses it.
                    int calendarId = 0;
                    ICalendar destCalendar;
                    if (targetCalendarMap.TryGetValue(kv.Key.Title, out destCalendar))
                    {
                        calendarId = destCalendar.Id;
                    }
                    else if (kv.Value.Count > 0)
                    {
                        // The new calendar copies the source calendar through Assign when that is
                        // supported; otherwise only the title and account fields are copied.
                        destCalendar = destDevice.CalendarManager.Calendars.Add();
                        IMobileAssignable assignable = destCalendar as IMobileAssignable;
                        if (assignable != null)
                        {
                            assignable.Assign(kv.Key);
                        }
                        else
                        {
                            destCalendar.Title = kv.Key.Title;
                            destCalendar.AccountName = kv.Key.AccountName;
                            destCalendar.AccountType = kv.Key.AccountType;
                        }

                        // Without item sync, the new calendar is written later by BatchSaveInner,
                        // and its Id is read as Add left it.
                        if (supportItemSync)
                        {
                            IAsyncTask task = destCalendar.Save(null, null);
                            // Inside a transaction the save is completed by Commit, so the open
                            // batch is committed first and a new transaction begun; the save is
                            // then awaited so destCalendar.Id is set before being read below.
                            if (tranStarted)
                            {
                                curTask = tranSync.Commit(null, null);
                                curTask.WaitDone();
                                curTask = null;
                                tranStarted = tranSync.BeginTransaction();
                            }
                            if (task != null)
                            {
                                task.WaitDone();
                                task = null;
                            }
                        }

                        calendarId = destCalendar.Id;
                    }

                    foreach (ICalendarEvent sourceCalendarEvent in kv.Value)
                    {
                        if (IsCancelled)
                        {
                            return;
                        }
                        ICalendarEvent destCalendarEvent = destDevice.CalendarManager.Events.Add();
                        IMobileAssignable eventAssignable = destCalendarEvent as IMobileAssignable;
                        if (eventAssignable != null)
                        {
                            eventAssignable.Assign(sourceCalendarEvent);
                        }
                        // Set after Assign, so the event points at the destination calendar's id
                        // whatever Assign copied.
                        destCalendarEvent.CalendarId = calendarId;
                        if (supportItemSync)
                        {
                            // OnItemComplete drives progress. Outside a transaction each save is
                            // awaited here; inside one, the save completes when the batch is
                            // committed.
                            curTask = destCalendarEvent.Save(OnItemComplete, null);
                            if (!tranStarted && curTask != null)
                            {
                                curTask.WaitDone();
                                curTask = null;
                            }
                        }
                        if (tranStarted)
                        {
                            ++currentCount;
                        }

                        // Commits every batchCount events and opens a new transaction. With
                        // batchCount 50, the 50th event triggers a commit and resets the counter
                        // to 0. A batchCount of 0 or less means only the final commit in finally.
                        if (tranStarted && batchCount > 0 && currentCount >= batchCount)
                        {
                            curTask = tranSync.Commit(null, null);
                            curTask.WaitDone();
                            curTask = null;

                            currentCount = 0;
                            tranStarted = tranSync.BeginTransaction();
                        }
                    }
                }
            }
            finally
            {
                // Runs on normal completion, on a cancel return and on an exception. A cancel
                // rolls back only the open batch; batches committed earlier stay on the device.
                if (tranStarted)
                {
                    if (IsCancelled)
                    {
                        tranSync.Rollback();
                    }
                    else
                    {
                        curTask = tranSync.Commit(null, null);
                        if (curTask != null)
                        {
                            curTask.WaitDone();
                            curTask = null;
                        }
                    }
                }
            }
        }

        private void OnItemComplete(object sender, SyncItemCompletedEventArgs e)
        {
            // Formats Title with "(n/total)" as its argument. For example, the 12th completion of
            // 40 gives "(12/40)".
            transferedCount++;
            backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
            OnProgressChange();
        }

        private void OnProgressChange()
        {
            // The percentage is always 0; the call only signals the base class that progress
            // moved.
            System.ComponentModel.ProgressChangedEventArgs progress = new System.ComponentModel.ProgressChangedEventArgs(0, 1);
            OnProgress(progress);
        }

        /// <summary>
        /// True at the first event in the list that has an empty SyncId and the same title
        /// (invariant culture), start time and end time.
        /// </summary>
        private bool IsExsistEvent(ICalendarEvent calendarEvent, ICalendarEventList calendarEvents)
        {
            bool exist = false;
            foreach (ICalendarEvent item in calendarEvents)
            {
                if (string.IsNullOrEmpty(item.SyncId)
                    && string.Equals(calendarEvent.Title, item.Title, StringComparison.InvariantCulture)
                    && DateTime.Equals(calendarEvent.StartTime, item.StartTime)
                    && DateTime.Equals(calendarEvent.EndTime, item.EndTime))
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Loads destination calendars if they are not yet Loaded, then looks for one whose Title,
        /// AccountName and AccountType all equal those of the given item.
        /// </summary>
        private bool IsCalendarExists(ICalendarEvent sourceCalendar, ICalendarManager destCalendarManager)
        {
            bool result = false;

            if (destCalendarManager.Calendars.SyncState != SyncState.Loaded)
            {
                curTask = destCalendarManager.Calendars.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            foreach (ICalendar destCalendar in destCalendarManager.Calendars)
            {
                if (sourceCalendar.Title == destCalendar.Title
                    && sourceCalendar.AccountName == destCalendar.AccountName
                    && sourceCalendar.AccountType == destCalendar.AccountType)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
        #endregion

        #region Batch save

        protected void OnBatchSave(object sender, SyncCompletedEventArgs e)
        {
        }
        /// <summary>
        /// The counter is capped at TotalCount, so callbacks from both the calendar and event batch
        /// saves cannot push it past the total. Only results other than NothingToHappen update the
        /// title text. A cancel seen here is passed on to the running batch task, and progress is
        /// raised for every callback.
        /// </summary>
        protected void OnBatchItemSave(object sender, SyncItemCompletedEventArgs e)
        {
            if (transferedCount < backupRestoreItem.TotalCount)
            {
                transferedCount++;
            }
            if (e.Result != SyncResult.NothingToHappen)
            {
                backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                if (IsCancelled && curTask != null)
                {
                    curTask.Cancel();
                }
            }
            System.ComponentModel.ProgressChangedEventArgs progress = new System.ComponentModel.ProgressChangedEventArgs(0, 1);
            OnProgress(progress);
        }

        protected void BatchSaveInner()
        {
            if (IsCancelled)
            {
                return;
            }

            // Takes the batch path only when Batch is set and Item is not. With Batch|Item the
            // masked value is Batch|Item, so it is skipped, because TransferEvent already saved
            // each item; with Item only, or neither flag, it is skipped too.
            if ((destDevice.CalendarManager.Calendars.SupportSyncMethods & (MobileSyncMethods.Batch | MobileSyncMethods.Item)) == MobileSyncMethods.Batch)
            {
                IAsyncTask calendarsSaveTask = destDevice.CalendarManager.Calendars.Save(null, OnBatchItemSave, null);
                // Stored so Cancel and OnBatchItemSave can cancel the batch while it is being
                // awaited.
                curTask = calendarsSaveTask;
                if (calendarsSaveTask != null)
                {
                    calendarsSaveTask.WaitDone();
                }
                curTask = null;
            }

            // Events are batch-saved after calendars, under the same Batch-without-Item rule.
            if ((destDevice.CalendarManager.Events.SupportSyncMethods & (MobileSyncMethods.Batch | MobileSyncMethods.Item)) == MobileSyncMethods.Batch)
            {
                IAsyncTask eventsSaveTask = destDevice.CalendarManager.Events.Save(null, OnBatchItemSave, null);
                curTask = eventsSaveTask;
                if (eventsSaveTask != null)
                {
                    eventsSaveTask.WaitDone();
                }
                curTask = null;
            }
        }
        #endregion
    }
}
