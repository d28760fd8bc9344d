using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace TunesGo.Controls
{
    /// <summary>
    /// The drop-down list of connected phones: clicking one hides the list and raises ItemClicked
    /// with the phone as sender.
    /// </summary>
    public class DeviceTootips : BasePage
    {
        public event EventHandler ItemClicked;

        /// <summary>What the chosen phone is for.</summary>
        public OperateType OpType { get; set; }

        public void ClearDevcieItems()
        {
            for (int i = GControls.Count - 1; i >= 0; i--)
            {
                GControl item = GControls[i];
                GControls.RemoveAt(i);
                item.Dispose();
            }
        }

        public void AddDevices(List<IMobileDevice> devices)
        {
            foreach (IMobileDevice dev in devices)
            {
                GButton item = new GButton();
                item.Text = dev.DeviceInfo.DisplayName;
                item.Tag = dev;
                item.Dock = DockStyle.Top;
                item.Height = Global.Adjust(26);
                item.ContentLayout = ContentAlignment.MiddleLeft;
                item.Checked = dev == MainForm.CurrentDevice;
                item.Click += item_Click;
                GControls.Add(item);
            }
        }

        /// <summary>Shows the list above the page's other controls.</summary>
        public void ShowModal()
        {
            Show();
            BringToFront();
        }

        private void item_Click(object sender, EventArgs e)
        {
            Hide();
            EventHandler handler = ItemClicked;
            if (handler != null)
                handler(((Control)sender).Tag, EventArgs.Empty);
        }
    }
}
