/*
 * A clickable list entry made of a skinned icon and a title label, which raises a single
 * ListButtonClick event whichever of its parts is clicked. While the pointer is over the control
 * its background skin changes. The icon is recentred vertically whenever the height changes. The
 * title text, title font and icon skin are properties that read and write the inner controls
 * directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Controls
{
    [ToolboxItem(true)]
    public partial class ListButtonControl : GUserControl
    {
        private string hotIcon;

        public string HotIcon
        {
            get { return hotIcon; }
            set { hotIcon = value; }
        }

        private string normalIcon;

        public string NormalIcon
        {
            get { return normalIcon; }
            set { normalIcon = value; }
        }
        
        [Browsable(true)]
        public event EventHandler ListButtonClick;


        public ListButtonControl()
        {
            InitializeComponent();

            Size = new Size(Global.Adjust(390), Global.Adjust(70));

            // The label and icon take their own clicks, so each is routed here as well as the
            // control itself; without these lines clicking the text or icon would raise nothing.
            this.labTitle.Click += new EventHandler(OnLBClick);
            this.ImgIocn.Click += new EventHandler(OnLBClick);
            this.Click += new EventHandler(OnLBClick);
        }

        
        /// <summary>
        /// Passes on the original sender, so subscribers may receive the label or icon rather than
        /// this control.
        /// </summary>
        protected void OnLBClick(object sender, EventArgs args)
        {
            if (ListButtonClick != null)
                ListButtonClick(sender, args);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Hover skin; OnMouseLeave restores the designer's default skin.
            this.BackgroundSkin = "ImgListButtonBK(1)";
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.BackgroundSkin = "ImgListButtonBK";
        }

        [Browsable(true)]
        public string MainTitle
        {
            get { return this.labTitle.Text; }
            set { this.labTitle.Text = value; }
        }

        [Browsable(true)]
        public string ICONSkinName
        {
            get
            {
                return ImgIocn.SkinName;
            }
            set
            {
                ImgIocn.SkinName = value;
            }
        }


        [Browsable(true)]
        public Font TitleFont
        {
            get { return labTitle.Font; }
            set { labTitle.Font = value; }
        }


        private void ListButtonControl_SizeChanged(object sender, EventArgs e)
        {
            // Centres the icon, e.g. Height 70 and icon height 60 give Top = 5.
            ImgIocn.Top = (Height - ImgIocn.Height) / 2;
        }

    }
}
