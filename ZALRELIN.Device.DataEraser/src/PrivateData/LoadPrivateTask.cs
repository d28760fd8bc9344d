/*
 * Loads the private data of each category selected in a PrivateCategory mask from a local backup
 * into the managers of a WipeDevice, as one asynchronous task. OnWork first requires the backup
 * directory to exist, then gives its remaining progress weight to LoadData. LoadData splits that
 * weight evenly over the step count and walks the categories in a fixed order. The currentStep
 * field carries the step being loaded from LoadData into LoadPrivateData, which uses it for the
 * step name and log text. A failed category is logged and the next one still runs, so the task
 * reports success once the directory check passes.
 */
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class LoadPrivateTask : AsyncTask
    {
        private WipeDevice owner;
        /// <summary>
        /// Bit mask of the categories to load; LoadData checks each flag separately and runs one
        /// load step for each one that is set.
        /// </summary>
        private PrivateCategory customCategory;
        /// <summary>
        /// Set by LoadData before each category and read by LoadPrivateData for the step name, so
        /// it must be assigned before that call.
        /// </summary>
        private WipePrivatedStep currentStep;
        /// <summary>
        /// Only checked for existence in OnWork; the loads below are not given this path.
        /// </summary>
        private string backupPath;

        public LoadPrivateTask(WipeDevice owner, PrivateCategory customCategory, string backupPath,
            SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.customCategory = customCategory;
            this.backupPath = backupPath;
        }

        /// <summary>
        /// Returns false only when the backup directory is missing; a category that fails to load
        /// inside LoadData is logged but does not change the result.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            if (!Directory.Exists(backupPath))
            {
                ZALRELIN.Common.Loger.WriteLine("LoadPrivateTask failed: backup path is not exist!", ZALRELIN.Common.LogLevel.Error);
                return false;
            }

            // RemainWeight is the share of progress still left for this task; all of it is passed
            // on and split across the category steps.
            LoadData(RemainWeight);
            return true;
        }

        private void LoadData(double stepWeight)
        {
            // The step count comes from WipeDevice.GetTotalStep for the same mask; zero or less
            // means there is nothing to load, and returning here also keeps the division below
            // from dividing by zero.
            int stepCount = WipeDevice.GetTotalStep(customCategory);
            if (stepCount <= 0)
            { return; }
            // Each step gets an equal share: for example, a weight of 0.9 and a step count of 3
            // give 0.3 per category.
            double perWeight = stepWeight / stepCount;
            // Photos are loaded through the photo manager's own Load with the local-backup kind,
            // not through LoadPrivateData.
            if ((customCategory & PrivateCategory.Photo) == PrivateCategory.Photo)
            {
                currentStep = WipePrivatedStep.PhotoCustom;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                // ExecuteTask runs the load task under this step's name and weight and returns
                // whether it succeeded; on failure only an error is logged and the following
                // categories still run.
                if (!ExecuteTask(owner.PhotoManager.Load(SyncLoadKind.LocalBackup), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            // Notes, contacts, messages, call history, calendar, reminders and voice memos below
            // go through LoadPrivateData, which chooses how to load from the interfaces the
            // manager implements.
            if ((customCategory & PrivateCategory.Notes) == PrivateCategory.Notes)
            {
                currentStep = WipePrivatedStep.Notes;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.NotesManager, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                currentStep = WipePrivatedStep.Contacts;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.ContactManager, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Messages) == PrivateCategory.Messages)
            {
                currentStep = WipePrivatedStep.Messages;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.SmsManager.Threads, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                currentStep = WipePrivatedStep.CallHistory;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.CallManager.CallLog, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                currentStep = WipePrivatedStep.Calendar;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.CalendarManager, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                currentStep = WipePrivatedStep.Reminder;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.ReminderManager.Reminders, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                currentStep = WipePrivatedStep.VoiceMemo;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.RecordingManager, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            // WhatsApp and Viber threads are loaded directly from their Threads collections with
            // the local-backup kind.
            if ((customCategory & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp)
            {
                currentStep = WipePrivatedStep.WhatsApp;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(owner.WhatsappManager.Threads.Load(SyncLoadKind.LocalBackup), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Viber) == PrivateCategory.Viber)
            {
                currentStep = WipePrivatedStep.Viber;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(owner.ViberManager.Threads.Load(SyncLoadKind.LocalBackup), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            // Kik and Line threads are loaded through IMobileReadSyncHelper.Load, not a method on
            // the collection, with the same local-backup kind and two null arguments.
            if ((customCategory & PrivateCategory.Kik) == PrivateCategory.Kik)
            {
                currentStep = WipePrivatedStep.Kik;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(IMobileReadSyncHelper.Load(owner.KikManager.Threads, SyncLoadKind.LocalBackup, null, null), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Line) == PrivateCategory.Line)
            {
                currentStep = WipePrivatedStep.Line;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(IMobileReadSyncHelper.Load(owner.LineManager.Threads, SyncLoadKind.LocalBackup, null, null), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            // Bookmarks and browser history use LoadPrivateData like the earlier collections.
            if ((customCategory & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                currentStep = WipePrivatedStep.SafariBookmark;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.BrowserMarkManager.Bookmarks, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                currentStep = WipePrivatedStep.BrowserHistory;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                LoadPrivateData(owner.BrowserHistoryManager.Histories, perWeight);
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            // Browser cache and cookies call Load with only two null arguments, so no SyncLoadKind
            // is given for these two categories.
            if ((customCategory & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
            {
                currentStep = WipePrivatedStep.BrowserCache;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(owner.BrowserCacheManager.Load(null, null), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
            if ((customCategory & PrivateCategory.Cookies) == PrivateCategory.Cookies)
            {
                currentStep = WipePrivatedStep.Cookies;
                Loger.WriteLine(string.Format("Start Load {0};", currentStep.ToString()), LogLevel.Trace);
                if (!ExecuteTask(owner.BrowserCookieManager.Load(null, null), currentStep.ToString(), currentStep, perWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                }
                Loger.WriteLine(string.Format("End Load {0};", currentStep.ToString()), LogLevel.Trace);
            }
        }

        /// <summary>
        /// Loads one category through the IMobileWayReadSync interface when the manager implements
        /// it, asking for the local-backup kind and the EraserBackup load way.
        /// </summary>
        private void LoadPrivateData(IMobileReadSync classReadSync, double stepWeight)
        {
            // The as cast yields null for a manager without that interface, which selects the else
            // branch instead of throwing.
            var loader = classReadSync as IMobileWayReadSync;
            if (loader != null)
            {
                if (!ExecuteTask(loader.Load(SyncLoadKind.LocalBackup, MobileResLoadWay.EraserBackup, null, null),
                    currentStep.ToString(), currentStep, stepWeight))
                {
                    Loger.WriteLine(string.Format("Load {0} failed;", currentStep.ToString()), LogLevel.Error);
                    return;
                }
            }
            else
            {
                // A manager without the interface is not loaded at all; the step is still
                // announced through OnStepChanged with its weight, the last percent and a None
                // status.
                OnStepChanged(currentStep.ToString(), currentStep, stepWeight, LastPercent, TaskCompletedStatus.None);
            }
        }
    }
}
