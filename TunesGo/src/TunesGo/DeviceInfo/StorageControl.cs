/*
 * Shows a device's storage usage as a 0–100 bar, plus a "used/total" text in a label that the
 * caller passes in. LoadStorageInfo saves the device, the label and the card choice in fields. It
 * then either starts an asynchronous load of the device's storage info or draws at once. When the
 * load completes, the handler redraws on the UI thread from the same fields. The loading flag
 * stops a second load from starting while one is still running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceInfo
{
    [ToolboxItem(true)]
    public class StorageControl : GUserControl
    {
        private GLabel lblSpace;
        private IMobileDevice device;
        private bool ShowExtendCard;
        private bool loading;
        private IContainer components;
        private GProgressBar storageBar;

        public StorageControl()
        {
            InitializeComponent();
        }

        private void LoadStorageCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
            // The bar is redrawn only on successful completion. On any other status it keeps its
            // old value.
            if (e.Status == TaskCompletedStatus.Completed)
            {
                // The load completes on a worker thread; the bar and label are set on the UI thread.
                SafeInvoke(new MethodInvoker(UpdateUIData));
            }
            // The flag is cleared whatever the status, so a later LoadStorageInfo call can try
            // again.
            loading = false;
        }
        public void LoadStorageInfo(IMobileDevice device, GLabel lblSpace, bool ShowExtendCard = false, bool reLoadStorage = false)
        {
            this.device = device;
            this.lblSpace = lblSpace;
            this.ShowExtendCard = ShowExtendCard;

            if (device == null)
            {
                return;
            }
            var a = device.StorageInfos;
            if (a == null)
                return;
            // If a load is already running and the data is not yet complete, neither branch acts
            // and the call does nothing.
            if (reLoadStorage || a.SyncState != SyncState.Completed)
            {
                if (!loading)
                {
                    loading = true;
                    a.Load(LoadStorageCompletedHandler, null);
                    return;
                }
            }
            // This path also covers a reload requested during a running load: the data already
            // synchronized is shown.
            if (a.SyncState == SyncState.Completed)
            {
                UpdateUIData();
            }
        }

        private void UpdateUIData()
        {
            var a = device.StorageInfos;
            storageBar.Value = 0;

            var total = a.Card.Total;
            var used = a.Card.Used;

            // Windows platforms show internal memory and card together. Other platforms show the
            // external card only when it was asked for and exists, otherwise the card.
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Windows ||
                device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhoneSL)
            {
                total = a.Memory.Total + a.Card.Total;
                used = a.Memory.Used + a.Card.Used;
            }
            else if (ShowExtendCard && a.ExternalCard != null)
            {
                total = a.ExternalCard.Total;
                used = a.ExternalCard.Used;
            }
            else
            {
                total = a.Card.Total;
                used = a.Card.Used;
            }
            // A total of zero gives 0 instead of dividing by zero. For example, used 32 of total
            // 64 gives 50.
            storageBar.Value = total > 0 ? (int)(used * 100 / total) : 0;
            lblSpace.Visible = true;
            lblSpace.Text = string.Format("{0}/{1}", Global.GetFileSizeStr(used), Global.GetFileSizeStr(total));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.storageBar = new GProgressBar();
            this.SuspendLayout();
            // 
            // storageBar
            // 
            this.storageBar.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.storageBar.Dock = DockStyle.Fill;
            this.storageBar.Font = new Font("Tahoma", 9F);
            this.storageBar.ForeColor = Color.FromArgb(59, 59, 59);
            this.storageBar.Location = new Point(0, 0);
            this.storageBar.Maximum = 100;
            this.storageBar.ShowPercent = false;
            this.storageBar.Name = "storageBar";
            this.storageBar.Size = new Size(345, 12);
            this.storageBar.TabStop = false;
            // 
            // StorageControl
            // 
            this.GControls.Add(this.storageBar);
            this.Name = "StorageControl";
            this.Size = new Size(345, 12);
            this.ResumeLayout(false);
        }
    }
}
