using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes
{
    /// <summary>
    /// Asks whether a file or folder that already exists is to be replaced (Yes) or skipped (No).
    /// With "Do this for all" ticked the answer is kept for the rest of the copy: ShouldShow turns
    /// false and ShouldOverwrite holds the answer, until the caller sets ShouldShow again.
    /// </summary>
    public class CopyFileConfirmForm : BaseForm
    {
        private GLabel lblMessage;
        private GCheckBox chkApplyAll;
        private GButton btnReplace;
        private GButton btnSkip;

        static CopyFileConfirmForm()
        {
            ShouldShow = true;
        }

        public CopyFileConfirmForm(string message, bool showCheckBox)
        {
            InitializeComponent();
            Text = ML.GetText("INF_FileExistsTitle", "File exists");
            lblMessage.Text = message;
            chkApplyAll.Text = ML.GetText("INF_ApplyToAll", "Apply to All");
            btnReplace.Text = ML.GetText("INF_Replace", "Replace");
            btnSkip.Text = ML.GetText("INF_Skip", "Skip");
            ShowCheckBox = showCheckBox;
        }

        public static bool ShouldShow { get; set; }

        public static bool ShouldOverwrite { get; private set; }

        public bool ShowCheckBox
        {
            get { return chkApplyAll.Visible; }
            set { chkApplyAll.Visible = value; }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (ShowCheckBox && chkApplyAll.Checked)
            {
                ShouldShow = false;
                ShouldOverwrite = DialogResult == DialogResult.Yes;
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new DORLAVIO.Ctrls.GLabel();
            this.chkApplyAll = new DORLAVIO.Ctrls.GCheckBox();
            this.btnReplace = new DORLAVIO.Ctrls.GButton();
            this.btnSkip = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(22, 18);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(400, 48);
            // 
            // chkApplyAll
            // 
            this.chkApplyAll.Location = new System.Drawing.Point(22, 82);
            this.chkApplyAll.Name = "chkApplyAll";
            this.chkApplyAll.Size = new System.Drawing.Size(180, 24);
            // 
            // btnReplace
            // 
            this.btnReplace.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnReplace.Location = new System.Drawing.Point(250, 80);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(82, 28);
            // 
            // btnSkip
            // 
            this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnSkip.Location = new System.Drawing.Point(340, 80);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(82, 28);
            // 
            // CopyFileConfirmForm
            // 
            this.AcceptButton = this.btnReplace;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnSkip;
            this.ClientSize = new System.Drawing.Size(440, 122);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.chkApplyAll);
            this.GControls.Add(this.btnReplace);
            this.GControls.Add(this.btnSkip);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyFileConfirmForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
