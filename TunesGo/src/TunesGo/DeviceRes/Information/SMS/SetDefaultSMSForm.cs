using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// After a write the program made itself the phone's default SMS app; this asks the user to
    /// confirm the phone's prompt that gives the role back, and can be turned off.
    /// </summary>
    public class SetDefaultSMSForm : BaseForm
    {
        private GLabel lblMessage;
        private GCheckBox chkDonotShow;
        private GButton btnOK;

        public SetDefaultSMSForm()
        {
            this.lblMessage = new GLabel();
            this.chkDonotShow = new GCheckBox();
            this.btnOK = new GButton();
            this.SuspendLayout();
            this.lblMessage.Location = new Point(20, 20);
            this.lblMessage.Size = new Size(420, 60);
            this.lblMessage.Text = ML.GetText("INF_RestoreSmsApp", "Please confirm the pop-up window on your phone to restore your default SMS app.");
            this.chkDonotShow.Location = new Point(20, 95);
            this.chkDonotShow.Size = new Size(250, 20);
            this.chkDonotShow.Text = ML.GetText("INF_DonotShowAgain", "Don't show again");
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new Point(345, 90);
            this.btnOK.Size = new Size(95, 31);
            this.btnOK.Text = ML.GetText("INF_OK", "OK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 135);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.chkDonotShow);
            this.GControls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
            this.Text = ML.GetText("INF_Warning", "Warning");
            this.ResumeLayout(false);
        }

        public bool DonotShowAgain
        {
            get { return this.chkDonotShow.Checked; }
        }
    }
}
