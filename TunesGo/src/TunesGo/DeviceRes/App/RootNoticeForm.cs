using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using DrFone.RootHelper;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.App
{
    /// <summary>
    /// Checks whether an Android phone is rooted and tells the user. While it is open it is
    /// Instance, and the connect page leaves the phone's trust prompt (showAuthForm) to it.
    /// </summary>
    public class RootNoticeForm : BaseForm
    {
        private readonly IMobileDevice device;
        private readonly GLabel lblNotice;
        private readonly GButton btnClose;

        public static RootNoticeForm Instance { get; private set; }

        /// <summary>The trust prompt shown while the phone waits to be authorized again.</summary>
        public Form showAuthForm;

        public RootNoticeForm(IMobileDevice device, ZALRELIN.Device.RootStatusFlags flags, RootPosition position)
        {
            this.device = device;
            lblNotice = new GLabel();
            btnClose = new GButton();
            SuspendLayout();
            lblNotice.Bounds = new Rectangle(20, 20, 400, 60);
            lblNotice.WordWrap = true;
            btnClose.Bounds = new Rectangle(330, 95, 90, 30);
            btnClose.DialogResult = DialogResult.Cancel;
            GControls.Add(lblNotice);
            GControls.Add(btnClose);
            ClientSize = new Size(440, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            Instance = this;
        }

        public IMobileDevice Device
        {
            get { return device; }
        }

        public bool IsChecking { get; private set; }

        public bool IsRooting { get; private set; }

        /// <summary>The phone asks again to trust this PC: shows the trust prompt.</summary>
        public void RestartConnectNeedAuth()
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (showAuthForm != null)
                    return;
                showAuthForm = new SetupAuthForm(device);
                showAuthForm.FormClosed += (s, e) => showAuthForm = null;
                showAuthForm.Show(this);
            }));
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            Text = ML.GetText("INF_Root", "Root");
            btnClose.Text = ML.GetText("INF_Close", "Close");
            lblNotice.Text = ML.GetText("INF_RootChecking", "Checking the root status of your device...");
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            IsChecking = true;
            new AsyncTask((task, state) => DeviceRootCheckHelper.CheckRootStatus(task), device, OnChecked, null).Start();
        }

        private void OnChecked(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                IsChecking = false;
                lblNotice.Text = DeviceRootCheckHelper.HasRooted(device)
                    ? ML.GetText("INF_RootSuccess", "Your device is rooted.")
                    : ML.GetText("INF_NotRooted", "Your device is not rooted.");
            }));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (showAuthForm != null)
                showAuthForm.Close();
            if (Instance == this)
                Instance = null;
            base.OnFormClosed(e);
        }
    }
}
