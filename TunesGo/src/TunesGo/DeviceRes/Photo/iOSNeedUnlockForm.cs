using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Tells the user to unlock the iPhone and trust this computer; the page closes it once the
    /// phone is trusted, and it closes itself if the phone goes away.
    /// </summary>
    public class iOSNeedUnlockForm : BaseForm
    {
        private readonly IMobileDevice device;
        private GLabel lblInfo;

        public iOSNeedUnlockForm(IMobileDevice device, bool showInTaskbar)
        {
            InitializeComponent();
            this.device = device;
            ShowInTaskbar = showInTaskbar;
            Text = device.DeviceInfo.DisplayName;
            lblInfo.Text = ML.GetText("INF_UnlockAndTrust", "Please unlock your device and tap \"Trust\" on it to go on.");
            device.Connection.DisConnected += Connection_DisConnected;
        }

        private void Connection_DisConnected(object sender, EventArgs e)
        {
            SafeInvoke(new MethodInvoker(Close));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            device.Connection.DisConnected -= Connection_DisConnected;
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblInfo = new DORLAVIO.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(22, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(380, 44);
            // 
            // iOSNeedUnlockForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(420, 84);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lblInfo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "iOSNeedUnlockForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
