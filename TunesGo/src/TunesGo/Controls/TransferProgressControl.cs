/*
 * Shows an overlay panel centred in the control with a progress bar, a status label and
 * Cancel/OK/Open Folder buttons for an asynchronous device or media task. Assigning Task resets
 * the UI, starts a half-second timer and subscribes to the task's progress and completion events.
 * Real progress reports drive the bar and reset a tick counter, while the timer nudges the bar
 * forward by one step only when reports stall, stopping below 90 percent. On completion the bar is
 * filled, outcome and failure counts are reported per task kind, and the overlay either stays open
 * with OK/Open Folder or hides itself.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using System.ComponentModel;
using ZALRELIN.Device;
namespace TunesGo.Controls
{
    [ToolboxItem(true)]
    public partial class TransferProgressControl : BasePage
    {
        /// <summary>
        /// Mirrors pbProgress.Value; both are written together so the getter and the bar agree.
        /// </summary>
        private int progressPercentage;
        private IAsyncTask task = null;
        /// <summary>
        /// Number of timer ticks that must pass beyond this count before a virtual step; with the
        /// 500 ms interval the default 2 means one step every 3 ticks, about 1.5 seconds.
        /// </summary>
        private int waitTime = 2;
        private bool hideButtons;
        private Timer virtualProgressTimer;
        /// <summary>
        /// Ticks since the last real progress report or virtual step; reset by task events and
        /// ReSetProgress so virtual progress only advances during silence.
        /// </summary>
        private long timerOut;


        public TransferProgressControl(bool hideButtons = false)
        {
            InitializeComponent();
            // Alpha 200 makes the control a semi-transparent grey layer over whatever lies beneath
            // the centred panel.
            this.BackColor = System.Drawing.Color.FromArgb(200, 242, 242, 242);
            this.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this.hideButtons = hideButtons;
            this.NeedVirtualProgress = true;
        }
       
        /// <summary>
        /// When false, the timer keeps ticking but each tick returns at once, so the bar moves only
        /// on real reports.
        /// </summary>
        public bool NeedVirtualProgress { get; set; }
        

        public int WaitTime
        {
            get { return this.waitTime; }
            set { this.waitTime = value; }
        }


        /// <summary>
        /// Creates the timer without starting it; it is started by InitUI, which the Task setter
        /// calls.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.progressPercentage = 0;
            this.lblProgressInfo.Visible = true;
            // The hideButtons constructor argument only affects Cancel here; OK and Open Folder
            // are still shown by completion handling.
            this.btnCancel.VisibleCore = !this.hideButtons;

            this.AdjustUI();

            if (virtualProgressTimer == null) this.InitVirtualProgressTimer();
        }

        private void InitVirtualProgressTimer()
        {
            virtualProgressTimer = new Timer();
            virtualProgressTimer.Interval = 500;
            virtualProgressTimer.Tick += new EventHandler(virtualProgressTimer_Tick);
            virtualProgressTimer.Enabled = false;
        }

        /// <summary>
        /// Example with WaitTime 2 and Maximum 100: ticks raise timerOut to 3, the check 3 &gt; 2
        /// passes, value 40 gives 40 &lt; 90 so the bar becomes 41 and the counter restarts. The
        /// percentage uses integer division, so with Maximum 200 a value of 179 still counts as 89
        /// and gets one more step.
        /// </summary>
        void virtualProgressTimer_Tick(object sender, EventArgs e)
        {
            if (!NeedVirtualProgress) return;

            timerOut++;

            if (timerOut > waitTime)
            {
                if (this.pbProgress.Value * 100 / this.ProgressMaximum < 90)
                {
                    ProgressPercentage = ProgressPercentage + 1;
                }
                timerOut = 0;
            }
        }

        /// <summary>
        /// Creates the timer lazily because InitUI can run through the Task setter before OnLoad
        /// has created it.
        /// </summary>
        private void StartVirtualProgress()
        {
            if (virtualProgressTimer == null) this.InitVirtualProgressTimer();
            virtualProgressTimer.Enabled = true;

        }

        private void StopVirtualProgress()
        {
            virtualProgressTimer.Enabled = false;
        }

        [Browsable(false)]
        public IAsyncTask Task
        {
            get { return this.task; }
            // InitUI runs before the handlers are attached, so a fresh task always starts from an
            // empty bar with the virtual timer running.
            set
            {
                this.task = value;
                this.InitUI();
                if (this.task is DeviceRes.MediaCommon.TransferTask)
                {
                    // For transfer tasks a virtual step needs 7 ticks, about 3.5 seconds, so the
                    // bar creeps more slowly between real reports.
                    WaitTime = 6;
                }
                this.task.Completed += new SyncCompletedHandler(task_Completed);
                this.task.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(task_ProgressChanged);
            }
        }

        public bool IsCanceled { get; set; }

        public bool IsSuspend { get; set; }

        /// <summary>
        /// The counter is reset on the raising thread before the bar update is marshalled to the UI
        /// thread, so a pending tick does not add a virtual step on top of the real value.
        /// </summary>
        void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.timerOut = 0;
            this.SafeInvoke(new MethodInvoker(() =>
            {
                this.ProgressPercentage = e.ProgressPercentage;
            }));
        }

        /// <summary>
        /// The timer is stopped first so no virtual step can land after the bar is forced to its
        /// maximum.
        /// </summary>
        private void task_Completed(object sender, SyncCompletedEventArgs e)
        {
            StopVirtualProgress();
            SafeInvoke(new MethodInvoker(() =>
            {
                this.pbProgress.Value = this.pbProgress.Maximum;

                if (e.Status == TaskCompletedStatus.Completed)
                {
                    // OK replaces Cancel at the same location, since both buttons share the same
                    // position in the panel.
                    this.btnCancel.Visible = false;
                    this.btnOk.Visible = true;

                    // Branches are tested in order and only the first matching task kind is
                    // reported; each one shows the singular message when exactly one item failed
                    // and the plural one otherwise.
                    if (sender is DeviceRes.MediaCommon.IExportToPC)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        // Export to PC is the only case that shows Open Folder, and it does not
                        // call btnOk_Click, so the overlay stays open for the user to choose.
                        this.btnOpen.Visible = true;
                        var r = sender as DeviceRes.MediaCommon.IExportToPC;
                        if (r.FailedCount > 0)
                        {
                            this.lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string msg = string.Empty;
                            if (r.FailedCount == 1)
                            {
                                msg = ML.GetText("INF_ExportFileFailed", "{0} file failed to export!");
                            }
                            else
                            {
                                msg = ML.GetText("INF_ExportFilesFailed", "{0} files failed to export!");
                            }
                            MsgBox.ShowError(string.Format(msg, r.FailedCount));
                        }
                    }
                    else if (sender is DeviceRes.MediaCommon.ExportMediaToiTunesTask)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        var r = sender as DeviceRes.MediaCommon.ExportMediaToiTunesTask;
                        if (r.FailedCount > 0)
                        {
                            this.lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string msg = string.Empty;
                            if (r.FailedCount == 1)
                            {
                                msg = ML.GetText("INF_ExportFileToOtherDeviceFailed", "{0} file failed to export to other device!");
                            }
                            else
                            {
                                msg = ML.GetText("INF_ExportFilesToOtherDeviceFailed", "{0} files failed to export to other device!");
                            }
                            MsgBox.ShowError(string.Format(msg, r.FailedCount));
                            // With failures the overlay hides itself right after the error box;
                            // without failures it stays open showing OK.
                            this.btnOk_Click(null, null);
                        }
                    }
                    else if (sender is DeviceRes.MediaCommon.ExportToOtherDeviceTask)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        var r = sender as DeviceRes.MediaCommon.ExportToOtherDeviceTask;
                        if (r.FailedCount > 0)
                        {
                            this.lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string msg = string.Empty;
                            if (r.FailedCount == 1)
                            {
                                msg = ML.GetText("INF_ExportFileToOtherDeviceFailed", "{0} file failed to export to other device!");
                            }
                            else
                            {
                                msg = ML.GetText("INF_ExportFilesToOtherDeviceFailed", "{0} files failed to export to other device!");
                            }
                            MsgBox.ShowError(string.Format(msg, r.FailedCount));
                            this.btnOk_Click(null, null);
                        }
                    }

                    else if (sender is DeviceRes.MediaCommon.TransferTask)
                    {
                        var r = sender as DeviceRes.MediaCommon.TransferTask;
                        this.lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                        if (r.TransferFailFiles.Count > 0)
                        {
                            string msg = string.Empty;
                            if (r.TransferFailFiles.Count == 1)
                            {
                                msg = ML.GetText("INF_AddFileToDeviceFailed", "{0} file failed add to device!");
                            }
                            else
                            {
                                msg = ML.GetText("INF_AddFilesToDeviceFailed", "{0} files failed add to device!");
                            }
                            MsgBox.ShowError(string.Format(msg, r.TransferFailFiles.Count));
                            this.btnOk_Click(null, null);
                        }
                    }
                }
                else
                {
                    // Any other status, such as cancellation or failure, ends in btnOk_Click and
                    // hides the overlay; only export-to-other-device tasks explain why.
                    if (sender is DeviceRes.MediaCommon.ExportToOtherDeviceTask)
                    {
                        var r = sender as DeviceRes.MediaCommon.ExportToOtherDeviceTask;

                        // A user cancel sets IsCanceled, which suppresses these step-specific
                        // messages so the user is not told about a failure they caused.
                        if (!IsCanceled)
                        {
                            var taskStep = r.TaskStep;
                            string msg = string.Empty;
                            switch (taskStep)
                            {
                                // These steps are treated as needing no message and fall straight
                                // through to hiding the overlay.
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.DeviceDisconnected:
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.LoadDeviceMedia:
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.BeginConnectDesDevice:
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.LoadDesDeviceMedia:
                                    break;
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.BeginConnectDesDeviceFail:
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.LoadDesDeviceMediaFail:
                                    msg = ML.GetText("INF_DevConnectFailed", "Device connection failed! Reconnect your device and try again.");
                                    MsgBox.ShowInfo(msg);
                                    break;
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.NoMedias:
                                    msg = ML.GetText("INF_Export_NoMusics", "No music found!");
                                    MsgBox.ShowInfo(msg);
                                    break;
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.LoadDeviceMediaFail:
                                    if (r.SourceDevice != null)
                                    {
                                        msg = ML.GetText("INF_DB", "TunesGo cannot read your iDevice. You can feedback the log to us.");
                                        MsgBox.ShowInfo(msg);
                                    }
                                    break;
                                case DeviceRes.MediaCommon.MediaExportImportTaskStep.DesDeviceNoSpace:
                                    if (r.SourceDevice != null)
                                    {
                                        msg = r.DestDevice.DeviceInfo.DisplayName + " ";
                                    }
                                    msg += string.Format(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                                    MsgBox.ShowInfo(msg);
                                    break;
                            }
                        }
                    }
                    this.btnOk_Click(sender, e);
                }
            }
            ));
        }

        /// <summary>
        /// Resets label, bar and buttons to the running state and clears IsCanceled, then starts
        /// the virtual timer.
        /// </summary>
        public void InitUI()
        {
            this.lblProgressInfo.Text = string.Empty;
            this.progressPercentage = 0;
            this.btnOpen.Visible = false;
            this.btnCancel.Visible = true;
            this.btnOk.Visible = false;
            IsCanceled = false;
            this.pbProgress.Value = 0;
            StartVirtualProgress();
        }

        /// <summary>
        /// Writes above ProgressMaximum, or before the window handle exists, are ignored, and
        /// exceptions from the bar are swallowed.
        /// </summary>
        [Browsable(false)]
        public int ProgressPercentage
        {
            get { return this.progressPercentage; }
            set
            {
                try
                {
                    if ((value <= this.ProgressMaximum) && this.IsHandleCreated)
                    {
                        // Export-to-other-device tasks may move the bar backwards, for example
                        // when a new phase starts from zero; every other task only lets the value
                        // rise, so a late report of 30 after 45 is dropped.
                        if (this.task is DeviceRes.MediaCommon.ExportToOtherDeviceTask)
                        {
                            this.pbProgress.Value = value;
                            this.progressPercentage = value;
                        }
                        else if (value > this.pbProgress.Value)
                        {
                            this.pbProgress.Value = value;
                            this.progressPercentage = value;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Unlike the ProgressPercentage setter, this skips the maximum check and the only-rise
        /// rule, so it can move the bar backwards for any task, and it restarts the virtual wait.
        /// </summary>
        public void ReSetProgress(int value)
        {
            try
            {
                this.timerOut = 0;
                this.pbProgress.Value = value;
                this.progressPercentage = value;
            }
            catch { }
        }

        /// <summary>
        /// Value is written before the new maximum; if the bar rejects it, the catch drops the
        /// remaining assignments, maximum included.
        /// </summary>
        public void ReSetProgress(int value, int maxProgress)
        {
            try
            {
                this.timerOut = 0;
                this.pbProgress.Value = value;
                this.progressPercentage = value;
                this.ProgressMaximum = maxProgress;
            }
            catch { }
        }

        /// <summary>
        /// Reads and writes go straight to the bar; the virtual tick and the ProgressPercentage
        /// setter both measure against this value.
        /// </summary>
        [Browsable(false)]
        public int ProgressMaximum
        {
            get { return this.pbProgress.Maximum; }
            set { this.pbProgress.Maximum = value; }

        }

        [Browsable(false)]
        public string ProgressInfo
        {
            get { return this.lblProgressInfo.Text; }
            set { this.lblProgressInfo.Text = value; }

        }

        /// <summary>
        /// Photo tasks are suspended while the confirmation box is open and resumed afterwards
        /// whatever the answer, so a declined cancel lets them continue.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            var strMsg = ML.GetText("INF_Areyousurecancel", "Are you sure you want to cancel?");
            IsCanceled = false;
            if (this.Task is DeviceRes.Photo.AsyncTaskEx)
            {
                (this.Task as DeviceRes.Photo.AsyncTaskEx).Suspending = true;
            }

            if (MsgBox.ShowQuestion(strMsg) == DialogResult.Yes)
            {
                IsCanceled = true;
                StopVirtualProgress();
                if (this.Task != null)
                {
                    this.Task.Cancel();
                }
            }
            if (this.Task is DeviceRes.Photo.AsyncTaskEx)
            {
                (this.Task as DeviceRes.Photo.AsyncTaskEx).Suspending = false;
            }
        }

        /// <summary>
        /// Handlers added here are attached to the Cancel button's Click and run after
        /// btnCancel_Click on every click, whether or not the user confirms.
        /// </summary>
        public event EventHandler CancelEventHandler
        {
            add { this.btnCancel.Click += value; }
            remove { this.btnCancel.Click -= value; }
        }

        private void TransferProgressControl_SizeChanged(object sender, EventArgs e)
        {
            this.AdjustUI();
        }

        /// <summary>
        /// Centres the panel; for the designer size 982 by 577 and panel 526 by 135 this gives
        /// (228, 221), the designer's own location.
        /// </summary>
        public void AdjustUI()
        {
            this.pnlBK.Location = new System.Drawing.Point((Width - this.pnlBK.Width) / 2, (Height - this.pnlBK.Height) / 2);
        }

        /// <summary>
        /// With one finished file that exists, that file is shown in the explorer; an existing path
        /// with more items opens its containing folder; a path that is not an existing file is
        /// opened as a folder.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (this.task is DeviceRes.MediaCommon.IExportToPC)
            {
                var r = (this.task as DeviceRes.MediaCommon.IExportToPC);
                var fullName = r.ExportFilePath;
                if (r.FinishedCount == 1 && System.IO.File.Exists(fullName))
                {
                    Global.ExplorerFile(fullName);
                }
                else if (System.IO.File.Exists(fullName))
                {
                    Global.ExplorerFolder(System.IO.Path.GetDirectoryName(fullName), false);
                }
                else
                {
                    Global.ExplorerFolder(fullName, false);
                }
            }
            this.Hide();
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.btnOpen.Text = ML.GetText("INF_Complete_Browse", "Open Folder");
            // Also replaces the designer text of btnOk, which is set to Cancel there.
            this.btnOk.Text = ML.GetText("INF_OK", "OK");
        }

        /// <summary>
        /// Invoked directly by completion handling with null or task arguments, so it must not
        /// depend on sender or e.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            StopVirtualProgress();
            this.Hide();
        }
    }
}
