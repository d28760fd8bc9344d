/*
 * Shows one connected device on a page: its name and OS, a picture or screenshot, storage-usage
 * bars, and four tool buttons that log usage statistics before opening their forms or starting a
 * photo backup. LoadDataFromDevice must run first; it stores the device and starts asynchronous
 * loads of device info and statistics. Their completion callbacks marshal back to the UI thread
 * through SafeInvoke before touching controls. The first statistics render sets needRefresh, after
 * which the bars are re-rendered each time the page becomes visible. Transfers share one lazily
 * created TransferProgressControl laid over the owner control, and each task is attached to it and
 * started through transferingMask_AsscionTask.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;


using DORLAVIO.Localization;
using DORLAVIO.Ctrls;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;
using TunesGo;
using TunesGo.ToolBox;
using TunesGo.Controls;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.DeviceRes.Transfer;
using ZALRELIN.UI.DataCollectUtil;
using TunesGo.DeviceRes.Photo;

namespace TunesGo.DeviceInfo
{
    public class DeviceInfoPage : BasePage
    {
        /// <summary>
        /// Created on first use by ShowTransferProgressWindow and reused for every later transfer,
        /// so it stays null if no transfer window was ever shown.
        /// </summary>
        protected TransferProgressControl transferingMask;
        private int[] tops = new int[3];
        /// <summary>
        /// Control the progress mask is parented to and sized over, so the mask covers the owner
        /// rather than only this page.
        /// </summary>
        private GUserControl owner;
        /// <summary>
        /// False until LoadOnStatistics has rendered once; LoadOnStatisticsEx does nothing before
        /// that, which also guarantees device is set when it runs.
        /// </summary>
        private bool needRefresh;

        private IContainer components;
        private GPanel InfoPanel;
        private GButton btnSaveScreen;
        private GLabel lblDeviceVersion;
        private GLinkLabel labDetails;
        private GButton btnRefresh;
        private GLabel lblDeviceName;
        private GLabel lblSdInfo;
        private DeviceImageControl deviceImage;
        private StorageControl storageControl;
        private DeviceTootips dtDevices;
        private StorageControl exStorage;
        private GLabel labPhoneInfo;
        private GLabel labPhone;
        private GLabel labExSd;
        private StorageControl iosStorage;
        private ListButtonControl btnRebuild;
        private ListButtonControl btniTunesToDevice;
        private ListButtonControl btnBackUpPhoto;
        private ListButtonControl btnCopyMusicToOtherDevice;
        private GPanel pnlinfo;

        /// <summary>
        /// The device list handlers are attached to static DeviceManager events before
        /// InitializeComponent and detached in Dispose, so they stop keeping this page
        /// reachable once it is disposed.
        /// </summary>
        public DeviceInfoPage(GUserControl owner)
        {
            this.owner = owner;
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
            DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            InitializeComponent();
            // Runs after InitializeComponent so it replaces the blue link colours the designer
            // assigns to labDetails.
            this.labDetails.ForeColor = this.labDetails.LinkColor = Global.FontForeColor;
        }

       

        /// <summary>
        /// Any device arriving or leaving hides the dtDevices popup; the hide is marshalled to the
        /// UI thread because DeviceManager raises these events from its own context.
        /// </summary>
        void DeviceManager_DeviceInserted(IMobileDevice connection)
        {
            try
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    this.dtDevices.Hide();
                }));
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so an exception here does not propagate back
                // into DeviceManager's event dispatch.
                Trace.WriteLine("[DeviceInfoPage] - DeviceManager_DeviceInserted: Exception");
                Loger.Write(ex);
            }
        }

        /// <summary>
        /// Same hide as on insertion, but without the try/catch, so an exception from SafeInvoke
        /// reaches the caller.
        /// </summary>
        void DeviceManager_DeviceRemoved(IMobileDevice connection)
        {
            this.SafeInvoke(new MethodInvoker(() =>
                                              {
                                                  this.dtDevices.Hide();
                                              }));
        }





        /// <summary>
        /// A null device leaves the page untouched. The two Load calls return immediately and
        /// finish through the completion handlers below, so the labels set here appear before any
        /// image or storage data.
        /// </summary>
        public void LoadDataFromDevice(IMobileDevice device)
        {
            if (device == null)
            {
                return;
            }
            this.device = device;

            // Screenshot controls start hidden, and Save starts disabled;
            // deviceImage_ScreenShotCompleted re-enables Save and Refresh.
            this.btnSaveScreen.Visible = this.btnRefresh.Visible = false;
            this.btnSaveScreen.Enabled = false;

            this.lblDeviceName.Text = this.device.DeviceInfo.DisplayName;
            this.lblDeviceVersion.Text = string.Format("{0} {1}", this.device.DeviceInfo.OSPlatform, this.device.DeviceInfo.OSVersion);

            this.deviceImage.ScreenShotCompleted += new MethodInvoker(deviceImage_ScreenShotCompleted);
            this.device.DeviceInfo.Load(new SyncCompletedHandler(OnDeviceInfoLoadCompleted), null);
            this.device.Statistics.Load(new SyncCompletedHandler(OnStatisticsLoadCompleted), null);



            // Without the Library capability the photo-backup button is hidden and the copy button
            // takes its slot; with designer values the copy button moves from top 355 to 259,
            // leaving no gap.
            if ((device.Capacitabilities & DeviceCapacitabilities.Library) != DeviceCapacitabilities.Library)
            {

                btnCopyMusicToOtherDevice.Top = btnBackUpPhoto.Top;
                btnBackUpPhoto.Visible = false;
            }

        }

        public void ResetUI()
        {
            // Resets the picture to the generic phone image for the inherited Device property.
            deviceImage.LoadDefaultPhoneImage(Device);
        }

        private void deviceImage_ScreenShotCompleted()
        {
            // Re-enables both buttons that btnRefresh_Click disabled, so a new refresh cannot
            // start until the current screenshot has finished.
            this.btnSaveScreen.Enabled = this.btnRefresh.Enabled = true;
        }

        private void OnDeviceInfoLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(this.LoadDeviceInfo));
        }

        /// <summary>
        /// The real device image is loaded only when the device info reports SyncState.Loaded; in
        /// any other state the existing image stays.
        /// </summary>
        private void LoadDeviceInfo()
        {
            IDeviceInfo deviceInfo = device.DeviceInfo;
            if (deviceInfo == null)
            {
                return;
            }

            if (deviceInfo.SyncState == SyncState.Loaded)
            {
                this.deviceImage.LoadDeviceImage(this.device);
            }
        }

        /// <summary>
        /// Puts the default picture in place first, so something is shown while the device-specific
        /// image loads.
        /// </summary>
        public void LoadDeviceImage(IMobileDevice device)
        {
            this.deviceImage.LoadDefaultPhoneImage(device);
            this.deviceImage.LoadDeviceImage(device);
        }

        private void OnStatisticsLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(this.LoadOnStatistics));
        }


        /// <summary>
        /// iOS and Mobile platforms always get the single wide bar (413 px) with lblSdInfo. Other
        /// platforms get two bars only when an external card exists with Total above zero: phone
        /// storage in storageControl with labPhoneInfo, and the card in exStorage with lblSdInfo.
        /// The third argument is true only for that card bar. Otherwise they fall back to the
        /// single wide bar.
        /// </summary>
        private void LoadOnStatistics()
        {
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Mobile)
            {
                this.iosStorage.Visible = true;
                this.labPhone.Visible = true;
                this.iosStorage.LoadStorageInfo(device, this.lblSdInfo, false);
            }
            else
            {
                if (device.StorageInfos.ExternalCard != null && (device.StorageInfos.ExternalCard.Total > 0))
                {
                    this.storageControl.Visible = this.labPhone.Visible = this.labExSd.Visible = true;
                    this.storageControl.LoadStorageInfo(device, this.labPhoneInfo, false);

                    this.exStorage.Visible = true;
                    this.exStorage.LoadStorageInfo(device, this.lblSdInfo, true);
                }
                else
                {
                    this.iosStorage.Visible = this.labPhone.Visible = true;
                    this.iosStorage.LoadStorageInfo(device, this.lblSdInfo, false);
                }
            }
            // Arms LoadOnStatisticsEx, so later visibility changes redraw the bars.
            needRefresh = true;
        }

        /// <summary>
        /// Repeats LoadOnStatistics control for control, passing an extra true to every
        /// LoadStorageInfo call; it is reached only through DeviceInfoPage_VisibleChanged.
        /// </summary>
        private void LoadOnStatisticsEx()
        {
            if (!needRefresh)
                return;
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Mobile)
            {
                this.iosStorage.Visible = true;
                this.labPhone.Visible = true;
                this.iosStorage.LoadStorageInfo(device, this.lblSdInfo, false,true);
            }
            else
            {
                if (device.StorageInfos.ExternalCard != null && (device.StorageInfos.ExternalCard.Total > 0))
                {
                    this.storageControl.Visible = this.labPhone.Visible = this.labExSd.Visible = true;
                    this.storageControl.LoadStorageInfo(device, this.labPhoneInfo, false,true);

                    this.exStorage.Visible = true;
                    this.exStorage.LoadStorageInfo(device, this.lblSdInfo, true,true);
                }
                else
                {
                    this.iosStorage.Visible = this.labPhone.Visible = true;
                    this.iosStorage.LoadStorageInfo(device, this.lblSdInfo, false,true);
                }
            }
        }

        private void btnSaveScreen_Click(object sender, EventArgs e)
        {
            this.deviceImage.SaveDeviceScreenShot();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled until the screenshot-completed handler turns them back
            // on.
            this.btnSaveScreen.Enabled = this.btnRefresh.Enabled = false;
            deviceImage.RefreshDeviceScreenShot();
        }

        private void labDetails_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            DeviceDetailForm.ShowDeviceDetail(this.FindForm(), device, this.deviceImage);
        }

        /// <summary>
        /// Aborts if the photo-load dialog returns false. It collects photos from every folder
        /// whose path has a supported extension. RegisterHelper.TryOperation then sets how many of
        /// them may be exported; only the first count photos, in folder order, are passed on.
        /// </summary>
        private void ExportPhotoToPC()
        {
            if (!PhotoLoadForm.ShowPhotoLoad(this, device))
            {
                return;
            }

            List<IPhoto> items = new List<IPhoto>();
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                foreach (IPhoto photo in folder.Items)
                {
                    if (Global.IsSupportFile(device.PhotoManager.SupportFileExtensions, photo.Path))
                        items.Add(photo);
                }

            }


            if (items.Count == 0)
            {
                // Waits half a second before the message box appears.
                Thread.Sleep(500);
                MsgBox.Show(ML.GetText("INF_NoPhotoFoundInDevice", "no photos found on your device!"));
                return;
            }
            Trace.WriteLine(".........backup photos count: " + items.Count);


            int count = 0;
            // Returning false cancels the backup; otherwise count is the allowed number, e.g. 120
            // photos with count 50 exports the first 50, and count of 120 or more exports all.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), items.Count, out count, this, "PhotosToDevice"))
            {
                return;
            }



            List<IPhoto> exportItems = new List<IPhoto>();
            int i = 0;

            foreach (IPhoto item in items)
            {
                if (i >= count)
                {
                    break;
                }

                exportItems.Add(item);
                i = i + 1;
            }



            ExportToPC(exportItems);
        }

        private void ExportToPC(List<IPhoto> items)
        {
            // The dialog opens at the last export folder. The chosen path is saved back to the
            // config only after the access check passes, so a rejected folder is not remembered.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (!Global.IsDicAccessControl(dialog.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }

                    string exportPath = dialog.SelectedPath;
                    TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = exportPath;
                    DoExportToPC(exportPath, items);
                }
            }
        }

        private void DoExportToPC(string destPath, List<IPhoto> items)
        {
            // The mask is shown before the task is built so that transferingMask exists when it is
            // assigned as the task's TransferControl; if the page is hidden or disposing, the mask
            // may still be null.
            ShowTransferProgressWindow(true);

            ExportToPcTask exportTask = new ExportToPcTask(device, items, destPath,PhotoExportType.Backup);
            exportTask.TransferControl = this.transferingMask;
            exportTask.StatusTextChangedEvent += this.transferingMask_TransferContentChanged;
            transferingMask_AsscionTask(exportTask);
        }

        private void dtDevices_ItemClicked(object sender, EventArgs e)
        {
            // Only an IMobileDevice sender starts a copy; any other sender is ignored.
            IMobileDevice destDevice = sender as IMobileDevice;
            if (destDevice == null)
            {
                return;
            }

            CopyMusicToOtherDevice(destDevice);
        }

        private void CopyMusicToOtherDevice(IMobileDevice destDevice)
        {
            ExportToOtherDeviceTask task =
                new ExportToOtherDeviceTask(this, device, destDevice, MediaCategoryType.None);
            ShowTransferProgressWindow(true);
            transferingMask_AsscionTask(task);
            // Subscribing after the hand-over relies on the queued start in
            // transferingMask_AsscionTask, so the handler is attached before the task begins.
            task.StatusTextChangedEventHandler += transferingMask_TransferContentChanged;
        }

        /// <summary>
        /// Does nothing while the page is invisible or being disposed. hideButtons matters only
        /// when the mask is first created; later calls reuse it. Its bounds are fixed to the
        /// owner's size at that moment, and each show resets progress to 0 and raises it above
        /// sibling controls.
        /// </summary>
        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            if (!Visible || Disposing || IsDisposed)
            {
                return;
            }

            if (visible)
            {
                if (transferingMask == null)
                {
                    transferingMask = new TransferProgressControl(hideButtons);

                    this.transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    this.transferingMask.Parent = this.owner;
                    this.transferingMask.SetBounds(0, 0, this.owner.Width, this.owner.Height);
                }
                this.transferingMask.ProgressPercentage = 0;
                this.transferingMask.Show();
                this.transferingMask.BringToFront();
            }
            else
            {
                if (transferingMask != null)
                {
                    transferingMask.Hide();
                }
            }
        }

        private void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // Cancel events hide the mask only when the control reports IsCanceled, so a cancel
            // request that did not take effect leaves it visible.
            if (transferingMask.IsCanceled)
            {
                ShowTransferProgressWindow(false);
            }
        }

        public void transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress arrives from the transfer's thread, so the sender and args are packed into
            // an array and replayed on the UI thread.
            this.SafeInvoke(new ProgressChangedEventHandler(this.OnTransferProgressChanged), new object[] { sender, e });
        }

        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (transferingMask != null)
            {
                transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Status text from a running task is marshalled to the UI thread; it is dropped if no mask
        /// exists.
        /// </summary>
        public void transferingMask_TransferContentChanged(string content)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                if (transferingMask != null)
                {
                    transferingMask.ProgressInfo = content;
                }
            }));
        }

        public void transferingMask_AsscionTask(IAsyncTask task)
        {
            // If no mask was created, the task still starts but nothing displays its progress.
            if (transferingMask != null)
            {
                transferingMask.Task = task;
            }
            // A task handed over unstarted runs once the caller has hooked up its events.
            BaseAsyncTask unstarted = task as BaseAsyncTask;
            if (unstarted != null && !unstarted.IsStarted)
            {
                SafeBeginInvoke(new MethodInvoker(() => unstarted.Start()));
            }
        }


        protected override void OnLanguageChanged(EventArgs args)
        {
            // Each title falls back to the English default when no localized text exists for its
            // key.
            base.OnLanguageChanged(args);

            this.labExSd.Text = ML.GetText("INF_SD_Place", "SD Card");
            this.btnRebuild.MainTitle = ML.GetText("INF_BtnRebuildTitle", "Rebuild iTunes Library");
            this.btniTunesToDevice.MainTitle = ML.GetText("INF_BtniTuneToDeviceTitle", "Transfer iTunes Media to Device");
            this.btnBackUpPhoto.MainTitle = ML.GetText("INF_BtnBackupPhotoToPC", "Backup Photos to PC");
            this.btnCopyMusicToOtherDevice.MainTitle = ML.GetText("INF_BtnCopyMusicToOtherDevice", "Copy music to other device");
        }

        private void btnRebuild_ListButtonClick(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("Home_RebuildiTunes");
            GACollectHelper.CollectDataByPlatfrom("Tools", "RebuildiTunes_Start", "fromhome", MainForm.CurrentDevice);
            Dictionary<string, string> values = new Dictionary<string, string>();
            // The statistics key is the platform enum name followed by a suffix, e.g.
            // MobilePlatformID.iOS gives "iOSHome_RebuildiTunes"; the same pattern is used in the
            // other button handlers.
            values.Add(device.Connection.DeviceInfo.OSPlatform.ToString() + "Home_RebuildiTunes", null);
            GACollectHelper.CollectDataByThread("Home", values);

            SmartExportToItunesForm.ShowCopy2iTunesForm(device);
        }

        private void btniTunesToDevice_ListButtonClick(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("Home_iTunestoDevice");
            GACollectHelper.CollectDataByPlatfrom("Tools", "iTunesToDevice_Transfer", "fromhome", MainForm.CurrentDevice);
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add(device.Connection.DeviceInfo.OSPlatform.ToString() + "Home_iTunestoDevice", null);
            GACollectHelper.CollectDataByThread("Home", values);

            // The transfer form is opened only while DeviceManager lists at least one device.
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoDeviceDetected", "No device detected."));
                return;
            }

            TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);
        }

        private void btnCopyMusicToOtherDevice_ListButtonClick(object sender, EventArgs e)
        {
                SimpleDataCollectHelper.NullValueCollect("ToolBox_PhoneTransfer");

                Dictionary<string, string> values = new Dictionary<string, string>();
                values.Add(device.Connection.DeviceInfo.OSPlatform.ToString() + "Home_ToOtherDevice", null);
                GACollectHelper.CollectDataByThread("Home", values);
                PhoneTransferForm.ShowPhoneTransferForm(device);
        }

        private void btnBackUpPhoto_ListButtonClick(object sender, EventArgs e)
        {
                SimpleDataCollectHelper.NullValueCollect("Home_BackupPhotos");
                GACollectHelper.CollectDataByPlatfrom("Tools", "BackupPhototoPC", "", MainForm.CurrentDevice);
                Dictionary<string, string> values = new Dictionary<string, string>();
                values.Add(device.Connection.DeviceInfo.OSPlatform.ToString() + "Home_BackupPhotos", null);
                GACollectHelper.CollectDataByThread("Home", values);
                ExportPhotoToPC();
        }

        private void labPhone_Click(object sender, EventArgs e)
        {
            // Clicking the Phone label reloads statistics, which redraws the bars through the same
            // completion path as the first load.
            device.Statistics.Load(new SyncCompletedHandler(OnStatisticsLoadCompleted), null);
        }

        private void DeviceInfoPage_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Redraws storage on every show, but LoadOnStatisticsEx exits until the first
                // statistics load has completed.
                LoadOnStatisticsEx();
            }
        }

        private void lblDeviceVersion_SizeChanged(object sender, EventArgs e)
        {
            // Centres version text plus the Details link, with a 5 px gap, inside pnlinfo; with
            // designer widths 223, 72 and 42 the version starts at (223 − 72 − 42 − 5) / 2 = 52
            // and the link at 52 + 72 + 5 = 129.
            this.lblDeviceVersion.Left = (this.pnlinfo.Width - this.lblDeviceVersion.Width - this.labDetails.Width - 5) / 2;
            this.labDetails.Left = this.lblDeviceVersion.Right + 5;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // New delegate instances still remove the handlers, because delegate equality
                // compares target and method; without this the static events would keep the page
                // alive.
                DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
                DeviceManager.DeviceInserted -= new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// storageControl and iosStorage share the location 451,471 and are never made visible
        /// together; the four tool buttons are stacked 96 px apart, at tops 67, 163, 259 and 355.
        /// </summary>
        private void InitializeComponent()
        {
            this.InfoPanel = new GPanel();
            this.btnSaveScreen = new GButton();
            this.btnRefresh = new GButton();
            this.lblDeviceName = new GLabel();
            this.deviceImage = new DeviceImageControl();
            this.pnlinfo = new GPanel();
            this.lblDeviceVersion = new GLabel();
            this.labDetails = new GLinkLabel();
            this.lblSdInfo = new GLabel();
            this.storageControl = new StorageControl();
            this.dtDevices = new DeviceTootips();
            this.exStorage = new StorageControl();
            this.labPhoneInfo = new GLabel();
            this.labPhone = new GLabel();
            this.labExSd = new GLabel();
            this.iosStorage = new StorageControl();
            this.btnRebuild = new ListButtonControl();
            this.btniTunesToDevice = new ListButtonControl();
            this.btnBackUpPhoto = new ListButtonControl();
            this.btnCopyMusicToOtherDevice = new ListButtonControl();
            this.InfoPanel.SuspendLayout();
            this.pnlinfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = Color.Transparent;
            this.InfoPanel.GControls.Add(this.btnSaveScreen);
            this.InfoPanel.GControls.Add(this.btnRefresh);
            this.InfoPanel.GControls.Add(this.lblDeviceName);
            this.InfoPanel.GControls.Add(this.deviceImage);
            this.InfoPanel.GControls.Add(this.pnlinfo);
            this.InfoPanel.Location = new Point(50, 59);
            this.InfoPanel.Name = "InfoPanel";
            this.InfoPanel.Size = new Size(300, 450);
            this.InfoPanel.TabIndex = 64;
            // 
            // btnSaveScreen
            // 
            this.btnSaveScreen.BackgroundSkin = "ButtonEx";
            this.btnSaveScreen.Enabled = false;
            this.btnSaveScreen.GlyphSkin = "ScreenShot";
            this.btnSaveScreen.Location = new Point(117, 414);
            this.btnSaveScreen.MinimumSize = new Size(32, 28);
            this.btnSaveScreen.Name = "btnSaveScreen";
            this.btnSaveScreen.ShadowColor = Color.Empty;
            this.btnSaveScreen.Size = new Size(32, 28);
            this.btnSaveScreen.TabIndex = 10;
            this.btnSaveScreen.ToolTip = "Save Snapshot";
            this.btnSaveScreen.Visible = false;
            this.btnSaveScreen.Click += new EventHandler(this.btnSaveScreen_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundSkin = "ButtonEx";
            this.btnRefresh.GlyphSkin = "RefreshScreen";
            this.btnRefresh.Location = new Point(152, 414);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ShadowColor = Color.Empty;
            this.btnRefresh.Size = new Size(32, 28);
            this.btnRefresh.TabIndex = 11;
            this.btnRefresh.ToolTip = "Refresh screen";
            this.btnRefresh.Visible = false;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDeviceName.AutoHeight = true;
            this.lblDeviceName.Font = new Font("Tahoma", 11.5f);
            this.lblDeviceName.Location = new Point(3, 8);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new Size(294, 19);
            this.lblDeviceName.TabIndex = 12;
            this.lblDeviceName.Text = "Name";
            this.lblDeviceName.TextAlign = ContentAlignment.MiddleCenter;
            this.lblDeviceName.WordWrap = false;
            this.lblDeviceName.AutoEllipsis = true;
            // 
            // deviceImage
            // 
            this.deviceImage.AutoSize = true;
            this.deviceImage.Device = null;
            this.deviceImage.Font = new Font("Tahoma", 9f);
            this.deviceImage.ForeColor = Color.FromArgb(59, 59, 59);
            this.deviceImage.Location = new Point(38, 40);
            this.deviceImage.Name = "deviceImage";
            this.deviceImage.Size = new Size(228, 333);
            this.deviceImage.SyncVersion = 0;
            this.deviceImage.TabStop = true;
            // 
            // pnlinfo
            // 
            this.pnlinfo.GControls.Add(this.lblDeviceVersion);
            this.pnlinfo.GControls.Add(this.labDetails);
            this.pnlinfo.Location = new Point(41, 376);
            this.pnlinfo.Name = "pnlinfo";
            this.pnlinfo.Size = new Size(223, 25);
            // 
            // lblDeviceVersion
            // 
            this.lblDeviceVersion.Anchor = AnchorStyles.Top;
            this.lblDeviceVersion.AutoEllipsis = true;
            this.lblDeviceVersion.AutoSize = true;
            this.lblDeviceVersion.ForeColor = Color.FromArgb(181, 191, 200);
            this.lblDeviceVersion.Location = new Point(-51, 5);
            this.lblDeviceVersion.Name = "lblDeviceVersion";
            this.lblDeviceVersion.Size = new Size(72, 14);
            this.lblDeviceVersion.TabIndex = 1;
            this.lblDeviceVersion.Text = "Android {0}";
            this.lblDeviceVersion.TextAlign = ContentAlignment.MiddleRight;
            this.lblDeviceVersion.SizeChanged += new EventHandler(this.lblDeviceVersion_SizeChanged);
            // 
            // labDetails
            // 
            this.labDetails.AutoSize = true;
            this.labDetails.ForeColor = Color.FromArgb(4, 159, 240);
            this.labDetails.LinkColor = Color.FromArgb(4, 159, 240);
            this.labDetails.Location = new Point(134, 6);
            this.labDetails.Name = "labDetails";
            this.labDetails.Size = new Size(42, 14);
            this.labDetails.TabStop = true;
            this.labDetails.Text = "Details";
            this.labDetails.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.labDetails_LinkClicked);
            // 
            // lblSdInfo
            // 
            this.lblSdInfo.AutoSize = true;
            this.lblSdInfo.ForeColor = Color.FromArgb(120, 120, 120);
            this.lblSdInfo.Location = new Point(791, 482);
            this.lblSdInfo.Name = "lblSdInfo";
            this.lblSdInfo.Size = new Size(58, 14);
            this.lblSdInfo.TabIndex = 68;
            this.lblSdInfo.Text = "{0} / {1}";
            this.lblSdInfo.TextAlign = ContentAlignment.MiddleRight;
            this.lblSdInfo.Visible = false;
            // 
            // storageControl
            // 
            this.storageControl.Font = new Font("Tahoma", 9f);
            this.storageControl.ForeColor = Color.FromArgb(59, 59, 59);
            this.storageControl.Location = new Point(451, 471);
            this.storageControl.Name = "storageControl";
            this.storageControl.Size = new Size(190, 5);
            this.storageControl.TabStop = true;
            this.storageControl.Visible = false;
            // 
            // dtDevices
            // 
            this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
            this.dtDevices.Location = new Point(528, 435);
            this.dtDevices.Name = "dtDevices";
            this.dtDevices.OpType = OperateType.DeviceToDevice;
            this.dtDevices.Padding = new Padding(8);
            this.dtDevices.Size = new Size(208, 127);
            this.dtDevices.TabStop = true;
            this.dtDevices.Visible = false;
            // 
            // exStorage
            // 
            this.exStorage.Font = new Font("Tahoma", 9f);
            this.exStorage.ForeColor = Color.FromArgb(59, 59, 59);
            this.exStorage.Location = new Point(686, 471);
            this.exStorage.Name = "exStorage";
            this.exStorage.Size = new Size(178, 5);
            this.exStorage.TabIndex = 69;
            this.exStorage.TabStop = true;
            this.exStorage.Visible = false;
            // 
            // labPhoneInfo
            // 
            this.labPhoneInfo.AutoSize = true;
            this.labPhoneInfo.ForeColor = Color.FromArgb(120, 120, 120);
            this.labPhoneInfo.Location = new Point(563, 482);
            this.labPhoneInfo.Name = "labPhoneInfo";
            this.labPhoneInfo.Size = new Size(58, 14);
            this.labPhoneInfo.TabIndex = 70;
            this.labPhoneInfo.Text = "{0} / {1}";
            this.labPhoneInfo.TextAlign = ContentAlignment.MiddleRight;
            this.labPhoneInfo.Visible = false;
            // 
            // labPhone
            // 
            this.labPhone.AutoSize = true;
            this.labPhone.ForeColor = Color.FromArgb(120, 120, 120);
            this.labPhone.Location = new Point(448, 482);
            this.labPhone.Name = "labPhone";
            this.labPhone.Size = new Size(42, 14);
            this.labPhone.TabIndex = 71;
            this.labPhone.Text = "Phone";
            this.labPhone.Visible = false;
            this.labPhone.Click += new EventHandler(this.labPhone_Click);
            // 
            // labExSd
            // 
            this.labExSd.AutoSize = true;
            this.labExSd.ForeColor = Color.FromArgb(120, 120, 120);
            this.labExSd.Location = new Point(686, 482);
            this.labExSd.Name = "labExSd";
            this.labExSd.Size = new Size(50, 14);
            this.labExSd.TabIndex = 72;
            this.labExSd.Text = "SD Card";
            this.labExSd.Visible = false;
            // 
            // iosStorage
            // 
            this.iosStorage.Font = new Font("Tahoma", 9f);
            this.iosStorage.ForeColor = Color.FromArgb(59, 59, 59);
            this.iosStorage.Location = new Point(451, 471);
            this.iosStorage.Name = "iosStorage";
            this.iosStorage.Size = new Size(413, 5);
            this.iosStorage.TabIndex = 73;
            this.iosStorage.TabStop = true;
            this.iosStorage.Visible = false;
            // 
            // btnRebuild
            // 
            this.btnRebuild.BackgroundSkin = "ImgListButtonBK";
            this.btnRebuild.ICONSkinName = "btnCopyToiTunes";
            this.btnRebuild.Location = new Point(451, 67);
            this.btnRebuild.MainTitle = "Rebuild iTunes Library";
            this.btnRebuild.MinimumSize = new Size(390, 66);
            this.btnRebuild.Name = "btnRebuild";
            this.btnRebuild.Size = new Size(413, 79);
            this.btnRebuild.TabStop = true;
            this.btnRebuild.TitleFont = new Font("Tahoma", 11.5f);
            this.btnRebuild.ListButtonClick += new EventHandler(this.btnRebuild_ListButtonClick);
            // 
            // btniTunesToDevice
            // 
            this.btniTunesToDevice.BackgroundSkin = "ImgListButtonBK";
            this.btniTunesToDevice.ICONSkinName = "btnCopytoDevice";
            this.btniTunesToDevice.Location = new Point(451, 163);
            this.btniTunesToDevice.MainTitle = "Transfer iTunes Media to Device";
            this.btniTunesToDevice.MinimumSize = new Size(390, 66);
            this.btniTunesToDevice.Name = "btniTunesToDevice";
            this.btniTunesToDevice.Size = new Size(413, 79);
            this.btniTunesToDevice.TabIndex = 74;
            this.btniTunesToDevice.TabStop = true;
            this.btniTunesToDevice.TitleFont = new Font("Tahoma", 11.5f);
            this.btniTunesToDevice.ListButtonClick += new EventHandler(this.btniTunesToDevice_ListButtonClick);
            // 
            // btnBackUpPhoto
            // 
            this.btnBackUpPhoto.BackgroundSkin = "ImgListButtonBK";
            this.btnBackUpPhoto.ICONSkinName = "btnBackupPhotoToPc";
            this.btnBackUpPhoto.Location = new Point(451, 259);
            this.btnBackUpPhoto.MainTitle = "Backup Photos to PC";
            this.btnBackUpPhoto.MinimumSize = new Size(390, 66);
            this.btnBackUpPhoto.Name = "btnBackUpPhoto";
            this.btnBackUpPhoto.Size = new Size(413, 79);
            this.btnBackUpPhoto.TabIndex = 75;
            this.btnBackUpPhoto.TabStop = true;
            this.btnBackUpPhoto.TitleFont = new Font("Tahoma", 11.5f);
            this.btnBackUpPhoto.ListButtonClick += new EventHandler(this.btnBackUpPhoto_ListButtonClick);
            // 
            // btnCopyMusicToOtherDevice
            // 
            this.btnCopyMusicToOtherDevice.BackgroundSkin = "ImgListButtonBK";
            this.btnCopyMusicToOtherDevice.ICONSkinName = "btnToOtherDevice";
            this.btnCopyMusicToOtherDevice.Location = new Point(451, 355);
            this.btnCopyMusicToOtherDevice.MainTitle = "Phone to Phone Transfer";
            this.btnCopyMusicToOtherDevice.MinimumSize = new Size(390, 66);
            this.btnCopyMusicToOtherDevice.Name = "btnCopyMusicToOtherDevice";
            this.btnCopyMusicToOtherDevice.Size = new Size(413, 79);
            this.btnCopyMusicToOtherDevice.TabIndex = 76;
            this.btnCopyMusicToOtherDevice.TabStop = true;
            this.btnCopyMusicToOtherDevice.TitleFont = new Font("Tahoma", 11.5f);
            this.btnCopyMusicToOtherDevice.ListButtonClick += new EventHandler(this.btnCopyMusicToOtherDevice_ListButtonClick);
            // 
            // DeviceInfoPage
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.GControls.Add(this.InfoPanel);
            this.GControls.Add(this.lblSdInfo);
            this.GControls.Add(this.storageControl);
            this.GControls.Add(this.exStorage);
            this.GControls.Add(this.labPhoneInfo);
            this.GControls.Add(this.labPhone);
            this.GControls.Add(this.labExSd);
            this.GControls.Add(this.iosStorage);
            this.GControls.Add(this.dtDevices);
            this.GControls.Add(this.btnRebuild);
            this.GControls.Add(this.btniTunesToDevice);
            this.GControls.Add(this.btnBackUpPhoto);
            this.GControls.Add(this.btnCopyMusicToOtherDevice);
            this.Name = "DeviceInfoPage";
            this.Size = new Size(1002, 623);
            this.VisibleChanged += new EventHandler(this.DeviceInfoPage_VisibleChanged);
            this.InfoPanel.ResumeLayout(false);
            this.InfoPanel.PerformLayout();
            this.pnlinfo.ResumeLayout(false);
            this.pnlinfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
