using System;
using System.Drawing;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.Connection
{
    /// <summary>
    /// Asks the user to unlock the iPhone with its passcode, and raises ExitSleepEvent once the
    /// phone works again.
    /// </summary>
    public class iOSNeedPasswordPage : BasePage
    {
        public event EventHandler ExitSleepEvent;

        private readonly GLabel lblTip;
        private IAsyncTask task;

        public iOSNeedPasswordPage(IMobileDevice device)
        {
            this.device = device;
            lblTip = new GLabel();
            lblTip.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTip.TextAlign = ContentAlignment.MiddleCenter;
            lblTip.Font = new Font("Tahoma", 12F);
            GControls.Add(lblTip);
            Disposed += (s, e) =>
            {
                if (task != null)
                    task.Cancel();
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            task = device.Connection.WaitReady(WaitReadyState.DeviceWorking, Program.MainForm.Handle, ConnectionOptions.None, OnDeviceReady, null);
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            lblTip.Text = string.Format(ML.GetText("INF_NeedPassword", "Please unlock {0} with its passcode."), device.Connection.DeviceInfo.DisplayName);
        }

        private void OnDeviceReady(object sender, SyncCompletedEventArgs e)
        {
            task = null;
            if (e.Result == SyncResult.Success && !IsDisposed && ExitSleepEvent != null)
                SafeInvoke(ExitSleepEvent, this, EventArgs.Empty);
        }
    }
}
