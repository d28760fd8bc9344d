using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Dialogs
{
    /// <summary>
    /// Tells the user a phone setting stops the job, with a link to a page that shows how to
    /// change it.
    /// </summary>
    public class PhoneSettingCheckForm : BaseForm
    {
        private string url;
        private GLabel lblMessage;
        private GLinkLabel lnkHowTo;
        private GButton btnOK;

        public PhoneSettingCheckForm(string title, string message, string linkText, string url)
        {
            this.url = url;
            this.lblMessage = new GLabel();
            this.lnkHowTo = new GLinkLabel();
            this.btnOK = new GButton();
            this.SuspendLayout();
            this.lblMessage.Location = new Point(20, 20);
            this.lblMessage.Size = new Size(420, 80);
            this.lblMessage.Text = message;
            this.lnkHowTo.Location = new Point(20, 110);
            this.lnkHowTo.Size = new Size(300, 20);
            this.lnkHowTo.Text = linkText;
            this.lnkHowTo.Visible = !string.IsNullOrEmpty(url);
            this.lnkHowTo.LinkClicked += this.lnkHowTo_LinkClicked;
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new Point(345, 105);
            this.btnOK.Size = new Size(95, 31);
            this.btnOK.Text = ML.GetText("INF_OK", "OK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.lnkHowTo);
            this.GControls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
            this.Text = title;
            this.ResumeLayout(false);
        }

        private void lnkHowTo_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            Global.OpenUrl(this.url);
        }
    }
}
