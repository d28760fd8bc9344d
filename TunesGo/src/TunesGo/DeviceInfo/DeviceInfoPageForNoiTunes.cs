/*
 * Shows one connected mobile device as a page: its picture, name, OS version and storage bars,
 * plus a column of shortcut buttons that open music, podcast, TV, photo and phone-to-phone
 * transfer flows. LoadDataFromDevice stores the device and starts two asynchronous loads. Their
 * callbacks hop onto the UI thread, where one loads the device picture and the other picks between
 * a single full-width storage bar and a split phone/SD layout. The needRefresh flag, set after the
 * first statistics load, lets the VisibleChanged handler redraw the bars each time the page is
 * shown again. Photo export and phone-to-phone copy both show a lazily created transferingMask
 * overlay on the owner control and hand it an asynchronous task. Static DeviceManager insert and
 * remove events hide the device tooltip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Photo;
using ZALRELIN.UI.Main;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using TunesGo.DeviceRes.Photo;
using TunesGo.DeviceRes.Transfer;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.Controls;
using ZALRELIN.Common;
using ZALRELIN.UI.DataCollectUtil;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Diagnostics;
namespace TunesGo.DeviceInfo
{
    /// <summary>
    /// Layout is fixed in InitializeComponent. The device panel sits on the left at x=50, the
    /// storage bars and labels sit near y=496 to 507, and the five shortcut buttons are stacked at
    /// x=451 in 90 px steps (y=20, 110, 200, 290, 380).
    /// </summary>
    public class DeviceInfoPageForNoiTunes : BasePage
    {
        private System.ComponentModel.IContainer components;
        private DORLAVIO.Ctrls.GPanel InfoPanel;
        private DORLAVIO.Ctrls.GButton btnSaveScreen;
        private DORLAVIO.Ctrls.GLabel lblDeviceVersion;
        private DORLAVIO.Ctrls.GLinkLabel labDetails;
        private DORLAVIO.Ctrls.GButton btnRefresh;
        private DORLAVIO.Ctrls.GLabel lblDeviceName;
        private DORLAVIO.Ctrls.GLabel lblSdInfo;
        /// <summary>
        /// Shows the default or real device picture and raises ScreenShotCompleted. That event is
        /// the only thing in this class that re-enables the two screen buttons.
        /// </summary>
        private DeviceImageControl deviceImage;
        /// <summary>
        /// storageControl and exStorage form the split phone/SD layout, and iosStorage is the
        /// single bar that spans both. Example: 451+190 for the phone bar and 686+178 for the SD
        /// bar end at 864, the same as 451+413 for iosStorage.
        /// </summary>
        private StorageControl storageControl;
        private TunesGo.Controls.DeviceTootips dtDevices;
        private StorageControl exStorage;
        /// <summary>
        /// Receives the phone bar's text in the split layout. lblSdInfo receives the text of either
        /// the SD bar or the single bar.
        /// </summary>
        private DORLAVIO.Ctrls.GLabel labPhoneInfo;
        private DORLAVIO.Ctrls.GLabel labPhone;
        private DORLAVIO.Ctrls.GLabel labExSd;
        private StorageControl iosStorage;
        private TunesGo.Controls.ListButtonControl btnTransferMusic;
        private TunesGo.Controls.ListButtonControl btnTransferPoadcasts;
        private TunesGo.Controls.ListButtonControl btnBackUpPhoto;
        private TunesGo.Controls.ListButtonControl btnTransferTV;
        private TunesGo.Controls.ListButtonControl btnCopyMusicToOtherDevice;
        private DORLAVIO.Ctrls.GPanel pnlinfo;
        /// <summary>
        /// Null until the first visible transfer creates it, then reused for later transfers. Every
        /// callback that touches it checks for null first.
        /// </summary>
        protected TunesGo.Controls.TransferProgressControl transferingMask;

        private int[] tops = new int[3];
        /// <summary>
        /// Control that the transfer mask is parented to and sized to cover, so the overlay spans
        /// more than this page.
        /// </summary>
        DORLAVIO.Ctrls.GUserControl owner;
        public DeviceInfoPageForNoiTunes(GUserControl owner)
        {
            this.owner = owner;
            // Static DeviceManager events are subscribed here and removed in Dispose, so the
            // handlers stop keeping this page reachable once it is disposed.
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
            DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the blue that the designer code sets
            // for both the normal and the link colour.
            labDetails.ForeColor = labDetails.LinkColor = Global.FontForeColor;
        }
    
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing with a new delegate works because delegate equality compares target and
                // method, so this detaches the handler added in the constructor.
                DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
                DeviceManager.DeviceInserted -= new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            }
            if (disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

             /// <summary>
             /// Several controls start hidden (the screen buttons, all storage bars and their
             /// labels, and dtDevices) and are shown by the loading code. The "Android {0}" version
             /// text and the button titles are placeholders that LoadDataFromDevice and
             /// OnLanguageChanged overwrite.
             /// </summary>
             private void InitializeComponent()
        {
            this.InfoPanel = new DORLAVIO.Ctrls.GPanel();
            this.btnSaveScreen = new DORLAVIO.Ctrls.GButton();
            this.btnRefresh = new DORLAVIO.Ctrls.GButton();
            this.lblDeviceName = new DORLAVIO.Ctrls.GLabel();
            this.deviceImage = new TunesGo.DeviceInfo.DeviceImageControl();
            this.pnlinfo = new DORLAVIO.Ctrls.GPanel();
            this.lblDeviceVersion = new DORLAVIO.Ctrls.GLabel();
            this.labDetails = new DORLAVIO.Ctrls.GLinkLabel();
            this.lblSdInfo = new DORLAVIO.Ctrls.GLabel();
            this.storageControl = new TunesGo.DeviceInfo.StorageControl();
            this.dtDevices = new TunesGo.Controls.DeviceTootips();
            this.exStorage = new TunesGo.DeviceInfo.StorageControl();
            this.labPhoneInfo = new DORLAVIO.Ctrls.GLabel();
            this.labPhone = new DORLAVIO.Ctrls.GLabel();
            this.labExSd = new DORLAVIO.Ctrls.GLabel();
            this.iosStorage = new TunesGo.DeviceInfo.StorageControl();
            this.btnTransferMusic = new TunesGo.Controls.ListButtonControl();
            this.btnTransferPoadcasts = new TunesGo.Controls.ListButtonControl();
            this.btnBackUpPhoto = new TunesGo.Controls.ListButtonControl();
            this.btnTransferTV = new TunesGo.Controls.ListButtonControl();
            this.btnCopyMusicToOtherDevice = new TunesGo.Controls.ListButtonControl();
            this.InfoPanel.SuspendLayout();
            this.pnlinfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = System.Drawing.Color.Transparent;
            this.InfoPanel.GControls.Add(this.btnSaveScreen);
            this.InfoPanel.GControls.Add(this.btnRefresh);
            this.InfoPanel.GControls.Add(this.lblDeviceName);
            this.InfoPanel.GControls.Add(this.deviceImage);
            this.InfoPanel.GControls.Add(this.pnlinfo);
            this.InfoPanel.Location = new System.Drawing.Point(50, 59);
            this.InfoPanel.Name = "InfoPanel";
            this.InfoPanel.Size = new System.Drawing.Size(300, 450);
            this.InfoPanel.TabIndex = 64;
            // 
            // btnSaveScreen
            // 
            this.btnSaveScreen.BackgroundSkin = "ButtonEx";
            this.btnSaveScreen.Enabled = false;
            this.btnSaveScreen.GlyphSkin = "ScreenShot";
            this.btnSaveScreen.Location = new System.Drawing.Point(117, 414);
            this.btnSaveScreen.MinimumSize = new System.Drawing.Size(32, 28);
            this.btnSaveScreen.Name = "btnSaveScreen";
            this.btnSaveScreen.ShadowColor = System.Drawing.Color.Empty;
            this.btnSaveScreen.Size = new System.Drawing.Size(32, 28);
            this.btnSaveScreen.TabIndex = 10;
            this.btnSaveScreen.ToolTip = "Save Snapshot";
            this.btnSaveScreen.Visible = false;
            this.btnSaveScreen.Click += new System.EventHandler(this.btnSaveScreen_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundSkin = "ButtonEx";
            this.btnRefresh.GlyphSkin = "RefreshScreen";
            this.btnRefresh.Location = new System.Drawing.Point(152, 414);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ShadowColor = System.Drawing.Color.Empty;
            this.btnRefresh.Size = new System.Drawing.Size(32, 28);
            this.btnRefresh.TabIndex = 11;
            this.btnRefresh.ToolTip = "Refresh screen";
            this.btnRefresh.Visible = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblDeviceName.AutoHeight = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Tahoma", 11.5F);
            this.lblDeviceName.Location = new System.Drawing.Point(3, 8);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(294, 19);
            this.lblDeviceName.TabIndex = 12;
            this.lblDeviceName.Text = "Name";
            this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDeviceName.WordWrap = false;
            this.lblDeviceName.AutoEllipsis = true;
            // 
            // deviceImage
            // 
            this.deviceImage.AutoSize = true;
            this.deviceImage.Device = null;
            this.deviceImage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.deviceImage.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.deviceImage.Location = new System.Drawing.Point(38, 40);
            this.deviceImage.Name = "deviceImage";
            this.deviceImage.Size = new System.Drawing.Size(228, 333);
            this.deviceImage.SyncVersion = 0;
            this.deviceImage.TabStop = true;
            // 
            // pnlinfo
            // 
            this.pnlinfo.GControls.Add(this.lblDeviceVersion);
            this.pnlinfo.GControls.Add(this.labDetails);
            this.pnlinfo.Location = new System.Drawing.Point(41, 376);
            this.pnlinfo.Name = "pnlinfo";
            this.pnlinfo.Size = new System.Drawing.Size(223, 25);
            // 
            // lblDeviceVersion
            // 
            this.lblDeviceVersion.AutoEllipsis = true;
            this.lblDeviceVersion.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top);
            this.lblDeviceVersion.AutoSize = true;
            this.lblDeviceVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(191)))), ((int)(((byte)(200)))));
            this.lblDeviceVersion.Location = new System.Drawing.Point(-51, 5);
            this.lblDeviceVersion.Name = "lblDeviceVersion";
            this.lblDeviceVersion.Size = new System.Drawing.Size(72, 14);
            this.lblDeviceVersion.TabIndex = 1;
            this.lblDeviceVersion.Text = "Android {0}";
            this.lblDeviceVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblDeviceVersion.SizeChanged += new System.EventHandler(this.lblDeviceVersion_SizeChanged);
            // 
            // labDetails
            // 
            this.labDetails.AutoSize = true;
            this.labDetails.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(159)))), ((int)(((byte)(240)))));
            this.labDetails.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(159)))), ((int)(((byte)(240)))));
            this.labDetails.Location = new System.Drawing.Point(134, 6);
            this.labDetails.Name = "labDetails";
            this.labDetails.Size = new System.Drawing.Size(42, 14);
            this.labDetails.TabStop = true;
            this.labDetails.Text = "Details";
            this.labDetails.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.labDetails_LinkClicked);
            // 
            // lblSdInfo
            // 
            this.lblSdInfo.AutoSize = true;
            this.lblSdInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.lblSdInfo.Location = new System.Drawing.Point(791, 507);
            this.lblSdInfo.Name = "lblSdInfo";
            this.lblSdInfo.Size = new System.Drawing.Size(58, 14);
            this.lblSdInfo.TabIndex = 68;
            this.lblSdInfo.Text = "{0} / {1}";
            this.lblSdInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSdInfo.Visible = false;
            // 
            // storageControl
            // 
            this.storageControl.Font = new System.Drawing.Font("Tahoma", 9F);
            this.storageControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.storageControl.Location = new System.Drawing.Point(451, 496);
            this.storageControl.Name = "storageControl";
            this.storageControl.Size = new System.Drawing.Size(190, 5);
            this.storageControl.TabStop = true;
            this.storageControl.Visible = false;
            // 
            // dtDevices
            // 
            this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
            this.dtDevices.Location = new System.Drawing.Point(528, 460);
            this.dtDevices.Name = "dtDevices";
            this.dtDevices.OpType = TunesGo.Controls.OperateType.DeviceToDevice;
            this.dtDevices.Padding = new System.Windows.Forms.Padding(8);
            this.dtDevices.Size = new System.Drawing.Size(208, 127);
            this.dtDevices.TabStop = true;
            this.dtDevices.Visible = false;
            // 
            // exStorage
            // 
            this.exStorage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.exStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.exStorage.Location = new System.Drawing.Point(686, 496);
            this.exStorage.Name = "exStorage";
            this.exStorage.Size = new System.Drawing.Size(178, 5);
            this.exStorage.TabIndex = 69;
            this.exStorage.TabStop = true;
            this.exStorage.Visible = false;
            // 
            // labPhoneInfo
            // 
            this.labPhoneInfo.AutoSize = true;
            this.labPhoneInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labPhoneInfo.Location = new System.Drawing.Point(563, 507);
            this.labPhoneInfo.Name = "labPhoneInfo";
            this.labPhoneInfo.Size = new System.Drawing.Size(58, 14);
            this.labPhoneInfo.TabIndex = 70;
            this.labPhoneInfo.Text = "{0} / {1}";
            this.labPhoneInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labPhoneInfo.Visible = false;
            // 
            // labPhone
            // 
            this.labPhone.AutoSize = true;
            this.labPhone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labPhone.Location = new System.Drawing.Point(448, 507);
            this.labPhone.Name = "labPhone";
            this.labPhone.Size = new System.Drawing.Size(42, 14);
            this.labPhone.TabIndex = 71;
            this.labPhone.Text = "Phone";
            this.labPhone.Visible = false;
            this.labPhone.Click += new System.EventHandler(this.labPhone_Click);
            // 
            // labExSd
            // 
            this.labExSd.AutoSize = true;
            this.labExSd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labExSd.Location = new System.Drawing.Point(686, 507);
            this.labExSd.Name = "labExSd";
            this.labExSd.Size = new System.Drawing.Size(50, 14);
            this.labExSd.TabIndex = 72;
            this.labExSd.Text = "SD Card";
            this.labExSd.Visible = false;
            // 
            // iosStorage
            // 
            this.iosStorage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.iosStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.iosStorage.Location = new System.Drawing.Point(451, 496);
            this.iosStorage.Name = "iosStorage";
            this.iosStorage.Size = new System.Drawing.Size(413, 5);
            this.iosStorage.TabIndex = 73;
            this.iosStorage.TabStop = true;
            this.iosStorage.Visible = false;
            // 
            // btnTransferMusic
            // 
            this.btnTransferMusic.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferMusic.ICONSkinName = "btnCopyToiTunes";
            this.btnTransferMusic.Location = new System.Drawing.Point(451, 20);
            this.btnTransferMusic.MainTitle = "Transfer Music between Device and PC";
            this.btnTransferMusic.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferMusic.Name = "btnTransferMusic";
            this.btnTransferMusic.Size = new System.Drawing.Size(413, 79);
            this.btnTransferMusic.TabStop = true;
            this.btnTransferMusic.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferMusic.ListButtonClick += new System.EventHandler(this.btnTransferMusicClickHandle);
            // 
            // btnTransferPoadcasts
            // 
            this.btnTransferPoadcasts.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferPoadcasts.ICONSkinName = "btnCopytoDevice";
            this.btnTransferPoadcasts.Location = new System.Drawing.Point(451, 110);
            this.btnTransferPoadcasts.MainTitle = "Transfer Podcasts between Device and PC";
            this.btnTransferPoadcasts.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferPoadcasts.Name = "btnTransferPoadcasts";
            this.btnTransferPoadcasts.Size = new System.Drawing.Size(413, 79);
            this.btnTransferPoadcasts.TabIndex = 74;
            this.btnTransferPoadcasts.TabStop = true;
            this.btnTransferPoadcasts.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferPoadcasts.ListButtonClick += new System.EventHandler(this.btnTransferPodcastsClickHandle);
            // 
            // btnBackUpPhoto
            // 
            this.btnBackUpPhoto.BackgroundSkin = "ImgListButtonBK";
            this.btnBackUpPhoto.ICONSkinName = "btnBackupPhotoToPc";
            this.btnBackUpPhoto.Location = new System.Drawing.Point(451, 290);
            this.btnBackUpPhoto.MainTitle = "Transfer Device Photos to PC";
            this.btnBackUpPhoto.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnBackUpPhoto.Name = "btnBackUpPhoto";
            this.btnBackUpPhoto.Size = new System.Drawing.Size(413, 79);
            this.btnBackUpPhoto.TabIndex = 75;
            this.btnBackUpPhoto.TabStop = true;
            this.btnBackUpPhoto.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnBackUpPhoto.ListButtonClick += new System.EventHandler(this.btnTransferPhotoClickHandle);
            // 
            // btnTransferTV
            // 
            this.btnTransferTV.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferTV.HotIcon = "imgHotBackUpToPcIcon";
            this.btnTransferTV.ICONSkinName = "btnBackupPhotoToPc";
            this.btnTransferTV.Location = new System.Drawing.Point(451, 200);
            this.btnTransferTV.MainTitle = "Transfer TV between Device and PC";
            this.btnTransferTV.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferTV.Name = "btnTransferTV";
            this.btnTransferTV.NormalIcon = "btnBackupPhotoToPc";
            this.btnTransferTV.Size = new System.Drawing.Size(413, 79);
            this.btnTransferTV.TabIndex = 75;
            this.btnTransferTV.TabStop = true;
            this.btnTransferTV.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferTV.ListButtonClick += new System.EventHandler(this.btnTransferTVClickHandle);
            // 
            // btnCopyMusicToOtherDevice
            // 
            this.btnCopyMusicToOtherDevice.BackgroundSkin = "ImgListButtonBK";
            this.btnCopyMusicToOtherDevice.ICONSkinName = "btnToOtherDevice";
            this.btnCopyMusicToOtherDevice.Location = new System.Drawing.Point(451, 380);
            this.btnCopyMusicToOtherDevice.MainTitle = "Phone to Phone Transfer";
            this.btnCopyMusicToOtherDevice.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnCopyMusicToOtherDevice.Name = "btnCopyMusicToOtherDevice";
            this.btnCopyMusicToOtherDevice.Size = new System.Drawing.Size(413, 79);
            this.btnCopyMusicToOtherDevice.TabIndex = 76;
            this.btnCopyMusicToOtherDevice.TabStop = true;
            this.btnCopyMusicToOtherDevice.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnCopyMusicToOtherDevice.ListButtonClick += new System.EventHandler(this.btnCopyMusicToOtherDevice_ListButtonClick);
            // 
            // DeviceInfoPageForNoiTunes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.InfoPanel);
            this.GControls.Add(this.lblSdInfo);
            this.GControls.Add(this.storageControl);
            this.GControls.Add(this.exStorage);
            this.GControls.Add(this.labPhoneInfo);
            this.GControls.Add(this.labPhone);
            this.GControls.Add(this.labExSd);
            this.GControls.Add(this.iosStorage);
            this.GControls.Add(this.dtDevices);
            this.GControls.Add(this.btnTransferMusic);
            this.GControls.Add(this.btnTransferPoadcasts);
            this.GControls.Add(this.btnTransferTV);
            this.GControls.Add(this.btnBackUpPhoto);
            this.GControls.Add(this.btnCopyMusicToOtherDevice);
            this.Name = "DeviceInfoPage";
            this.Size = new System.Drawing.Size(1002, 623);
            this.VisibleChanged += new System.EventHandler(this.DeviceInfoPage_VisibleChanged);
            this.InfoPanel.ResumeLayout(false);
            this.InfoPanel.PerformLayout();
            this.pnlinfo.ResumeLayout(false);
            this.pnlinfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    #endregion
        #region Event Methods

        /// <summary>
        /// The connection argument is ignored, so any inserted device hides the tooltip.
        /// </summary>
        void DeviceManager_DeviceInserted(IMobileDevice connection)
        {
            try
            {
                // Insert and remove events can arrive off the UI thread, so hiding the device
                // tooltip is marshalled through SafeInvoke.
                this.SafeInvoke(new MethodInvoker(delegate
                {
                    this.dtDevices.Hide();
                }));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[DeviceInfoPageForiTunes] - DeviceManager_DeviceInserted: Exception");
                // Exceptions from the invoke are logged here instead of propagating back to the
                // DeviceManager event that raised this handler.
                Loger.Write(ex);
            }

        }

        /// <summary>
        /// Like the insert handler it ignores which device left, but it has no try/catch around
        /// SafeInvoke.
        /// </summary>
        void DeviceManager_DeviceRemoved(IMobileDevice connection)
        {
            this.SafeInvoke(new MethodInvoker(delegate
            {
                this.dtDevices.Hide();
            }));
        }


        /// <summary>
        /// A null device leaves the page unchanged. Both DeviceInfo and Statistics load
        /// asynchronously, and their completion callbacks marshal back to the UI thread.
        /// </summary>
        public void LoadDataFromDevice(IMobileDevice device)
        {
            if (device == null)
            {
                return;
            }
            // Stored first because the asynchronous callbacks, button handlers and labPhone_Click
            // all read this field rather than the argument.
            this.device = device;

            btnSaveScreen.Visible = btnRefresh.Visible = false;
            // Reset for each device. Enabled returns to true only when deviceImage raises
            // ScreenShotCompleted.
            btnSaveScreen.Enabled = false;

            lblDeviceName.Text = this.device.DeviceInfo.DisplayName;
            // Platform and version are joined by one space. If the label's width changes,
            // lblDeviceVersion_SizeChanged recentres it with the Details link.
            lblDeviceVersion.Text = string.Format("{0} {1}", this.device.DeviceInfo.OSPlatform, this.device.DeviceInfo.OSVersion);

            // Adds a new ScreenShotCompleted handler on each call, so calling this repeatedly runs
            // deviceImage_ScreenShotCompleted once per subscription.
            deviceImage.ScreenShotCompleted += new MethodInvoker(deviceImage_ScreenShotCompleted);
            // Neither load waits for the other. The info callback updates only the picture, and
            // the statistics callback updates only the storage bars.
            this.device.DeviceInfo.Load(OnDeviceInfoLoadCompleted, null);
            this.device.Statistics.Load(OnStatisticsLoadCompleted, null);

            // Bit 4096 of Capabilities gates the photo backup shortcut. Without it the
            // phone-to-phone button moves up into the photo button's slot so the list has no gap.
            if (((long)this.device.Capacitabilities & 4096L) != 4096L)
            {
                // Example: without the bit, the phone-to-phone button moves from y=380 up to
                // y=290.
                btnCopyMusicToOtherDevice.Top = btnBackUpPhoto.Top;
                btnBackUpPhoto.Visible = false;
            }
        }

        /// <summary>
        /// Declared with new, so a call made through a BasePage reference runs the base ResetUI
        /// instead. It reads the Device property, not the device field.
        /// </summary>
        public new void ResetUI()
        {
            deviceImage.LoadDefaultPhoneImage(Device);
        }

        /// <summary>
        /// Also re-enables both buttons after a refresh started in btnRefresh_Click, ending the
        /// disabled period set there.
        /// </summary>
        private void deviceImage_ScreenShotCompleted()
        {
            btnSaveScreen.Enabled = btnRefresh.Enabled = true;
        }

        /// <summary>
        /// Can run on whichever thread finishes the load, so LoadDeviceInfo is queued to the UI
        /// thread. sender and e are unused.
        /// </summary>
        private void OnDeviceInfoLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(LoadDeviceInfo));
        }

        private void LoadDeviceInfo()
        {
            // Reads the field at callback time, so if LoadDataFromDevice ran again meanwhile, this
            // uses the newer device.
            IDeviceInfo info = device.DeviceInfo;

            if (info == null)
            {
                return;
            }

            // The real device image is loaded only when the info sync has completed. Any other
            // state keeps the image already shown.
            if (info.SyncState == SyncState.Completed)
            {
                deviceImage.LoadDeviceImage(device);
            }
        }

        /// <summary>
        /// Loads the default picture first so something is visible while the device-specific image
        /// loads.
        /// </summary>
        public void LoadDeviceImage(IMobileDevice device)
        {
            deviceImage.LoadDefaultPhoneImage(device);
            deviceImage.LoadDeviceImage(device);
        }

        private void OnStatisticsLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Also reached from labPhone_Click, which reloads statistics without going through
            // LoadDataFromDevice.
            this.SafeInvoke(new MethodInvoker(LoadOnStatistics));
        }

        private void LoadOnStatistics()
        {
            // iOS and UMS devices always show a single bar across the full width. Other platforms
            // split it into a phone bar and an SD card bar only when an external card reports a
            // nonzero total.
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.IOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.UMS)
            {
                iosStorage.Visible = true;
                labPhone.Visible = true;
                iosStorage.LoadStorageInfo(device, lblSdInfo);

            }
            else
            {
                // A card that is present but reports a total of 0 counts as absent, so the single
                // full-width bar is used.
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    // Split layout. The phone bar writes its text into labPhoneInfo, and the SD
                    // bar, called with a third argument of true, writes into lblSdInfo.
                    storageControl.Visible = labPhone.Visible = labExSd.Visible = true;
                    storageControl.LoadStorageInfo(device, labPhoneInfo);
                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(device, lblSdInfo, true);
                }
                else
                {
                    iosStorage.Visible = labPhone.Visible = true;
                    iosStorage.LoadStorageInfo(device, lblSdInfo);
                }
                    
            }
            // Marks that statistics have loaded at least once. LoadOnStatisticsEx reads this flag
            // and does nothing until it is set, so reshowing the page before the first load
            // finishes never touches empty storage data.
            needRefresh = true;
        }

        /// <summary>
        /// Called each time the page becomes visible. It follows the same layout choice as
        /// LoadOnStatistics but passes an extra true flag to every LoadStorageInfo call.
        /// </summary>
        private void LoadOnStatisticsEx()
        {
            // needRefresh is set only after LoadOnStatistics has already used device, so device is
            // non-null past this check.
            if (!needRefresh)
                return;
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.IOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.UMS)
            {
                iosStorage.Visible = true;
                labPhone.Visible = true;
                iosStorage.LoadStorageInfo(device, lblSdInfo, false, true);

            }
            else
            {
                // Same decision order as LoadOnStatistics: an iOS/UMS platform is checked first,
                // then an external card with a nonzero Total.
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    storageControl.Visible = labPhone.Visible = labExSd.Visible = true;
                    storageControl.LoadStorageInfo(device, labPhoneInfo, false, true);
                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(device, lblSdInfo, true, true);
                }
                else
                {
                    iosStorage.Visible = labPhone.Visible = true;
                    iosStorage.LoadStorageInfo(device, lblSdInfo, false, true);
                }
            }
        }

        private void btnSaveScreen_Click(object sender, EventArgs e)
        {
            deviceImage.SaveDeviceScreenShot();
        }

        /// <summary>
        /// Pairs with deviceImage_ScreenShotCompleted, which re-enables both buttons when the new
        /// capture arrives.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Both screen buttons stay disabled until deviceImage raises ScreenShotCompleted,
            // which keeps a second refresh or a save from starting mid-capture.
            btnSaveScreen.Enabled = btnRefresh.Enabled = false;
            deviceImage.RefreshDeviceScreenShot();
        }

        private void labDetails_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // FindForm() supplies the form hosting this page as owner. In WinForms it returns null
            // if the page is not on a form.
            DeviceDetailForm.ShowDeviceDetail(FindForm(), device, deviceImage);
        }

        #endregion

        #region Export Photo
        /// <summary>
        /// Returns without exporting if the photo load dialog returns false. Only photos whose path
        /// matches the manager's supported extensions are collected.
        /// </summary>
        private void ExportPhotoToPC()
        {
            if (!PhotoLoadForm.ShowPhotoLoad(this, device))
            {
                return;
            }
            List<IPhoto> photos = new List<IPhoto>();
            // Collects across all folders in folder order. Example: two folders holding 3 and 2
            // items, one of them with an unsupported extension, yield 4 photos.
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                foreach (IPhoto photo in folder.Items)
                {
                    if (Global.IsSupportFile(device.PhotoManager.SupportFileExtensions, photo.Path))
                    {
                        photos.Add(photo);
                    }
                }
            }
            if (photos.Count == 0)
            {
                // The short pause before the message runs on the UI thread, so the page is blocked
                // for 500 ms before the "no photos" box appears.
                Thread.Sleep(500);
                // The message text comes from ML with the English fallback shown here.
                MsgBox.Show(ML.GetText("INF_NoPhotoFoundInDevice", "no photos found on your device!"));
                return;
            }
            Trace.WriteLine(".........backup photos count: " + photos.Count);

            int exportItemCount;
            // TryOperation returns how many items may be exported under the current registration.
            // When it returns true, the loop below keeps only the first exportItemCount photos in
            // folder order; when it returns false, nothing is exported.
            bool result = RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), photos.Count, out exportItemCount, this, "PhotosToDevice");

            if (result == false)
                return;
            List<IPhoto> exportItems = new List<IPhoto>();
            int index = 0;

            foreach (IPhoto photo in photos)
            {
                // Example: with 120 photos and exportItemCount 20, the loop stops at index 20, so
                // items 0 to 19 are kept. A count of 120 or more keeps all 120. A count of 0
                // leaves the list empty, and ExportToPC still opens the folder dialog.
                if (index >= exportItemCount)
                    break;
                exportItems.Add(photo);
                index++;
            }
            this.ExportToPC(exportItems);
        }

        /// <summary>
        /// Export item to PC.
        /// </summary>
        /// <param name="items"></param>
        private void ExportToPC(List<IPhoto> items)
        {
            // The using block disposes the dialog on every exit path, including the early returns
            // below.
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // Starts from the last export folder and saves the chosen folder back to config,
                // so the next export opens there.
                fbd.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;

                if (fbd.ShowDialog(this) != DialogResult.OK)
                {
                    // A canceled dialog returns before the config is touched, so the remembered
                    // folder stays as it was.
                    return;
                }

                // The folder is checked for access before any transfer starts. If access is
                // missing, the user sees a message and nothing is exported.
                if (!Global.IsDicAccessControl(fbd.SelectedPath))
                {
                    MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                    return;
                }

                // Only a folder that has passed the access check is stored in the config.
                string newTempPath = fbd.SelectedPath;

                //保存路径
                TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = newTempPath;
                this.DoExportToPC(newTempPath, items);
            }
        }

        private void DoExportToPC(string destPath, List<IPhoto> items)
        {
            // The mask has to exist before the task is assigned, because
            // transferingMask_AsscionTask does nothing while transferingMask is null.
            this.ShowTransferProgressWindow(true);

            // The export runs in Backup mode into destPath. The mask is given to the task as its
            // TransferControl, and status text is routed into the mask through
            // transferingMask_TransferContentChanged.
            ExportToPcTask eDeviceExportTask = new ExportToPcTask(device, items, destPath, PhotoExportType.Backup);
            eDeviceExportTask.TransferControl = this.transferingMask;
            //Add Event delegate : update transfing status info is Task's excute
            eDeviceExportTask.StatusTextChangedEvent += new TunesGo.DeviceRes.MediaCommon.StatusChangedEventHandler(transferingMask_TransferContentChanged);
            // If the page is hidden, ShowTransferProgressWindow did nothing, so the mask is null
            // or hidden here; the task is still started by transferingMask_AsscionTask.
            this.transferingMask_AsscionTask(eDeviceExportTask);

        }


        #endregion

        #region import music to device

        private void dtDevices_ItemClicked(object sender, EventArgs e)
        {
            // The tooltip is expected to pass the chosen target device as sender. Any other sender
            // fails the cast and is ignored.
            var filterDevice = sender as IMobileDevice;
            if (filterDevice == null)
            {
                return;
            }
            this.CopyMusicToOtherDevice(filterDevice);
        }

        private void CopyMusicToOtherDevice(IMobileDevice destDevice)
        {
            // Copies only the Music category from the stored device to destDevice, with this page
            // passed as the first argument.
            ExportToOtherDeviceTask exportTask = new ExportToOtherDeviceTask(this, device, destDevice, MediaCategoryType.Music);
            this.ShowTransferProgressWindow(true);
            this.transferingMask_AsscionTask(exportTask);
            // The status handler is attached after the task is given to the mask, so any status
            // text raised before this line is not shown.
            exportTask.StatusTextChangedEventHandler += new TunesGo.DeviceRes.MediaCommon.StatusChangedEventHandler(transferingMask_TransferContentChanged);
        }
        #endregion
        #region transfer progress

        /// <summary>
        /// Does nothing while the page is hidden or being disposed. The mask is created once,
        /// parented to owner, sized to cover it, and then reused with its progress reset to 0.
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
                    // hideButtons matters only when the mask is first created. Later calls reuse
                    // the existing mask whatever value they pass.
                    transferingMask = new TunesGo.Controls.TransferProgressControl(hideButtons);
                    transferingMask.CancelEventHandler += new System.EventHandler(this.transferingMask_CancelEventHandler);

                    transferingMask.Parent = owner;
                    // Sized to the owner once at creation. Later owner resizes are not applied
                    // here.
                    transferingMask.SetBounds(0, 0, owner.Width, owner.Height);
                }
                // Reset each time it is shown, so a reused mask does not start at the previous
                // transfer's percentage.
                transferingMask.ProgressPercentage = 0;
                transferingMask.Show();
                transferingMask.BringToFront();

            }
            else
                if (transferingMask != null)
                {
                    transferingMask.Hide();
                }
        }

        void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // The mask is hidden only when the control reports the transfer as actually canceled.
            if (transferingMask.IsCanceled)
            {
                this.ShowTransferProgressWindow(false);
            }
        }

        public void transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress can be reported from worker threads, so the update is marshalled to the UI
            // thread.
            SafeInvoke(new ProgressChangedEventHandler(this.OnTransferProgressChanged), sender, e);
        }

        /// <summary>
        /// Declared with new, hiding any base OnTransferProgressChanged. The null check covers
        /// progress reported before the mask exists.
        /// </summary>
        private new void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (transferingMask != null)
            {
                this.transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        public void transferingMask_TransferContentChanged(string content)
        {
            this.SafeInvoke(new MethodInvoker(delegate
            {
                // Checked inside the delegate because the mask is read only when the queued call
                // runs on the UI thread.
                if (transferingMask != null)
                {
                    this.transferingMask.ProgressInfo = content;
                }
            }));
        }

        public void transferingMask_AsscionTask(ZALRELIN.Device.IAsyncTask task)
        {
            // With no mask, the task is not attached to any control but can still be started
            // below.
            if (transferingMask != null)
            {
                transferingMask.Task = task;
            }
            // A task handed over unstarted runs once the caller has hooked up its events.
            BaseAsyncTask unstarted = task as BaseAsyncTask;
            if (unstarted != null && !unstarted.IsStarted)
            {
                // SafeBeginInvoke queues Start and returns at once, so code that follows in the
                // calling handler runs before Start. A task that is already started is only
                // attached.
                SafeBeginInvoke(new MethodInvoker(() => unstarted.Start()));
            }
        }

        #endregion
        /// <summary>
        /// Reapplies every localized title on each language change, so the English designer titles
        /// only show until this runs.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            labExSd.Text = ML.GetText("INF_SD_Place", "SD Card");
            // One format string serves the music, podcast and TV titles, with {0} filled by the
            // library's display name.
            string textTrnansferPCorDevice = ML.GetText("INF_BtnTransferPCAndDevice", "Transfer {0} between Device and PC");
            // Example: if libraryName returns "Podcasts" for LibraryType.Podcast, the podcast
            // button reads "Transfer Podcasts between Device and PC".
            btnTransferMusic.MainTitle = string.Format(textTrnansferPCorDevice, TunesGo.DeviceRes.MediaCommon.LibraryMgrHelper.libraryName(LibraryType.Library));
            btnTransferPoadcasts.MainTitle = string.Format(textTrnansferPCorDevice, DeviceRes.MediaCommon.LibraryMgrHelper.libraryName(LibraryType.Podcast));
            btnTransferTV.MainTitle = string.Format(textTrnansferPCorDevice, TunesGo.DeviceRes.MediaCommon.LibraryMgrHelper.libraryName(LibraryType.Movie));
            btnBackUpPhoto.MainTitle = ML.GetText("INF_BtnBackupPhotoToPC", "Backup Photos to Mac");
            btnCopyMusicToOtherDevice.MainTitle = ML.GetText("INF_BtnCopyMusicToOtherDevice", "Copy music to other device");

        }

        private void btnTransferMusicClickHandle(object sender, EventArgs e)
        {
            // Music maps to LibraryType.Library, which transfer loads through iTunesLibraryHelper
            // instead of loadCurrentLibrary.
            transfer(LibraryType.Library);            
        }


        private void btnTransferPodcastsClickHandle(object sender, EventArgs e)
        {

            // Podcasts alone check the global device list first. transfer still rejects a null or
            // offline current device for every type.
            if (ZALRELIN.Device.Management.DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoDeviceDetected", "No device detected."));
                return;
            }
            transfer(LibraryType.Podcast);
        }


        private void btnTransferPhotoClickHandle(object sender, EventArgs e)
        {
            try
            {
                if (device == null ||
                    device.Connection == null ||
                    !device.Connection.IsOnline)
                {
                    Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                    Program.MainForm.CheckCurrDeviceIsOnline();
                    return;
                }

                // Records the photo entry point through a background-thread collector before the
                // export flow begins.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Transfer_HomeEntrance", "PhototoPC");
                GACollectHelper.CollectDataByThread("Do_Transfer", dic);

                ExportPhotoToPC();
            }
            catch (Exception outerException)
            {

                // Any exception from the check, the statistics call or the whole export flow is
                // caught here and only traced, so the click never throws to the caller.
                Trace.WriteLine("Export Photo Exception: " + outerException.Message);
            }
        }


        private void btnTransferTVClickHandle(object sender, EventArgs e)
        {
            Trace.WriteLine("Transfer TV");
            // TV maps to LibraryType.Movie and so loads through loadCurrentLibrary.
            transfer(LibraryType.Movie);
        }

        void transfer(LibraryType type)
        {
            // An offline or missing device hands off to the main form's online check instead of
            // opening the transfer form.
            if (device == null ||
                                    device.Connection == null ||
                                    !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                Program.MainForm.CheckCurrDeviceIsOnline();
                return;
            }
            // These LibraryMgrHelper settings are static, so the chosen type and flag apply to
            // whatever reads them next. Music loads through iTunesLibraryHelper and the other
            // types through loadCurrentLibrary.
            LibraryMgrHelper.libraryType = type;
            LibraryMgrHelper.isLoadiTunesLibWithNoiTunes = false;
            if (type == LibraryType.Library)
            {
                iTunesLibraryHelper.LoadLibrary();
            }
            else
            {
                LibraryMgrHelper.loadCurrentLibrary();
            }

            // Opened after the library load call returns, with the stored device as source.
            TunesGo.ToolBox.TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);

        }

        private void btnCopyMusicToOtherDevice_ListButtonClick(object sender, EventArgs e)
        {
            if (device == null ||
                device.Connection == null ||
                !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                Program.MainForm.CheckCurrDeviceIsOnline();
                return;
            }
            // Records the phone-transfer entry with no value before the per-platform Home event.
            SimpleDataCollectHelper.NullValueCollect("ToolBox_PhoneTransfer");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The statistics key is the platform name followed by "Home_ToOtherDevice", with a
            // null value. The device and its connection are checked above before this line.
            dic.Add(device.Connection.DeviceInfo.OSPlatform.ToString()+"Home_ToOtherDevice", null);
            GACollectHelper.CollectDataByThread("Home", dic);

            DeviceRes.Transfer.PhoneTransferForm.ShowPhoneTransferForm(device);
        }

        private void labPhone_Click(object sender, EventArgs e)
        {
            // Clicking the phone label reloads the statistics, which rebuilds the storage bars
            // through LoadOnStatistics.
            device.Statistics.Load(OnStatisticsLoadCompleted, null);
        }

        private bool needRefresh;
        private void DeviceInfoPage_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the page is hidden, so only the transition to visible
            // redraws the storage bars.
            if (Visible)
            {
                LoadOnStatisticsEx();
            }
        }

        private void lblDeviceVersion_SizeChanged(object sender, EventArgs e)
        {
            // Centers the version label and the Details link together as one group inside pnlinfo,
            // with a 5 px gap between them. Example: panel width 223, label 72, link 42 gives left
            // (223-72-42-5)/2 = 52, and the link then starts at 52+72+5 = 129.
            lblDeviceVersion.Left = (pnlinfo.Width - lblDeviceVersion.Width - labDetails.Width - 5) / 2;
            // Right already reflects the Left set on the line above, so this assignment must come
            // second.
            labDetails.Left = lblDeviceVersion.Right + 5;
        }
    }
}
