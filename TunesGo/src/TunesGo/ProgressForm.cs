using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo
{
    /// <summary>
    /// A small dialog that shows a job's title and progress; Execute starts the job once the
    /// dialog is shown. While quitAskCancel is set, closing it (but by its own DialogResult OK:
    /// Mono reports that close as UserClosing too) asks first and cancels runningTask.
    /// </summary>
    public class ProgressForm : BaseForm
    {
        protected IMobileDevice device;
        /// <summary>The running job, cancelled when the user closes the dialog.</summary>
        protected IAsyncTask runningTask;
        protected bool quitAskCancel;
        protected GLabel lblTitle;
        protected GLabel lblProgress;
        protected GProgressBar pbProgress;
        protected GButton btnCancel;

        public ProgressForm()
        {
            lblTitle = new GLabel();
            lblProgress = new GLabel();
            pbProgress = new GProgressBar();
            btnCancel = new GButton();
            SuspendLayout();
            lblTitle.Location = new Point(13, 18);
            lblTitle.Size = new Size(300, 16);
            lblTitle.Name = "lblTitle";
            lblProgress.Location = new Point(330, 18);
            lblProgress.Size = new Size(76, 16);
            lblProgress.Name = "lblProgress";
            lblProgress.TextAlign = ContentAlignment.MiddleRight;
            pbProgress.Location = new Point(13, 40);
            pbProgress.Size = new Size(393, 12);
            pbProgress.Name = "pbProgress";
            btnCancel.Location = new Point(321, 60);
            btnCancel.Size = new Size(85, 31);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.Click += btnCancel_Click;
            GControls.Add(lblTitle);
            GControls.Add(lblProgress);
            GControls.Add(pbProgress);
            GControls.Add(btnCancel);
            ClientSize = new Size(419, 101);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        public ProgressForm(IMobileDevice device) : this()
        {
            this.device = device;
            quitAskCancel = true;
        }

        /// <summary>Starts the dialog's job; called once it is shown.</summary>
        protected virtual void Execute(object state)
        {
        }

        public void UpdateProgress(int value, int maximum, bool showPercent)
        {
            pbProgress.Maximum = maximum;
            pbProgress.Value = Math.Min(value, maximum);
            if (showPercent && maximum > 0)
                lblProgress.Text = (value * 100 / maximum) + "%";
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Execute(null);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (quitAskCancel && e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK)
            {
                if (MsgBox.ShowQuestion(this, ML.GetText("INF_Areyousurecancel", "Are you sure to cancel?")) != DialogResult.Yes)
                {
                    e.Cancel = DialogResult != DialogResult.OK && (runningTask == null || !runningTask.IsCompleted);
                    return;
                }
                if (runningTask != null)
                    runningTask.Cancel();
                DialogResult = DialogResult.Cancel;
            }
            base.OnFormClosing(e);
        }
    }
}
