/*
 * Shows progress while a device connects. The owner pushes step text through StepInfo and bar
 * values through Progress. The device label and the Android-only link are refreshed when the base
 * page reports a device change and whenever the page becomes visible. Cancel asks the device
 * connection to stop and then raises CancelConnectEvent. The link lets the user record the
 * device's ID in configuration as a non-phone device and asks the main form to remove it.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;


namespace TunesGo.Connection
{
    public partial class ConnectingPage : BasePage
    {
        /// <summary>
        /// Raised after CancelConnect has been called on the device, if there is one, with the
        /// click's sender arguments.
        /// </summary>
        public event EventHandler CancelConnectEvent;

        public ConnectingPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            // The bar and the scan image occupy the same rectangle in the designer, so only one of
            // them is shown.
            pbProgress.Visible = true;
            imgScan.Visible = false;
            pbProgress.ShowPercent = false;

            Adjust();

            lklabNotPhone.ForeColor = lklabNotPhone.LinkColor = Global.FontForeColor;
        }

        public string StepInfo
        {
            set
            {
                lblState.Text = value;
            }
        }

        public int Progress
        {
            set
            {
                // Out-of-range values are dropped silently: with a range of 0 to 100, setting 150
                // leaves the bar at its previous value.
                if (value >= pbProgress.Minimum && value <= pbProgress.Maximum)
                {
                    pbProgress.Value = value;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void DeviceChangedHander()
        {
            base.DeviceChangedHander();
            UpdateUI();
        }

        void UpdateUI()
        {
            // Without a device the label keeps its designer text or the last StepInfo.
            if (this.device != null)
            {
                lblState.Text = string.Format(DORLAVIO.Localization.ML.GetText("INF_DeviceConnecting1",
                                                             "Connecting your {0} "),
                                                             this.device.Connection.DeviceInfo.DisplayName
                                                             );

                lklabNotPhone.Visible = (this.device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android);
                // Moves Cancel 5 px below the link so they do not overlap; Top is not restored
                // when the link is hidden again.
                if (lklabNotPhone.Visible) btnCancel.Top = lklabNotPhone.Bottom + 5;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.device != null)
            {
                this.device.Connection.CancelConnect();
            }

            if (CancelConnectEvent != null)
                CancelConnectEvent(this, e);
        }

        private void lklabNotPhone_LinkClicked(object sender, DORLAVIO.Ctrls.GLinkLabelLinkClickedEventArgs e)
        {

            DialogResult result = MsgBox.Show(DORLAVIO.Localization.ML.GetText("INF_NotPhoneDeviceConfirm", 
                                                                "I have no this Android device, never to connect it again."), 
                                              MessageBoxButtons.YesNo, 
                                              MessageBoxIcon.Question, 
                                              DORLAVIO.Localization.ML.GetText("INF_Forget", "Forget"), 
                                              DORLAVIO.Localization.ML.GetText("INF_Cancel", "Cancel"),
                                              "");
            // Any answer other than Yes leaves the configuration untouched.
            if (result != DialogResult.Yes) return;

            string nonPhoneIds = TGConfig.AppConfig.System.NonPhoneDeviceID;
            // IDs are kept as one semicolon-separated string: an existing "A" plus a new "B" gives
            // "A;B", and the first ID is stored alone with no leading separator.
            if (!string.IsNullOrEmpty(nonPhoneIds))
            {
                nonPhoneIds = nonPhoneIds + ";" + this.device.Connection.DeviceInfo.Id;
            }
            else nonPhoneIds = this.device.Connection.DeviceInfo.Id;

            TGConfig.AppConfig.System.NonPhoneDeviceID = nonPhoneIds;

            // The ID is saved first, then the main form is asked to drop the device.
            if (Program.MainForm != null) Program.MainForm.NoPhoneDeviceRemove(this.device);
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // Only the link text is relocalized here; the other labels are rewritten by UpdateUI
            // or StepInfo.
            lklabNotPhone.Text = DORLAVIO.Localization.ML.GetText("INF_NotThisDevice",
                                                         "Report wrong devices");
        }

        private void ConnectingPage_SizeChanged(object sender, EventArgs e)
        {
            Adjust();
        }

        private void Adjust()
        {
            // Centers the panel the same way as the error page: a width of 1113 with the 913-wide
            // panel gives Left = 100.
            pnlBk.Left = (this.Width - pnlBk.Width) / 2;
        }

        private void ConnectingPage_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshing on each show makes the text match whatever device the page holds at that
            // moment.
            if (this.Visible)
            {
                UpdateUI();
            }
        }
    }
}
