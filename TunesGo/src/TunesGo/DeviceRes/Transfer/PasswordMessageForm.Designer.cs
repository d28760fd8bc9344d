using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Transfer
{
    internal partial class PasswordMessageForm
    {
        private System.ComponentModel.IContainer components = null;
        private GLabel labMessage;
        private GButton btnCancel;
        private GImage imgIcon;
        private GButton btnOK;
        private GEdit edInput;
        private GLinkLabel lnkHowToUnlock;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labMessage = new GLabel();
            this.btnCancel = new GButton();
            this.imgIcon = new GImage();
            this.btnOK = new GButton();
            this.edInput = new GEdit();
            this.lnkHowToUnlock = new GLinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labMessage
            // 
            this.labMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labMessage.ForeColor = Color.FromArgb(80, 80, 80);
            this.labMessage.Location = new Point(80, 26);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new Size(400, 49);
            this.labMessage.Text = "Encypt iPhone backup must be disabled before transfer SMS, Contacts, Calendars.\r\nSkip the process may cause the failure of data transferring.\r\n";
            this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(406, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(70, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // imgIcon
            // 
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new Point(12, 28);
            this.imgIcon.Margin = new Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(50, 50);
            this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(318, 118);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(70, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Ok";
            // 
            // edInput
            // 
            this.edInput.Location = new Point(81, 81);
            this.edInput.Name = "edInput";
            this.edInput.PasswordChar = '*';
            this.edInput.Size = new Size(356, 26);
            this.edInput.TabStop = true;
            this.edInput.TextChanged += new System.EventHandler(this.edInput_TextChanged);
            // 
            // lnkHowToUnlock
            // 
            this.lnkHowToUnlock.AutoSize = true;
            this.lnkHowToUnlock.Location = new Point(12, 126);
            this.lnkHowToUnlock.Name = "lnkHowToUnlock";
            this.lnkHowToUnlock.Size = new Size(93, 14);
            this.lnkHowToUnlock.TabIndex = 3;
            ((GLabel)this.lnkHowToUnlock).TabStop = true;
            this.lnkHowToUnlock.Text = "How to unlock?";
            this.lnkHowToUnlock.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lnkHowToUnlock_LinkClicked);
            // 
            // PasswordMessageForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(492, 154);
            this.Font = new Font("Tahoma", 9F);
            this.ForeColor = Color.FromArgb(59, 59, 59);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.labMessage);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.edInput);
            this.GControls.Add(this.lnkHowToUnlock);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordMessageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Notice";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
