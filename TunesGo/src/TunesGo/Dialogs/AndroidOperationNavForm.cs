using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Dialogs
{
    /// <summary>
    /// Shows what to do on the Android phone (a picture of the phone's screen and the steps); OK
    /// once done, Cancel to give up.
    /// </summary>
    public class AndroidOperationNavForm : BaseForm
    {
        private GImage imgGuide;
        private GLabel lblMessage;
        private GButton btnOK;
        private GButton btnCancel;

        public AndroidOperationNavForm(string title, string imageSkin, string message)
        {
            this.imgGuide = new GImage();
            this.lblMessage = new GLabel();
            this.btnOK = new GButton();
            this.btnCancel = new GButton();
            this.SuspendLayout();
            this.imgGuide.Location = new Point(20, 20);
            this.imgGuide.Size = new Size(420, 200);
            this.imgGuide.SkinName = imageSkin;
            this.lblMessage.Location = new Point(20, 230);
            this.lblMessage.Size = new Size(420, 60);
            this.lblMessage.Text = message;
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new Point(240, 300);
            this.btnOK.Size = new Size(95, 31);
            this.btnOK.Text = ML.GetText("INF_OK", "OK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Location = new Point(345, 300);
            this.btnCancel.Size = new Size(95, 31);
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 345);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.GControls.Add(this.imgGuide);
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Text = title;
            this.ResumeLayout(false);
        }
    }
}
