/*
 * Shows a two-page wizard for a device found in recovery mode. The automatic page's Repair button
 * asks the device connection to shut down out of recovery, and a link switches to a page of manual
 * button steps. The wizard is re-centered on every resize, and all texts are localized on language
 * change.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;

using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Connection
{
    public partial class iOSRecoveryPage : BasePage
    {
        public iOSRecoveryPage(ZALRELIN.Device.IMobileDevice device)
        {
            this.InitializeComponent();
            recoveryPages.ActivePage = autoPage;
            this.device = device;
            // Runs once here because SizeChanged is hooked only afterwards, so the initial size
            // would otherwise leave the wizard at its designer position.
            this.Adjust();

            this.SizeChanged += new EventHandler(iOSRecoveryPage_SizeChanged);
        }

        void iOSRecoveryPage_SizeChanged(object sender, EventArgs e)
        {
              this.Adjust();
        }

        private void llbJumpManufaturePage_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            this.recoveryPages.ActivePage = this.manualPage;
        }

        private void btnRepaire_Click(object sender, EventArgs e)
        {
            device.Connection.Shutdown(DeviceShutdownKind.ShutdownRecovery, null, null);
        }

        private void recoveryPages_PageChanged(object sender, EventArgs e)
        {
            // The title label belongs to one page at a time, so it is moved onto the newly active
            // page to stay visible.
            this.lbRecoveryStatusTitle.Parent = (IGControlContainer)this.recoveryPages.ActivePage;
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            lbRecoveryStatusTitle.Text = ML.GetText("INF_lbRecoveryStatusTitle", "Connection failed. Recovery Mode detected.");
            lbRecoveryDescription.Text = ML.GetText("INF_lbRecoveryDescription", "One-click to exit the Rocovery Mode");
            btnRepair.Text = ML.GetText("INF_btnRepaire", "Fix");

            lblJumpManualPage.Text = ML.GetText("INF_llbJumpManufaturePage", "Cannot exit the Rocovery Mode? Please do it manually.");
            lbManufatureSetp1.Text = ML.GetText("INF_lbManufatureSetp1", "hold down the home and power button for about 15 seconds, this shuts off the iPhone");
            lbManufatureSetp2.Text = ML.GetText("INF_lbManufatureSetp2", "Press and hold the power button for 10 seconds.");
            this.lbRecoveryModeOr.Text = ML.GetText("INF_lbRecoveryModeOr", "Or");
        }

        #region  private method
        private void Adjust()
        {
            // Centers horizontally only: a 1013-pixel-wide page with the 913-pixel wizard gives
            // Left = 50.
            this.recoveryPages.Left = (this.Width - this.recoveryPages.Width) / 2;
        }

        #endregion
    }
}
