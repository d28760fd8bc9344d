/*
 * Builds the toolbox page: three top-docked sections inside a fixed-size status panel that is
 * recentred whenever the page resizes, each section holding buttons that launch a device tool. The
 * constructor creates the controls, sets iTunes-button visibility from Global.hasBeyond1015System,
 * resolves the device and section margins, loads localized text and places the panel; LoadData
 * repeats only the device step. Click handlers share the inherited device field. The guarded ones
 * (iTunes copy, iTunes to device, backup, restore) record usage, require at least one entry in
 * DeviceManager.Devices, fall back to MainForm.CurrentDevice when the field is null, offer
 * ConnectForm for an offline device, and then open the tool's dialog. Backup adds a fix check
 * whose callback opens the dialog.
 */
using System;
using TunesGo.Controls;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.GifMaker;
using System.Windows.Forms;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;
using ZALRELIN.Device.Management;
using ZALRELIN.Device;
using TunesGo.DeviceRes.Transfer;
using ZALRELIN.UI.DataCollectUtil;
using TunesGo.DeviceRes.App;
using TunesGo.Connection;
using TunesGo.Util;
using TunesGo.ToolBox.BackupAndRestore;
using TunesGo.ToolBox.Repair;
using TunesGo.ToolBox.BackupAndRestore.Restore;
using System.Linq;

namespace TunesGo.ToolBox
{
	/// <summary>
	/// A NavigatePage of type PageType.ToolBox. Its device field is inherited, starts as the
	/// constructor argument, and can be filled or replaced later by the click handlers, so no
	/// handler can assume it still holds the device the page was built with.
	/// </summary>
	public class ToolMainPage : NavigatePage
	{
		protected LoadingControl loadingMask;

		/// <summary>
		/// Dispose releases this container only when it is non-null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Fixed 1032x623 host for the three section panels. AdjustUI recomputes its location on
		/// every resize, so only its designer size matters.
		/// </summary>
		protected GPanel pnlStatus;

		/// <summary>
		/// Transfer section: a heading, a separator, the two iTunes buttons whose visibility the
		/// constructor sets, and the phone transfer button.
		/// </summary>
		GFlowLayoutPanel pnlTransfer;
		GLabel lblTransfer;
		GImage imgSeperator1;
	    private ToolButton BtnCopytoiTunes;
	    private ToolButton BtniTunesToDevice;
	    private ToolButton phoneTransfer;

		/// <summary>
		/// Backup and restore section. InitPageItem rewrites its top margin together with the other
		/// two sections.
		/// </summary>
		GFlowLayoutPanel pnlRepair;
		GLabel lbMedia;
		GImage imgSeperator2;
		ToolButton BtnOnekeyRoot;

		/// <summary>
		/// Other-tools section holding the GIF maker, the fix-iOS button that InitPageItem shows or
		/// hides, and the ringtone button that LoadLanguage hides.
		/// </summary>
		GFlowLayoutPanel pnlOther;
		GLabel lblPhoto;
		GImage gImage2;
        ToolButton tbtnGifMaker;
		private ToolButton btnIOSRepair;
	    private ToolButton btnRestoreDevice;
	    private ToolButton btnBackupPhone;
	    private ToolButton btnRingtoneMaker;

		public ToolMainPage(ZALRELIN.Device.IMobileDevice device)
            : base(device, PageType.ToolBox)
        {
			// Must run first, because every control touched by the following lines is created
			// here; reordering would dereference null fields.
			InitializeComponent();
            // When Global.hasBeyond1015System is set, both iTunes transfer buttons are hidden;
            // otherwise they are shown, so the flag alone decides their visibility.
            if (Global.hasBeyond1015System)
            {
                // Both buttons sit in pnlTransfer, so with the flag set only the phone transfer
                // tool remains in that section.
                BtnCopytoiTunes.Visible = false;
                BtniTunesToDevice.Visible = false;
            }
            else
            {
                BtnCopytoiTunes.Visible = true;
                BtniTunesToDevice.Visible = true;
            }
			// Subscribed before AdjustUI runs, so the status panel stays centred on every later
			// resize as well as at construction.
			this.SizeChanged += ToolMainPage_SizeChanged;
            // Assigned after the controls exist. InitPageItem then substitutes
            // MainForm.CurrentDevice if this is still null and uses the result for visibility and
            // margins.
            this.device = device;
            InitPageItem();

            // Replaces the designer titles and descriptions of four buttons with ML.GetText
            // results and hides the ringtone button.
            this.LoadLanguage();
            // Places the panel for the starting size, since the SizeChanged handler only runs when
            // the size later changes.
            this.AdjustUI();
        }

