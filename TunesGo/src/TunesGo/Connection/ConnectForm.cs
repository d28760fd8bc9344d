/*
 * Runs the device-connection step as a modal dialog. ShowConnect opens at most one instance at a
 * time and hosts a ConnectPage, which starts connecting when the form is first shown.
 * DeviceManager insert and remove events restart the connection with a new device or close the
 * dialog. The result is OK when the connect page reports success, and Cancel when the user cancels
 * or the tracked device is removed. The final device is handed back through the ref parameter. The
 * event subscriptions made in the constructor are removed in FormClosed.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Common;

namespace TunesGo.Connection
{
    public partial class ConnectForm : BaseForm
    {
        /// <summary>
        /// Holds the dialog while it is open; Instance exposes it and ShowConnect uses it to refuse
        /// a second dialog.
        /// </summary>
        static ConnectForm connectForm = null;
        IMobileDevice device = null;

        bool manualCancel = false;
        private ConnectPage connectPage = null;

        public static bool ShowConnect(IWin32Window owner,ref IMobileDevice device)
        {
            // Returns false without showing anything while another undisposed instance is open,
            // and leaves the caller's device unchanged.
            if(connectForm!=null && !connectForm.IsDisposed)
                return false;

            if (Program.MainForm.WindowState == FormWindowState.Minimized)
            {
                // 9 is the Win32 SW_RESTORE command, which brings the minimized main window back
                // before the dialog is shown over it.
                Win32NativeMethods.ShowWindow(new System.Runtime.InteropServices.HandleRef(Program.MainForm, Program.MainForm.Handle), 9);
            }
            try
            {
                connectForm = new ConnectForm(device);
                bool result = connectForm.ShowDialog(owner) == DialogResult.OK;
                // Insert and remove events may replace or null the form's device, so the caller
                // receives the last value, possibly null after a removal.
                if (device != connectForm.device) device = connectForm.device;
                return result;
            }
            finally
            {
                // Cleared in finally so a later call can open a new dialog even if ShowDialog
                // throws.
                connectForm = null;
            }
        }

        public static ConnectForm Instance
        {
            get { return connectForm; }
        }

        public ConnectForm()
        {
            InitializeComponent();
            Text = DORLAVIO.Localization.ML.GetText("INF_ConnectForm",
                                         "Connect A Device");
        }

        public ConnectForm(IMobileDevice device) : this()
        {
            DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(this.DeviceManager_DeviceInserted);
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);

            this.device = device;
            
            connectPage = new ConnectPage();
            connectPage.Dock = DockStyle.Fill;
            connectPage.OnConnectSuccess += new MethodInvoker(connectPage_OnConnectSuccess);
            connectPage.OnConnectCancel+=new MethodInvoker(connectPage_OnConnectCancel);
            GControls.Add(connectPage);
        }

        public IMobileDevice Device
        {
            get { return device; }
        }

        void connectPage_OnConnectSuccess()
        {
            CloseConnectForm();
        }

        void connectPage_OnConnectCancel()
        {
            DialogResult = DialogResult.Cancel;
        }

        bool ThisIsAvailable()
        {
            // Device events can arrive before the handle exists or after disposal, and SafeInvoke
            // needs a live handle.
            return this.IsHandleCreated && !this.Disposing && !this.IsDisposed;
        }

        void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            if (!ThisIsAvailable())
                return;

            // Removal of any device other than the tracked one is ignored.
            if (!device.Equals(this.device))
                return;

            this.device = null;
            // Set before the close is invoked so that CloseConnectForm picks Cancel; it is never
            // reset, so a later close in this dialog also yields Cancel.
            this.manualCancel = true;
            this.SafeInvoke(// Safely invoke on the UI-thread.
                new MethodInvoker(CloseConnectForm)
            );
        }

        public void DeviceManager_DeviceInserted(IMobileDevice device)
        {
            try
            {
                if (!ThisIsAvailable())
                    return;

                // Any inserted device replaces the tracked one, without comparison, and connecting
                // restarts with it on the UI thread.
                this.device = device;
                this.SafeInvoke(// Safely invoke on the UI-thread.
                    new MethodInvoker(delegate
                    {
                        connectPage.StartConnect(this.device,false);
                    })
                );
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not passed back to the event raiser.
                System.Diagnostics.Trace.WriteLine("[ConnectForm] - DeviceManager_DeviceInserted: Exception");
                Loger.Write(ex);
            }
        }

        void CloseConnectForm()
        {
            // Setting DialogResult on a modal form closes it, which ends ShowDialog inside
            // ShowConnect.
            if (manualCancel)
                this.DialogResult = DialogResult.Cancel;
            else
                this.DialogResult = DialogResult.OK;
        }

        private void ConnectForm_Shown(object sender, EventArgs e)
        {
            // Connecting starts only once the form is shown, after the handle exists, rather than
            // in the constructor.
            connectPage.StartConnect(device,false);

        }
      
        private void ConnectForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Undoes the constructor's subscriptions so that later device events no longer reach
            // this closed form.
            connectPage.ReleaseDeviceEvent();
            DeviceManager.DeviceInserted -= new DeviceListChangedEventHandler(this.DeviceManager_DeviceInserted);
            DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
        }
    }
}
