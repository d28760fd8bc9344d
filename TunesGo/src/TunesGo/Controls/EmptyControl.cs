using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.Controls
{
    /// <summary>What a page shows when it has nothing to list: an icon, a title and a description.</summary>
    public class EmptyControl : BasePage
    {
        private readonly GImage imgIcon;
        private readonly GLabel lblTitle;
        private readonly GLabel lblDescription;

        public EmptyControl()
        {
            imgIcon = new GImage();
            lblTitle = new GLabel();
            lblDescription = new GLabel();
            SuspendLayout();
            imgIcon.Dock = DockStyle.Top;
            imgIcon.Height = 160;
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Height = 30;
            lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblDescription.Dock = DockStyle.Fill;
            lblDescription.TextAlign = ContentAlignment.TopCenter;
            lblDescription.WordWrap = true;
            GControls.Add(imgIcon);
            GControls.Add(lblTitle);
            GControls.Add(lblDescription);
            Size = new Size(500, 300);
            ResumeLayout(false);
        }

        [DefaultValue("")]
        public string IconSkin
        {
            get { return imgIcon.SkinName; }
            set { imgIcon.SkinName = value; }
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        public bool DescriptionVisible
        {
            get { return lblDescription.VisibleCore; }
            set { lblDescription.Visible = value; }
        }
    }
}