        /// <summary>
        /// Three buttons take text from ML.GetText keys, and the ringtone button takes it from
        /// MultiLanUtils properties.
        /// </summary>
        protected void LoadLanguage()
        {
            this.btnBackupPhone.Title = ML.GetText("INF_BackupDevice", "Backup Device");
            this.btnBackupPhone.Description = ML.GetText("INF_BackupDeviceDesc", "Backup important files on your device");

            this.btnRestoreDevice.Title = ML.GetText("INF_RestoreDevice", "Resotre Device");
            this.btnRestoreDevice.Description = ML.GetText("INF_RestoreDeviceDesc", "Restore what you want to device from backup files");

            this.btnIOSRepair.Title = ML.GetText("INF_FixiOSiPadTitle", "Fix iOS/iPod");
            this.btnIOSRepair.Description = ML.GetText("INF_FixiOSiPadDesc", "Fix iOS/iPod device which can't be recognized by iTunes");

            this.btnRingtoneMaker.Title = Util.MultiLanUtils.RingtoneMakerTitle;
            this.btnRingtoneMaker.Description = Util.MultiLanUtils.RingtoneMakerDescription;
            // Always hidden, whatever the localized text, so the ringtone tool cannot be reached
            // from this page.
            this.btnRingtoneMaker.Visible = false;
        }

        /// <summary>
        /// Re-resolves the device, so a page built before any device was connected can pick one up
        /// and reset the fix-iOS button and margins.
        /// </summary>
        public override void LoadData()
        {
            InitPageItem();
        }

        /// <summary>
        /// Runs both at construction and on every LoadData. A device field that is still null falls
        /// back to MainForm.CurrentDevice, and the fix-iOS button is hidden only for a known
        /// Android device.
        /// </summary>
        private void InitPageItem()
        {
            if (device == null)
                device = MainForm.CurrentDevice;
            if (device != null)
            {
                // Example: an iOS device, or any other non-Android platform, keeps the fix-iOS
                // button visible.
                if (device.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                    btnIOSRepair.Visible = false;
                else
                    btnIOSRepair.Visible = true;
                
                // With a device the top panel gets a 50 px top margin and the other two 30 px;
                // with no device all three fall back to 15 px.
                pnlTransfer.Margin = new Padding(15, 50, 15, 0);
                pnlRepair.Margin = pnlOther.Margin = new Padding(15, 30, 15, 0);
            }
            else
            {
                btnIOSRepair.Visible = true;
                pnlTransfer.Margin = pnlRepair.Margin = pnlOther.Margin = new Padding(15, 15, 15, 0);
            }
        }

		private void ToolMainPage_SizeChanged(object sender, EventArgs e)
		{
			AdjustUI();
		}

		private void AdjustUI()
		{
			// Centres the fixed-size status panel in the page. Example: a 1230x723 page and a
			// 1032x623 panel give (99, 50). A page smaller than the panel yields negative
			// coordinates.
			this.pnlStatus.Location = new System.Drawing.Point((this.Width - this.pnlStatus.Width) / 2, (this.Height - this.pnlStatus.Height) / 2);
		}

        /// <summary>
        /// Opens the GIF maker modally, starting from PC images. The device field only feeds the
        /// usage record, so no device check is made.
        /// </summary>
        private void btnGifMaker_Click(object sender, EventArgs e)
		{
            SimpleDataCollectHelper.NullValueCollect("ToolBox_GIFMarker");
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_GIFMarker", "", device);
            using (GifMakerForm gif = new GifMakerForm(GifMakeType.ImagesToGif, GifMakerFromPosition.PC))
            {
                gif.ShowDialog();
            }
		}

        /// <summary>
        /// There is no count or null check here; the device field, possibly null, is handed
        /// straight to the phone transfer form.
        /// </summary>
        private void btnPhoneTransfer_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ToolBox_PhoneTransfer");
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_PhoneTransfer", "", device);
            PhoneTransferForm.ShowPhoneTransferForm(device);
        }

