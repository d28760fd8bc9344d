/*
 * Provides a disabled tree node that shows an upper-cased, localized "PLAYLISTS" label, or no
 * label when showInfo is false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Music
{
    [ToolboxItem(true)]
    public partial class PlaylistFixNode : GCustomTreeNode
    {
        public PlaylistFixNode(bool showInfo = true)
        {
            InitializeComponent();
            // The localized text is looked up with "PLAYLISTS" as its fallback and then
            // upper-cased for display.
            lblText.Text = ML.GetText("INF_PlaylistsEx", "PLAYLISTS").ToUpper();
            lblText.Visible = showInfo;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer disables the node, so the label is re-enabled here once the node loads.
            lblText.Enabled = true;
        }

        private void lblText_Click(object sender, EventArgs e)
        {
        }
    }
}
