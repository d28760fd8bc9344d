/*
 * Modal dialog that offers copying between a device and one library type, chosen by LibraryType.
 * The static showPrepareTransferForm checks that the library is installed, loads it through
 * LibraryMgrHelper and checks that the device is online, and only then shows the dialog. A click
 * on the device-to-PC image runs the device fix check; on NoNeedFixing the dialog switches to the
 * MatchCopyControl page and starts matching. A click on the PC-to-device image closes this dialog
 * and opens the transfer form afterwards. If the user accepts a fix, ShowFixForm is set and the
 * repair dialog opens once this one has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

using TunesGo.DeviceRes.MediaCommon;
using TunesGo.ToolBox.Repair;
using TunesGo.ToolBox;

using ZALRELIN.Device;

using DORLAVIO.Ctrls;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    public class PrepareTransferForm : TunesGo.BaseForm
    {
        /// <summary>
        /// Device passed to the constructor; used for the fix check, the match page and the
        /// PC-to-device form.
        /// </summary>
        IMobileDevice device;

        /// <summary>
        /// Set by OnEndChecked when the user agrees to a fix; showPrepareTransferForm reads it
        /// after ShowDialog returns to decide whether to open RepairForm.
        /// </summary>
        public bool ShowFixForm { get; set; }

        public PrepareTransferForm(IMobileDevice device, LibraryType type)
        {
            InitializeComponent();

            //Set the icon for form
            this.Icon = GetAppIcon();

            this.device = device;
            string deviceName = string.Empty;

            // 可能会获取不到设备名称
            if (device != null && device.DeviceInfo != null)
            {
                // The custom name wins when it is non-empty; otherwise the connection's display
                // name is used. If device or DeviceInfo is null, the titles are formatted with an
                // empty name.
                deviceName =
                    string.IsNullOrEmpty(device.DeviceInfo.CustomName) ?
                    device.Connection.DeviceInfo.DisplayName :
                    device.DeviceInfo.CustomName;
            }

            // Clicks on the start page's two images are routed to transferData, with the direction
            // fixed by each handler.
            startControl = new StartControlForNoiTunes(deviceName, type);
            startControl.ImageHandleForDeviceToPC += new System.EventHandler(this.transferData_DeviceToPC);
            startControl.ImageHandleForPCToDevice += new System.EventHandler(this.transferData_PCToDevice);

            matchCopyControl = new MatchCopyControl(device);
            // MatchCopyControl raises Close when it is done; that closes this form and so passes
            // through OnFormClosing.
            matchCopyControl.Close += new System.EventHandler(toiTunesControl_CloseClick);

            // Start page is added first and shown; the match page becomes active only after a
            // NoNeedFixing result.
            pageMain.Pages.Add(startControl);
            pageMain.Pages.Add(matchCopyControl);
            pageMain.ActivePage = startControl;
        }

        /// <summary>
        /// Order matters: the install check and the library load run before the device check, so a
        /// missing or unloadable library is reported even when the device is offline. A null or
        /// offline device returns without showing anything.
        /// </summary>
        public static void showPrepareTransferForm(IMobileDevice device, LibraryType type)
        {
            Trace.WriteLine("<TG_Copy2iTunesForm> start load itunes....");
            IWin32Window form = TunesGo.Program.MainForm;

            if(!LibraryMgrHelper.checkInstall(type))
            {
                ItunesInfoForm.ShowItunesInfo(form);
                return;
            }

            // The chosen type is stored in LibraryMgrHelper before loading, so loadCurrentLibrary
            // and currentLoadState refer to that library.
            LibraryMgrHelper.libraryType = type;
            LibraryMgrHelper.loadCurrentLibrary();
            if (LibraryMgrHelper.currentLoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(form);
                return;
            }
            
            if (device == null || device.Connection == null || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                return;
            }

            Trace.WriteLine("<TG_Copy2iTunesForm> end load itunes....");
            // The using block disposes the dialog only after ShowDialog returns and ShowFixForm
            // has been read.
            using (PrepareTransferForm form1 = new PrepareTransferForm(device, type))
            {
                form1.ShowDialog(form);
                if (form1.ShowFixForm)
                {
                    Trace.WriteLine("<TG_Copy2iTunesForm> show fix ipod dialog....");
                    RepairForm.ShowRepair(form, device);
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing goes ahead only when the match page agrees to stop; this check also covers
            // the Close calls made from transferData and OnEndChecked.
            if (!matchCopyControl.ForeceClose())
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        void toiTunesControl_CloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void startControl_OkClick(object sender, EventArgs e)
        {
            TunesGo.GACollectHelper.CollectDataByPlatfrom("Tools", "RebuildiTunes_StartStart", "", TunesGo.MainForm.CurrentDevice);
            //应该是先判断是否需要fix，然后再去copy
            TunesGo.DeviceManagerUtil.IsiPodNeedFix(device, 
                OnStartChecked, OnEndChecked, this, false);
        }

        private void transferData_DeviceToPC(object sender, EventArgs e)
        {
            transferData(
                startControl.currentTransferType,
                false
            );
        }

        private void transferData_PCToDevice(object sender, EventArgs e)
        {
            transferData(
                startControl.currentTransferType,
                true
            );
        }

        /// <summary>
        /// For the device-to-PC direction the fix check runs first and its result arrives in
        /// OnEndChecked; no start callback is passed, so the start page does not change while the
        /// check runs.
        /// </summary>
        private void transferData(LibraryType type, bool toDevice)
        {
            // The PC-to-device form is queued on the UI thread's synchronization context so that it
            // opens after this dialog has closed and not nested inside it.
            if(toDevice)
            {
                // The device is held in a local so that the posted delegate still has it after
                // this form has closed.
                IMobileDevice targetDevice = this.device;
                System.Threading.SynchronizationContext.Current.Post(
                    delegate
                    {
                        TunesGo.ToolBox.TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(targetDevice);
                    }, null);
                this.Close();
            }
            else
            {
                TunesGo.DeviceManagerUtil.IsiPodNeedFix(device,
                    null, OnEndChecked, this, false);
            }
        }

        private void transferMusic(bool toDevice)
        {
            Trace.WriteLine(toDevice?"Music to device":"Device to Music");
        }

        private void transferPodcasts(bool toDevice)
        {
            Trace.WriteLine(toDevice?"Podcasts to device":"Device to Podcasts");
        }

        private void transferTV(bool toDevice)
        {
            Trace.WriteLine(toDevice?"TV to device":"Device to TV");
        }

        private void OnStartChecked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Receives the fix check's result and queues the reaction through SafeBeginInvoke instead
        /// of acting inside the callback.
        /// </summary>
        private void OnEndChecked(TunesGo.DeviceManagerUtil.FixDialogResult result)
        {
            SafeBeginInvoke(new MethodInvoker(
                delegate
                {
                    switch (result)
                    {
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                            // Shows the match page, then starts matching against the same device.
                            this.pageMain.ActivePage = this.matchCopyControl;
                            this.matchCopyControl.StartMatch(this.device);
                            break;
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                            // The flag is set before Close so that showPrepareTransferForm sees it
                            // and opens the repair dialog. If ForeceClose returns false, the close
                            // is cancelled but the flag stays set.
                            this.ShowFixForm = true;
                            this.Close();
                            break;
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                            // Refusing a fix leaves the dialog on the start page, so the user can
                            // choose again.
                            break;
                        default:
                            break;
                    }
                })
            );
        }

        #region 控件

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pageMain = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pageMain
            // 
            this.pageMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new System.Drawing.Point(0, 0);
            this.pageMain.Margin = new System.Windows.Forms.Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new System.Drawing.Size(884, 481);
            this.pageMain.TabStop = false;
            // 
            // SmartExportToItunesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(884, 481);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.pageMain);
            this.Name = "SmartExportToItunesForm";
            this.SkinName = "SkinForm";
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;
        private GPageControl pageMain;
        private StartControlForNoiTunes startControl;
        private MatchCopyControl matchCopyControl;
        #endregion
    }
}