        private void btnCopytoiTunes_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("Toolbox_RebuildiTunes");
            // This usage record is sent before any device check and uses MainForm.CurrentDevice,
            // which may be null or differ from the page's device field.
            GACollectHelper.CollectDataByPlatfrom("Tools", "RebuildiTunes_Start", "frombox",MainForm.CurrentDevice);
            // Each tool rejects the request when no device at all is connected, before any device
            // property is read.
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_DeviceNotDetected", "No device detected."));
                return;
            }
            // A page built without a device adopts the current main-form device on first use and
            // keeps it for later clicks.
            if (device == null)
            {
                device = MainForm.CurrentDevice;
                if (device == null)
                    return;
            }
            // When the device is offline, ConnectForm may replace it through the ref argument, so
            // the field can point at a different device afterwards. Returning false from the
            // dialog cancels the tool.
            if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
            {
                return;
            }
            // This second record uses the confirmed device and is sent only when the tool actually
            // opens.
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "Toolbox_RebuildiTunes", "", device);
            // Receives the device that passed the online check, which may be a different one
            // chosen in ConnectForm.
            SmartExportToItunesForm.ShowCopy2iTunesForm(device);
        }

		private void btnTransferMusic_Click(object sender, EventArgs e)
		{
            // No device or connection check is made here; the device field is passed as it stands
            // and may be null.
            PrepareTransferForm.showPrepareTransferForm(device, ZALRELIN.Device.LibraryType.Music);
		}

        /// <summary>
        /// Checks only the device count. A null device field is not filled from
        /// MainForm.CurrentDevice before the form is shown.
        /// </summary>
        private void btnTransferPodcast_click(object sender, EventArgs e)
        {
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoDeviceDetected", "No device detected."));
                return;
            }
            PrepareTransferForm.showPrepareTransferForm(device, ZALRELIN.Device.LibraryType.Podcasts);
        }

        /// <summary>
        /// Makes no device or count check at all and passes the field as it stands.
        /// </summary>
        private void btnTransferTV_Click(object sender, EventArgs e)
        {
            PrepareTransferForm.showPrepareTransferForm(device, ZALRELIN.Device.LibraryType.TVShows);
        }

        /// <summary>
        /// Uses the same guard sequence as the iTunes copy handler: usage record, count check,
        /// fallback to the current device, connect prompt, then a second record and the form.
        /// </summary>
        private void btniTunesToDevice_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ToolBox_iTunesToDevice");
            GACollectHelper.CollectDataByPlatfrom("Tools", "iTunesToDevice_Transfer", "frombox", MainForm.CurrentDevice);
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_DeviceNotDetected", "No device detected."));
                return;
            }
            if (device == null)
            {
                device = MainForm.CurrentDevice;
                if (device == null)
                    return;
            }
            if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_iTunesToDevice", "", device);
            TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);
        }

        /// <summary>
        /// Android-only flow: resolve the device, validate it, offer to connect, ask for
        /// confirmation, then show the root notice form with the Android_Other flags from the
        /// toolbox position.
        /// </summary>
        private void btnOnekeyRoot_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ToolBox_Root");
            if (device == null)
                device = MainForm.CurrentDevice;
            // Recorded before validation, so the attempt is counted even when no Android device is
            // found.
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_Root", "", device);
            // The device-count test runs before the device is dereferenced, and the null test
            // comes before the platform read, so this condition never touches a null device.
            if (DeviceManager.Devices.Count == 0 || device == null || device.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.Android)
            {
                MsgBox.ShowInfo(ML.GetText("INF_AndroidDeviceNotDetected", "No android device detected."));
                return;
            }
            if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
            {
                return;
            }
            // ShowConnect takes the device by ref, so the field is checked again after the dialog
            // before the confirmation box uses it.
            if (device == null)
                return;

			// Only an explicit Cancel aborts; any other dialog result goes on to the root notice
			// form.
			if (MsgBox.Show(ML.GetText("INF_RootConfirm", "After rooting your device, you have full access to the entire system and can run special types of apps that require root permissions.&#10;Caution: rooting may affect your device warranty. Are you sure you want to root your device?"),
				MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, ML.GetText("INF_Root", "Root"), ML.GetText("INF_Cancel", "Cancel")) == System.Windows.Forms.DialogResult.Cancel)
				return;
            
            // Recorded only after the user confirms, separately from the ToolBox_Root attempt
            // counted earlier.
            GACollectHelper.CollectDataByPlatfrom("Tools", "Root_Root", "", device);
            using (RootNoticeForm dp = new RootNoticeForm(device, ZALRELIN.Device.RootStatusFlags.Android_Other, RootPosition.ToolBox))
            {
                dp.ShowDialog();
            }

        }

        /// <summary>
        /// Uses the same guards as restore, but the backup dialog itself is opened later by
        /// OnEndChecked.
        /// </summary>
        private void btnBackupPhone_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ToolBox_Backup");
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_DeviceNotDetected", "No device detected."));
                return;
            }
            if (device == null)
            {
                device = MainForm.CurrentDevice;
                if (device == null)
                    return;
            }
            if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
                return;

            // The connect dialog takes the device by ref, so the field is tested again before it
            // is used.
            if (device != null)
            {
                GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_Backup", "", device);
                // The fix check reports back through OnEndChecked rather than returning a result,
                // so the backup form is opened from that callback, not here.
                DeviceManagerUtil.IsiPodNeedFix(device, null, OnEndChecked, null, true);
            }
        }

        /// <summary>
        /// The result may come back off the UI thread, so the backup dialog is marshalled onto the
        /// control's thread before it is shown. It opens only on Continue; every other result
        /// quietly drops the backup.
        /// </summary>
        private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (result == DeviceManagerUtil.FixDialogResult.Continue)
                {
                    // Reads the device field when the callback runs, not when the check began, so
                    // a device chosen in between is the one backed up.
                    using (BackupForm backForm = new BackupForm(device))
                    {
                        backForm.ShowDialog();
                    }
                }
            }));
        }

        /// <summary>
        /// Opens the restore wizard at the SelectBackupFile step. The guards match backup, but
        /// there is no fix check, so the dialog opens directly.
        /// </summary>
        private void btnRestoreDevice_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ToolBox_Restore");
            if (DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_DeviceNotDetected", "No device detected."));
                return;
            }
            if (device == null)
            {
                device = MainForm.CurrentDevice;
                if (device == null)
                    return;
            }
            if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
                return;

            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_Restore", "", device);
            // The ref call above can in principle yield null, hence the extra check before opening
            // the restore form.
            if (device != null)
            {
                using (RestoreForm restore = new RestoreForm(device, RestoreStep.SelectBackupFile))
                {
                    restore.ShowDialog();
                }
            }
        }

		private void btnIOSRepair_Click(object sender, EventArgs e)
		{
            SimpleDataCollectHelper.NullValueCollect("ToolBox_FixiOSiPod");
            if (device == null)
                device = MainForm.CurrentDevice;
            // Accepts an online device whose platform is iOS or the raw platform value 128;
            // anything else, including any Android device, gets the "No iOS device detected"
            // message. Unlike the other tools, an offline device is rejected here instead of being
            // offered the connect dialog.
            if (DeviceManager.Devices.Count == 0 || device == null || !device.Connection.IsOnline
                || (device.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.Ios
                && (int)device.DeviceInfo.OSPlatform != 128))
            {
                MsgBox.ShowInfo(ML.GetText("INF_iOSDeviceNotDetected", "No iOS device detected."));
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_FixiOSiPod", "", device);
            // The page is passed as owner together with the validated online iOS device.
            RepairForm.ShowRepair(this, device);
		}

        /// <summary>
        /// LoadLanguage hides this button at construction. This handler resolves the device only
        /// for the usage record.
        /// </summary>
        private void btnRingtoneMaker_Click(object sender, EventArgs e)
        {
            if (device == null)
                device = MainForm.CurrentDevice;
            GACollectHelper.CollectDataByPlatfrom("ToolBox", "ToolBox_Ringtone", "", device);
            // The ringtone form receives null rather than the device, so the device lookup above
            // only feeds the usage record.
            RingtoneMaker.RingtoneMakerForm.ShowRingtoneForm(this, null);
        }

		protected override void Dispose(bool disposing)
		{
			// The components container belongs to the page and is disposed only on an explicit
			// Dispose, not from the finalizer path.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Base disposal runs on both the explicit and finalizer paths, after the container is
			// released.
			base.Dispose(disposing);
		}

        /// <summary>
        /// Builds the control tree: each section panel is docked to the top of pnlStatus with its
        /// margin, holding an italic heading, a 1 px separator and fixed-size tool buttons wired to
        /// their click handlers. Layout and image initialisation are suspended before configuration
        /// and resumed at the end in matching nesting order, so panels lay out once with final
        /// sizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlStatus = new DORLAVIO.Ctrls.GPanel();
            this.pnlTransfer = new DORLAVIO.Ctrls.GFlowLayoutPanel();
            this.lblTransfer = new DORLAVIO.Ctrls.GLabel();
            this.imgSeperator1 = new DORLAVIO.Ctrls.GImage();
            this.BtnCopytoiTunes = new ToolButton();
            this.BtniTunesToDevice = new ToolButton();
            this.phoneTransfer = new ToolButton();
            this.pnlRepair = new DORLAVIO.Ctrls.GFlowLayoutPanel();
            this.lbMedia = new DORLAVIO.Ctrls.GLabel();
            this.imgSeperator2 = new DORLAVIO.Ctrls.GImage();
            this.btnBackupPhone = new ToolButton();
            this.btnRestoreDevice = new ToolButton();
            this.pnlOther = new DORLAVIO.Ctrls.GFlowLayoutPanel();
            this.lblPhoto = new DORLAVIO.Ctrls.GLabel();
            this.gImage2 = new DORLAVIO.Ctrls.GImage();
            this.tbtnGifMaker = new ToolButton();
            this.btnIOSRepair = new ToolButton();
            this.BtnOnekeyRoot = new ToolButton();
            this.btnRingtoneMaker = new ToolButton();
            this.pnlStatus.SuspendLayout();
            this.pnlTransfer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator1)).BeginInit();
            this.pnlRepair.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator2)).BeginInit();
            this.pnlOther.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlStatus
            // 
            this.pnlStatus.GControls.Add(this.pnlTransfer);
            this.pnlStatus.GControls.Add(this.pnlRepair);
            this.pnlStatus.GControls.Add(this.pnlOther);
            this.pnlStatus.Location = new System.Drawing.Point(0, 0);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(1032, 623);
            // 
            // pnlTransfer
            // 
            this.pnlTransfer.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pnlTransfer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTransfer.DockWithMargin = true;
            this.pnlTransfer.GControls.Add(this.lblTransfer);
            this.pnlTransfer.GControls.Add(this.imgSeperator1);
            this.pnlTransfer.GControls.Add(this.BtnCopytoiTunes);
            this.pnlTransfer.GControls.Add(this.BtniTunesToDevice);
            this.pnlTransfer.GControls.Add(this.phoneTransfer);
            this.pnlTransfer.Location = new System.Drawing.Point(15, 15);
            this.pnlTransfer.Margin = new System.Windows.Forms.Padding(15, 15, 15, 0);
            this.pnlTransfer.Name = "pnlTransfer";
            this.pnlTransfer.Size = new System.Drawing.Size(1002, 150);
            this.pnlTransfer.TabIndex = 1;
            this.pnlTransfer.ScrollBars = DORLAVIO.Ctrls.GScrollBars.None;
            // 
            // lblTransfer
            // 
            this.lblTransfer.AutoSize = true;
            this.lblTransfer.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic);
            this.lblTransfer.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblTransfer.Location = new System.Drawing.Point(3, 3);
            this.lblTransfer.Name = "lblTransfer";
            this.lblTransfer.Size = new System.Drawing.Size(140, 19);
            this.lblTransfer.Text = "Transfer  Contents";
            // 
            // imgSeperator1
            // 
            this.imgSeperator1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.imgSeperator1.BackColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.imgSeperator1.Location = new System.Drawing.Point(3, 28);
            this.imgSeperator1.Name = "imgSeperator1";
            this.imgSeperator1.Size = new System.Drawing.Size(1191, 1);
            this.imgSeperator1.TabIndex = 3;
            // 
            // BtnCopytoiTunes
            // 
            this.BtnCopytoiTunes.BackgroundSkin = "btnToolFrame2";
            this.BtnCopytoiTunes.Description = "Transfer iOS/Android music to iTunes";
            this.BtnCopytoiTunes.Device = null;
            this.BtnCopytoiTunes.Font = new System.Drawing.Font("Tahoma", 9F);
            this.BtnCopytoiTunes.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.BtnCopytoiTunes.IconSkinName = "imgToolCopytoiTunes";
            this.BtnCopytoiTunes.Location = new System.Drawing.Point(3, 47);
            this.BtnCopytoiTunes.Margin = new System.Windows.Forms.Padding(3, 15, 2, 3);
            this.BtnCopytoiTunes.Name = "BtnCopytoiTunes";
            this.BtnCopytoiTunes.Size = new System.Drawing.Size(320, 100);
            this.BtnCopytoiTunes.SyncVersion = 0;
            this.BtnCopytoiTunes.TabStop = true;
            this.BtnCopytoiTunes.Title = "Rebuild iTunes";
            this.BtnCopytoiTunes.Click += new System.EventHandler(this.btnCopytoiTunes_Click);
            // 
            // BtniTunesToDevice
            // 
            this.BtniTunesToDevice.BackgroundSkin = "btnToolFrame2";
            this.BtniTunesToDevice.Description = "Transfer iTunes music and Playlists to iOS/Android";
            this.BtniTunesToDevice.Device = null;
            this.BtniTunesToDevice.Font = new System.Drawing.Font("Tahoma", 9F);
            this.BtniTunesToDevice.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.BtniTunesToDevice.IconSkinName = "imgToolCopytoDevice";
            this.BtniTunesToDevice.Location = new System.Drawing.Point(335, 47);
            this.BtniTunesToDevice.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.BtniTunesToDevice.Name = "BtniTunesToDevice";
            this.BtniTunesToDevice.Size = new System.Drawing.Size(320, 100);
            this.BtniTunesToDevice.SyncVersion = 0;
            this.BtniTunesToDevice.TabIndex = 1;
            this.BtniTunesToDevice.TabStop = true;
            this.BtniTunesToDevice.Title = "Transfer iTunes Media to Devices";
            this.BtniTunesToDevice.Click += new System.EventHandler(this.btniTunesToDevice_Click);
            // 
            // phoneTransfer
            // 
            this.phoneTransfer.BackgroundSkin = "btnToolFrame2";
            this.phoneTransfer.Description = "Transfer  contents to other device";
            this.phoneTransfer.Device = null;
            this.phoneTransfer.Font = new System.Drawing.Font("Tahoma", 9F);
            this.phoneTransfer.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.phoneTransfer.IconSkinName = "imgToolPhoneTransfer";
            this.phoneTransfer.Location = new System.Drawing.Point(667, 47);
            this.phoneTransfer.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.phoneTransfer.Name = "phoneTransfer";
            this.phoneTransfer.Size = new System.Drawing.Size(320, 100);
            this.phoneTransfer.SyncVersion = 0;
            this.phoneTransfer.TabIndex = 2;
            this.phoneTransfer.TabStop = true;
            this.phoneTransfer.Title = "Phone Transfer";
            this.phoneTransfer.Click += new System.EventHandler(this.btnPhoneTransfer_Click);
            // 
            // pnlRepair
            // 
            this.pnlRepair.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pnlRepair.AutoScroll = true;
            this.pnlRepair.AutoSize = true;
            this.pnlRepair.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRepair.DockWithMargin = true;
            this.pnlRepair.GControls.Add(this.lbMedia);
            this.pnlRepair.GControls.Add(this.imgSeperator2);
            this.pnlRepair.GControls.Add(this.btnBackupPhone);
            this.pnlRepair.GControls.Add(this.btnRestoreDevice);
            this.pnlRepair.Location = new System.Drawing.Point(15, 180);
            this.pnlRepair.Margin = new System.Windows.Forms.Padding(15, 15, 15, 0);
            this.pnlRepair.Name = "pnlRepair";
            this.pnlRepair.Size = new System.Drawing.Size(1002, 150);
            this.pnlRepair.TabIndex = 5;
            // 
            // lbMedia
            // 
            this.lbMedia.AutoSize = true;
            this.lbMedia.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic);
            this.lbMedia.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lbMedia.Location = new System.Drawing.Point(3, 3);
            this.lbMedia.Name = "lbMedia";
            this.lbMedia.Size = new System.Drawing.Size(133, 19);
            this.lbMedia.TabIndex = 1;
            this.lbMedia.Text = "Backup & Restore";
            // 
            // imgSeperator2
            // 
            this.imgSeperator2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.imgSeperator2.BackColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.imgSeperator2.Location = new System.Drawing.Point(3, 28);
            this.imgSeperator2.Name = "imgSeperator2";
            this.imgSeperator2.Size = new System.Drawing.Size(1186, 1);
            this.imgSeperator2.TabIndex = 3;
            // 
            // btnBackupPhone
            // 
            this.btnBackupPhone.BackgroundSkin = "btnToolFrame2";
            this.btnBackupPhone.Description = "Backup your phone.";
            this.btnBackupPhone.Device = null;
            this.btnBackupPhone.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnBackupPhone.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.btnBackupPhone.IconSkinName = "imgToolbackup";
            this.btnBackupPhone.Location = new System.Drawing.Point(3, 47);
            this.btnBackupPhone.Margin = new System.Windows.Forms.Padding(3, 15, 2, 3);
            this.btnBackupPhone.Name = "btnBackupPhone";
            this.btnBackupPhone.Size = new System.Drawing.Size(328, 100);
            this.btnBackupPhone.SyncVersion = 0;
            this.btnBackupPhone.TabIndex = 6;
            this.btnBackupPhone.TabStop = true;
            this.btnBackupPhone.Title = "Backup Device";
            this.btnBackupPhone.Click += new System.EventHandler(this.btnBackupPhone_Click);
            // 
            // btnRestoreDevice
            // 
            this.btnRestoreDevice.BackgroundSkin = "btnToolFrame2";
            this.btnRestoreDevice.Description = "Restore your phone.";
            this.btnRestoreDevice.Device = null;
            this.btnRestoreDevice.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnRestoreDevice.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.btnRestoreDevice.IconSkinName = "imgToolRestore";
            this.btnRestoreDevice.Location = new System.Drawing.Point(335, 47);
            this.btnRestoreDevice.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.btnRestoreDevice.Name = "btnRestoreDevice";
            this.btnRestoreDevice.Size = new System.Drawing.Size(328, 100);
            this.btnRestoreDevice.SyncVersion = 0;
            this.btnRestoreDevice.TabIndex = 7;
            this.btnRestoreDevice.TabStop = true;
            this.btnRestoreDevice.Title = "Restore Device";
            this.btnRestoreDevice.Click += new System.EventHandler(this.btnRestoreDevice_Click);
            // 
            // pnlOther
            // 
            this.pnlOther.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pnlOther.AutoScrollMinSize = new System.Drawing.Size(0, 268);
            this.pnlOther.AutoSize = true;
            this.pnlOther.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOther.DockWithMargin = true;
            this.pnlOther.GControls.Add(this.lblPhoto);
            this.pnlOther.GControls.Add(this.gImage2);
            this.pnlOther.GControls.Add(this.tbtnGifMaker);
            this.pnlOther.GControls.Add(this.btnIOSRepair);
            this.pnlOther.GControls.Add(this.btnRingtoneMaker);
            this.pnlOther.Location = new System.Drawing.Point(15, 345);
            this.pnlOther.Margin = new System.Windows.Forms.Padding(15, 15, 15, 0);
            this.pnlOther.Name = "pnlOther";
            this.pnlOther.Size = new System.Drawing.Size(1002, 268);
            this.pnlOther.TabIndex = 6;
            this.pnlOther.ScrollBars = DORLAVIO.Ctrls.GScrollBars.None;
            // 
            // lblPhoto
            // 
            this.lblPhoto.AutoSize = true;
            this.lblPhoto.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic);
            this.lblPhoto.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblPhoto.Location = new System.Drawing.Point(3, 3);
            this.lblPhoto.Name = "lblPhoto";
            this.lblPhoto.Size = new System.Drawing.Size(93, 19);
            this.lblPhoto.Text = "Other Tools";
            // 
            // gImage2
            // 
            this.gImage2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gImage2.BackColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.gImage2.Location = new System.Drawing.Point(3, 28);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(1070, 1);
            this.gImage2.TabIndex = 3;
            // 
            // tbtnGifMaker
            // 
            this.tbtnGifMaker.BackgroundSkin = "btnToolFrame2";
            this.tbtnGifMaker.Description = "Make GIFs from photos or videos";
            this.tbtnGifMaker.Device = null;
            this.tbtnGifMaker.Font = new System.Drawing.Font("Tahoma", 9F);
            this.tbtnGifMaker.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.tbtnGifMaker.IconSkinName = "imgToolGifMaker";
            this.tbtnGifMaker.Location = new System.Drawing.Point(3, 47);
            this.tbtnGifMaker.Margin = new System.Windows.Forms.Padding(3, 15, 2, 3);
            this.tbtnGifMaker.Name = "tbtnGifMaker";
            this.tbtnGifMaker.Size = new System.Drawing.Size(328, 100);
            this.tbtnGifMaker.SyncVersion = 0;
            this.tbtnGifMaker.TabStop = true;
            this.tbtnGifMaker.Title = "GIF Maker";
            this.tbtnGifMaker.Click += new System.EventHandler(this.btnGifMaker_Click);
            // 
            // btnIOSRepair
            // 
            this.btnIOSRepair.BackgroundSkin = "btnToolFrame2";
            this.btnIOSRepair.Description = "Repair iOS/iPOD can't not recognize  by iTunes";
            this.btnIOSRepair.Device = null;
            this.btnIOSRepair.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnIOSRepair.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.btnIOSRepair.IconSkinName = "imgToolFixIOSDevice";
            this.btnIOSRepair.Location = new System.Drawing.Point(335, 47);
            this.btnIOSRepair.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.btnIOSRepair.Name = "btnIOSRepair";
            this.btnIOSRepair.Size = new System.Drawing.Size(328, 100);
            this.btnIOSRepair.SyncVersion = 0;
            this.btnIOSRepair.TabStop = true;
            this.btnIOSRepair.Title = "Fix iOS/iPod";
            this.btnIOSRepair.Click += new System.EventHandler(this.btnIOSRepair_Click);
            // 
            // BtnOnekeyRoot
            // 
            this.BtnOnekeyRoot.BackgroundSkin = "btnToolFrame2";
            this.BtnOnekeyRoot.Description = "Root your android device";
            this.BtnOnekeyRoot.Device = null;
            this.BtnOnekeyRoot.Font = new System.Drawing.Font("Tahoma", 9F);
            this.BtnOnekeyRoot.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.BtnOnekeyRoot.IconSkinName = "imgToolOneRoot";
            this.BtnOnekeyRoot.Location = new System.Drawing.Point(667, 47);
            this.BtnOnekeyRoot.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.BtnOnekeyRoot.Name = "BtnOnekeyRoot";
            this.BtnOnekeyRoot.Size = new System.Drawing.Size(328, 100);
            this.BtnOnekeyRoot.SyncVersion = 0;
            this.BtnOnekeyRoot.TabIndex = 4;
            this.BtnOnekeyRoot.TabStop = true;
            this.BtnOnekeyRoot.Title = "One-Click Root";
            this.BtnOnekeyRoot.Click += new System.EventHandler(this.btnOnekeyRoot_Click);
            // 
            // btnRingtoneMaker
            // 
            this.btnRingtoneMaker.BackgroundSkin = "btnToolFrame2";
            this.btnRingtoneMaker.Description = "Make Ringtone from PC or Device";
            this.btnRingtoneMaker.Device = null;
            this.btnRingtoneMaker.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnRingtoneMaker.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.btnRingtoneMaker.IconSkinName = "RingtoneToolIcon";
            this.btnRingtoneMaker.Location = new System.Drawing.Point(2, 165);
            this.btnRingtoneMaker.Margin = new System.Windows.Forms.Padding(2, 15, 2, 3);
            this.btnRingtoneMaker.Name = "btnRingtoneMaker";
            this.btnRingtoneMaker.Size = new System.Drawing.Size(328, 100);
            this.btnRingtoneMaker.SyncVersion = 0;
            this.btnRingtoneMaker.TabStop = true;
            this.btnRingtoneMaker.Title = "Ringtone Maker";
            this.btnRingtoneMaker.Click += new System.EventHandler(this.btnRingtoneMaker_Click);
            // 
            // ToolMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pnlStatus);
            this.Name = "ToolMainPage";
            this.Size = new System.Drawing.Size(1030, 623);
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            this.pnlTransfer.ResumeLayout(false);
            this.pnlTransfer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator1)).EndInit();
            this.pnlRepair.ResumeLayout(false);
            this.pnlRepair.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator2)).EndInit();
            this.pnlOther.ResumeLayout(false);
            this.pnlOther.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
