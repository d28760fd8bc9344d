/*
 * Text box that paints its border only while it is hot, focused or pressed; in every other state
 * the base border drawing is skipped, so none appears.
 */
using System.Windows.Forms;

using DORLAVIO.Ctrls;
using DORLAVIO.Forms;

namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media
{
    public class NoneBorderSkinTextBox : GTextBox
    {
        public NoneBorderSkinTextBox()
        {
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            if(this.Hot || this.Focused|| this.Pressed)
            {
                base.OnPaintBorder(e);
            }
        }
    }
}
