/*
 * Erases one private-data category by running a single erase task against the device's loaded
 * data, once a local backup folder is confirmed to exist. OnWork checks the folder, then
 * DeleteCustom maps the category flags to one task object and hands it to the base ExecuteTask
 * with the full remaining progress weight. DeleteCustom stores the chosen task in eraserTask and
 * the chosen step in currentStep. Cancel reads eraserTask, so a cancel that arrives while that
 * task runs is passed on to it.
 */
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// Erases the selected items for one private category from the loaded backup data.
    /// </summary>
    class EraserPrivateTask : EraserTask
    {
        /// <summary>
        /// Passed to every erase task, and the source of the browser cache and cookie managers used
        /// by two branches.
        /// </summary>
        private WipeDevice owner;
        private PrivateCategory customCategory;
        /// <summary>
        /// Only checked for existence in OnWork; no erase task receives it.
        /// </summary>
        private string backupPath;
        /// <summary>
        /// Passed unchanged to every erase task except FillData.
        /// </summary>
        private System.Collections.ICollection checkDeletedList;
        /// <summary>
        /// Starts as None and is set just before a task runs; its enum name also serves as the step
        /// name given to ExecuteTask, so renaming an enum member changes that name.
        /// </summary>
        private WipePrivatedStep currentStep;
        /// <summary>
        /// Stays null until DeleteCustom picks a branch. That is why Cancel checks for null: a
        /// cancel before then, or after a missing backup folder, only sets the flag.
        /// </summary>
        IAsyncTask eraserTask;

        /// <summary>
        /// The arguments are stored as given, with no checks; a null owner or list surfaces only
        /// when a branch uses it.
        /// </summary>
        public EraserPrivateTask(WipeDevice owner, PrivateCategory customCategory,
            System.Collections.ICollection checkDeletedList, string backupPath,
            SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.customCategory = customCategory;
            this.backupPath = backupPath;
            this.checkDeletedList = checkDeletedList;
            currentStep = WipePrivatedStep.None;
        }

        /// <summary>
        /// Records the cancel, so an erase step not yet begun is skipped, and forwards it to the
        /// running erase task.
        /// </summary>
        public override void Cancel()
        {
            base.IsCancelled = true;
            if (eraserTask != null)
            {
                eraserTask.Cancel();
            }
        }

        /// <summary>
        /// The userstate argument is not read here; the tasks receive the base class's UserState
        /// instead.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            // Erasing works on the local backup copy, so a missing backup folder fails the task at
            // once.
            if (!Directory.Exists(backupPath))
            {
                ZALRELIN.Common.Loger.WriteLine("EraserPrivateTask failed: backup path is not exist!", ZALRELIN.Common.LogLevel.Error);
                // Returns before any task is created, so eraserTask stays null and no step name is
                // reported.
                return false;
            }

            // The whole remaining weight goes to one call because DeleteCustom runs at most one
            // erase step.
            return DeleteCustom(RemainWeight);
        }

        /// <summary>
        /// Runs only the first matching category in this fixed order and returns its result, so
        /// customCategory is expected to hold one category per task. All remaining flags are
        /// ignored, and an empty selection returns false.
        /// </summary>
        private bool DeleteCustom(double stepWeight)
        {
            // Each test requires every bit of the flag to be set. For example, with customCategory
            // = Notes | Contacts, the Photo test fails, the Notes test matches, and Notes is
            // erased while Contacts is never reached.
            if ((customCategory & PrivateCategory.Photo) == PrivateCategory.Photo)
            {
                currentStep = WipePrivatedStep.PhotoCustom;
                // eraserTask is assigned inside the argument list, so the field already holds the
                // new task before ExecuteTask starts it, and Cancel can reach it during the run.
                return ExecuteTask(eraserTask = new PhotoDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Notes) == PrivateCategory.Notes)
            {
                currentStep = WipePrivatedStep.Notes;
                return ExecuteTask(eraserTask = new NoteDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                currentStep = WipePrivatedStep.Contacts;
                return ExecuteTask(eraserTask = new ContactDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Messages) == PrivateCategory.Messages)
            {
                currentStep = WipePrivatedStep.Messages;
                return ExecuteTask(eraserTask = new SmsDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.MessagesAttachment) == PrivateCategory.MessagesAttachment)
            {
                currentStep = WipePrivatedStep.MessagesAttachment;
                return ExecuteTask(eraserTask = new SmsAttachmentsDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                currentStep = WipePrivatedStep.CallHistory;
                return ExecuteTask(eraserTask = new CallHistoryDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            // Calendar and Reminder are erased by separate tasks; Reminder alone reaches the
            // Reminder branch below.
            if ((customCategory & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                currentStep = WipePrivatedStep.Calendar;
                return ExecuteTask(eraserTask = new CalendarDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                currentStep = WipePrivatedStep.Reminder;
                return ExecuteTask(eraserTask = new RemindersDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                currentStep = WipePrivatedStep.VoiceMemo;
                return ExecuteTask(eraserTask = new VoiceMemoDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp)
            {
                currentStep = WipePrivatedStep.WhatsApp;
                return ExecuteTask(eraserTask = new WhatsAppDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.WhatsAppAttachment) == PrivateCategory.WhatsAppAttachment)
            {
                currentStep = WipePrivatedStep.WhatsAppAttachment;
                return ExecuteTask(eraserTask = new WhatsAppAttachmentDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Viber) == PrivateCategory.Viber)
            {
                currentStep = WipePrivatedStep.Viber;
                return ExecuteTask(eraserTask = new ViberDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Kik) == PrivateCategory.Kik)
            {
                currentStep = WipePrivatedStep.Kik;
                return ExecuteTask(eraserTask = new KikDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Line) == PrivateCategory.Line)
            {
                currentStep = WipePrivatedStep.Line;
                return ExecuteTask(eraserTask = new LineDataSync(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                currentStep = WipePrivatedStep.SafariBookmark;
                return ExecuteTask(eraserTask = new DeleteBookmarkDataTask(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                currentStep = WipePrivatedStep.BrowserHistory;
                return ExecuteTask(eraserTask = new DeleteHistoryTask(owner, checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
            {
                currentStep = WipePrivatedStep.BrowserCache;
                // Browser cache and cookies are erased through their managers rather than a
                // separate sync class.
                return ExecuteTask(eraserTask = owner.BrowserCacheManager.Eraser(checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.Cookies) == PrivateCategory.Cookies)
            {
                currentStep = WipePrivatedStep.Cookies;
                return ExecuteTask(eraserTask = owner.BrowserCookieManager.Eraser(checkDeletedList, null, UserState),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            if ((customCategory & PrivateCategory.FillData) == PrivateCategory.FillData)
            {
                currentStep = WipePrivatedStep.FillData;
                // FillData does not use the deleted list and passes no user state.
                return ExecuteTask(eraserTask = new FillDataTask(owner, null, null),
                    currentStep.ToString(), currentStep, stepWeight);
            }
            // Reached when no listed flag is fully set, including a value made only of flags
            // missing from this chain. Unlike the missing-folder case, nothing is logged, and
            // currentStep keeps its previous value.
            return false;
        }
    }
}
