/*
 * Hosts a one-page wizard that runs a backup of one device through a BackupPage, and closes itself
 * if that device is disconnected. The constructor builds the page, records the form in a static,
 * and subscribes to device removal; OnFormClosed unsubscribes. On closing, it cancels whatever
 * step the page is in, and keeps the form open if cancelling a running backup fails. It reports an
 * analytics event when the form stayed open at least five seconds. Removal events are moved to the
 * UI thread before the removed device is compared with the source by display name.
 */
namespace TunesGo.ToolBox.BackupAndRestore
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Management;
    using DORLAVIO.Localization;
    using DORLAVIO.Ctrls;

    public partial class BackupForm : BaseForm
    {
        private BackupPage backUpPage;
        private IMobileDevice sourceDevice;
        private IMobileDevice destDevice;
        /// <summary>
        /// Created once on the first InitBackupPage call and reused by later calls; destDevice is
        /// taken from it.
        /// </summary>
        private IBackupFileInfo backupFileInfo;
        Stopwatch stopwatch;

        public static BackupForm Instance { get { return instance; } }
        /// <summary>
        /// Set by each constructor run, so it refers to the most recently created form.
        /// </summary>
        private static BackupForm instance;

        public BackupForm(IMobileDevice sourceDevice)
        {
            InitializeComponent();
            instance = this;

            this.sourceDevice = sourceDevice;
            this.InitBackupPage();

            this.Text = ML.GetText("INF_Backup", "BackUp");

            // Must be matched by the removal in OnFormClosed, or the static event keeps this form
            // alive and calls it after close.
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            stopwatch = new Stopwatch();
            stopwatch.Start();
        }

        protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Does nothing without a source device; otherwise disposes any earlier page before
        /// replacing it.
        /// </summary>
        private void InitBackupPage()
        {
            if (this.sourceDevice != null)
            {
                gBackupWizardPage.Controls.Clear();
                if (this.backUpPage != null)
                {
                    this.backUpPage.Dispose();
                }
                // Stays empty when backupFileInfo already exists, so only the first page gets a
                // computed path.
                string backupPath = string.Empty;
                if (this.backupFileInfo == null)
                {
                    backupPath = ZALRELIN.Device.Backup.Archive.BackupFileManager.GetBackupFilePath(this.sourceDevice);
                    this.backupFileInfo = ZALRELIN.Device.Backup.Archive.BackupFileManager.CreateBackupFileInfo(this.sourceDevice);
                    this.destDevice = this.backupFileInfo.Device;
                }
                this.backUpPage = new BackupPage(this.sourceDevice, this.backupFileInfo, backupPath);
                this.backUpPage.Dock = System.Windows.Forms.DockStyle.Fill;
                gBackupWizardPage.Controls.Add(this.backUpPage);
                this.phoneBackupRestoreWizard.ActivePage = this.gBackupWizardPage;
            }
        }

        /// <summary>
        /// Prepare, BackupCompleted and Cancelled need no cleanup; scanning steps stop loading; an
        /// active backup must agree to cancel.
        /// </summary>
        private void BackupRestoreForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.backUpPage != null)
            {
                switch (this.backUpPage.CurrentBackStep)
                {
                    case BackupStep.Prepare:
                    case BackupStep.BackupCompleted:
                    case BackupStep.Cancelled:
                        break;
                    case BackupStep.ScanFiles:
                    case BackupStep.ScanFilesFinished:
                        this.backUpPage.CalcelLoading();
                        break;
                    case BackupStep.Backing:
                        if (!this.backUpPage.CancelAll())
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                }
            }
            if (stopwatch != null)
            {
                stopwatch.Stop();
                // Integer division: 4999 ms gives 4 and reports nothing, 5000 ms gives 5 and
                // reports.
                if (stopwatch.ElapsedMilliseconds / 1000 >= 5)
                {
                    GACollectHelper.CollectDataByPlatfrom("Tools", "Backup_5s", "", MainForm.CurrentDevice);
                }
            }
        }

        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // Device events may arrive off the UI thread, so the handling is posted to it.
            base.SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceRemoved), new object[] { device });
        }

        private void SafeDeviceRemoved(IMobileDevice device)
        {
            // Devices are matched by display name, so any removed device sharing that name also
            // closes the form.
            if (device.DeviceInfo.DisplayName == this.sourceDevice.DeviceInfo.DisplayName)
            {
                if (this.backUpPage != null)
                {
                    this.backUpPage.CancelTask();
                }
                MsgBox.ShowWarn(this, ML.GetText("INF_Disconnect", "Device disconnected! Please reconnect your device and try again."));
                base.Close();
            }
        }
    }
}
