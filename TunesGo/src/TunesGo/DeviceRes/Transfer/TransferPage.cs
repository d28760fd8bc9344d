/*
 * Lets the user choose which kinds of content (music, video, playlists, photos) to copy from a
 * source device to a destination device, shows whether they fit, and runs the copy. The
 * constructor marks each item as transferable from the two platforms, and Load starts each item's
 * stat loading. PrepareFinished waits until every selected item has loaded, shows free space and
 * moves the shared form step to ScanFilesFinished. The single action button then follows that
 * step: TransferData checks space and builds transferItems, and TransItemDetails either erases the
 * destination first or starts the TransferTask at once. task_Completed ends the session: it runs
 * the restore task, performs any deferred restart and reports the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Common;
using System.Diagnostics;
using DORLAVIO.Localization;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.Device.Android;
using System.Drawing;
using TunesGo.Dialogs;
using System.ComponentModel;


namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// Each constructor call overwrites the static instance, so Instance always returns the page
    /// built most recently.
    /// </summary>
    public class TransferPage : GUserControl
    {
        /// <summary>
        /// Free space on the destination in bytes, set by PrepareFinished and compared with
        /// SourceTotalSize by CheckDestDeviceSpace.
        /// </summary>
        private long totalSize = 0;
        /// <summary>
        /// Running total of files reported by TransferDataFinished; it is the numerator of the
        /// transfer percentage.
        /// </summary>
        private int transferedCount = 0;

        /// <summary>
        /// Set when a restart of the destination was vetoed; task_Completed then performs the
        /// restart itself after a successful transfer.
        /// </summary>
        bool destDeviceNeedReboot = false;
        /// <summary>
        /// While true, Device_Shutdowning cancels restart requests; task_Completed clears it just
        /// before it restarts the device itself.
        /// </summary>
        bool blockingReboot = true;

        private IMobileDevice sourceDevice;
        private IMobileDevice destDevice;

        /// <summary>
        /// Exists only from EraseDestDeviceData until the erase succeeds, when it is disposed and
        /// set back to null.
        /// </summary>
        private EraseDestDeviceDataTask eraseTask;
       /// <summary>
       /// Created either directly by TransItemDetails or by eraseTask_Completed after a successful
       /// erase.
       /// </summary>
       private TransferTask asyncTask;

        /// <summary>
        /// Records that the user agreed to change the default SMS app, so a later ChangeSmsApp step
        /// asks them to restore it.
        /// </summary>
        private bool isChangedDefaultSMSApp = false;

        bool isShowedRightWarningForm = false;

        /// <summary>
        /// Rebuilt on each TransferData call in the order music, video, playlist, photo; it is
        /// handed to both tasks and used to reset item titles after a cancel.
        /// </summary>
        private IList<TransferContentsItem> transferItems = new List<TransferContentsItem>();

        private IContainer components;
        private MusicTransferItem transferMusicItem;
        private VideoTransferItem transferVideoItem;
        private PlaylistTransferItem transferPlaylistItem;
        private PhotoTransferItem transferPhotoItem;
        private GCheckBox chkErase;
        private GButton btnBack;
        private GButton btnTransfer;
        private GPanel panelSizeCal;
        private GLabel lblPhoneSizeMsg;
        private GProgressBar pbTransfer;
        private GLabel lblContentMessage;
        private GLabel lblMessage;
        private GImage imgLoading;

        public static TransferPage Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// One button serves as Transfer, Cancel and OK, and this sets its text and the other
        /// controls to match btnTransfer_Click's handling of the same step. Steps other than these
        /// three leave the controls as they are.
        /// </summary>
        public void SetCurrentPageState(TransferStep currentStep)
        {
            if (currentStep == TransferStep.ScanFilesFinished)
            {
                btnBack.Enabled = true;
                btnTransfer.Enabled = true;
                pbTransfer.Visible = false;
                btnTransfer.Text = ML.GetText("INF_Transfer", "Transfer");
                lblMessage.Visible = false;
                return;
            }
            if (currentStep == TransferStep.Transfering)
            {
                btnBack.Enabled = false;
                btnBack.Visible = false;
                btnTransfer.Enabled = true;
                lblMessage.Visible = true;                                                                                          
                btnTransfer.Text = ML.GetText("INF_Cancel", "Cancel");
                pbTransfer.Visible = true;
                return;
            }
            if(currentStep == TransferStep.Transfered)
            {
                btnBack.Enabled = false;
                btnBack.Visible = false;
                btnTransfer.Text = ML.GetText("INF_OK", "OK");
                btnTransfer.Enabled = true;
                return;
            }
        }

        private static TransferPage instance;
        /// <summary>
        /// Set in Load. It decides whether the passcode warning comes from the "reboot" step or
        /// from the "NeedUnlock" step.
        /// </summary>
        bool isIOS1211 = false;
        /// <summary>
        /// Guard shared by the "reboot" and "NeedUnlock" steps, so the passcode warning is shown at
        /// most once per page.
        /// </summary>
        bool isShowForm = false;

        /// <summary>
        /// Count of selected files. Load resets it to zero, and the progress handlers use it as the
        /// base of their denominator.
        /// </summary>
        public int selectedTotalCount = 0;

        public int SelectedToltalCount
        {
            get
            {
                return selectedTotalCount; ;
            }

            set
            {
                selectedTotalCount = value;
            }
        }

        /// <summary>
        /// Text of the bottom bar, which shows the file count, the selected size and the free
        /// space.
        /// </summary>
        public string BottomMessageText
        {
            get
            {
                return this.lblPhoneSizeMsg.Text;
            }
            set
            {
                this.lblPhoneSizeMsg.Text = value;
            }
        }

        long sourceTotalSize = 0;
        /// <summary>
        /// Bytes of selected source content, summed by CalculateTotalSize and tested against free
        /// space.
        /// </summary>
        public long SourceTotalSize
        {
            get
            {
                return sourceTotalSize;
            }
            set
            {
                sourceTotalSize = value;
            }
        }

        long destTotalFileSize = 0;
        /// <summary>
        /// Bytes already on the destination in the selected categories. CheckDestDeviceSpace counts
        /// them as room only when erase is checked.
        /// </summary>
        public long DestTotalFileSize
        {
            get
            {
                return destTotalFileSize;
            }
            set
            {
                destTotalFileSize = value;
            }
        }
        public IMobileDevice DestDevice
        {
            get
            {
                return destDevice;
            }
        }

        private List<IMobileDevice> rebootDevices = new List<IMobileDevice>();

        /// <summary>
        /// Hooks to the device and to DeviceManager are attached here. The ones shown are
        /// detached on dispose; DeviceRemoved is also detached in task_Completed.
        /// </summary>
        public TransferPage(IMobileDevice sourceDevice, IMobileDevice destDevice)
        {
            // Must run first: SetTansferItem reads and writes the item controls that it creates.
            InitializeComponent();
            this.sourceDevice = sourceDevice;

            this.destDevice = destDevice;
            SetTansferItem();
            instance = this;

            // Lets the page veto restarts of the destination while a transfer is under way.
            this.destDevice.Connection.Shutdowning += Device_Shutdowning;
            // DeviceManager holds this handler statically, so it must be removed in Dispose or
            // task_Completed for the page to be released.
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;

            lblPhoneSizeMsg.Text = ML.GetText("INF_INITPhoneTransfer", "Calculating the target device.");
            
        }

        /// <summary>
        /// Resets the selected count, then starts loading statistics only for items that
        /// SetTansferItem marked transferable.
        /// </summary>
        private void TransferPage_Load(object sender, EventArgs e)
        {
            SelectedToltalCount = 0;
            if (transferMusicItem.CanTransfer)
                transferMusicItem.LoadStat(sourceDevice, destDevice, true);
            if (transferVideoItem.CanTransfer)
                transferVideoItem.LoadStat(sourceDevice, destDevice, true);
            if (transferPlaylistItem.CanTransfer)
                transferPlaylistItem.LoadStat(sourceDevice, destDevice, true);
            if (transferPhotoItem.CanTransfer)
                transferPhotoItem.LoadStat(sourceDevice, destDevice, true);
            // Uses Version comparison, where a missing build part sorts lower. For example, 12.1
            // compared with 12.1.1 gives false, and 12.1.1 or 13.0 gives true.
            this.isIOS1211 = destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS && destDevice.Connection.DeviceInfo.OSVersion >= new Version("12.1.1");
        }

        /// <summary>
        /// The WDevice test comes first, so a WDevice on either side wins over an iOS or Android
        /// destination. In that case photos cannot be transferred but stay enabled and show a
        /// tooltip. Any other destination platform disables all four items.
        /// </summary>
        private void SetTansferItem()
        {
            if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.WDevice || sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.WDevice)
            {
                this.transferMusicItem.CanTransfer = true;
                this.transferVideoItem.CanTransfer = true;
                this.transferPlaylistItem.CanTransfer = true;
                this.transferPhotoItem.CanTransfer = false;
                transferPhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                this.transferPhotoItem.Enabled = true;
                return;
            }
            if(destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                this.transferMusicItem.CanTransfer = true;
                this.transferVideoItem.CanTransfer = true;
                this.transferPlaylistItem.CanTransfer = true;
                this.transferPhotoItem.CanTransfer = true;
                return;
            }
            
            this.transferMusicItem.CanTransfer = false;
            transferMusicItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
            this.transferMusicItem.Enabled = false;
            this.transferVideoItem.CanTransfer = false;
            transferVideoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
            this.transferVideoItem.Enabled = false;
            this.transferPlaylistItem.CanTransfer = false;
            transferPlaylistItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
            this.transferPlaylistItem.Enabled = false;
            this.transferPhotoItem.CanTransfer = false;
            transferPhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
            this.transferPhotoItem.Enabled = false;            
        }

        /// <summary>
        /// Does nothing until every selected, transferable item has loaded both sides. Storage info
        /// is loaded synchronously here when it is not already complete, which blocks the calling
        /// thread.
        /// </summary>
        public void PrepareFinished()
        {
            if (CheckAllItemIsPrepared())
            {
                if(destDevice.StorageInfos.SyncState != SyncState.Complete)
                  destDevice.StorageInfos.Load().WaitDone();
                // The red warning compares only the main card's free space with the selected size,
                // before the external card is added below.
                if (destDevice.StorageInfos.Card.Available < SourceTotalSize)
                {
                    this.panelSizeCal.BackColor = Color.Red;
                    this.lblPhoneSizeMsg.ForeColor = Color.White;
                }
                else
                {
                    this.panelSizeCal.BackColor = SystemColors.Control;
                    this.lblPhoneSizeMsg.ForeColor = SystemColors.ControlText;
                }

                totalSize = destDevice.StorageInfos.Card.Available;
                // iOS and WDevice count only the main card. Other platforms add the external card,
                // or 0 when there is none; for example 8 GB plus 16 GB gives a totalSize of 24 GB.
                if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.WDevice)
                {
                    totalSize = destDevice.StorageInfos.Card.Available;
                }
                else
                {
                    totalSize = destDevice.StorageInfos.Card.Available + (destDevice.StorageInfos.ExternalCard?.Available ?? 0);
                }
                // string.Format throws on a translation with bad placeholders. The exception is
                // swallowed, so the bar keeps its previous text.
                try
                {
                    BottomMessageText = string.Format(ML.GetText("INF_SelectedFiles", "{0} files selected, {1} total; {2} free on your target device."), SelectedToltalCount, Global.GetFileSizeStr(SourceTotalSize), Global.GetFileSizeStr(totalSize));
                }
                catch { }
                btnTransfer.Enabled = true;
                // The loading image hides once the button is enabled, because both share the
                // button's area.
                imgLoading.Visible = !btnTransfer.Enabled;

                // Only advances from ScanFiles, so a later call during transfer or after
                // completion leaves the step alone.
                if (PhoneTransferForm.Instance.CurrentStep == TransferStep.ScanFiles)
                {
                    PhoneTransferForm.Instance.CurrentStep = TransferStep.ScanFilesFinished;
                }
            }
        }

        /// <summary>
        /// Items that are unselected or cannot transfer are skipped. With nothing selected the
        /// result is true.
        /// </summary>
        public bool CheckAllItemIsPrepared()
        {
            if (transferMusicItem.CanTransfer && transferMusicItem.IsSelected)
            {
                if (transferMusicItem.SourceState != UpdateState.Loaded || transferMusicItem.DestState != UpdateState.Loaded)
                    return false;
            }            
            if (transferVideoItem.CanTransfer && transferVideoItem.IsSelected)
            {
                if (transferVideoItem.SourceState != UpdateState.Loaded || transferVideoItem.DestState != UpdateState.Loaded)
                    return false;
            }
            if (transferPlaylistItem.CanTransfer && transferPlaylistItem.IsSelected)
            {
                if (transferPlaylistItem.SourceState != UpdateState.Loaded || transferPlaylistItem.DestState != UpdateState.Loaded)
                    return false;
            }
            if (transferPhotoItem.CanTransfer && transferPhotoItem.IsSelected)
            {
                if (transferPhotoItem.SourceState != UpdateState.Loaded || transferPhotoItem.DestState != UpdateState.Loaded)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Stops any pending source and destination stat loads so they stop working after the form
        /// returns to the Prepare step.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (transferMusicItem.SourceLoadTask != null)
                transferMusicItem.SourceLoadTask.Cancel();
            if (transferMusicItem.DestLoadTask != null)
                transferMusicItem.DestLoadTask.Cancel();

            if (transferVideoItem.SourceLoadTask != null)
                transferVideoItem.SourceLoadTask.Cancel();
            if (transferVideoItem.DestLoadTask != null)
                transferVideoItem.DestLoadTask.Cancel();

            if (transferPlaylistItem.SourceLoadTask != null)
                transferPlaylistItem.SourceLoadTask.Cancel();
            if (transferPlaylistItem.DestLoadTask != null)
                transferPlaylistItem.DestLoadTask.Cancel();

            if (transferPhotoItem.SourceLoadTask != null)
                transferPhotoItem.SourceLoadTask.Cancel();
            if (transferPhotoItem.DestLoadTask != null)
                transferPhotoItem.DestLoadTask.Cancel();

            PhoneTransferForm.Instance.CurrentStep = TransferStep.Prepare;
        }

        /// <summary>
        /// Compares with a strict less-than. For example, with 10 GB selected, 8 GB free and 3 GB
        /// already on the destination, the result is false unless erase is checked, in which case
        /// 10 &lt; 11 gives true. An exact fit of 8 GB into 8 GB also fails the first test.
        /// </summary>
        private bool CheckDestDeviceSpace()
        {
            if(SourceTotalSize < totalSize)
            {
                return true;
            }
            else
            {
                if(chkErase.Checked && SourceTotalSize < totalSize + DestTotalFileSize)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both totals start again from zero. Playlist bytes are added only when music is not
        /// selected, and the playlist's destination bytes are never counted.
        /// </summary>
        public void CalculateTotalSize()
        {
            SourceTotalSize = 0;
            DestTotalFileSize = 0;
            if (transferMusicItem.IsSelected)
            {
                SourceTotalSize += transferMusicItem.TotalFileSize;
                DestTotalFileSize += transferMusicItem.DestFileSize;
            }

            if (transferPhotoItem.IsSelected)
            {
                SourceTotalSize += transferPhotoItem.TotalFileSize;
                DestTotalFileSize += transferPhotoItem.DestFileSize;
            }
            if (transferVideoItem.IsSelected)
            {
                SourceTotalSize += transferVideoItem.TotalFileSize;
                DestTotalFileSize += transferVideoItem.DestFileSize;
            }
            if (transferPlaylistItem.IsSelected && !transferMusicItem.IsSelected)
                SourceTotalSize += transferPlaylistItem.TotalFileSize;
        }

        private void btnTransfer_Click(object sender, EventArgs e)
        {
            // Records the click for analytics before acting on the current step.
            GACollectHelper.CollectDataByPlatfrom("Tools", "PhoneTransfer_Transfer", "", MainForm.CurrentDevice);
            switch (PhoneTransferForm.Instance.CurrentStep)
            {
                case TransferStep.ScanFilesFinished:
                    {
                        TransferData();
                        break;
                    }
                case TransferStep.Transfering:
                    {
                        CancelAll();
                        break;
                    }
                case TransferStep.Transfered:
                    {
                        PhoneTransferForm.Instance.Close();
                        break;
                    }
                case TransferStep.Canceled:
                    {
                        PhoneTransferForm.Instance.Close();
                        break;
                    }
                case TransferStep.Erasing:
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Runs after the click has already toggled the box. Checking it asks for confirmation, and
        /// any answer other than Yes unchecks it again; unchecking needs no confirmation.
        /// </summary>
        private void chkErase_Click(object sender, EventArgs e)
        {
            if (!chkErase.Checked)
                return;
            if (MsgBox.ShowQuestion(ML.GetText("INF_Erase", "This action will delete what you selected contents on your target device, are you sure you want to delete before transfer?")) != DialogResult.Yes)
                chkErase.Checked = false;
            else
            {
                chkErase.Checked = true;
            }
        }

        /// <summary>
        /// Only restart requests are vetoed and remembered; other shutdown kinds pass through.
        /// </summary>
        private void Device_Shutdowning(object sender, DeviceShutdowningEventArgs e)
        {
            if (blockingReboot && e.Kind == DeviceShutdownKind.Restart)
            {
                destDeviceNeedReboot = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Progress is raised off the UI thread, so it is marshalled before the controls are
        /// touched.
        /// </summary>
        public void eraseTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new ProgressChangedEventHandler(OnEraseProgressChanged), sender, e);
        }

        private void OnEraseProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Set before the label is built, because the label reads its percentage back from the
            // bar.
            pbTransfer.Value = e.ProgressPercentage;
            SafeInvoke(() => { lblMessage.Text = string.Format(ML.GetText("INF_EraseMessage", "Deleting data from {0} {1}%..."), destDevice.DeviceInfo.DisplayName, pbTransfer.Value); });
        }


        /// <summary>
        /// If the erase was cancelled, the page goes back to item selection. If it succeeded, the
        /// transfer task is created here, so the copy always follows a finished erase. Any other
        /// result ends the session through task_Completed.
        /// </summary>
        private void eraseTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Cancelled)
            {
                foreach (var item in transferItems)
                {
                    // Replaces the "(0/N)" progress title set in TransferData with the plain
                    // count. For example, Title "Musics {0}" with TotalCount 12 becomes "Musics
                    // (12)".
                    item.TitleText = string.Format(item.Title, "(" + item.TotalCount.ToString() + ")");
                }
                PhoneTransferForm.Instance.CurrentStep = TransferStep.ScanFilesFinished;
                DisableTransferItem(true);
            }
            else if (e.Result == SyncResult.Success)
            {
                // Clearing the field makes later cancel calls in the step handlers and CancelAll
                // skip the finished erase.
                eraseTask.Dispose();
                this.eraseTask = null;
                pbTransfer.Value = 0;
                // Wired exactly like the direct path in TransItemDetails, so completion and
                // progress are handled the same way after an erase.
                this.asyncTask = new TransferTask(sourceDevice, destDevice, transferItems, chkErase.Checked);
                this.asyncTask.OnCurrentStepChanged += OnSafeCheckSaveStepChanged;
                this.asyncTask.ProgressChanged += task_ProgressChanged;
                this.asyncTask.TransferDataFinished += asyncTask_TransferDataFinished;
                this.asyncTask.Completed += task_Completed;
                this.asyncTask.Start();

            }
            else
            {
                // Failed or other non-cancel results end the session here. asyncTask is still null
                // at that point, so the report branch runs.
                task_Completed(sender, e);
            }
        }

        /// <summary>
        /// count is the number of files just finished. The total comes from the selected
        /// categories. With music and playlists selected, selectedTotalCount 120 and playlist
        /// TotalCount 20, the total is 100, and 50 files give 50%. With only playlists selected, 20
        /// playlists holding 35 songs give a total of 20 − 20 + 35 = 35.
        /// </summary>
        private void asyncTask_TransferDataFinished(int count)
        {

            SafeInvoke(() =>
            {


                try
                {
                    transferedCount += count;
                    int tatalCount = 0;
                    if (transferMusicItem.IsSelected && transferPlaylistItem.IsSelected)
                        tatalCount = selectedTotalCount - transferPlaylistItem.TotalCount;
                    else if (!transferMusicItem.IsSelected && transferPlaylistItem.IsSelected)
                        tatalCount = selectedTotalCount - transferPlaylistItem.TotalCount + transferPlaylistItem.TotalMusicCount;
                    else
                        tatalCount = selectedTotalCount;
                    // An empty total goes straight to 100%. Otherwise the bar is held at 99 so
                    // that only task_Completed shows 100. Once the bar reaches 100 it is not
                    // recalculated.
                    if (tatalCount == 0)
                        pbTransfer.Value = 100;
                    else if (pbTransfer.Value < 100)
                        pbTransfer.Value = transferedCount * 100 / tatalCount >= 100 ? 99 : transferedCount * 100 / tatalCount;
                    if (pbTransfer.Value < 100)
                    {
                        lblMessage.Text = string.Format(ML.GetText("INF_TransferMessage", "Transferring data {0}%..."), pbTransfer.Value);
                    }
                    else
                    {
                        lblMessage.Text = ML.GetText("INF_TransferFinished", "The Transfer is finished.");
                    }

                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.Message, LogLevel.Error);
                }


            });
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void OnSafeProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                int tatalCount = 0;
                if (transferMusicItem.IsSelected && transferPlaylistItem.IsSelected)
                    tatalCount = selectedTotalCount - transferPlaylistItem.TotalCount;
                else if (!transferMusicItem.IsSelected && transferPlaylistItem.IsSelected)
                    tatalCount = selectedTotalCount - transferPlaylistItem.TotalCount + transferPlaylistItem.TotalMusicCount;
                else
                    tatalCount = selectedTotalCount;
                if (tatalCount == 0)
                    pbTransfer.Value = 100;
                if (pbTransfer.Value < 100)
                {
                    lblMessage.Text = string.Format(ML.GetText("INF_TransferMessage", "Transferring data {0}%..."), pbTransfer.Value);
                }
                else
                {
                    lblMessage.Text = ML.GetText("INF_TransferFinished", "The Transfer is finished.");
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// Also reached from eraseTask_Completed for erase results other than cancel or success.
        /// The restore task runs first whenever the destination implements IMobileRestoreMode.
        /// </summary>
        private void task_Completed(object sender, SyncCompletedEventArgs e)
        {

            if (null != restoreMode)
            {
                // Detached before the restore task runs, so a disconnect raised while it runs does
                // not close the form.
                DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
                var task = restoreMode.GetRestoreTask(true, null, null);
                if (null != task)
                {
                    task.StepChanged += OnCheckSaveStepChanged;
                    // Blocks until the restore task finishes, and its steps are routed through
                    // OnCheckSaveStepChanged.
                    task.WaitDone();

                }
            }

            // A task that exists but never started sends the page back to item selection without
            // reporting. If the erase failed, asyncTask is null and the result is reported as a
            // cancel.
            if (null != this.asyncTask && asyncTask.IsUnStart)
            {
                foreach (var item in transferItems)
                {
                    item.TitleText = string.Format(item.Title, "(" + item.TotalCount.ToString() + ")");
                }
                PhoneTransferForm.Instance.CurrentStep = TransferStep.ScanFilesFinished;
                DisableTransferItem(true);

            }
            else
            {
                string platform = GACollectHelper.GetDevicePlatform(sourceDevice);
                string deviceCategory = GACollectHelper.GetDevicePlatform(destDevice);
                string categoryType = "ToDevice_ToType";
                string categoryState = "ToDevice_State";
                string label = "PhoneTransfer_Type";
                string label2 = "PhoneTransfer_Model";
                string label3 = "PhoneTransfer_State";
                string transferType = sourceDevice.DeviceInfo.OSPlatform.ToString() + "To" + destDevice.DeviceInfo.OSPlatform.ToString();
                string deleteTask = chkErase.Checked ? "DeleteTrans" : "MergeTrans";
                string allAction = "Success";
                if (e.Result == SyncResult.Success)
                {
                    // Performs the restart that Device_Shutdowning vetoed during the transfer.
                    // blockingReboot is cleared first so this request is not cancelled too.
                    if (destDeviceNeedReboot)
                    {
                        blockingReboot = false;
                        // Events are suppressed while the device restarts, and the finally block
                        // always ends the suppression, even when the restart throws.
                        destDevice.Connection.BeginPreventEvents(PreventingEvents.WaitReady | PreventingEvents.OAIDisk | PreventingEvents.AutodetectedPort);

                        try
                        {
                            lblMessage.Visible = true;
                            lblMessage.Text = string.Format(ML.GetText("INF_Transfer_IOSSMS_Success", "The destination phone is restarting, please wait."), destDevice.DeviceInfo.DisplayName);

                            // Waits for the device to be ready again only if the shutdown request
                            // itself succeeded.
                            if (destDevice.Connection.Shutdown(DeviceShutdownKind.Restart).WaitDone())
                                destDevice.Connection.WaitReady(WaitReadyState.DeviceWorking, Program.MainForm.Handle, ConnectionOptions.AckReady).WaitDone();

                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLine(ex.Message, LogLevel.Error);

                        }
                        finally
                        {
                            destDevice.Connection.EndPreventEvents(false);
                        }

                    }
                    string type = sourceDevice.DeviceInfo.OSPlatform.ToString() + "To" + destDevice.DeviceInfo.OSPlatform.ToString();
                    SimpleDataCollectHelper.CollectExpData("PhoneTransfer_Complete", SimpleDataCollectHelper.GetKeyValuePair("PhoneTransfer_Type", type), SimpleDataCollectHelper.GetKeyValuePair("PhoneTransfer_Model", chkErase.Checked ? "DeleteTrans" : "MergeTrans"));
                    allAction = "Success";
                    PhoneTransferForm.Instance.CurrentStep = TransferStep.Transfered;
                    pbTransfer.Value = 100;
                    lblContentMessage.Text = ML.GetText("INF_TransferFinished", "The Transfer is finished.");
                    lblMessage.Text = ML.GetText("INF_TransferFinished", "The Transfer is finished.");
                }
                else
                {
                    PhoneTransferForm.Instance.CurrentStep = TransferStep.Transfered;
                    lblContentMessage.Text = ML.GetText("INF_TransferCancelled", "Transfer Cancelled.");
                    lblMessage.Text = ML.GetText("INF_TransferCancelled", "Transfer Cancelled.");
                    allAction = "Cancel";
                }
                // Analytics keys are prefixed with the source platform name and sent on a
                // background thread.
                Dictionary<string, string> toSourceDic = new Dictionary<string, string>();
                toSourceDic.Add(platform + label, transferType);
                toSourceDic.Add(platform + label2, deleteTask);
                toSourceDic.Add(platform + label3, allAction);
                GACollectHelper.CollectDataByThread(platform + "ToolboxTo", toSourceDic);

                Dictionary<string, string> toDestDic = new Dictionary<string, string>();
                toDestDic.Add(platform + categoryType, deviceCategory);
                toDestDic.Add(platform + categoryState, allAction);
                GACollectHelper.CollectDataByThread(platform + "MediaTo", toDestDic);
            }
        }

        public void ShowRestartMessage(object state)
        {
            // state is an object and is turned into text with ToString, so any value can be
            // passed.
            string msg = state.ToString();
            MsgBox.ShowWarn(this, msg);

        }

        /// <summary>
        /// Only removal of the destination reacts. It is marshalled to the UI thread, then a
        /// warning is shown and the form closes.
        /// </summary>
        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            if (device == destDevice)
            {
                SafeInvoke(() =>
                {

                    MsgBox.ShowWarn(this, ML.GetText("INF_Disconnect", "Device disconnected!"));
                    PhoneTransferForm.Instance.Close();
                });
            }
        }

        /// <summary>
        /// Used by the erase and restore tasks, whose steps arrive off the UI thread.
        /// </summary>
        public void OnCheckSaveStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            SafeInvoke(new IAsyncTaskStepEventHandler(OnSafeCheckSaveStepChanged), sender, e);
        }

        /// <summary>
        /// Handled is set before any dialog opens. In every prompt below, declining sets e.Cancel
        /// and cancels whichever tasks exist. The return statements inside the lambda leave only
        /// the lambda.
        /// </summary>
        public void OnSafeCheckSaveStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            e.Handled = true;
            SafeInvoke(() =>
            {
                switch (e.Name)
                {
                    // The password the user types is passed back to the task through e.UserValue.
                    case "BackupWillEncrypt":
                        {
                            string text = ML.GetText("INF_Transfer_IOSSMS_BackupEncryptError", "Encypt iPhone backup must be disabled before transfer SMS,Contacts,Calendars.");
                            string msg = ML.GetText("INF_CancelRetryError", "Skip the process may cause the failure of data transferring.");

                            string message = text + Environment.NewLine + msg;
                            string link = Global.urlInBundleForKey("HowToUnlockiTunesBackupPageURL");
                            // Used when the bundle has no help link for this key.
                            if (string.IsNullOrEmpty(link))
                            {
                                link = "http://cbs." + Application.CompanyName + ".example/go.php?m=ck&pid=" + Syromex.CBS.CustomizeClient.PID + "&num=10";
                            }
                            string howto = ML.GetText("INF_HowToUnlock", "How to unlock?");

                            using (var form = new PasswordMessageForm(message, ML.GetText("INF_Message", "Information"), MessageBoxIcon.Information, howto, link))
                            {
                                if (form.ShowDialog(this) == DialogResult.OK)
                                {
                                    e.UserValue = form.Input;
                                }
                                else
                                {
                                    e.Cancel = true;
                                    if (null != eraseTask)
                                        eraseTask.Cancel();
                                    if (null != asyncTask)
                                        asyncTask.CancelAll();
                                }
                            }
                            break;
                        }
                    case "ChangeBackupPassword":
                        {
                            if (e.Status == TaskCompletedStatus.Error)
                            {
                                MsgBox.ShowError("Remove Backup Password Error." + Environment.NewLine + e.ErrorText);
                            }
                        }
                        break;
                    // During transfer, before the SMS step has finished, the user is asked to set
                    // the helper as the default SMS app. After that, if it was changed, they are
                    // asked to restore the original. Any other state counts as declined and
                    // cancels the tasks.
                    case "ChangeSmsApp":
                        {
                            DialogResult dlgResult;
                            if (PhoneTransferForm.Instance.CurrentStep == TransferStep.Transfering && (null == asyncTask || asyncTask.SmsStepState != SmsStepStates.Transfered))
                            {
                                dlgResult = ShowSetDefaultSMSMessageBox();
                                if (dlgResult == DialogResult.OK)
                                {
                                    isChangedDefaultSMSApp = true;
                                }
                            }
                            else if (isChangedDefaultSMSApp)
                            {
                                dlgResult = ShowRestoreDefaultSMSMessageBox();
                            }
                            else
                            {
                                dlgResult = DialogResult.Cancel;
                            }
                            if (dlgResult != DialogResult.OK)
                            {
                                e.Cancel = true;
                                if (null != eraseTask)
                                    eraseTask.Cancel();
                                if (null != asyncTask)
                                    asyncTask.CancelAll();
                            }
                        }
                        break;
                    case "FindMyiPhone":
                        {
                            string warn = ML.GetText("INF_Transfer_IOSSMS_FindMyiPhoneError", "Find My iPhone must be disabled before transfer SMS.");
                            string link = Global.urlInBundleForKey("HowToCloseFindMyiPhonePageURL");
                            if (string.IsNullOrEmpty(link))
                            {
                                link = "http://cbs." + Application.CompanyName + ".example/go.php?m=ck&pid=" + Syromex.CBS.CustomizeClient.PID + "&num=11";
                            }
                            string howto = ML.GetText("INF_HowToCloseFindMyiphone", "How to Close Find my iphone?");
                            using (var form = new TunesGo.Dialogs.PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), warn, howto, link))
                            {
                                if (form.ShowDialog(this) != DialogResult.OK)
                                {
                                    e.Cancel = true;
                                    if (null != eraseTask)
                                        eraseTask.Cancel();
                                    if (null != asyncTask)
                                        asyncTask.CancelAll();
                                }
                            }
                        }
                        break;
                    // On iOS 12.1.1 or later this step shows the passcode warning once. On other
                    // versions only a successful step updates the label to the restarting message.
                    case "reboot":
                        {
                            if(isIOS1211)
                            {
                                if(isShowForm)
                                {
                                    return;
                                }
                                isShowForm = true;
                                MsgBox.ShowWarn(this, string.Format(ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), destDevice.DeviceInfo.DisplayName));
                            } else
                            {
                                if(e.Status != TaskCompletedStatus.Success)
                                {
                                    return;
                                }
                                lblMessage.Text = string.Format(ML.GetText("INF_Transfer_IOSSMS_Success", "The destination phone is restarting, please wait."), destDevice.DeviceInfo.DisplayName);
                                return;
                            }
                        }
                        break;
                    // Covers the passcode warning for versions below 12.1.1. It shares isShowForm
                    // with the "reboot" step, so only one of the two warnings ever appears.
                    case "NeedUnlock":
                        {
                            if (!isIOS1211 && !isShowForm)
                            {
                                isShowForm = true;
                                MsgBox.ShowWarn(this, string.Format(ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "MobileTrans could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), destDevice.DeviceInfo.DisplayName));
                            }
                        }
                        break;
                    default:
                        return;
                }
            });
        }

        /// <summary>
        /// Steps run in order: registration check, space check, building the item list, then the
        /// Transfering step. Each early return leaves the step unchanged.
        /// </summary>
        private void TransferData()
        {
            try
            {
                if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("PhoneTransfer"), this, "PhoneTransfer"))
                    return;
                if (!CheckDestDeviceSpace())
                {
                    MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                    return;
                }


                transferItems = new List<TransferContentsItem>();
                if (transferMusicItem.IsSelected)
                {
                    // Titles switch to "(0/N)" form so that progress can be shown per item.
                    this.transferMusicItem.TitleText = string.Format(transferMusicItem.Title, "(0/" + transferMusicItem.TotalCount.ToString() + ")");
                    transferItems.Add(this.transferMusicItem);
                }

                if (transferVideoItem.IsSelected)
                {
                    this.transferVideoItem.TitleText = string.Format(transferVideoItem.Title, "(0/" + transferVideoItem.TotalCount.ToString() + ")");
                    transferItems.Add(this.transferVideoItem);
                }
                if (transferPlaylistItem.IsSelected)
                {
                    this.transferPlaylistItem.TitleText = string.Format(transferPlaylistItem.Title, "(0/" + transferPlaylistItem.TotalCount.ToString() + ")");
                    transferItems.Add(this.transferPlaylistItem);
                }

                if (transferPhotoItem.IsSelected)
                {
                    this.transferPhotoItem.TitleText = string.Format(transferPhotoItem.Title, "(0/" + transferPhotoItem.TotalCount.ToString() + ")");
                    transferItems.Add(this.transferPhotoItem);
                }

                // Reached when no item is selected.
                if (transferItems.Count <= 0)
                {
                    MsgBox.ShowInfo(ML.GetText("INF_SelectTransferItem", "Selected Transfer Item Please."));
                    return;
                }
                PhoneTransferForm.Instance.CurrentStep = TransferStep.Transfering;
                if (chkErase.Checked)
                {

                    // Shows the erase label at once, using the bar's current value.
                    lblMessage.Text = string.Format(ML.GetText("INF_EraseMessage", "Deleting data from {0} {1}%..."), destDevice.DeviceInfo.DisplayName, this.pbTransfer.Value);
                }
                TransItemDetails();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private void LoadSmsCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(() =>
            {
                if (e.Result == SyncResult.Success && string.IsNullOrEmpty(e.ErrorText))
                {
                    TransItemDetails();
                    return;
                }
                PhoneTransferForm.Instance.CurrentStep = TransferStep.Transfered;
            });
        }

        IMobileRestoreMode restoreMode = null;

        /// <summary>
        /// The capability test needs every bit of RestoreModeSwitch to be set. restoreMode is kept
        /// whenever the cast succeeds, and task_Completed checks only that.
        /// </summary>
        private void TransItemDetails()
        {

            try
            {
                bool supportRestoreMode = (destDevice.Capacitabilities & DeviceCapacitabilities.RestoreModeSwitch) == DeviceCapacitabilities.RestoreModeSwitch;
                restoreMode = destDevice as IMobileRestoreMode;
                if (supportRestoreMode && null != restoreMode)
                {
                    restoreMode.EnterRestoreMode();
                }
                DisableTransferItem(false);
                if (chkErase.Checked)
                {
                    EraseDestDeviceData();
                }
                else
                {
                    this.asyncTask = new TransferTask(sourceDevice, destDevice, transferItems, chkErase.Checked);
                    this.asyncTask.OnCurrentStepChanged += OnSafeCheckSaveStepChanged;
                    this.asyncTask.ProgressChanged += task_ProgressChanged;
                    this.asyncTask.TransferDataFinished += asyncTask_TransferDataFinished;
                    this.asyncTask.Completed += task_Completed;
                    this.asyncTask.Start();
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Handlers are attached before Start so that no early event is missed.
        /// </summary>
        private void EraseDestDeviceData()
        {
            eraseTask = new EraseDestDeviceDataTask(destDevice, transferItems);
            eraseTask.OnCurrentStepChanged += OnCheckSaveStepChanged;
            eraseTask.Completed += eraseTask_Completed;
            eraseTask.ProgressChanged += eraseTask_ProgressChanged;
            if (null != eraseTask)
            {
                eraseTask.Start();
            }
        }

        /// <summary>
        /// true unlocks selection and hides the progress label. false locks it and shows the
        /// transfer-in-progress heading.
        /// </summary>
        private void DisableTransferItem(bool enable)
        {
            this.transferMusicItem.Enabled = enable;
            this.transferPhotoItem.Enabled = enable;
            this.transferPlaylistItem.Enabled = enable;
            this.transferVideoItem.Enabled = enable;
            this.chkErase.Enabled = enable;
            this.lblMessage.Visible = !enable;
            if (enable)
            {
                lblContentMessage.Text = string.Format(ML.GetText("INF_SelectTransferItem", "Select contents you want to transfer:"));
            }
            else
            {
                lblContentMessage.Text = string.Format(ML.GetText("INF_CopyingData", "Transferring data to {0}..."), destDevice.DeviceInfo.DisplayName);
            }
        }

        /// <summary>
        /// Asks for confirmation only while both devices are online. If either is offline it
        /// cancels without asking. It returns false only when the user declines.
        /// </summary>
        public bool CancelAll()
        {
            if (sourceDevice.Connection.IsOnline && destDevice.Connection.IsOnline)
            {
                if (MsgBox.ShowQuestion(ML.GetText("INF_ComfirmToCancelTrans", "Are you sure to Cancel Trans Action?")) != DialogResult.Yes)
                {
                    return false;
                }
            }
            if (null != eraseTask)
                eraseTask.Cancel();
            if (null != asyncTask)
                asyncTask.Cancel();
            PhoneTransferForm.Instance.CurrentStep = TransferStep.Canceled;
            return true;
        }

        /// <summary>
        /// Both SMS dialogs return the raw dialog result, and the ChangeSmsApp step treats anything
        /// but OK as declined.
        /// </summary>
        private DialogResult ShowSetDefaultSMSMessageBox()
        {
            DialogResult result;
            string title = ML.GetText("INF_Message", "Information");
            string messageText = ML.GetText("INF_NeedSetSmsApp", "Please authorize TunesGo Connector as the default app to transfer messages.");
            string imgSkin = "imgSetTGAppSendSMS";
            using (var form = new AndroidOperationNavForm(title, imgSkin, messageText))
            {
                result = form.ShowDialog(this);
            }
            return result;
        }

        private DialogResult ShowRestoreDefaultSMSMessageBox()
        {
            DialogResult result;
            string title = ML.GetText("INF_Message", "Information");
            string messageText = ML.GetText("INF_NeedRestoreSmsApp", "Please restore default message app to the original one.");
            string imgSkin = "imgSetDefaultSMSAPP";
            using (var form = new AndroidOperationNavForm(title, imgSkin, messageText))
            {
                result = form.ShowDialog(this);
            }
            return result;
        }

        /// <summary>
        /// Removes the static DeviceRemoved handler and the device hook, which would otherwise keep
        /// this page reachable after it closes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
                if (destDevice != null)
                    destDevice.Connection.Shutdowning -= Device_Shutdowning;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All four items start selected and transferable, and the Transfer button starts disabled
        /// until PrepareFinished enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkErase = new DORLAVIO.Ctrls.GCheckBox();
            this.btnBack = new DORLAVIO.Ctrls.GButton();
            this.btnTransfer = new DORLAVIO.Ctrls.GButton();
            this.panelSizeCal = new DORLAVIO.Ctrls.GPanel();
            this.lblPhoneSizeMsg = new DORLAVIO.Ctrls.GLabel();
            this.pbTransfer = new DORLAVIO.Ctrls.GProgressBar();
            this.lblContentMessage = new DORLAVIO.Ctrls.GLabel();
            this.lblMessage = new DORLAVIO.Ctrls.GLabel();
            this.imgLoading = new DORLAVIO.Ctrls.GImage();
            this.transferMusicItem = new TunesGo.DeviceRes.Transfer.MusicTransferItem();
            this.transferPhotoItem = new TunesGo.DeviceRes.Transfer.PhotoTransferItem();
            this.transferVideoItem = new TunesGo.DeviceRes.Transfer.VideoTransferItem();
            this.transferPlaylistItem = new TunesGo.DeviceRes.Transfer.PlaylistTransferItem();
            this.panelSizeCal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // chkErase
            // 
            this.chkErase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkErase.AutoSize = true;
            this.chkErase.Location = new System.Drawing.Point(50, 415);
            this.chkErase.Name = "chkErase";
            this.chkErase.Size = new System.Drawing.Size(218, 21);
            this.chkErase.TabIndex = 9;
            this.chkErase.TabStop = true;
            this.chkErase.Text = "Erase content on phone then Transfer";
            this.chkErase.Click += new System.EventHandler(this.chkErase_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnBack.Location = new System.Drawing.Point(440, 410);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(137, 31);
            this.btnBack.TabIndex = 8;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnTransfer
            // 
            this.btnTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTransfer.BackgroundSkin = "BlueButton";
            this.btnTransfer.Enabled = false;
            this.btnTransfer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnTransfer.Location = new System.Drawing.Point(592, 410);
            this.btnTransfer.Name = "btnTransfer";
            this.btnTransfer.Size = new System.Drawing.Size(137, 31);
            this.btnTransfer.TabIndex = 7;
            this.btnTransfer.Text = "Transfer";
            this.btnTransfer.Click += new System.EventHandler(this.btnTransfer_Click);
            // 
            // panelSizeCal
            // 
            this.panelSizeCal.BackColor = System.Drawing.Color.Transparent;
            this.panelSizeCal.GControls.Add(this.lblPhoneSizeMsg);
            this.panelSizeCal.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSizeCal.Location = new System.Drawing.Point(0, 490);
            this.panelSizeCal.Name = "panelSizeCal";
            this.panelSizeCal.Size = new System.Drawing.Size(763, 20);
            this.panelSizeCal.TabIndex = 6;
            // 
            // lblPhoneSizeMsg
            // 
            this.lblPhoneSizeMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPhoneSizeMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblPhoneSizeMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPhoneSizeMsg.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPhoneSizeMsg.Location = new System.Drawing.Point(0, 0);
            this.lblPhoneSizeMsg.Name = "lblPhoneSizeMsg";
            this.lblPhoneSizeMsg.Size = new System.Drawing.Size(763, 20);
            this.lblPhoneSizeMsg.TabIndex = 1;
            this.lblPhoneSizeMsg.Text = "Calculating the target device.";
            this.lblPhoneSizeMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbTransfer
            // 
            this.pbTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbTransfer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbTransfer.ForeColor = System.Drawing.Color.Transparent;
            this.pbTransfer.Location = new System.Drawing.Point(0, 476);
            this.pbTransfer.Name = "pbTransfer";
            this.pbTransfer.Size = new System.Drawing.Size(763, 14);
            this.pbTransfer.TabIndex = 5;
            this.pbTransfer.TabStop = false;
            this.pbTransfer.Visible = false;
            // 
            // lblContentMessage
            // 
            this.lblContentMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.lblContentMessage.Font = new System.Drawing.Font("Tahoma", 12F);
            this.lblContentMessage.Location = new System.Drawing.Point(42, 30);
            this.lblContentMessage.Name = "lblContentMessage";
            this.lblContentMessage.Size = new System.Drawing.Size(669, 19);
            this.lblContentMessage.TabIndex = 4;
            this.lblContentMessage.Text = "Select contents you want to transfer:";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMessage.Location = new System.Drawing.Point(0, 456);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(763, 20);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Transferring data 0%...";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMessage.Visible = false;
            // 
            // imgLoading
            // 
            this.imgLoading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgLoading.Location = new System.Drawing.Point(596, 413);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(25, 25);
            this.imgLoading.SkinName = "loadingAnimateEx";
            // 
            // transferMusicItem
            // 
            this.transferMusicItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.transferMusicItem.CanTransfer = true;
            this.transferMusicItem.DestFileSize = ((long)(0));
            this.transferMusicItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferMusicItem.ImageIconSkin = "imgMusicTransfer";
            this.transferMusicItem.ImgSelectedIconShow = false;
            this.transferMusicItem.ImgSelectedIconSkin = "imgItemNotSelectedIcon";
            this.transferMusicItem.IsSelected = true;
            this.transferMusicItem.IsSourceLoaded = false;
            this.transferMusicItem.Location = new System.Drawing.Point(46, 129);
            this.transferMusicItem.Name = "transferMusicItem";
            this.transferMusicItem.ShowLoadingAnimate = true;
            this.transferMusicItem.Size = new System.Drawing.Size(130, 120);
            this.transferMusicItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferMusicItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferMusicItem.TabIndex = 1;
            this.transferMusicItem.TabStop = true;
            this.transferMusicItem.Title = "Musics {0}";
            this.transferMusicItem.TitleText = "Musics ";
            this.transferMusicItem.TotalCount = 0;
            this.transferMusicItem.TotalFileSize = ((long)(0));
            this.transferMusicItem.TransferedFileCount = 0;
            // 
            // transferPhotoItem
            // 
            this.transferPhotoItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.transferPhotoItem.CanTransfer = true;
            this.transferPhotoItem.DestFileSize = ((long)(0));
            this.transferPhotoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPhotoItem.ImageIconSkin = "imgPhotoTransfer";
            this.transferPhotoItem.ImgSelectedIconShow = false;
            this.transferPhotoItem.ImgSelectedIconSkin = "imgItemNotSelectedIcon";
            this.transferPhotoItem.IsSelected = true;
            this.transferPhotoItem.IsSourceLoaded = false;
            this.transferPhotoItem.Location = new System.Drawing.Point(592, 129);
            this.transferPhotoItem.Name = "transferPhotoItem";
            this.transferPhotoItem.ShowLoadingAnimate = true;
            this.transferPhotoItem.Size = new System.Drawing.Size(130, 120);
            this.transferPhotoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPhotoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferPhotoItem.TabIndex = 1;
            this.transferPhotoItem.TabStop = true;
            this.transferPhotoItem.Title = "Photos {0}";
            this.transferPhotoItem.TitleText = "Photos ";
            this.transferPhotoItem.TotalCount = 0;
            this.transferPhotoItem.TotalFileSize = ((long)(0));
            this.transferPhotoItem.TransferedFileCount = 0;
            // 
            // transferVideoItem
            // 
            this.transferVideoItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.transferVideoItem.CanTransfer = true;
            this.transferVideoItem.DestFileSize = ((long)(0));
            this.transferVideoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferVideoItem.ImageIconSkin = "imgVideoTransfer";
            this.transferVideoItem.ImgSelectedIconShow = false;
            this.transferVideoItem.ImgSelectedIconSkin = "imgItemNotSelectedIcon";
            this.transferVideoItem.IsSelected = true;
            this.transferVideoItem.IsSourceLoaded = false;
            this.transferVideoItem.Location = new System.Drawing.Point(224, 129);
            this.transferVideoItem.Name = "transferVideoItem";
            this.transferVideoItem.ShowLoadingAnimate = true;
            this.transferVideoItem.Size = new System.Drawing.Size(130, 120);
            this.transferVideoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferVideoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferVideoItem.TabIndex = 1;
            this.transferVideoItem.TabStop = true;
            this.transferVideoItem.Title = "Videos {0}";
            this.transferVideoItem.TitleText = "Videos ";
            this.transferVideoItem.TotalCount = 0;
            this.transferVideoItem.TotalFileSize = ((long)(0));
            this.transferVideoItem.TransferedFileCount = 0;
            // 
            // transferPlaylistItem
            // 
            this.transferPlaylistItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.transferPlaylistItem.CanTransfer = true;
            this.transferPlaylistItem.DestFileSize = ((long)(0));
            this.transferPlaylistItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPlaylistItem.ImageIconSkin = "imgPlaylistTransfer";
            this.transferPlaylistItem.ImgSelectedIconShow = false;
            this.transferPlaylistItem.ImgSelectedIconSkin = "imgItemNotSelectedIcon";
            this.transferPlaylistItem.IsSelected = true;
            this.transferPlaylistItem.IsSourceLoaded = false;
            this.transferPlaylistItem.Location = new System.Drawing.Point(409, 129);
            this.transferPlaylistItem.Name = "transferPlaylistItem";
            this.transferPlaylistItem.ShowLoadingAnimate = true;
            this.transferPlaylistItem.Size = new System.Drawing.Size(130, 120);
            this.transferPlaylistItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
            this.transferPlaylistItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
            this.transferPlaylistItem.TabIndex = 1;
            this.transferPlaylistItem.TabStop = true;
            this.transferPlaylistItem.Title = "Playlist {0}";
            this.transferPlaylistItem.TitleText = "Playlist ";
            this.transferPlaylistItem.TotalCount = 0;
            this.transferPlaylistItem.TotalFileSize = ((long)(0));
            this.transferPlaylistItem.TransferedFileCount = 0;
            // 
            // TransferPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.chkErase);
            this.GControls.Add(this.btnTransfer);
            this.GControls.Add(this.btnBack);
            this.GControls.Add(this.panelSizeCal);
            this.GControls.Add(this.pbTransfer);
            this.GControls.Add(this.lblContentMessage);
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.transferMusicItem);
            this.GControls.Add(this.transferPhotoItem);
            this.GControls.Add(this.transferVideoItem);
            this.GControls.Add(this.transferPlaylistItem);
            this.GControls.Add(this.imgLoading);
            this.Name = "TransferPage";
            this.Size = new System.Drawing.Size(763, 510);
            this.Load += new System.EventHandler(this.TransferPage_Load);
            this.panelSizeCal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
