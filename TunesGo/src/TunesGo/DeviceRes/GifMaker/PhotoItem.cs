/*
 * A 71-pixel square tile in the GIF maker's photo strip that shows a remove button while hovered
 * and raises RemoveItem when that button is clicked. ShowInsertLine toggles a thin marker on the
 * left edge, and the cursor turns into a move cursor while the tile is selected.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes.Photo;
namespace TunesGo.DeviceRes.GifMaker {
    [System.ComponentModel.ToolboxItemAttribute(true)]
    public partial class PhotoItem : DORLAVIO.Ctrls.GPhotoItem {

        public PhotoItem() {
            InitializeComponent();

            this.btnRemove.ToolTip = DORLAVIO.Localization.ML.GetText("INF_Remove", "Remove");
        }
        /// <summary>
        /// Write-only; shows or hides the 2-pixel insert marker docked at the left edge.
        /// </summary>
        public Boolean ShowInsertLine {
            set { imgInsertline.Visible = value; }
        }
        public event EventHandler RemoveItem;
        /// <summary>
        /// Only raises RemoveItem; removing the tile is left to the handler.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (RemoveItem != null)
            {
                RemoveItem(this, EventArgs.Empty);
            }
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            btnRemove.Visible = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            btnRemove.Visible = false;
        }

        private void PhotoItem_MouseEnter(object sender, EventArgs e) {
        }

        private void PhotoItem_SelectedChanged(object sender, GCustomListSelectItemEventArgs e)
        {
            if (this.Selected)
                this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            else
                this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }
}
