/*
 * A search box combining a text field, a search icon that swaps with a clear icon, and optional
 * up/down arrow buttons. Text changes, key presses and arrow clicks are relayed as this control's
 * own events with itself as sender. The background skin switches to a pressed look when the text
 * field is clicked and back to normal when it loses focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.Controls
{
    [ToolboxItem(true)]
    [DefaultEvent("SearchTextChanged")]
    public partial class SearchControl : BasePage
    {
        public event EventHandler SearchTextChanged;

        public event EventHandler<KeyEventArgs> KeyDownEventHandler;

        public SearchControl()
        {
            InitializeComponent();

            // An auto-property starts false, so this makes the runtime default match the
            // DefaultValue(true) attribute.
            this.ShowUpAndDownArrow = true;

            this.txtSearch.LostFocus += new EventHandler(txtSearch_LostFocus);
        }

        void txtSearch_LostFocus(object sender, EventArgs e)
        {
            base.BackgroundSkin = "PnlSearchNormal";
        }
     
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Any text change re-enables both arrows, undoing earlier UpArrowEnable or
            // DownArrowEnable settings.
            btnSearchDown.Enabled = btnSearchUp.Enabled = true;

            ImgCancelSearch.Visible = !String.IsNullOrEmpty(txtSearch.Text);
            ImgSearchIcon.Visible = !ImgCancelSearch.Visible;
            // Arrow visibility is only recomputed here, so changing ShowUpAndDownArrow takes
            // effect on the next text change.
            pnlArrow.Visible = !string.IsNullOrEmpty(txtSearch.Text) && ShowUpAndDownArrow;

            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call.
            EventHandler handler = this.SearchTextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        

        private void txtSearch_MouseClick(object sender, MouseEventArgs e)
        {
            base.BackgroundSkin = "PnlSearchPress";
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            EventHandler<KeyEventArgs> handler1 = this.KeyDownEventHandler;
            if (handler1 != null)
            {
                handler1(this, e);
            }
        }

        private void ImgCancelSearch_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Clearing the text runs txtSearch_TextChanged, which hides the clear icon and
                // arrows and raises SearchTextChanged.
                txtSearch.Text = string.Empty;
            }
        }

        /// <summary>
        /// Hides the base Text so reads and writes go to the inner text field.
        /// </summary>
        public new string Text
        {
            get { return txtSearch.Text; }
            set { txtSearch.Text = value; }
        }

        public string PlaceHolderText
        {
            get { return txtSearch.PlaceHolderText; }
            set { txtSearch.PlaceHolderText = value; }
        }

        [DefaultValue(true)]
        public bool ShowUpAndDownArrow { get; set; }

        [DefaultValue(true)]
        public bool UpArrowEnable
        {
            get { return btnSearchUp.Enabled; }
            set { btnSearchUp.Enabled = value; }
        }

        [DefaultValue(true)]
        public bool DownArrowEnable
        {
            get { return btnSearchDown.Enabled; }
            set { btnSearchDown.Enabled = value; }
        }

        public event EventHandler SearchUp;

        public event EventHandler SearchDown;

        private void btnSearchDown_Click(object sender, EventArgs e)
        {
            if (this.SearchDown != null)
                this.SearchDown(this, e);
        }

        private void btnSearchUp_Click(object sender, EventArgs e)
        {
            if (this.SearchUp != null)
                this.SearchUp(this, e);
        }
    }
}
