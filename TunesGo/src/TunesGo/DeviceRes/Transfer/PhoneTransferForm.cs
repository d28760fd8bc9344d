/*
 * A modal wizard form that moves data from a source device to a destination device. It has two
 * pages: a destination selection page and a transfer page. Setting CurrentStep drives it: Prepare
 * rebuilds the selection page, and ScanFiles runs a repair check on the source and then on the
 * destination before the transfer page is built. If a device needs repair and the user agrees, the
 * form closes, and ShowPhoneTransferForm opens the repair form for FixingDevice. The form closes
 * if the source device is removed, and it may refuse to close while a transfer is in progress.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
    public partial class PhoneTransferForm : BaseForm
    {
        private IMobileDevice sourceDevice;
        private DestDeviceSelectPage destDeviceSelectPage;
        private TransferPage transferPage;
        private TransferStep currentStep;
        private bool srcDevChecked;

        private IMobileDevice destDevice;
        /// <summary>
        /// Holds the most recently constructed form; it is not cleared when that form is disposed.
        /// </summary>
        private static PhoneTransferForm instance;

        public static void ShowPhoneTransferForm(IMobileDevice device)
        {
            Trace.WriteLine("<TG_PhoneTransForm> enter...");
            // At least two connected devices are needed; otherwise only a notice is shown.
            if (DeviceManager.Devices.Count < 2)
            {
                MsgBox.ShowInfo(ML.GetText("INF_TransferNeedTwoDevice", "Please connected at least two device to continue."));
                return;
            }
            try
            {
                Trace.WriteLine("<TG_PhoneTransForm> show transfer form...");
                using (PhoneTransferForm form = new PhoneTransferForm(device, TransferStep.Prepare))
                {
                    form.ShowDialog(Program.MainForm);
                    // ShowFixDialog and FixingDevice are set in OnEndChecked before the form
                    // closes itself.
                    if (form.ShowFixDialog)
                    {
                        Trace.WriteLine("<TG_PhoneTransForm> show fix ipod form...");
                        TunesGo.ToolBox.Repair.RepairForm.ShowRepair(Program.MainForm, form.FixingDevice);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("<TG_PhoneTransForm> Error: \n" + ex.StackTrace);
                Loger.WriteLine(ex.ToString(), LogLevel.debug | LogLevel.error | LogLevel.critical | LogLevel.warning);
            }
        }

        public TransferStep CurrentStep
        {
            get { return currentStep; }
            set
            {
                // Work is done only on a change, so setting the same step again does nothing.
                if (currentStep != value)
                {
                    this.currentStep = value;
                    switch (currentStep)
                    {
                        case TransferStep.Prepare:
                            // Going back to Prepare discards the old pages and builds a
                            // fresh device selection page for the source device.
                            this.gPrePareWizardPage.Controls.Clear();
                            if (transferPage != null)
                            {
                                transferPage.Dispose();
                            }
                            if (destDeviceSelectPage != null)
                            {
                                destDeviceSelectPage.Dispose();
                            }
                            this.destDeviceSelectPage = new DestDeviceSelectPage(sourceDevice);
                            this.destDeviceSelectPage.Dock = DockStyle.Fill;
                            this.gPrePareWizardPage.Controls.Add(destDeviceSelectPage);
                            this.phoneTansWizard.ActivePage = gPrePareWizardPage;
                            break;
                        case TransferStep.ScanFiles:
                            // Starts the two-pass check; OnEndChecked continues the flow.
                            CheckDevice();
                            break;
                        case TransferStep.ScanFilesFinished:
                        case TransferStep.Transfering:
                        case TransferStep.Transfered:
                            // These steps only update the existing transfer page, and only if one
                            // exists.
                            if (transferPage != null)
                            {
                                transferPage.SetCurrentPageState(currentStep);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// srcDevChecked chooses which device is checked: the source on the first pass, the
        /// destination on the second.
        /// </summary>
        private void CheckDevice()
        {
            IMobileDevice checkDevice = null;
            if (!srcDevChecked)
                checkDevice = sourceDevice;
            else
                checkDevice = destDevice;

            DeviceManagerUtil.IsiPodNeedFix(checkDevice, new EventHandler(OnStartChecking), new DeviceManagerUtil.EndCheckiPodStausHandler(this.OnEndChecked), this, false);
        }

        private void OnStartChecking(object sender, EventArgs e)
        {
            this.destDeviceSelectPage.LoadingImgVisible = true;
        }

        /// <summary>
        /// The result handling runs through SafeBeginInvoke, and it changes page state and
        /// controls.
        /// </summary>
        private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                switch (result)
                {
                    case DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        // On the first pass the source passed, so the destination is checked next;
                        // on the second pass the flag is reset and the transfer page is built.
                        if (!srcDevChecked)
                        {
                            srcDevChecked = true;
                            CheckDevice();
                        }
                        else
                        {
                            srcDevChecked = false;
                            this.destDeviceSelectPage.LoadingImgVisible = false;
                            this.gTransferWizardPage.Controls.Clear();
                            this.phoneTansWizard.ActivePage = gTransferWizardPage;
                            transferPage = new TransferPage(sourceDevice, DestDevice);
                            transferPage.Dock = DockStyle.Fill;
                            this.gTransferWizardPage.Controls.Add(transferPage);
                        }
                        break;

                    case DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        // If srcDevChecked is true the source has already passed, so the device
                        // needing repair is the destination.
                        FixingDevice = (srcDevChecked ? destDevice : sourceDevice);
                        ShowFixDialog = true;
                        this.Close();
                        break;

                    case DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        srcDevChecked = false;
                        this.destDeviceSelectPage.LoadingImgVisible = false;
                        // This writes the field, not CurrentStep, so the Prepare page is not
                        // rebuilt and the active page stays as it is.
                        this.currentStep = TransferStep.Prepare;// back
                        break;

                    default:
                        break;
                }
            }));
        }

        public bool ShowFixDialog { get; set; }

        public IMobileDevice FixingDevice { get; set; }

        public IMobileDevice DestDevice
        {
            get { return destDevice; }
            set 
            {
                destDevice = value; 
            }
        }
        public static PhoneTransferForm Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Because the setter ignores an unchanged value, passing the enum's zero value as step
        /// builds no page.
        /// </summary>
        public PhoneTransferForm(IMobileDevice sourceDevice, TransferStep step)
        {
            this.sourceDevice = sourceDevice;
            InitializeComponent();
            instance = this;
            CurrentStep = step;
            // This handler is removed again in Dispose.
            DeviceManager.DeviceRemoved += new ZALRELIN.Device.DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
        }


        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // The event is handed to SafeDeviceRemoved through SafeBeginInvoke.
            this.SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceRemoved), device);
        }

        private void SafeDeviceRemoved(IMobileDevice device)
        {
            // Devices are matched by display name, and only removal of the source closes the form.
            if (device.DeviceInfo.DisplayName == sourceDevice.DeviceInfo.DisplayName)
            {
                MsgBox.ShowInfo(ML.GetText("INF_SourceDeviceOffline", "The source device is offline."));
                this.Close();
            }
        }

        private void PhoneTransferForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // During active steps, the close is cancelled when the transfer page reports it could
            // not cancel its work.
            switch (currentStep)
            {
                case TransferStep.ScanFilesFinished:
                case TransferStep.Erasing:
                case TransferStep.Transfering:
                    if (transferPage != null)
                    {
                        if (!transferPage.CancelAll())
                        {
                            e.Cancel = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // The title is refreshed on every language change.
            this.Text = ML.GetText("INF_Phonetransfer", "Phone Transfer");
        }
    }
}
