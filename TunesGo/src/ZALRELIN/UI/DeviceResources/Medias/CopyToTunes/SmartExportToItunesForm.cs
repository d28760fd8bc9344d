/*
 * Modal wizard that copies what is missing from a device into the iTunes library. The static
 * ShowCopy2iTunesForm checks for iTunes, loads its library if it is not yet loaded and checks the
 * device, then shows the dialog. Pressing Start on the first page runs the device fix check while
 * a loading animation shows. A NoNeedFixing result moves to the MatchCopyControl page and starts
 * matching. Accepting a fix closes the dialog so the caller can open RepairForm, and refusing only
 * hides the animation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

using TunesGo.DeviceRes.MediaCommon;
using TunesGo.ToolBox.Repair;
using TunesGo.ToolBox;

using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    public class SmartExportToItunesForm : TunesGo.BaseForm
    {
        StartControl startControl;
        MatchCopyControl matchCopyControl;
        IMobileDevice device;

        /// <summary>
        /// Set when the user accepts a fix; ShowCopy2iTunesForm reads it after the dialog returns.
        /// </summary>
        public bool ShowFixForm { get; set; }

        public SmartExportToItunesForm(IMobileDevice device)
        {
            InitializeComponent();

            //Set the icon for form
            this.Icon = GetAppIcon();

            this.device = device;
            string deviceName = string.Empty;

            // 可能会获取不到设备名称
            if (device != null && device.DeviceInfo != null)
            {
                // Uses the custom name if it is non-empty, otherwise the connection's display
                // name; the name stays empty when device or DeviceInfo is null.
                deviceName = 
                    string.IsNullOrEmpty(device.DeviceInfo.CustomName) ? 
                    device.Connection.DeviceInfo.DisplayName : 
                    device.DeviceInfo.CustomName;
            }

            startControl = new StartControl(deviceName);
            // OkClick is attached straight to the start button's Click, so pressing Start calls
            // startControl_OkClick.
            startControl.OkClick += new System.EventHandler(this.startControl_OkClick);

            matchCopyControl = new MatchCopyControl(device);
            matchCopyControl.Close += new System.EventHandler(toiTunesControl_CloseClick);

            pageMain.Pages.Add(startControl);
            pageMain.Pages.Add(matchCopyControl);
            pageMain.ActivePage = startControl;

            //设置动画是否收起
            startControl.LoadingImgVisible = false;
        }

        public static void ShowCopy2iTunesForm(IMobileDevice device)
        {
            Trace.WriteLine("<TG_Copy2iTunesForm> start load itunes....");
            IWin32Window form = TunesGo.Program.MainForm;
            // 判断itunes是否已经存在
            if (TunesGo.TGConfig.AppConfig.System.ShowDownloadiTunes &&
                !TunesGo.Global.CheckitunesInstall())
            {
                // The install check runs only when ShowDownloadiTunes is on; with it off, a
                // missing iTunes is left to the library load below.
                TunesGo.DeviceRes.MediaCommon.ItunesInfoForm.ShowItunesInfo(form);
                return;
            }
            // Library state is shared across calls: a library that is already loaded is reused;
            // otherwise one load is attempted, and a failed load is reported by HandleResult.
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.LoadLibrary();
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(form);
                return;
            }

            // The device is checked last, so an offline device returns silently after the library
            // has loaded.
            if (device == null || device.Connection == null || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                return;
            }

            Trace.WriteLine("<TG_Copy2iTunesForm> end load itunes....");
            using (SmartExportToItunesForm form1 = new SmartExportToItunesForm(device))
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
            // Cancels closing unless the match page agrees to stop; this also governs the Close
            // from the fix result and from the match page's Close event.
            if(!matchCopyControl.ForeceClose())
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
            // The fix check calls OnStartChecked when it begins and OnEndChecked with its result.
            TunesGo.GACollectHelper.CollectDataByPlatfrom("Tools", "RebuildiTunes_StartStart", "", TunesGo.MainForm.CurrentDevice);
            //应该是先判断是否需要fix，然后再去copy
            TunesGo.DeviceManagerUtil.IsiPodNeedFix(device,
                OnStartChecked, OnEndChecked, this, false);
        }

        /// <summary>
        /// Shows the loading animation over the Start button while the fix check runs.
        /// </summary>
        private void OnStartChecked(object sender, EventArgs e)
        {
            //设置动画是否显示
            startControl.LoadingImgVisible = true;
        }

        /// <summary>
        /// The reaction to the fix result is queued through SafeBeginInvoke rather than run in the
        /// callback. The NoNeedFixing and NeedFixingButRefuse branches hide the animation again;
        /// NeedFixingAndYes closes the dialog instead.
        /// </summary>
        private void OnEndChecked(TunesGo.DeviceManagerUtil.FixDialogResult result)
        {
            SafeBeginInvoke(new MethodInvoker(
                delegate
                {
                    switch (result)
                    {
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                            this.pageMain.ActivePage = this.matchCopyControl;
                            this.matchCopyControl.StartMatch(this.device);
                            //设置动画收起
                            startControl.LoadingImgVisible = false;
                            break;
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                            // The flag is set before Close so that the caller opens RepairForm
                            // once ShowDialog returns.
                            this.ShowFixForm = true;
                            this.Close();
                            break;
                        case TunesGo.DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                            //设置动画收起
                            startControl.LoadingImgVisible = false;
                            break;
                        default:
                            break;
                    }
                })
            );
        }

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
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new System.Drawing.Point(9, 26);
            this.pageMain.Margin = new System.Windows.Forms.Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new System.Drawing.Size(740, 446);
            this.pageMain.TabStop = false;
            // 
            // SmartExportToItunesForm
            // 
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(758, 481);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.pageMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmartExportToItunesForm";
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Copy iDevice to iTunes";
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;
        private GPageControl pageMain;


    }
}
