using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceInfo
{
    /// <summary>The phone's picture beside all that it tells about itself.</summary>
    public class DeviceDetailForm : BaseForm
    {
        private readonly IMobileDevice device;
        private readonly DeviceImageControl deviceImage;
        private readonly GPanel pnlDetails;

        public static void ShowDeviceDetail(IWin32Window owner, IMobileDevice device, DeviceImageControl image)
        {
            using (DeviceDetailForm form = new DeviceDetailForm(device, image))
            {
                form.ShowDialog(owner);
            }
        }

        public DeviceDetailForm(IMobileDevice device, DeviceImageControl image)
        {
            this.device = device;
            deviceImage = new DeviceImageControl();
            pnlDetails = new GPanel();
            SuspendLayout();
            deviceImage.Bounds = new Rectangle(10, 10, 220, 400);
            if (image != null)
                deviceImage.LoadDeviceImage(image);
            pnlDetails.Bounds = new Rectangle(240, 10, 400, 400);
            pnlDetails.AutoScroll = true;
            GControls.Add(deviceImage);
            GControls.Add(pnlDetails);
            ClientSize = new Size(650, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Details";
            ResumeLayout(false);
            AddDetails();
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            Text = ML.GetText("INF_Details", "Details");
        }

        private void AddDetails()
        {
            IDeviceInfo info = device.DeviceInfo;
            List<KeyValuePair<string, object>> rows = new List<KeyValuePair<string, object>>
            {
                Row("INF_DeviceName", "Name", info.DisplayName),
                Row("INF_Model", "Model", info.Model),
                Row("INF_Manufacturer", "Manufacturer", info.Manufacturer),
                Row("INF_OSVersion", "OS Version", info.OSVersion),
                Row("INF_SerialNumber", "Serial Number", info.SerialNumber),
                Row("INF_PhoneNumber", "Phone Number", info.PhoneNumber),
                Row("INF_IMEI", "IMEI", info.IMEI),
                Row("INF_Battery", "Battery", info.BatteryLevel),
            };
            if (info.DeviceInfoDict != null)
                rows.AddRange(info.DeviceInfoDict);
            int top = 0;
            foreach (KeyValuePair<string, object> row in rows)
            {
                GLabel name = new GLabel();
                name.Bounds = new Rectangle(0, top, 140, 20);
                name.Text = row.Key;
                GLabel value = new GLabel();
                value.Bounds = new Rectangle(145, top, 230, 20);
                value.Text = Convert.ToString(row.Value);
                pnlDetails.GControls.Add(name);
                pnlDetails.GControls.Add(value);
                top += 22;
            }
        }

        private static KeyValuePair<string, object> Row(string id, string text, object value)
        {
            return new KeyValuePair<string, object>(ML.GetText(id, text), value);
        }
    }
}
