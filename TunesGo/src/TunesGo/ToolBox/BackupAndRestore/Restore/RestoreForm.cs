/*
 * Runs a two-page restore wizard and switches its pages through the CurrentRestoreStep setter.
 * That setter builds the backup-selection page lazily and builds one of two restore pages, chosen
 * by the static IsOldVersionPackage flag. For the later steps it passes the step on to that page
 * class's static Instance. The constructor records itself in the static Instance, applies the
 * starting step and then subscribes to device removal. Removing a device whose display name
 * matches the destination shows a warning and closes the form. Closing while Restoring asks the
 * active restore page to cancel and keeps the form open if that fails.
 */
using System;
using System.Windows.Forms;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using TunesGo.ToolBox.BackupAndRestore.Restore;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    public partial class RestoreForm : BaseForm
    {
        #region private fields
        /// <summary>
        /// At most one of restorePage and restore2018Page is built, as IsOldVersionPackage picks;
        /// both are disposed and set to null on returning to SelectBackupFile.
        /// </summary>
        private RestorePage restorePage;
        private Restore2018Page restore2018Page;
        private BackupFileSelectPage backupSelectPage;

        /// <summary>
        /// Passed to every page this form builds, and the reference that removal events are matched
        /// against by display name.
        /// </summary>
        private IMobileDevice destDevide;
        /// <summary>
        /// Must be set before the step becomes LoadBackupItem, because that is when a restore page
        /// receives it; changing it later does not reach a page already built.
        /// </summary>
        private IMobileDevice sourceDevice;

        /// <summary>
        /// Assigned in each constructor, so it refers to the most recently built form.
        /// </summary>
        private static RestoreForm instance;
        private RestoreStep currentRestoreStep;
        #endregion

        #region public properties
        public IMobileDevice DestDevice
        {
            get { return destDevide; }
        }

        public IMobileDevice SourceDevice
        {
            get { return sourceDevice; }
            set { sourceDevice = value; }
        }

        public static RestoreForm Instance
        {
            get { return RestoreForm.instance; }
        }

        /// <summary>
        /// Static, so one value is shared by all forms: true selects RestorePage, false selects
        /// Restore2018Page, and it is read again at each step change and on closing.
        /// </summary>
        public static bool IsOldVersionPackage { get; set; }

        #endregion

        #region public RestoreStep CurrentRestoreStep property
        /// <summary>
        /// Setting a step runs the switch even if the value has not changed; setting LoadBackupItem
        /// twice, for example, calls InitBackupItems twice on the same page.
        /// </summary>
        public RestoreStep CurrentRestoreStep
        {
            get { return this.currentRestoreStep; }
            set
            {
                this.currentRestoreStep = value;

                switch (this.currentRestoreStep)
                {
                    case RestoreStep.SelectBackupFile:
                        {
                            gRestoreWizardControl.ActivePage = gBackupFileSelectWizardPage;
                            if (this.backupSelectPage == null)
                            {
                                // Built once with the destination device and kept for the form's
                                // lifetime; later visits only reactivate it.
                                this.backupSelectPage = new BackupFileSelectPage(destDevide);
                                this.gBackupFileSelectWizardPage.Controls.Add(this.backupSelectPage);
                            }

                            this.backupSelectPage.Dock = DockStyle.Fill;

                            // 判断后删除备份恢复界面，防止restorePage与restore2018Page重复实例化
                            if (this.restorePage != null)
                            {
                                this.restorePage.Dispose();
                                this.restorePage = null;
                            }
                            if (this.restore2018Page != null)
                            {
                                this.restore2018Page.Dispose();
                                this.restore2018Page = null;
                            }
                        }
                        break;
                    case RestoreStep.LoadBackupItem:
                        {
                            if (RestoreForm.IsOldVersionPackage)
                            {
                                if (this.restorePage == null)
                                {
                                    this.restorePage = new RestorePage(sourceDevice, destDevide);
                                    this.restorePage.DoDeviceMonitorReleased += restorePage_DoDeviceMonitorReleased;
                                    this.gRestoreWizardPage.Controls.Add(this.restorePage);
                                }
                                gRestoreWizardControl.ActivePage = gRestoreWizardPage;
                                this.restorePage.Dock = DockStyle.Fill;
                                // Runs on every entry to this step, including when the page
                                // already existed, so the backup list is loaded again each time.
                                this.restorePage.InitBackupItems();
                            }
                            else
                            {
                                if (this.restore2018Page == null)
                                {
                                    this.restore2018Page = new Restore2018Page(sourceDevice, destDevide);
                                    this.restore2018Page.DoDeviceMonitorReleased += restorePage_DoDeviceMonitorReleased;
                                    this.gRestoreWizardPage.Controls.Add(this.restore2018Page);
                                }
                                gRestoreWizardControl.ActivePage = gRestoreWizardPage;
                                this.restore2018Page.Dock = DockStyle.Fill;
                                this.restore2018Page.InitBackupItems();
                            }
                        }
                        break;
                    // These steps go through the page class's static Instance rather than the
                    // field; if Instance is null, the step is only stored. Cancelled has no case
                    // here, so setting it just stores the value.
                    case RestoreStep.SelectRestoreItem:
                    case RestoreStep.Restoring:
                    case RestoreStep.RestoreFinished:
                        {
                            if (RestoreForm.IsOldVersionPackage)
                            {
                                if (RestorePage.Instance != null)
                                {
                                    RestorePage.Instance.SetCurrentPageState(this.currentRestoreStep);
                                }
                            }
                            else
                            {
                                if (Restore2018Page.Instance != null)
                                {
                                    Restore2018Page.Instance.SetCurrentPageState(this.currentRestoreStep);
                                }
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region Device event

        /// <summary>
        /// Shared by both restore page types; after it fires, later device removals no longer warn
        /// or close this form.
        /// </summary>
        void restorePage_DoDeviceMonitorReleased(object sender, EventArgs e)
        {
            DeviceManager.DeviceRemoved -= this.DeviceManager_DeviceRemoved;
        }
        #endregion

        public RestoreForm(IMobileDevice destDevice, RestoreStep step)
        {
            InitializeComponent(); 

            RestoreForm.instance = this;

            this.Text = ML.GetText("INF_Restore", "Restore");
            destDevide = destDevice;
            // Runs before the DeviceRemoved subscription below, so the first page is built before
            // any removal can be handled.
            CurrentRestoreStep = step;

            // Register device events
            DeviceManager.DeviceRemoved += this.DeviceManager_DeviceRemoved;
        }

        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // Queues SafeDeviceRemoved through SafeBeginInvoke, so the comparison and any closing
            // happen later rather than inside the DeviceManager call.
            SafeBeginInvoke(new DeviceListChangedEventHandler(this.SafeDeviceRemoved), device);
        }

        void SafeDeviceRemoved(IMobileDevice device)
        {
            // Matches by DisplayName only, so another removed device with the same display name
            // also closes the form.
            if (device.DeviceInfo.DisplayName == this.destDevide.DeviceInfo.DisplayName)
            {
                MsgBox.ShowWarn(this, ML.GetText("INF_Disconnect", "Device disconnected! Please reconnect your device and try again."));
                //关闭页面
                this.Close();
            }
        }

        private void RestoreForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The check is only made when a restore page exists; without one, closing is never
            // blocked.
            if (this.restorePage != null || this.restore2018Page != null)
            {
                // Only Restoring can block the close; every other step lets it go ahead.
                switch (this.CurrentRestoreStep)
                {
                    case RestoreStep.SelectBackupFile:
                    case RestoreStep.LoadBackupItem:
                    case RestoreStep.SelectRestoreItem:
                    case RestoreStep.RestoreFinished:
                    case RestoreStep.Cancelled:
                        break;
                    case RestoreStep.Restoring:
                        {
                            if (RestoreForm.IsOldVersionPackage)
                            {
                                // If CancelAll returns false, the close is cancelled and the form
                                // stays open; if it returns true, closing continues.
                                if (!this.restorePage.CancelAll())
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                            else
                            {
                                if (!this.restore2018Page.CancelAll())
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                        break;
                }            
            }
        }
    }
}
