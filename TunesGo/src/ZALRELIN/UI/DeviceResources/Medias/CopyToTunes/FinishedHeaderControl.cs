using System;
using System.Drawing;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>The head of the rebuild page once a scan or copy ended: what came of it, with a link to scan again.</summary>
    public class FinishedHeaderControl : GUserControl
    {
        private readonly GLabel lblCaption = new GLabel();
        private readonly GHtmlLabel lblContent = new GHtmlLabel();
        protected readonly GLinkLabel lnkRescan = new GLinkLabel();

        public FinishedHeaderControl()
        {
            // Sized before its parts are added, so that they follow the width of the page it fills.
            this.Size = new Size(580, 70);
            this.lblCaption.Anchor = this.lblContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lnkRescan.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblCaption.Location = new Point(0, 5);
            this.lblCaption.Size = new Size(560, 20);
            this.lblCaption.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblContent.Location = new Point(0, 28);
            this.lblContent.Size = new Size(460, 36);
            this.lnkRescan.Location = new Point(470, 28);
            this.lnkRescan.Size = new Size(90, 20);
            this.lnkRescan.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
            this.lnkRescan.LinkClicked += (sender, e) =>
            {
                EventHandler rescan = this.Rescan;
                if (rescan != null)
                {
                    rescan(this, EventArgs.Empty);
                }
            };
            this.GControls.Add(this.lblCaption);
            this.GControls.Add(this.lblContent);
            this.GControls.Add(this.lnkRescan);
        }

        public event EventHandler Rescan;

        public string Caption
        {
            get { return this.lblCaption.Text; }
            set { this.lblCaption.Text = value; }
        }

        public string Content
        {
            get { return this.lblContent.Text; }
            set { this.lblContent.Text = value; }
        }
    }
}
