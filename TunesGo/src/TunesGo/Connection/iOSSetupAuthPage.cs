/*
 * Shows trust and passcode instructions while a connected device has not yet trusted this
 * computer, and raises ExitSleep once it does. On load it starts an asynchronous wait for the
 * Trusted state and keeps the returned task, so that disposing the page can cancel it. The
 * completion callback clears the task, raises ExitSleep only on success while the page is alive,
 * and then recenters the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Connection
{
    public partial class iOSSetupAuthPage : BasePage
    {
        public event EventHandler ExitSleep;

        /// <summary>
        /// Pending trust wait, or null when none is running; Disposed cancels it only while it is
        /// still set.
        /// </summary>
        private IAsyncTask task = null;

        public iOSSetupAuthPage(ZALRELIN.Device.IMobileDevice device)
        {
            this.InitializeComponent();

            this.device = device;

            this.Disposed += new EventHandler(this.SetupAuthPage_Disposed);
        }

        private void LoadFromDevice(ZALRELIN.Device.IMobileDevice device)
        {
            this.device = device;
            if ((device != null) && (device.DeviceInfo != null))
            {
                task = device.Connection.WaitReady(WaitReadyState.Trusted, Program.MainForm.Handle, ConnectionOptions.None, this.OnDeviceReady, null);
            }
        }

        void SetupAuthPage_Disposed(object sender, EventArgs e)
        {
            if (task != null)
            {
                task.Cancel();
                task = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if ((device != null) && (device.DeviceInfo != null))
            {
                // Skipped when the device or its info is missing, in which case no wait runs and
                // ExitSleep is only reachable through Retry.
                task = device.Connection.WaitReady(WaitReadyState.Trusted, Program.MainForm.Handle, ConnectionOptions.None, this.OnDeviceReady, null);
            }
        }

        private void OnDeviceReady(object sender, SyncCompletedEventArgs e)
        {
            // Cleared first because the wait has finished, so a later dispose does not cancel a
            // completed task.
            task = null;

            if ((e.Result == SyncResult.Success) && !IsDisposed)
            {
                if (ExitSleep != null)
                {
                    SafeInvoke(ExitSleep, this, EventArgs.Empty);
                }
            }
            // Runs after every completion, including a failed one.
            AdjustUI();
        }

        #region  private method
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.glblTip.Text = string.Format(ML.GetText("INF_Trust", "Please tap the Trust pop-up on {0}"), ((device != null) && (device.Connection.DeviceInfo != null)) ? device.Connection.DeviceInfo.DisplayName : string.Empty);
            this.lbSecondInputPsw.Text = ML.GetText("INF_Trust_Step2", "2. For iOS 11 and later version, input passcode to finally confirm.");
            this.btnRetry.Text = ML.GetText("INF_Retry", "Retry");
            this.labNotice.Text = ML.GetText("INF_NoticePopup", "Can‘t see this popup?");
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            device.Connection.RetryAuth((ss, ee) => {
                // Raised from the retry callback without inspecting any result carried by its
                // arguments.
                if (ExitSleep != null)
                {
                    SafeInvoke(ExitSleep, this, EventArgs.Empty);
                }
            }, null);
        }

        void iOSSetupAuthPage_SizeChanged(object sender, EventArgs e)
        {
            AdjustUI();
        }
        void AdjustUI()
        {
            // Centers in both directions: with the designer sizes 913x485 for the page and 741x453
            // for the panel, it lands at (86, 16).
            pnlbk.Location = new Point((this.Width - pnlbk.Width) / 2, (this.Height - pnlbk.Height) / 2);
        }
        #endregion

    }
}
