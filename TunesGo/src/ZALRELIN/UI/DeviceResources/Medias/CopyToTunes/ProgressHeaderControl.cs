using System.Drawing;
using DORLAVIO.Ctrls;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>The head of the rebuild page while it scans or copies: what it does and how far.</summary>
    public class ProgressHeaderControl : GUserControl
    {
        private readonly GLabel lblCaption = new GLabel();
        private readonly GProgressBar pbProgress = new GProgressBar();

        public ProgressHeaderControl()
        {
            // Sized before its parts are added, so that they follow the width of the page it fills.
            this.Size = new Size(580, 70);
            this.lblCaption.Anchor = this.pbProgress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblCaption.Location = new Point(0, 10);
            this.lblCaption.Size = new Size(560, 20);
            this.lblCaption.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.pbProgress.Location = new Point(0, 40);
            this.pbProgress.Size = new Size(560, 12);
            this.GControls.Add(this.lblCaption);
            this.GControls.Add(this.pbProgress);
        }

        public string Caption
        {
            get { return this.lblCaption.Text; }
            set { this.lblCaption.Text = value; }
        }

        public int ProgressMax
        {
            get { return this.pbProgress.Maximum; }
            set { this.pbProgress.Maximum = value; }
        }

        public int ProgressValue
        {
            get { return this.pbProgress.Value; }
            set { this.pbProgress.Value = System.Math.Min(value, this.pbProgress.Maximum); }
        }
    }
}
