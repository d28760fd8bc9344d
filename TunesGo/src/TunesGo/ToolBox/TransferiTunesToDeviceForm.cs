/*
 * Shows a modal dialog that hosts one transfer page for moving media-library items to a mobile
 * device. The static ShowiTunes2DeviceForm checks that the library application is installed and
 * its library loaded, then opens the dialog only for an online device, and afterwards may open the
 * repair dialog if the page asked for it. While open, the form listens to the device manager's
 * removal event to close itself and to the device connection's end-connected event to re-activate
 * the transfer page. The page's Close event is routed to the form's own close handler.
 */
namespace TunesGo.ToolBox
{
    using DeviceRes.MediaCommon;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using ToolBox.Repair;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Management;
    using DORLAVIO.Ctrls;
    using DORLAVIO.Localization;

    public class TransferiTunesToDeviceForm : BaseForm
    {
        /// <summary>
        /// When false, the form closes as soon as its own device is removed; the value is also
        /// passed to the transfer page, and ShowiTunes2DeviceForm always passes false.
        /// </summary>
        private bool canSelectDevice;
        private IContainer components;
        private ZALRELIN.Device.IMobileDevice device;
        private DORLAVIO.Ctrls.GPageControl pageMain;
        private TransferiTunesMediasToDevicePage transferPage;

        public TransferiTunesToDeviceForm(ZALRELIN.Device.IMobileDevice device, bool canSelectDevice = true)
        {
            this.InitializeComponent();
            this.canSelectDevice = canSelectDevice;
            // Subscribed to a static event, so this handler keeps the form reachable until it is
            // removed in toiTunesControl_CloseClick or when the form is disposed.
            ZALRELIN.Device.Management.DeviceManager.DeviceRemoved += new ZALRELIN.Device.DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
            this.device = device;
            ((ZALRELIN.Device.IDeviceConnectionEvents) device.Connection).EndConnected += new ZALRELIN.Device.DeviceConnectingEventHandler(this.OnDeviceEndConnected);
            this.InitUI();
            base.Text = string.Format(DORLAVIO.Localization.ML.GetText("INF_TransferItunesToDeviceFormText", "Transfer from {0} to Device"), Global.libraryAppName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A fresh delegate still unsubscribes, because delegate equality compares target
                // and method, so repeating the removal already done in toiTunesControl_CloseClick
                // is harmless.
                ZALRELIN.Device.Management.DeviceManager.DeviceRemoved -= new ZALRELIN.Device.DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Closes when no devices remain at all, or when selection is disabled and the removed
        /// device is the one this form was opened for; otherwise the dialog stays open.
        /// </summary>
        private void DeviceManager_DeviceRemoved(ZALRELIN.Device.IMobileDevice device)
        {
            if (ZALRELIN.Device.Management.DeviceManager.Devices.Count == 0)
            {
                base.SafeInvoke(new MethodInvoker(this.Close));
            }
            else if (!this.canSelectDevice && (device == this.device))
            {
                base.SafeInvoke(new MethodInvoker(this.Close));
            }
        }

        private void InitializeComponent()
        {
            this.pageMain = new DORLAVIO.Ctrls.GPageControl();
            ((ISupportInitialize) this.pageMain).BeginInit();
            base.SuspendLayout();
            this.pageMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new Point(8, 0x1c);
            this.pageMain.Margin = new Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new Size(751, 470);
            this.pageMain.TabIndex = 1;
            this.pageMain.TabStop = false;
            base.AllowTransparency = true;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(0x300, 0x1fb);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.FullSkin = true;
            base.GControls.Add(this.pageMain);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "TransferiTunesToDeviceForm";
            base.Padding = new Padding(10, 5, 10, 5);
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SkinName = "SkinForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Transfer iTunes to Device";
            ((ISupportInitialize) this.pageMain).EndInit();
            base.ResumeLayout(false);
        }

        private void InitUI()
        {
            this.transferPage = new TransferiTunesMediasToDevicePage(this.device, this, this.canSelectDevice);
            this.transferPage.Close += new EventHandler(this.toiTunesControl_CloseClick);
            this.pageMain.Pages.Add(this.transferPage);
            this.pageMain.ActivePage = this.transferPage;
        }

        private void OnDeviceEndConnected(object sender, EventArgs e)
        {
            // Only a connection attempt that ends in Disconnected brings the transfer page back to
            // the front, and the change goes through SafeInvoke.
            if (this.device != null && this.device.Connection.Status == ZALRELIN.Device.DeviceConnectionStatus.Disconnected)
            {
                base.SafeInvoke(new MethodInvoker(() => { this.pageMain.ActivePage = (GControl)this.transferPage; }));
            }
        }

        public static void ShowiTunes2DeviceForm(ZALRELIN.Device.IMobileDevice device)
        {
            Trace.WriteLine("<TG_iTunes2Device> start load itunes....");
            IWin32Window win = Program.MainForm;
            if (TGConfig.AppConfig.System.ShowDownloadiTunes && !Global.CheckitunesInstall())
            {
                ItunesInfoForm.ShowItunesInfo(win);
                return;
            }
            // The library is loaded only if not already loaded, and the state is checked again
            // because loading can fail, in which case HandleResult reports it and no dialog opens.
            if(iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.LoadLibrary();
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(win);
                return;
            }
            Trace.WriteLine("<TG_iTunes2Device> end load itunes....");
            // A missing or offline device is only traced, and the method returns without showing
            // anything.
            if ((device == null) || (device.Connection == null) || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_iTunes2Device> device is null or disonline....");
            }
            else
            {
                using (TransferiTunesToDeviceForm form = new TransferiTunesToDeviceForm(device, false))
                {
                    form.ShowDialog(win);
                    // ShowFixForm is read after ShowDialog returns but before the using block
                    // disposes the form, so the repair dialog opens only after the transfer dialog
                    // has closed.
                    if ((form.transferPage != null) && form.transferPage.ShowFixForm)
                    {
                        Trace.WriteLine("<TG_iTunes2Device> start show fix ipod dialog....");
                        RepairForm.ShowRepair(win, device);
                    }
                }
            }
        }

        private void toiTunesControl_CloseClick(object sender, EventArgs e)
        {
            // Unsubscribing before Close stops a later device removal from trying to close this
            // form again.
            ZALRELIN.Device.Management.DeviceManager.DeviceRemoved -= new ZALRELIN.Device.DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
            base.Close();
        }
    }
}
