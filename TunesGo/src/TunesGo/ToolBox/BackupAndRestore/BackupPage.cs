/*
 * Backs up the selected content of a source device into the device behind a backup file, and lets
 * the user pick where that file is saved. The constructor builds the list of content items and
 * enables each one by the platforms of both devices. The Load event then selects every supported
 * item and moves the page to ScanFilesFinished. Clicking Backup builds one parent transfer task
 * from the tasks of the selected items and starts it. Progress and completion come back through
 * handlers that post their work to the control's thread. The current step drives which controls
 * show and what the main button does, and isCancel carries a cancel request from CancelTask to the
 * completion handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Device.Transfer;
using ZALRELIN.UI.Main;

using ZALRELIN.Common;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;

namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// Page that backs up the source device's content into the backup file's device. Each content
    /// item is offered only when the device platforms support it.
    /// </summary>
    public class BackupPage : GUserControl, BackupRestoreInterface
    {
        /// <summary>
        /// The device whose content is read. DeviceManager_DeviceRemoved compares against it by
        /// reference to decide whether to close the form.
        /// </summary>
        private IMobileDevice sourceDevice;

        /// <summary>
        /// Taken from backupFile.Device in the constructor and used as the write target for every
        /// item task. btnOPenFolder_Click updates its connection address and path.
        /// </summary>
        private IMobileDevice destDevice;

        /// <summary>
        /// Its Device is disposed when a run completes. The file itself is deleted after a
        /// cancelled run or when no item copied anything.
        /// </summary>
        private IBackupFileInfo backupFile;

        /// <summary>
        /// Holds the music, video, photo and app items, in that order. Every loop in this class
        /// that enables, selects, counts or builds tasks walks this list.
        /// </summary>
        private List<BackupRestoreItem> backupItems;

        /// <summary>
        /// Assigned only true in this class, by CancelTask or by a completion that reports
        /// Cancelled. It is read once, in task_Completed.
        /// </summary>
        private bool isCancel = false;

        /// <summary>
        /// Written only through the CurrentBackStep setter, which also applies the matching control
        /// state.
        /// </summary>
        private BackupStep currentBackStep;

        public int selectedTotalCount;

        /// <summary>
        /// The parent task of the current run. A Backup click creates it and task_Completed clears
        /// it. CancelTask uses null to tell that no run exists, and skips Cancel in that case.
        /// </summary>
        private MobileDeviceTransferTask backupGrandpaTask;

        private IContainer components;

        private GButton btnBackUp;

        private GProgressBar pbTransfer;

        private GLabel lblContentMessage;

        private GLabel lblMessage;

        /// <summary>
        /// A read-only text box that holds the full target path of the backup file. It is the
        /// source for the write-access check, the folder dialog's file name and the open-folder
        /// action.
        /// </summary>
        private GTextBox btnEditOutPutFolder;

        private GButton btnOPenFolder;

        private GLabel lblSavePath;

        private MusicBackupRestoreItem transferMusicItem;

        private VideoBackupRestoreItem transferVideoItem;

        private PhotoBackupRestoreItem transferPhotoItem;

        private AppBackupRestoreItem transferAppItem;

        private GButton btnOpenBackFolder;

        /// <summary>
        /// Linked to the app item as its child in InitializeComponent and kept out of backupItems.
        /// It is reached only through this field.
        /// </summary>
        private AppDataBackupRestoreItem transferAppdataItem;

        private GLabel lbBackupTip;

        /// <summary>
        /// Shown only when the source is Android and not rooted. btnHide_Click hides it again.
        /// </summary>
        private GPanel pnlAppdataRootTip;

        private GLabel lbAppdataRootTip;

        private GButton btnHide;

        /// <summary>
        /// Exposes the backup file's device that the constructor assigns.
        /// </summary>
        public IMobileDevice DestDevice
        {
            get
            {
                return this.destDevice;
            }
        }

        /// <summary>
        /// Every step change in this class goes through this property, so the controls follow the
        /// step without separate calls.
        /// </summary>
        public BackupStep CurrentBackStep
        {
            get
            {
                return this.currentBackStep;
            }
            set
            {
                // The page state is reapplied only when the step actually changes, so setting the
                // same step again leaves the controls untouched.
                if (this.currentBackStep != value)
                {
                    this.currentBackStep = value;
                    this.SetCurrentPageState(this.currentBackStep);
                }
            }
        }

        /// <summary>
        /// Plain get and set over selectedTotalCount, with no side effects.
        /// </summary>
        public int SelectedToltalCount
        {
            get
            {
                return this.selectedTotalCount;
            }
            set
            {
                this.selectedTotalCount = value;
            }
        }

        /// <summary>
        /// With no transferable item selected the page stays in ScanFiles, which keeps the Backup
        /// button disabled.
        /// </summary>
        public void PrepareFinished()
        {
            // For example, if music and video are selected and supported but photos are
            // unsupported, num is 2 and the page moves to ScanFilesFinished.
            int num = 0;
            foreach (BackupRestoreItem current in this.backupItems)
            {
                if (current.CanTransfer && current.IsSelected)
                {
                    num++;
                }
            }
            if (num == 0)
            {
                this.CurrentBackStep = BackupStep.ScanFiles;
            }
            else
            {
                this.CurrentBackStep = BackupStep.ScanFilesFinished;
            }
        }

        /// <summary>
        /// A null backupFileInfo throws when its Device is read. fullPath only fills the path box.
        /// The backup device's address and path are updated from that box only when a folder is
        /// picked in btnOPenFolder_Click.
        /// </summary>
        public BackupPage(IMobileDevice sourceDevice, IBackupFileInfo backupFileInfo, string fullPath)
        {
            // The controls must exist before the item list is built, and destDevice must be set
            // before SetTansferItem reads its platform.
            this.InitializeComponent();
            this.SetCurrentPageToControl();
            this.InitLanguage();
            this.sourceDevice = sourceDevice;
            this.backupFile = backupFileInfo;
            this.destDevice = this.backupFile.Device;
            this.SetTansferItem();
            // The step is set after the items are configured so the Backup button starts disabled
            // until loading finishes.
            this.CurrentBackStep = BackupStep.ScanFiles;
            // The path is set after the step is applied. ScanFiles makes the box read-only, but
            // that does not stop code from changing its text.
            this.btnEditOutPutFolder.Text = fullPath;
            // This is a static event, so it can fire for any device, not only the ones this page
            // uses.
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
        }

        private void SetCurrentPageToControl()
        {
            // The app data item is not in this list, so loops over backupItems (load, enabling,
            // task building, success count) skip it. It is only reached directly, as a child of
            // the app item.
            this.backupItems = new List<BackupRestoreItem>();
            this.backupItems.Add(this.transferMusicItem);
            this.backupItems.Add(this.transferVideoItem);
            this.backupItems.Add(this.transferPhotoItem);
            this.backupItems.Add(this.transferAppItem);
            foreach (BackupRestoreItem archiveItem in this.backupItems)
            {
                // Each listed item gets this page as its BackupRestorePage. The app data item
                // keeps the null that InitializeComponent sets.
                archiveItem.BackupRestorePage = this;
            }
        }

        /// <summary>
        /// Replaces the designer texts of these labels and buttons. The designer strings are
        /// visible only until this runs in the constructor.
        /// </summary>
        private void InitLanguage()
        {
            this.lblSavePath.Text = ML.GetText("INF_SavePath", "Save Path:");
            this.btnOpenBackFolder.Text = ML.GetText("INF_OpenBackupFolder", "Open Backup files");
            this.btnBackUp.Text = ML.GetText("INF_Backup", "Backup");
            this.lblContentMessage.Text = ML.GetText("INF_BackupContentMessage", "Select content(s) to backup:");
            this.lbBackupTip.Text = ML.GetText("TGS_BackupTip", "Tips: Please purchase a license if you need to restore the backup back to device.");
            this.lbAppdataRootTip.Text = ML.GetText("INF_NeedRootRightToBackup", "If you want to backup appdata, you need to root your Android device fist.");
        }

        /// <summary>
        /// Sets CanTransfer, Enabled, Visible and ToolTip for each item from both platforms, and
        /// Load later selects only the items with CanTransfer set. Example: a rooted Android source
        /// and an iPhone backup device make music, video, photo, app and app data transferable,
        /// with app data selected. An iPhone source with an Android backup device keeps music,
        /// video and photos, and turns apps and app data off.
        /// </summary>
        private void SetTansferItem()
        {
            // Reset first so that only the unrooted Android branch below leaves the tip visible.
            this.pnlAppdataRootTip.Visible = false;
            // An iPod on either side limits the backup to music and video. Photos are hidden but
            // left enabled, and apps and app data are disabled.
            if (this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPod || this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPod)
            {
                this.transferPhotoItem.Visible = false;
                this.transferMusicItem.CanTransfer = true;
                this.transferVideoItem.CanTransfer = true;

                this.transferAppItem.CanTransfer = false;
                this.transferAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                this.transferAppItem.Enabled = false;

                this.transferAppdataItem.CanTransfer = false;
                this.transferAppdataItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                this.transferAppdataItem.Enabled = false;

                this.transferPhotoItem.CanTransfer = false;
                this.transferPhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                this.transferPhotoItem.Enabled = true;
                // The early return skips the Android and root checks below, so an iPod on either
                // side never shows the root tip.
                return;
            }
            // iPhone or Android on either side allows music, video and photos. Apps and app data
            // depend on the source platform below.
            if (this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhone ||
                this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || 
                this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || 
                this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhone)
            {
                this.transferMusicItem.CanTransfer = true;
                this.transferVideoItem.CanTransfer = true;
                this.transferPhotoItem.CanTransfer = true;
                // Apps and app data are offered only when the source is Android.
                if (this.sourceDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                {
                    this.transferAppItem.CanTransfer = false;
                    this.transferAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                    this.transferAppdataItem.CanTransfer = false;
                    this.transferAppdataItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                }
                else
                {
                    this.transferAppItem.CanTransfer = true;
                    // App data additionally needs a rooted source. Without root the item is turned
                    // off and the root tip panel is shown.
                    if (DrFone.RootHelper.DeviceRootCheckHelper.HasRooted(this.sourceDevice))
                    {
                        this.transferAppdataItem.CanTransfer = true;
                        // This is the only place app data gets selected on this page, because Load
                        // walks backupItems and does not reach this item.
                        this.transferAppdataItem.IsSelected = true;
                    }
                    else
                    {
                        this.transferAppdataItem.CanTransfer = false;
                        this.transferAppdataItem.IsSelected = false;
                        this.pnlAppdataRootTip.Visible = true;
                    }
                }
            }
            else
            {
                // Any other platform combination disables every item in the list.
                foreach (BackupRestoreItem item in this.backupItems)
                {
                    item.CanTransfer = false;
                    item.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                    item.Enabled = false;
                }
            }
        }

        public void CalculateTotalSize()
        {
        }

        /// <summary>
        /// Registered in InitializeComponent, so it runs after the constructor has configured the
        /// items.
        /// </summary>
        private void BackupPage_Load(object sender, EventArgs e)
        {
            // Every transferable item starts selected and loaded, so the Backup button is enabled
            // as soon as one item is supported.
            foreach (BackupRestoreItem item in this.backupItems)
            {
                if (item.CanTransfer)
                {
                    item.ShowLoadingAnimate = false;
                    // The chained assignment sets both IsSelected and ImgSelectedIconShow to true.
                    item.IsSelected = item.ImgSelectedIconShow = true;
                    item.Enabled = item.IsSourceLoaded = true;
                }
            }
            // PrepareFinished must come after the loop, because it counts the selections the loop
            // has just made.
            this.PrepareFinished();
        }

        private void SetCurrentPageState(BackupStep currentStep)
        {
            // This reads the field rather than the parameter. Both hold the same value because the
            // setter assigns the field before calling here.
            switch (this.currentBackStep)
            {
                case BackupStep.ScanFiles:
                    {
                        // The purchase tip is shown only while RegisterHelper.Registered is false.
                        this.lbBackupTip.Visible = !RegisterHelper.Registered;
                        this.lblMessage.Visible = false;
                        this.pbTransfer.Visible = false;
                        this.btnOpenBackFolder.Visible = false;
                        // The path box stays read-only in every step, so the folder dialog is the
                        // only way the user can change the path.
                        this.btnEditOutPutFolder.ReadOnly = true;
                        this.btnOPenFolder.Enabled = false;
                        this.btnBackUp.Enabled = false;
                        return;
                    }
                case BackupStep.ScanFilesFinished:
                    {
                        this.lbBackupTip.Visible = !RegisterHelper.Registered;
                        this.lblMessage.Visible = false;
                        this.pbTransfer.Visible = false;
                        this.btnOpenBackFolder.Visible = false;
                        this.btnEditOutPutFolder.ReadOnly = true;
                        // The folder button is enabled only in this step, so the path cannot
                        // change once a backup has started or finished.
                        this.btnOPenFolder.Enabled = true;
                        this.btnBackUp.Enabled = true;
                        return;
                    }
                // btnBackUp stays enabled and becomes Cancel. A click in this step then takes the
                // close path in btnBackUp_Click.
                case BackupStep.Backing:
                    {
                        this.lbBackupTip.Visible = false;
                        this.lblMessage.Visible = true;
                        this.pbTransfer.Visible = true;
                        this.btnOpenBackFolder.Visible = false;
                        this.btnEditOutPutFolder.ReadOnly = true;
                        this.btnOPenFolder.Enabled = false;
                        // Disables every listed item and swaps the heading for a progress line
                        // that names the backup device.
                        this.SetBackupItemsStates(false);
                        this.btnBackUp.Text = ML.GetText("INF_Cancel", "Cancel");
                        return;
                    }
                // Only these controls change, so the progress bar, message and disabled items keep
                // their Backing state.
                case BackupStep.BackupCompleted:
                    {
                        this.btnOpenBackFolder.Visible = true;
                        this.btnBackUp.Enabled = true;
                        this.btnOPenFolder.Enabled = false;
                        this.btnBackUp.Text = ML.GetText("INF_OK", "OK");
                        return;
                    }
                // Cancelled and any other step leave the controls as they are.
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Called only from the Backing step, with false. Despite the parameter's name, it sets
        /// Enabled and not Visible.
        /// </summary>
        private void SetBackupItemsStates(bool visible)
        {
            foreach (BackupRestoreItem item in this.backupItems)
            {
                item.Enabled = visible;
            }
            if (visible)
            {
                this.lblContentMessage.Text = string.Format(ML.GetText("INF_BackupContentMessage", "Select content(s) to restore:"), new object[0]);
                return;
            }
            // {0} is filled with the backup device's DisplayName.
            this.lblContentMessage.Text = string.Format(ML.GetText("INF_BackupDataPercent", "Restoring data to {0}..."), this.destDevice.DeviceInfo.DisplayName);
        }

        /// <summary>
        /// The dialog opens at the last used directory. On OK, the chosen folder is saved back to
        /// the config. On Cancel, nothing changes.
        /// </summary>
        private void btnOPenFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog openFileDlg = new FolderBrowserDialog())
            {
                openFileDlg.SelectedPath = TGConfig.AppConfig.Backup.LastestDirectory;
                if (openFileDlg.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.Backup.LastestDirectory = openFileDlg.SelectedPath;
                    // The folder part is replaced while the current file name from the text box is
                    // kept.
                    this.btnEditOutPutFolder.Text = System.IO.Path.Combine(openFileDlg.SelectedPath, Global.GetFileName(this.btnEditOutPutFolder.Text));
                    // The backup device's address and path follow the text so the backup is
                    // written to the chosen location.
                    this.destDevice.Connection.DeviceInfo.Address = this.btnEditOutPutFolder.Text;
                    ((ZALRELIN.Device.IBackupDeviceBaseInfo)this.destDevice.Connection.DeviceInfo).Path = this.btnEditOutPutFolder.Text;
                }
            }
        }

        /// <summary>
        /// Acts only in BackupCompleted, which is also the only step that makes this button
        /// visible.
        /// </summary>
        private void btnOpenBackFolder_Click(object sender, EventArgs e)
        {
            if (this.CurrentBackStep == BackupStep.BackupCompleted)
            {
                string fileName = this.btnEditOutPutFolder.Text;
                // The text may name the backup file or a folder. For a file, its containing folder
                // is opened.
                if (System.IO.File.Exists(fileName))
                {
                    Global.ExplorerFolder(System.IO.Path.GetDirectoryName(fileName),false);
                }
                else
                {
                    Global.ExplorerFolder(fileName, false);
                }
            }
        }

        private void btnBackUp_Click(object sender, EventArgs e)
        {
            // The analytics call runs on every click, including the clicks that close the form
            // from Cancel or OK.
            GACollectHelper.CollectDataByPlatfrom("Tools", "Backup_Backup", "", MainForm.CurrentDevice);
            // In any step other than ScanFilesFinished the button reads Cancel or OK, and a click
            // closes the backup form.
            if (this.CurrentBackStep != BackupStep.ScanFilesFinished)
            {
                BackupForm.Instance.Close();
            }
            else
            {
                string text_backupFolder = this.btnEditOutPutFolder.Text;

                // Write access is checked on the directory of the target path, not on the file
                // itself.
                if (!Global.IsDicAccessControl(Global.GetDirectoryName(text_backupFolder)))
                {
                    MsgBox.ShowWarn(this, ML.GetText("INF_NoRight", "Has no right write to the directory."));
                    return;
                }
                // The same options are passed to the parent task and to every item task.
                TransferOptions transferOption = TransferOptions.Overwrite | TransferOptions.Backup | TransferOptions.DeviceToIOS;
                // The parent task gets a mask of all content types. What is actually copied
                // depends on the item tasks added below.
                this.backupGrandpaTask = new MobileDeviceTransferTask(this.sourceDevice, this.destDevice, TransferContentType.None | TransferContentType.Call | TransferContentType.Message | TransferContentType.Contact | TransferContentType.VCard | TransferContentType.Calendar | TransferContentType.Music | TransferContentType.Video | TransferContentType.Ringtone | TransferContentType.Photo | TransferContentType.App | TransferContentType.Book | TransferContentType.Notes | TransferContentType.OtherData | TransferContentType.AppData, transferOption, null, null);
                // Both handlers are attached before Start is called below, so events raised as
                // soon as the run begins still reach this page.
                this.backupGrandpaTask.Completed += new SyncCompletedHandler(this.OnTransferCompleted);
                this.backupGrandpaTask.ProgressChanged += new ProgressChangedEventHandler(this.backupGrandpaTask_ProgressChanged);
                foreach (var item in this.backupItems)
                {
                    // This uses the same test as PrepareFinished, so an item that is selected but
                    // unsupported adds no task.
                    if (item.IsSelected && item.CanTransfer)
                    {
                        // Each item builds its own task from the same two devices and the same
                        // options, and the parent collects them.
                        this.backupGrandpaTask.Add(item.InitTask(this.sourceDevice, this.destDevice, transferOption));

                    }
                }

                // If no item produced a task, the page stays in ScanFilesFinished and nothing
                // starts.
                if (this.backupGrandpaTask.Tasks.Count > 0)
                {
                    // The step changes before Start, so the button already reads Cancel when the
                    // first progress event arrives.
                    this.CurrentBackStep = BackupStep.Backing;
                    this.backupGrandpaTask.Start();
                }
            }
        }

        private void backupGrandpaTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is raised by the task, so the UI update is posted to the control's thread.
            this.SafeBeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // The bar only moves forward, and values above 100 are ignored. At 100 the message
                // is left for the completion handler to set.
                if (e.ProgressPercentage <= 100)
                {
                    // Example: reports of 10, 40 and then 30 leave the bar at 40. The 30 is
                    // dropped because the bar does not move backwards.
                    if (this.pbTransfer.Value < e.ProgressPercentage)
                    {
                        this.pbTransfer.Value = e.ProgressPercentage;
                        if (this.pbTransfer.Value < 100)
                        {
                            this.lblMessage.Text = string.Format(ML.GetText("INF_BackupMessage", "Backing {0}%..."), this.pbTransfer.Value);
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Completion is raised by the task, so it is posted to the control's thread before
        /// task_Completed touches any controls.
        /// </summary>
        private void OnTransferCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                task_Completed(sender, e);
            })); 
        }

        private void task_Completed(object sender, SyncCompletedEventArgs e)
        {
            // Clearing the task first makes this body run once per backup, even if completion is
            // reported again.
            if (this.backupGrandpaTask != null)
            {
                this.backupGrandpaTask = null;
                // isCancel may already be true from CancelTask. Either source marks the run as
                // cancelled.
                if (e.Cancelled)
                {
                    this.isCancel = true;
                }
                // The backup file's device is disposed before the file may be deleted below.
                this.backupFile.Device.Dispose();
                // Example: music copies 5 files, video 0 and photos 2, so successCount is 2 and
                // the backup file is kept.
                int successCount = 0;
                foreach (BackupRestoreItem item in this.backupItems)
                {
                    // Counts items that copied at least one file, not the number of files.
                    if (item.SuccessCount > 0)
                    {
                        successCount++;
                    }
                }
                if (!this.isCancel)
                {
                    try
                    {
                        // The transfer cache is removed only after an uncancelled run. Failures
                        // are logged and do not stop completion.
                        System.IO.Directory.Delete(TGConfig.AppConfig.WorkingDirectory.TransferCachePath, true);
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(string.Format("Transfer Delete TransferCachePath:{0} Exception:{1}",
                             TGConfig.AppConfig.WorkingDirectory.TransferCachePath, ex), ZALRELIN.Common.LogLevel.All);
                    }
                    // This step change makes the open-folder button visible, so the zero-success
                    // branch below must run after it to hide it again.
                    this.CurrentBackStep = BackupStep.BackupCompleted;
                    // The bar is forced to 100 whatever the last progress report was, because
                    // ProgressChanged may stop short of it.
                    this.pbTransfer.Value = 100;
                    this.lblContentMessage.Text = ML.GetText("INF_BackupEnd", "Backup finished.");
                    this.lblMessage.Text = ML.GetText("INF_BackupEnd", "Backup finished.");
                    // When no item copied anything, the empty backup file is deleted and there is
                    // nothing to open.
                    if (successCount == 0)
                    {
                        this.btnOpenBackFolder.Visible = false;
                        if (this.backupFile != null)
                        {
                            // This runs after the backup device was disposed above, so the delete
                            // happens on a released device.
                            this.ClearBackupFile();
                        }
                    }
                }
                else
                {
                    // A cancelled run always deletes the partial backup file.
                    if (this.backupFile != null)
                    {
                        this.ClearBackupFile();
                    }
                    // BackupCompleted turns the button into OK, so the next click closes the form
                    // through btnBackUp_Click.
                    this.CurrentBackStep = BackupStep.BackupCompleted;
                    this.lblContentMessage.Text = ML.GetText("INF_BackupCancelled", "Backup Cancelled.");
                    this.lblMessage.Text = ML.GetText("INF_BackupCancelled", "Backup Cancelled.");
                }
                // Both tracking calls run for finished and cancelled runs alike, once per run,
                // because of the null guard above.
                GATracker.Instance.TrackEvent("Backup", "Device_Typ", this.sourceDevice.DeviceInfo.OSPlatform.ToString(), null);
                // This reports Success only when the result is Completed. Any other result is
                // reported as Cancel.
                GACollectHelper.CollectDataByPlatfrom("ToolboxTo", "Backup_State", e.Result == SyncResult.Completed ? "Success":"Cancel", this.sourceDevice);

            }
        }

        private void ClearBackupFile()
        {
            // Delete failures are logged and swallowed so completion and cancel handling continue.
            try
            {
                this.backupFile.Delete();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ClearBackupFile", ex);
            }
        }

        /// <summary>
        /// Subscribed in the constructor and removed in Dispose. It receives removals of all
        /// devices and acts only on the source.
        /// </summary>
        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // Only removal of the source device closes the form. SafeInvoke runs the warning on
            // the UI thread.
            if (device == this.sourceDevice)
            {
                base.SafeInvoke(new MethodInvoker(() =>
                {
                    MsgBox.ShowWarn(this, 
                        ML.GetText("INF_Disconnect", "Device disconnected!"));
                    BackupForm.Instance.Close();
                }));
            }
        }

        /// <summary>
        /// Returns false only when the source is online and the user answers anything other than
        /// Yes. Otherwise it returns the result of CancelTask.
        /// </summary>
        public bool CancelAll()
        {
            var text_prompt = ML.GetText("INF_ComfirmToCancelBackup", "Are you sure you want to cancel? Temporary backup files will be deleted.");
            // The confirmation is skipped when the source is already offline, so cancelling then
            // proceeds without asking.
            if (this.sourceDevice.Connection.IsOnline && MsgBox.ShowQuestion(this, text_prompt) != DialogResult.Yes)
            {
                return false;
            }
            return this.CancelTask();
        }

        /// <summary>
        /// Returns true in every case, whether or not a run was in progress.
        /// </summary>
        public bool CancelTask()
        {
            // The flag is set before cancelling the task so the completion handler treats the run
            // as cancelled.
            this.isCancel = true;
            // Item loading is stopped before the parent task is cancelled.
            this.CalcelLoading();
            if (this.backupGrandpaTask != null)
            {
                this.backupGrandpaTask.Cancel();
            }
            // The Cancelled step leaves the controls unchanged. The final UI comes from
            // task_Completed when a task was running.
            this.CurrentBackStep = BackupStep.Cancelled;
            return true;
        }

        /// <summary>
        /// Cancels all five items, including the app data item that the backupItems loops skip.
        /// </summary>
        public void CalcelLoading()
        {
            this.transferMusicItem.Cancel();
            this.transferPhotoItem.Cancel();
            this.transferVideoItem.Cancel();
            this.transferAppItem.Cancel();
            this.transferAppdataItem.Cancel();
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            this.pnlAppdataRootTip.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing with a new delegate works because delegates with the same target and
                // method compare equal. This keeps the static event from holding the page after
                // disposal.
                DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
            }
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control and item and sets their layout, including the parent and child
        /// link between the app and app data items. SetCurrentPageToControl and SetTansferItem
        /// depend on these fields, so this must run first.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBackUp = new GButton();
            this.pbTransfer = new GProgressBar();
            this.lblContentMessage = new GLabel();
            this.lblMessage = new GLabel();
            this.btnOPenFolder = new GButton();
            this.lblSavePath = new GLabel();
            this.btnOpenBackFolder = new GButton();
            this.pnlAppdataRootTip = new GPanel();
            this.lbAppdataRootTip = new GLabel();
            this.lbBackupTip = new GLabel();
            this.btnEditOutPutFolder = new GTextBox();
            this.transferAppdataItem = new AppDataBackupRestoreItem();
            this.transferAppItem = new AppBackupRestoreItem();
            this.transferPhotoItem = new PhotoBackupRestoreItem();
            this.transferVideoItem = new VideoBackupRestoreItem();
            this.transferMusicItem = new MusicBackupRestoreItem();
            this.btnHide = new GButton();
            this.pnlAppdataRootTip.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBackUp
            // 
            this.btnBackUp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnBackUp.BackgroundSkin = "BlueButton";
            this.btnBackUp.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.btnBackUp.Location = new Point(651, 444);
            this.btnBackUp.Name = "btnBackUp";
            this.btnBackUp.Size = new Size(130, 31);
            this.btnBackUp.TabIndex = 6;
            this.btnBackUp.Text = "Backup";
            this.btnBackUp.Click += new EventHandler(this.btnBackUp_Click);
            // 
            // pbTransfer
            // 
            this.pbTransfer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pbTransfer.ForeColor = Color.Transparent;
            this.pbTransfer.Location = new Point(0, 421);
            this.pbTransfer.Name = "pbTransfer";
            this.pbTransfer.Size = new Size(800, 14);
            this.pbTransfer.TabIndex = 4;
            this.pbTransfer.TabStop = false;
            this.pbTransfer.Visible = false;
            // 
            // lblContentMessage
            // 
            this.lblContentMessage.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblContentMessage.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblContentMessage.Location = new Point(16, 11);
            this.lblContentMessage.Name = "lblContentMessage";
            this.lblContentMessage.Size = new Size(759, 19);
            this.lblContentMessage.TabIndex = 5;
            this.lblContentMessage.Text = "Select content(s) to backup:";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblMessage.Location = new Point(0, 401);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(800, 20);
            this.lblMessage.TabIndex = 16;
            this.lblMessage.Text = "Backing up 0%...";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.lblMessage.Visible = false;
            // 
            // btnOPenFolder
            // 
            this.btnOPenFolder.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnOPenFolder.BackgroundSkin = "GifBrowserButton";
            this.btnOPenFolder.Location = new Point(457, 448);
            this.btnOPenFolder.Name = "btnOPenFolder";
            this.btnOPenFolder.Size = new Size(26, 24);
            this.btnOPenFolder.TabIndex = 18;
            this.btnOPenFolder.Click += new EventHandler(this.btnOPenFolder_Click);
            // 
            // lblSavePath
            // 
            this.lblSavePath.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSavePath.AutoSize = true;
            this.lblSavePath.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSavePath.Location = new Point(12, 452);
            this.lblSavePath.Name = "lblSavePath";
            this.lblSavePath.Size = new Size(70, 16);
            this.lblSavePath.Text = "Save Path:";
            // 
            // btnOpenBackFolder
            // 
            this.btnOpenBackFolder.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOpenBackFolder.BackgroundSkin = "BlueButton";
            this.btnOpenBackFolder.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.btnOpenBackFolder.Location = new Point(489, 444);
            this.btnOpenBackFolder.Name = "btnOpenBackFolder";
            this.btnOpenBackFolder.Size = new Size(153, 31);
            this.btnOpenBackFolder.TabIndex = 6;
            this.btnOpenBackFolder.Text = "Apri un file di Backup";
            this.btnOpenBackFolder.Visible = false;
            this.btnOpenBackFolder.Click += new EventHandler(this.btnOpenBackFolder_Click);
            // 
            // pnlAppdataRootTip
            // 
            this.pnlAppdataRootTip.AutoSize = true;
            this.pnlAppdataRootTip.BackgroundSkin = "TipControl";
            this.pnlAppdataRootTip.GControls.Add(this.lbAppdataRootTip);
            this.pnlAppdataRootTip.GControls.Add(this.btnHide);
            this.pnlAppdataRootTip.Location = new Point(375, 22);
            this.pnlAppdataRootTip.Name = "pnlAppdataRootTip";
            this.pnlAppdataRootTip.Size = new Size(368, 74);
            this.pnlAppdataRootTip.TabIndex = 12;
            this.pnlAppdataRootTip.Visible = false;
            // 
            // lbAppdataRootTip
            // 
            this.lbAppdataRootTip.AutoHeight = true;
            this.lbAppdataRootTip.Font = new Font("Tahoma", 9.5F);
            this.lbAppdataRootTip.ForeColor = Color.FromArgb(102, 102, 102);
            this.lbAppdataRootTip.Location = new Point(26, 13);
            this.lbAppdataRootTip.Name = "lbAppdataRootTip";
            this.lbAppdataRootTip.Padding = new Padding(0, 0, 23, 26);
            this.lbAppdataRootTip.Size = new Size(339, 58);
            this.lbAppdataRootTip.Text = "If you want to backup appdata, you need to root your Android device fist.";
            // 
            // lbBackupTip
            // 
            this.lbBackupTip.Font = new Font("Tahoma", 9F);
            this.lbBackupTip.ForeColor = Color.FromArgb(49, 182, 255);
            this.lbBackupTip.Location = new Point(12, 379);
            this.lbBackupTip.Name = "lbBackupTip";
            this.lbBackupTip.Size = new Size(766, 32);
            this.lbBackupTip.TabStop = true;
            this.lbBackupTip.Text = "Tips：Please purchase a license if you need to restore the backup back to device";
            this.lbBackupTip.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnEditOutPutFolder
            // 
            this.btnEditOutPutFolder.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnEditOutPutFolder.Location = new Point(94, 448);
            this.btnEditOutPutFolder.Name = "btnEditOutPutFolder";
            this.btnEditOutPutFolder.Padding = new Padding(3, 0, 0, 0);
            this.btnEditOutPutFolder.ReadOnly = true;
            this.btnEditOutPutFolder.Size = new Size(357, 24);
            this.btnEditOutPutFolder.TabIndex = 17;
            this.btnEditOutPutFolder.TabStop = true;
            // 
            // transferAppdataItem
            // 
            this.transferAppdataItem.BackupRestorePage = null;
            this.transferAppdataItem.CanTransfer = true;
            this.transferAppdataItem.CurTransferType = TransferType.Backup;
            this.transferAppdataItem.DestDevice = null;
            this.transferAppdataItem.DestFileSize = 0L;
            this.transferAppdataItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferAppdataItem.ImageIconSkin = "imgAppdataBackupRestore";
            this.transferAppdataItem.ImgSelectedIconShow = false;
            this.transferAppdataItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            this.transferAppdataItem.IsSelected = true;
            this.transferAppdataItem.IsSourceLoaded = false;
            this.transferAppdataItem.Location = new Point(201, 20);
            this.transferAppdataItem.Name = "transferAppdataItem";
            this.transferAppdataItem.ParentItem = this.transferAppItem;
            this.transferAppdataItem.ShowLoadingAnimate = false;
            this.transferAppdataItem.Size = new Size(175, 75);
            this.transferAppdataItem.SourceDevice = null;
            this.transferAppdataItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferAppdataItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferAppdataItem.TabIndex = 11;
            this.transferAppdataItem.TabStop = true;
            this.transferAppdataItem.Title = "Apps Data {0}";
            this.transferAppdataItem.TitleText = "Apps Data ";
            this.transferAppdataItem.TotalCount = 0;
            this.transferAppdataItem.TotalFileSize = 0L;
            this.transferAppdataItem.TransferedFileCount = 0;
            this.transferAppdataItem.Visible = false;
            // 
            // transferAppItem
            // 
            this.transferAppItem.BackupRestorePage = null;
            this.transferAppItem.CanTransfer = true;
            this.transferAppItem.ChildItem = this.transferAppdataItem;
            this.transferAppItem.CurTransferType = TransferType.Backup;
            this.transferAppItem.DestFileSize = 0L;
            this.transferAppItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferAppItem.ImageIconSkin = "imgAppBackupRestore";
            this.transferAppItem.ImgSelectedIconShow = false;
            this.transferAppItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            this.transferAppItem.IsSelected = true;
            this.transferAppItem.IsSourceLoaded = false;
            this.transferAppItem.Location = new Point(85, 270);
            this.transferAppItem.Name = "transferAppItem";
            this.transferAppItem.ShowLoadingAnimate = false;
            this.transferAppItem.Size = new Size(175, 75);
            this.transferAppItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferAppItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferAppItem.TabIndex = 11;
            this.transferAppItem.TabStop = true;
            this.transferAppItem.Title = "Apps {0}";
            this.transferAppItem.TitleText = "Apps ";
            this.transferAppItem.TotalCount = 0;
            this.transferAppItem.TotalFileSize = 0L;
            this.transferAppItem.TransferedFileCount = 0;
            // 
            // transferPhotoItem
            // 
            this.transferPhotoItem.BackupRestorePage = null;
            this.transferPhotoItem.CanTransfer = true;
            this.transferPhotoItem.CurTransferType = TransferType.Backup;
            this.transferPhotoItem.DestFileSize = 0L;
            this.transferPhotoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPhotoItem.ImageIconSkin = "imgPhotoBackupRestore";
            this.transferPhotoItem.ImgSelectedIconShow = false;
            this.transferPhotoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            this.transferPhotoItem.IsSelected = true;
            this.transferPhotoItem.IsSourceLoaded = false;
            this.transferPhotoItem.Location = new Point(463, 120);
            this.transferPhotoItem.Name = "transferPhotoItem";
            this.transferPhotoItem.ShowLoadingAnimate = false;
            this.transferPhotoItem.Size = new Size(175, 75);
            this.transferPhotoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPhotoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferPhotoItem.TabIndex = 13;
            this.transferPhotoItem.TabStop = true;
            this.transferPhotoItem.Title = "Photos {0}";
            this.transferPhotoItem.TitleText = "Photos ";
            this.transferPhotoItem.TotalCount = 0;
            this.transferPhotoItem.TotalFileSize = 0L;
            this.transferPhotoItem.TransferedFileCount = 0;
            // 
            // transferVideoItem
            // 
            this.transferVideoItem.BackupRestorePage = null;
            this.transferVideoItem.CanTransfer = true;
            this.transferVideoItem.CurTransferType = TransferType.Backup;
            this.transferVideoItem.DestFileSize = 0L;
            this.transferVideoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferVideoItem.ImageIconSkin = "imgVideoBackupRestore";
            this.transferVideoItem.ImgSelectedIconShow = false;
            this.transferVideoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            this.transferVideoItem.IsSelected = true;
            this.transferVideoItem.IsSourceLoaded = false;
            this.transferVideoItem.Location = new Point(276, 120);
            this.transferVideoItem.Name = "transferVideoItem";
            this.transferVideoItem.ShowLoadingAnimate = false;
            this.transferVideoItem.Size = new Size(175, 75);
            this.transferVideoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferVideoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferVideoItem.TabIndex = 10;
            this.transferVideoItem.TabStop = true;
            this.transferVideoItem.Title = "Videos {0}";
            this.transferVideoItem.TitleText = "Videos ";
            this.transferVideoItem.TotalCount = 0;
            this.transferVideoItem.TotalFileSize = 0L;
            this.transferVideoItem.TransferedFileCount = 0;
            // 
            // transferMusicItem
            // 
            this.transferMusicItem.BackupRestorePage = null;
            this.transferMusicItem.CanTransfer = true;
            this.transferMusicItem.CurTransferType = TransferType.Backup;
            this.transferMusicItem.DestFileSize = 0L;
            this.transferMusicItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferMusicItem.ImageIconSkin = "imgMusicBackupRestore";
            this.transferMusicItem.ImgSelectedIconShow = false;
            this.transferMusicItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            this.transferMusicItem.IsSelected = true;
            this.transferMusicItem.IsSourceLoaded = false;
            this.transferMusicItem.Location = new Point(85, 120);
            this.transferMusicItem.Name = "transferMusicItem";
            this.transferMusicItem.ShowLoadingAnimate = false;
            this.transferMusicItem.Size = new Size(175, 75);
            this.transferMusicItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferMusicItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferMusicItem.TabIndex = 14;
            this.transferMusicItem.TabStop = true;
            this.transferMusicItem.Title = "Musics {0}";
            this.transferMusicItem.TitleText = "Musics ";
            this.transferMusicItem.TotalCount = 0;
            this.transferMusicItem.TotalFileSize = 0L;
            this.transferMusicItem.TransferedFileCount = 0;
            // 
            // btnHide
            // 
            this.btnHide.BackgroundSkin = "TipControl(1)";
            this.btnHide.Location = new Point(344, 6);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new Size(12, 12);
            this.btnHide.TabIndex = 1;
            this.btnHide.Click += new EventHandler(this.btnHide_Click);
            // 
            // BackupPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.lblContentMessage);
            this.GControls.Add(this.btnOpenBackFolder);
            this.GControls.Add(this.btnBackUp);
            this.GControls.Add(this.btnOPenFolder);
            this.GControls.Add(this.btnEditOutPutFolder);
            this.GControls.Add(this.lblSavePath);
            this.GControls.Add(this.pbTransfer);
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.transferAppItem);
            this.GControls.Add(this.transferMusicItem);
            this.GControls.Add(this.transferPhotoItem);
            this.GControls.Add(this.transferVideoItem);
            this.GControls.Add(this.lbBackupTip);
            this.Name = "BackupPage";
            this.Size = new Size(800, 491);
            this.Load += new EventHandler(this.BackupPage_Load);
            this.pnlAppdataRootTip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
