/*
 * Provides a disabled, unselectable list row that shows only a separator line.
 */
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Music
{
    public partial class ViewListLineItem : GPhotoItem
    {
        public ViewListLineItem()
        {
            InitializeComponent();
            this.Enabled = false;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            // The checkbox is hidden before the base setup runs.
            checkBox.Visible = false;
            base.InitCheckBox(checkBox);
        }

    }
}
