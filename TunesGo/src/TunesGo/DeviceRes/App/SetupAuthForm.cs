/*
 * Dialog that asks the user to authorize this PC on the phone screen. It localizes its texts when
 * built, and its "Show Again" button asks the device's connection to retry authorization, passing
 * no completion handler and no state.
 */
using System;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.App
{
    public partial class SetupAuthForm : BaseForm
    {
        private IMobileDevice device;

        public SetupAuthForm(IMobileDevice device)
        {
            InitializeComponent();
            // This must run after InitializeComponent because it overwrites the designer texts on
            // controls created there.
            InitLanguage();
            this.device = device;
        }

        private void InitLanguage()
        {
            this.Text = ML.GetText("INF_NeedAuthForm", "Authorization");
            lblTips.Text = ML.GetText("INF_NeedAuthMessage", "Please check your phone screen and authorize this PC as shown below.");
            btnRetry.Text = ML.GetText("INF_ShowAgain", "Show Again");
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            device.Connection.RetryAuth((SyncCompletedHandler)null, null);
        }
    }
}
