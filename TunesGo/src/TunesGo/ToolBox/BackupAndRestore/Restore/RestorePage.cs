/*
 * Drives the restore page where the user picks which content categories (music, video, photos,
 * apps, app data) to copy from a source device onto a destination device, then runs the transfer
 * and reports progress. The constructor links the five item controls to the page, decides which
 * categories each platform pair supports, and publishes the page through a static Instance. The
 * items' stats feed CalculateTotalSize and PrepareFinished, which fill the bottom size message and
 * move the shared RestoreForm step from loading to selection. The Restore button then goes through
 * RestoreData and RestoreItemDetails, which either runs an erase task followed by a
 * BackupRestoreTask or runs the restore task directly. Step-change callbacks show the dialogs the
 * tasks ask for, and task_Completed sets the final state and sends usage data.
 * RestoreForm.Instance.CurrentRestoreStep is the shared state that decides what the Restore button
 * does.
 */
using DrFone.RootHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TunesGo;
using TunesGo.DeviceRes.Transfer;
using TunesGo.Dialogs;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
	/// <summary>
	/// Only one page is reachable through Instance at a time, because each constructor overwrites
	/// the static field with the newest page.
	/// </summary>
	public class RestorePage : DORLAVIO.Ctrls.GUserControl, BackupRestoreInterface
	{
		/// <summary>
		/// Raised in task_Completed just before the restore-mode exit task is fetched, and only
		/// when the destination device implemented IMobileRestoreMode.
		/// </summary>
		public event EventHandler DoDeviceMonitorReleased;
		/// <summary>
		/// Free space on the destination in bytes, set by PrepareFinished. It is read by
		/// CheckDestDeviceSpace and the bottom message, so a restore started before PrepareFinished
		/// runs compares against zero.
		/// </summary>
		private long totalSize;
		/// <summary>
		/// Running count of transferred files, built from progress events and divided by
		/// selectedTotalCount to get the progress-bar percentage.
		/// </summary>
		private int transferedCount;
		private bool destDeviceNeedReboot;
		private IMobileDevice sourceDevice;
		private IMobileDevice destDevice;
		/// <summary>
		/// Set by the constructor, so it refers to the most recently created page.
		/// </summary>
		private static RestorePage instance;
		/// <summary>
		/// Set once the user has been asked to make the helper app the default SMS app, so a later
		/// SMS step asks them to switch back.
		/// </summary>
		private bool isChangedDefaultSMSApp;
		private EraseDestDeviceData eraseTask;
		private BackupRestoreTask asyncTask;
		private IAsyncTask loadSmsTask;
		/// <summary>
		/// True when the destination is iOS 12.1.1 or later. It changes how the "reboot" and
		/// "NeedUnlock" steps react.
		/// </summary>
		private bool isIOS1211;
		/// <summary>
		/// Latch that keeps the passcode warning to a single display per page, shared by the
		/// "reboot" and "NeedUnlock" steps.
		/// </summary>
		private bool isShowForm;
		private long sourceTotalSize;
		private long destTotalFileSize;
		/// <summary>
		/// Total number of selected files, used as the divisor for restore progress. When it is
		/// zero, progress jumps straight to 100.
		/// </summary>
		public int selectedTotalCount;
		private bool blockingReboot = true;
		/// <summary>
		/// Destination cast to IMobileRestoreMode. It stays non-null only when the cast succeeds,
		/// and task_Completed then runs the restore-mode task.
		/// </summary>
		private IMobileRestoreMode restoreMode;
		/// <summary>
		/// Items chosen for the current run, rebuilt by each RestoreData call and shared by the
		/// erase task, the restore task and the title resets.
		/// </summary>
		private IList<BackupRestoreItem> restoreItems = new List<BackupRestoreItem>();
		private IContainer components;
		private DORLAVIO.Ctrls.GButton btnRestore;
		private DORLAVIO.Ctrls.GPanel panelSizeCal;
		private DORLAVIO.Ctrls.GLabel lblPhoneSizeMsg;
		private DORLAVIO.Ctrls.GProgressBar pbTransfer;
		private DORLAVIO.Ctrls.GLabel lblRestoreContentMessage;
		private DORLAVIO.Ctrls.GLabel lblMessage;
		private DORLAVIO.Ctrls.GButton btnBack;
		private PhotoBackupRestoreItem restorePhotoItem;
		private VideoBackupRestoreItem restoreVideoItem;
		private MusicBackupRestoreItem restoreMusicItem;
		private AppDataBackupRestoreItem restoreAppdataItem;
		private AppBackupRestoreItem restoreAppItem;
		private DORLAVIO.Ctrls.GCheckBox chkEraseData;
		private DORLAVIO.Ctrls.GPanel pnlAppdataRootTip;
		private DORLAVIO.Ctrls.GLabel lbAppdataRootTip;
		private DORLAVIO.Ctrls.GButton btnHide;
		/// <summary>
		/// Text of the bottom size label, written by PrepareFinished with the selected count, the
		/// selected size and the free space.
		/// </summary>
		public string BottomMessageText
		{
			get
			{
				return this.lblPhoneSizeMsg.Text;
			}
			set
			{
				this.lblPhoneSizeMsg.Text = value;
			}
		}
		public long SourceTotalSize
		{
			get
			{
				return this.sourceTotalSize;
			}
			set
			{
				this.sourceTotalSize = value;
			}
		}
		public long DestTotalFileSize
		{
			get
			{
				return this.destTotalFileSize;
			}
			set
			{
				this.destTotalFileSize = value;
			}
		}
		/// <summary>
		/// Last page constructed, or null before any page exists.
		/// </summary>
		public static RestorePage Instance
		{
			get
			{
				return RestorePage.instance;
			}
		}
		/// <summary>
		/// The order matters. InitializeComponent creates the item controls that
		/// SetCurrentPageToControl wires up, and both devices must be stored before SetTansferItem
		/// reads their platforms.
		/// </summary>
		public RestorePage(IMobileDevice sourceDevice, IMobileDevice destDevice)
		{
			this.InitializeComponent();
			this.SetCurrentPageToControl();
			this.sourceDevice = sourceDevice;
			this.destDevice = destDevice;
			RestorePage.instance = this;
			this.InitLanguage();
			this.SetTansferItem();
		}
		private void InitLanguage()
		{
			this.chkEraseData.Text = ML.GetText("INF_EraseDataTip", "Delete contents on phone then restore.");
			this.btnBack.Text = ML.GetText("INF_Back", "Back");
			this.btnRestore.Text = ML.GetText("INF_Restore", "Restore");
			this.lblRestoreContentMessage.Text = ML.GetText("INF_RestoreContentMessage", "Select content(s) to restore:");
			this.lblPhoneSizeMsg.Text = ML.GetText("INF_INITPhoneTransfer", "Calculating the target device.");
			this.lbAppdataRootTip.Text = ML.GetText("INF_NeedRootRightToRestore", "If you want to restore appdata, you need to root your Android device fist.");
		}
		/// <summary>
		/// Decides per category whether it can be transferred. Either side being MTP allows only
		/// music and video. Otherwise any iOS or Android side allows media, and apps only when the
		/// destination is Android. When neither device matches, every item is disabled.
		/// </summary>
		private void SetTansferItem()
		{
			this.pnlAppdataRootTip.Visible = false;
			// MTP on either device takes priority over the iOS/Android check below.
			if (this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.MTP || this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.MTP)
			{
				// The photo item is hidden here, and it is also marked untransferable so that size
				// sums and preparation checks skip it.
				this.restorePhotoItem.Visible = false;
				this.restoreMusicItem.CanTransfer = true;
				this.restoreVideoItem.CanTransfer = true;
				this.restoreAppItem.CanTransfer = false;
				this.restoreAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restoreAppdataItem.CanTransfer = false;
				this.restoreAppdataItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restorePhotoItem.CanTransfer = false;
				this.restorePhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restorePhotoItem.Enabled = true;
				return;
			}
			// Any iOS or Android device on either side enables the media categories.
			if (this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
			{
				this.restoreMusicItem.CanTransfer = true;
				this.restoreVideoItem.CanTransfer = true;
				this.restorePhotoItem.CanTransfer = true;
				// Apps and app data can only be restored onto Android.
				if (this.destDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
				{
					this.restoreAppItem.CanTransfer = false;
					this.restoreAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
					this.restoreAppdataItem.CanTransfer = false;
					this.restoreAppdataItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
					return;
				}
				this.restoreAppItem.CanTransfer = true;
				// App data also needs a rooted destination. Otherwise a tip panel tells the user
				// to root the device.
				if (DeviceRootCheckHelper.HasRooted(this.destDevice))
				{
					this.restoreAppdataItem.CanTransfer = true;
					return;
				}
				this.restoreAppdataItem.CanTransfer = false;
				this.pnlAppdataRootTip.Visible = true;
				return;
			}
			else
			{
				this.restoreMusicItem.CanTransfer = false;
				this.restoreMusicItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restoreMusicItem.Enabled = false;
				this.restoreVideoItem.CanTransfer = false;
				this.restoreVideoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restoreVideoItem.Enabled = false;
				this.restorePhotoItem.CanTransfer = false;
				this.restorePhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restorePhotoItem.Enabled = false;
				this.restoreAppItem.CanTransfer = false;
				this.restoreAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restoreAppItem.Enabled = false;
				this.restoreAppdataItem.CanTransfer = false;
				this.restoreAppdataItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
				this.restoreAppdataItem.Enabled = false;
				return;
			}
		}
		/// <summary>
		/// Gives every item a back-reference to this page so the items can reach it.
		/// </summary>
		private void SetCurrentPageToControl()
		{
			this.restoreMusicItem.BackupRestorePage = this;
			this.restorePhotoItem.BackupRestorePage = this;
			this.restoreVideoItem.BackupRestorePage = this;
			this.restoreAppItem.BackupRestorePage = this;
			this.restoreAppdataItem.BackupRestorePage = this;
		}
		/// <summary>
		/// Reads the destination free space and records whether the destination is iOS 12.1.1 or
		/// later.
		/// </summary>
		private void RestorePage_Load(object sender, EventArgs e)
		{
			this.LoadDestDeviceFreeSpace();
			// Version comparison: 12.1 gives false, while 12.1.1 and 12.2 give true.
			this.isIOS1211 = (this.destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS && this.destDevice.Connection.DeviceInfo.OSVersion >= new Version("12.1.1"));
		}
		/// <summary>
		/// Shows free space at once when storage has already synced. Otherwise it starts an
		/// asynchronous load and leaves the "Calculating" text until LoadStorageCompleted runs.
		/// </summary>
		private void LoadDestDeviceFreeSpace()
		{
			if (this.destDevice.StorageInfos.SyncState == SyncState.Successed)
			{
				long available = this.destDevice.StorageInfos.Card.Available;
				this.lblPhoneSizeMsg.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(available));
				return;
			}
			this.destDevice.StorageInfos.Load(new SyncCompletedHandler(this.LoadStorageCompleted), null);
		}
		/// <summary>
		/// Only a successful load updates the label, and it does so through SafeInvoke. Any other
		/// result keeps the initial text.
		/// </summary>
		protected void LoadStorageCompleted(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Success)
			{
				base.SafeInvoke(new MethodInvoker(delegate
				{
					long available = this.destDevice.StorageInfos.Card.Available;
					this.lblPhoneSizeMsg.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(available));
				}));
			}
		}
		/// <summary>
		/// Resets the selected count, then asks each transferable item to load its statistics for
		/// the current source and destination.
		/// </summary>
		public void InitBackupItems()
		{
			try
			{
				// Reset before the items load, so that counts from an earlier load are not added
				// twice.
				this.SelectedToltalCount = 0;
				if (this.restoreMusicItem.CanTransfer)
				{
					this.restoreMusicItem.LoadStat(this.sourceDevice, this.destDevice, false);
				}
				if (this.restoreVideoItem.CanTransfer)
				{
					this.restoreVideoItem.LoadStat(this.sourceDevice, this.destDevice, false);
				}
				if (this.restorePhotoItem.CanTransfer)
				{
					this.restorePhotoItem.LoadStat(this.sourceDevice, this.destDevice, false);
				}
				if (this.restoreAppItem.CanTransfer)
				{
					this.restoreAppItem.LoadStat(this.sourceDevice, this.destDevice, false);
				}
			}
			catch (Exception value)
			{
				Loger.WriteLine(value.ToString(), LogLevel.Error);
			}
			// App data is loaded after the try block, so an exception in the other items skips
			// none of its loading.
			if (this.restoreAppdataItem.CanTransfer)
			{
				this.restoreAppdataItem.LoadStat(this.sourceDevice, this.destDevice, false);
			}
		}
		/// <summary>
		/// Sets the buttons, progress bar and message for a step. During Restoring the Restore
		/// button becomes Cancel. When finished it becomes OK, and the message shows the last bar
		/// value.
		/// </summary>
		public void SetCurrentPageState(RestoreStep currentStep)
		{
			if (currentStep == RestoreStep.SelectRestoreItem)
			{
				this.btnBack.Enabled = true;
				this.btnRestore.Enabled = true;
				this.pbTransfer.Visible = false;
				this.btnRestore.Text = ML.GetText("INF_Restore", "Restore");
				this.lblMessage.Visible = false;
				return;
			}
			if (currentStep == RestoreStep.Restoring)
			{
				this.btnBack.Enabled = false;
				this.btnBack.Visible = false;
				this.btnRestore.Enabled = true;
				this.btnRestore.Text = ML.GetText("INF_Cancel", "Cancel");
				this.pbTransfer.Visible = true;
				this.lblMessage.Visible = true;
				return;
			}
			if (currentStep == RestoreStep.RestoreFinished)
			{
				this.btnBack.Enabled = false;
				this.btnBack.Visible = false;
				this.lblMessage.Text = string.Format(ML.GetText("INF_RestoringDataPercent", "Restoring data {0}%..."), this.pbTransfer.Value);
				this.btnRestore.Text = ML.GetText("INF_OK", "OK");
				this.btnRestore.Enabled = true;
			}
		}
		public int SelectedToltalCount
		{
			get
			{
				return this.selectedTotalCount;
			}
			set
			{
				this.selectedTotalCount = value;
			}
		}
		/// <summary>
		/// Adds up source sizes and destination sizes for the selected categories. For example,
		/// selected music of 2 GB source and 1 GB destination plus photos of 3 GB and 0.5 GB give 5
		/// GB and 1.5 GB. Apps and app data add only to the source total.
		/// </summary>
		public void CalculateTotalSize()
		{
			this.SourceTotalSize = 0L;
			this.DestTotalFileSize = 0L;
			if (this.restoreMusicItem.IsSelected)
			{
				this.SourceTotalSize += this.restoreMusicItem.TotalFileSize;
				this.DestTotalFileSize += this.restoreMusicItem.DestFileSize;
			}
			if (this.restorePhotoItem.IsSelected)
			{
				this.SourceTotalSize += this.restorePhotoItem.TotalFileSize;
				this.DestTotalFileSize += this.restorePhotoItem.DestFileSize;
			}
			if (this.restoreVideoItem.IsSelected)
			{
				this.SourceTotalSize += this.restoreVideoItem.TotalFileSize;
				this.DestTotalFileSize += this.restoreVideoItem.DestFileSize;
			}
			// App size is counted whenever apps are selected.
			if (this.restoreAppItem.IsSelected)
			{
				this.SourceTotalSize += this.restoreAppItem.TotalFileSize;
			}
			if (this.restoreAppdataItem.IsSelected)
			{
				this.SourceTotalSize += this.restoreAppdataItem.TotalFileSize;
			}
		}
		/// <summary>
		/// Runs once every selected item is loaded. It colours the size panel, computes free space,
		/// writes the summary, enables Restore and leaves the loading step.
		/// </summary>
		public void PrepareFinished()
		{
			if (!this.CheckAllItemIsPrepared())
			{
				return;
			}
			if (this.destDevice.StorageInfos.SyncState != SyncState.Successed)
			{
				// Blocks until the storage load completes, so Card and ExternalCard hold current
				// values for the checks below.
				this.destDevice.StorageInfos.Load(null, null).WaitDone();
			}
			// The red warning compares only the main card against the source total, before any
			// external card is added.
			if (this.destDevice.StorageInfos.Card.Available < this.SourceTotalSize)
			{
				this.panelSizeCal.BackColor = Color.Red;
				this.lblPhoneSizeMsg.ForeColor = Color.White;
			}
			else
			{
				this.panelSizeCal.BackColor = SystemColors.Control;
				this.lblPhoneSizeMsg.ForeColor = SystemColors.ControlText;
			}
			this.totalSize = this.destDevice.StorageInfos.Card.Available;
			// iOS and MTP destinations count only the main card. Others add the external card, so
			// 8 GB internal plus 16 GB external gives 24 GB.
			if (this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.MTP)
			{
				this.totalSize = this.destDevice.StorageInfos.Card.Available;
			}
			else
			{
				this.totalSize = this.destDevice.StorageInfos.Card.Available + this.destDevice.StorageInfos.ExternalCard.Available;
			}
			this.BottomMessageText = string.Format(ML.GetText("INF_SelectedFiles", "{0} files selected, {1} total; {2} free on your target device."), this.SelectedToltalCount, Global.GetFileSizeStr(this.SourceTotalSize), Global.GetFileSizeStr(this.totalSize));
			this.btnRestore.Enabled = true;
			// Only the first preparation advances the shared step, so later calls made during
			// selection do not reset a step that has already moved on.
			if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.LoadBackupItem)
			{
				RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectRestoreItem;
			}
		}
		/// <summary>
		/// Each category passes when it cannot be transferred, is not selected, or has its source
		/// loaded. App data is not part of this check.
		/// </summary>
		public bool CheckAllItemIsPrepared()
		{
			return (!this.restoreMusicItem.CanTransfer || !this.restoreMusicItem.IsSelected || this.restoreMusicItem.SourceState == UpdateState.Loaded) && (!this.restoreVideoItem.CanTransfer || !this.restoreVideoItem.IsSelected || this.restoreVideoItem.SourceState == UpdateState.Loaded) && (!this.restorePhotoItem.CanTransfer || !this.restorePhotoItem.IsSelected || this.restorePhotoItem.SourceState == UpdateState.Loaded) && (!this.restoreAppItem.CanTransfer || !this.restoreAppItem.IsSelected || this.restoreAppItem.SourceState == UpdateState.Loaded);
		}
		/// <summary>
		/// Checks RegisterHelper.TryOperation and free space, collects the selected items with
		/// "(0/total)" titles, then switches to Restoring and starts the work. Exceptions are
		/// logged and not shown.
		/// </summary>
		private void RestoreData()
		{
			try
			{
				if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("BackupRestore"), this, "BackupRestore", false))
				{
					return;
				}
				// When space is short, only a message is shown and the step stays unchanged.
				if (!this.CheckDestDeviceSpace())
				{
					MsgBox.ShowInfo(this, DORLAVIO.Localization.ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
				}
				else
				{
					this.restoreItems = new List<BackupRestoreItem>();
					if (this.restoreMusicItem.IsSelected)
					{
						// With Title "Musics {0}" and 12 files, the title becomes "Musics (0/12)".
						this.restoreMusicItem.TitleText = string.Format(this.restoreMusicItem.Title, "(0/" + this.restoreMusicItem.TotalCount.ToString() + ")");
						this.restoreItems.Add(this.restoreMusicItem);
					}
					if (this.restoreVideoItem.IsSelected)
					{
						this.restoreVideoItem.TitleText = string.Format(this.restoreVideoItem.Title, "(0/" + this.restoreVideoItem.TotalCount.ToString() + ")");
						this.restoreItems.Add(this.restoreVideoItem);
					}
					if (this.restorePhotoItem.IsSelected)
					{
						this.restorePhotoItem.TitleText = string.Format(this.restorePhotoItem.Title, "(0/" + this.restorePhotoItem.TotalCount.ToString() + ")");
						this.restoreItems.Add(this.restorePhotoItem);
					}
					if (this.restoreAppItem.IsSelected)
					{
						this.restoreAppItem.TitleText = string.Format(this.restoreAppItem.Title, "(0/" + this.restoreAppItem.TotalCount.ToString() + ")");
						this.restoreItems.Add(this.restoreAppItem);
					}
					if (this.restoreAppdataItem.IsSelected)
					{
						this.restoreAppdataItem.TitleText = string.Format(this.restoreAppdataItem.Title, "(0/" + this.restoreAppdataItem.TotalCount.ToString() + ")");
						this.restoreItems.Add(this.restoreAppdataItem);
					}
					// An empty selection shows a prompt and starts nothing.
					if (this.restoreItems.Count <= 0)
					{
						MsgBox.ShowInfo(this, DORLAVIO.Localization.ML.GetText("INF_SelectRestoreItem", "Selected restore item please."));
					}
					else
					{
						// The step changes before the tasks start, so the Restore button acts as
						// Cancel from now on.
						RestoreForm.Instance.CurrentRestoreStep = RestoreStep.Restoring;
						if (this.chkEraseData.Checked)
						{
							this.lblMessage.Text = string.Format(ML.GetText("INF_EraseMessage", "Deleting data from {0} {1}%..."), this.destDevice.DeviceInfo.DisplayName, this.pbTransfer.Value);
						}
						this.RestoreItemDetails();
					}
				}
			}
			catch (Exception value)
			{
				Loger.WriteLine(value.ToString(), LogLevel.Error);
			}
		}
		/// <summary>
		/// Enters restore mode when the destination supports it, locks the item controls, then
		/// starts either the erase task or the restore task.
		/// </summary>
		private void RestoreItemDetails()
		{
			try
			{
				// Tests a single capability bit. Restore mode is entered only when the bit is set
				// and the device implements IMobileRestoreMode.
				bool flag = ((long)this.destDevice.Capacitabilities & 16777216L) == 16777216L;
				this.restoreMode = (this.destDevice as IMobileRestoreMode);
				if (flag && this.restoreMode != null)
				{
					IMobileRestoreModeHelper.EnterRestoreMode(this.restoreMode);
				}
				this.DisableTransferItem(false);
				if (this.chkEraseData.Checked)
				{
					this.EraseDestDeviceData();
				}
				else
				{
					// The last constructor argument is false here, while the run that follows an
					// erase passes true.
					this.asyncTask = new BackupRestoreTask(this.sourceDevice, this.destDevice, this.restoreItems, false);
					this.asyncTask.OnCurrentStepChanged += new BackupRestoreTask.CurentStepChanged(this.OnSafeCheckSaveStepChanged);
					this.asyncTask.ProgressChanged += new ProgressChangedEventHandler(this.task_ProgressChanged);
					this.asyncTask.Completed += new SyncCompletedHandler(this.task_Completed);
					this.asyncTask.Start();
				}
			}
			catch (Exception value)
			{
				Loger.WriteLine(value.ToString(), LogLevel.Error);
			}
		}
		private void DisableTransferItem(bool enable)
		{
			this.restoreMusicItem.Enabled = enable;
			this.restorePhotoItem.Enabled = enable;
			this.restoreVideoItem.Enabled = enable;
			this.restoreAppItem.Enabled = enable;
			this.restoreAppdataItem.Enabled = enable;
			this.chkEraseData.Enabled = enable;
			this.lblMessage.Visible = !enable;
			if (enable)
			{
				this.lblRestoreContentMessage.Text = string.Format(DORLAVIO.Localization.ML.GetText("INF_RestoreContentMessage", "Select content(s) to restore:"), new object[0]);
				return;
			}
			this.lblRestoreContentMessage.Text = string.Format(DORLAVIO.Localization.ML.GetText("INF_RestoringData", "Restoring files to {0}..."), this.destDevice.DeviceInfo.DisplayName);
		}
		/// <summary>
		/// Builds the erase task for the selected items and connects its step, completion and
		/// progress handlers before starting it.
		/// </summary>
		private void EraseDestDeviceData()
		{
			this.eraseTask = new EraseDestDeviceData(this.destDevice, this.restoreItems);
			this.eraseTask.OnCurrentStepChanged += new EraseDestDeviceData.CurentStepChanged(this.OnCheckSaveStepChanged);
			this.eraseTask.Completed += new SyncCompletedHandler(this.eraseTask_Completed);
			this.eraseTask.ProgressChanged += new ProgressChangedEventHandler(this.eraseTask_ProgressChanged);
			if (this.eraseTask != null)
			{
				this.eraseTask.Start();
			}
		}
		/// <summary>
		/// Hands the progress event to OnEraseProgressChanged through SafeInvoke.
		/// </summary>
		public void eraseTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			base.SafeInvoke(new ProgressChangedEventHandler(this.OnEraseProgressChanged), new object[]
			{
				sender,
				e
			});
		}
		/// <summary>
		/// Sets the bar to the reported percentage and shows it in the deleting message.
		/// </summary>
		private void OnEraseProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.pbTransfer.Value = e.ProgressPercentage;
			base.SafeInvoke(new MethodInvoker(delegate
			{
				this.lblMessage.Text = string.Format(ML.GetText("INF_EraseMessage", "Deleting data from {0} {1}%..."), this.destDevice.DeviceInfo.DisplayName, this.pbTransfer.Value);
			}));
		}
		/// <summary>
		/// Cancelling restores plain "(total)" titles and returns to selection. Success disposes
		/// the erase task, resets the bar and starts the restore task. Any other result changes
		/// nothing.
		/// </summary>
		private void eraseTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Cancelled)
			{
				foreach (BackupRestoreItem current in this.restoreItems)
				{
					// For example, "Photos {0}" with 40 files becomes "Photos (40)".
					current.TitleText = string.Format(current.Title, "(" + current.TotalCount.ToString() + ")");
				}
				RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectRestoreItem;
				this.DisableTransferItem(true);
				return;
			}
			if (e.Result == SyncResult.Success)
			{
				this.eraseTask.Dispose();
				this.eraseTask = null;
				this.pbTransfer.Value = 0;
				this.asyncTask = new BackupRestoreTask(this.sourceDevice, this.destDevice, this.restoreItems, true);
				this.asyncTask.OnCurrentStepChanged += new BackupRestoreTask.CurentStepChanged(this.OnSafeCheckSaveStepChanged);
				this.asyncTask.ProgressChanged += new ProgressChangedEventHandler(this.task_ProgressChanged);
				this.asyncTask.Completed += new SyncCompletedHandler(this.task_Completed);
				this.asyncTask.Start();
			}
		}
		/// <summary>
		/// Failure or any error text disposes the source and ends the run. Success continues with
		/// RestoreItemDetails.
		/// </summary>
		private void LoadSmsCompleted(object sender, SyncCompletedEventArgs e)
		{
			base.SafeBeginInvoke(new MethodInvoker(delegate
			{
				if (e.Result != SyncResult.Success || !string.IsNullOrEmpty(e.ErrorText))
				{
					this.sourceDevice.Dispose();
					RestoreForm.Instance.CurrentRestoreStep = RestoreStep.RestoreFinished;
					return;
				}
				this.RestoreItemDetails();
			}));
		}
		/// <summary>
		/// Handles task steps that arrive through an event, such as the restore-mode task in
		/// task_Completed, and hands them to OnSafeCheckSaveStepChanged through SafeInvoke.
		/// </summary>
		protected void OnCheckSaveStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			base.SafeInvoke(new IAsyncTaskStepEventHandler(this.OnSafeCheckSaveStepChanged), new object[]
			{
				sender,
				e
			});
		}
		/// <summary>
		/// Marks the step handled, then reacts by step name. A dialog result is written back to the
		/// event arguments as UserValue or Cancel, and declining cancels any erase and restore
		/// tasks. Unknown names are ignored.
		/// </summary>
		public void OnSafeCheckSaveStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			e.Handled = true;
			base.SafeInvoke(new MethodInvoker(delegate
			{
				string name = e.Name;
				switch (name)
				{
				// An encrypted iOS backup has to be unlocked. A password entered with OK goes back
				// as UserValue, and anything else cancels.
				case "BackupWillEncrypt":
					{
						string text = DORLAVIO.Localization.ML.GetText("INF_Transfer_IOSSMS_BackupEncryptError", "Encypt iPhone backup must be disabled before transfer SMS.");
						string text2 = DORLAVIO.Localization.ML.GetText("INF_CancelRetryError", "Skip the process may cause the failure of data transferring.");
						text = text + Environment.NewLine + text2;
						// Takes the help link from the bundle, and when that is empty builds one
						// from the application company name and the client PID.
						string input = Global.urlInBundleForKey("HowToUnlockiTunesBackupPageURL");
						if (string.IsNullOrEmpty(input))
						{
							input = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=10", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
						}
						string text4 = DORLAVIO.Localization.ML.GetText("INF_HowToUnlock", "How to unlock?");
						using (PasswordMessageForm passwordMessageForm = new PasswordMessageForm(text, DORLAVIO.Localization.ML.GetText("INF_Message", "Information"), MessageBoxIcon.Asterisk, text4, input))
						{
							if (passwordMessageForm.ShowDialog(this) == DialogResult.OK)
							{
								e.UserValue = passwordMessageForm.Input;
							}
							else
							{
								e.Cancel = true;
								if (this.eraseTask != null)
								{
									this.eraseTask.Cancel();
								}
								if (this.asyncTask != null)
								{
									this.asyncTask.CancelAll();
								}
							}
						}
						return;
					}
				// Only failures are reported. Other statuses pass silently.
				case "ChangeBackupPassword":
					if (e.Status == TaskCompletedStatus.Failed)
					{
						MsgBox.ShowError(this, "Remove Backup Password Error." + Environment.NewLine + e.ErrorText);
					}
					return;
				case "ChangeSmsApp":
					{
						DialogResult dialogResult;
						// While restoring, and before SMS is transferred or when no restore task
						// exists, the user is asked to set the helper as the default SMS app.
						// Later, if that was done, they are asked to switch back. Otherwise the
						// step is accepted as OK.
						if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.Restoring && ((this.asyncTask != null && this.asyncTask.SmsStepState != SmsStepStates.Transfered) || this.asyncTask == null))
						{
							dialogResult = this.ShowSetDefaultSMSMessageBox();
							this.isChangedDefaultSMSApp = true;
						}
						else
						{
							if (this.isChangedDefaultSMSApp)
							{
								dialogResult = this.ShowRestoreDefaultSMSMessageBox();
							}
							else
							{
								dialogResult = DialogResult.OK;
							}
						}
						if (dialogResult != DialogResult.OK)
						{
							e.Cancel = true;
							if (this.eraseTask != null)
							{
								this.eraseTask.Cancel();
							}
							if (this.asyncTask != null)
							{
								this.asyncTask.CancelAll();
							}
						}
						return;
					}
				// Find My iPhone must be off. Closing the check form without OK cancels both
				// tasks.
				case "FindMyiPhone":
					{
						string text3 = ML.GetText("INF_Transfer_IOSSMS_FindMyiPhoneError", "Find My iPhone must be disabled before transfer SMS.");
						string text4 = Global.urlInBundleForKey("HowToCloseFindMyiPhonePageURL");
						if (string.IsNullOrEmpty(text4))
						{
							text4 = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=11", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
						}
						string linkText2 = ML.GetText("INF_HowToCloseFindMyiphone", "How to Close Find my iphone?");
						using (PhoneSettingCheckForm phoneSettingCheckForm = new PhoneSettingCheckForm(DORLAVIO.Localization.ML.GetText("INF_Warning", "Warning"), text3, linkText2, text4))
						{
							if (phoneSettingCheckForm.ShowDialog(this) != DialogResult.OK)
							{
								e.Cancel = true;
								if (this.eraseTask != null)
								{
									this.eraseTask.Cancel();
								}
								if (this.asyncTask != null)
								{
									this.asyncTask.CancelAll();
								}
							}
						}
						return;
					}
				// On iOS 12.1.1 or later the passcode warning is shown once. On other devices a
				// successful reboot updates the status message.
				case "reboot":
					if (this.isIOS1211)
					{
						if (this.isShowForm)
						{
							return;
						}
						this.isShowForm = true;
						MsgBox.ShowWarn(this, string.Format(DORLAVIO.Localization.ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), this.destDevice.DeviceInfo.DisplayName));
					}
					else
					{
						if (e.Status == TaskCompletedStatus.Success)
						{
							this.lblMessage.Text = string.Format(ML.GetText("INF_Transfer_IOSSMS_Success", "The destination phone is restarting, please wait."), this.destDevice.DeviceInfo.DisplayName);
						}
					}
					return;
				// Warns about the passcode only on older devices and only if no warning has been
				// shown yet.
				case "NeedUnlock":
					if (!this.isIOS1211 && !this.isShowForm)
					{
						this.isShowForm = true;
						MsgBox.ShowWarn(this, string.Format(DORLAVIO.Localization.ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), this.destDevice.DeviceInfo.DisplayName));
					}
					return;
				}
			}));
		}
		/// <summary>
		/// Asks the user to authorize the helper app as the default SMS app and returns the dialog
		/// result.
		/// </summary>
		private DialogResult ShowSetDefaultSMSMessageBox()
		{
			string title = ML.GetText("INF_Message", "Information");
			string text = ML.GetText("INF_NeedSetSmsApp", "Please authorize TunesGo Connector as the default app to transfer messages.");
			string iconSkin = "imgSetTGAppSendSMS";
			DialogResult result;
			using (AndroidOperationNavForm androidOperationNavForm = new AndroidOperationNavForm(title, iconSkin, text))
			{
				result = androidOperationNavForm.ShowDialog(this);
			}
			return result;
		}
		/// <summary>
		/// Asks the user to switch the default SMS app back and returns the dialog result.
		/// </summary>
		private DialogResult ShowRestoreDefaultSMSMessageBox()
		{
			string title = ML.GetText("INF_Message", "Information");
			string text = ML.GetText("INF_NeedRestoreSmsApp", "Please restore default message app to the original one.");
			string iconSkin = "imgSetDefaultSMSAPP";
			DialogResult result;
			using (AndroidOperationNavForm androidOperationNavForm = new AndroidOperationNavForm(title, iconSkin, text))
			{
				result = androidOperationNavForm.ShowDialog(this);
			}
			return result;
		}
		/// <summary>
		/// Adds values from 1 to 99 straight to the transferred count. A value of 0 adds the
		/// integer in UserState instead, and 100 adds nothing. The UI update is then queued
		/// asynchronously.
		/// </summary>
		private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (e.ProgressPercentage < 100 && e.ProgressPercentage != 0)
			{
				this.transferedCount += e.ProgressPercentage;
			}
			else
			{
				if (e.ProgressPercentage == 0 && e.UserState != null)
				{
					this.transferedCount += Convert.ToInt32(e.UserState);
				}
			}
			base.SafeBeginInvoke(new ProgressChangedEventHandler(this.OnSafeProgressChanged), new object[]
			{
				sender,
				e
			});
		}
		/// <summary>
		/// Turns the count into a percentage, holds it at 99 until completion sets 100, and once
		/// the bar reaches 100 no longer changes it.
		/// </summary>
		private void OnSafeProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			try
			{
				if (this.selectedTotalCount == 0)
				{
					this.pbTransfer.Value = 100;
				}
				else
				{
					if (this.pbTransfer.Value < 100)
					{
						// With 200 selected and 50 transferred the bar shows 25. With 200 or more
						// transferred it shows 99.
						this.pbTransfer.Value = ((this.transferedCount * 100 / this.selectedTotalCount >= 100) ? 99 : (this.transferedCount * 100 / this.selectedTotalCount));
					}
				}
				if (this.pbTransfer.Value < 100)
				{
					this.lblMessage.Text = string.Format(ML.GetText("INF_RestoringDataPercent", "Restoring {0}%..."), this.pbTransfer.Value);
				}
				else
				{
					this.lblMessage.Text = ML.GetText("INF_RestoreFinished", "Restore finished.");
				}
			}
			catch (Exception value)
			{
				Loger.WriteLine(value.Message, LogLevel.Error);
			}
		}
		/// <summary>
		/// Disposes the source, runs the restore-mode exit task if one applies, then either returns
		/// to selection (task never started) or finishes with success or cancellation, and sends
		/// usage statistics.
		/// </summary>
		private void task_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.sourceDevice.Dispose();
			if (this.restoreMode != null)
			{
				if (this.DoDeviceMonitorReleased != null)
				{
					this.DoDeviceMonitorReleased(this, EventArgs.Empty);
				}
				// Step events from this task go through OnCheckSaveStepChanged, and WaitDone
				// blocks until it ends.
				IAsyncTask restoreTask = IMobileRestoreModeHelper.GetRestoreTask(this.restoreMode, true, null, null);
				if (restoreTask != null)
				{
					restoreTask.StepChanged += new IAsyncTaskStepEventHandler(this.OnCheckSaveStepChanged);
					restoreTask.WaitDone();
				}
			}
			// A task that never started counts as a cancellation before any work, so the titles
			// and controls are restored for another try.
			if (this.asyncTask != null && this.asyncTask.IsUnStart)
			{
				foreach (BackupRestoreItem current in this.restoreItems)
				{
					current.TitleText = string.Format(current.Title, "(" + current.TotalCount.ToString() + ")");
				}
				RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectRestoreItem;
				this.DisableTransferItem(true);
			}
			else
			{
				if (e.Result == SyncResult.Success)
				{
					RestoreForm.Instance.CurrentRestoreStep = RestoreStep.RestoreFinished;
					this.pbTransfer.Value = 100;
					this.lblRestoreContentMessage.Text = ML.GetText("INF_RestoreFinished", "Restore complete.");
					this.lblMessage.Text = ML.GetText("INF_RestoreFinished", "Restore finished.");
				}
				else
				{
					RestoreForm.Instance.CurrentRestoreStep = RestoreStep.RestoreFinished;
					this.lblRestoreContentMessage.Text = ML.GetText("INF_RestoreCancelled", "Restore Cancelled.");
					this.lblMessage.Text = ML.GetText("INF_RestoreCancelled", "Restore Cancelled.");
				}
				// Any result other than Success is recorded as "Cancel".
				string text = (e.Result == SyncResult.Success) ? "Success" : "Cancel";
				string devicePlatform = GACollectHelper.GetDevicePlatform(this.destDevice);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add(devicePlatform + "RestoreMode", this.chkEraseData.Checked ? "EraseRestore" : "NormalRestore");
				dictionary.Add(devicePlatform + "Restore_State", text);
				GACollectHelper.CollectDataByThread(devicePlatform + "ToolboxTo", dictionary);
			}
			// The success rate covers only music, video and photos. For example, 30 of 40 files
			// gives 75, and a total of zero is divided by 1 to avoid dividing by zero.
			int num = this.restoreMusicItem.TransferedFileCount + this.restoreVideoItem.TransferedFileCount + this.restorePhotoItem.TransferedFileCount;
			int num2 = this.restoreMusicItem.TotalCount + this.restoreVideoItem.TotalCount + this.restorePhotoItem.TotalCount;
			int num3 = num * 100 / ((num2 <= 0) ? 1 : num2);
			SimpleDataCollectHelper.CollectExpData("Restore_Complete", new KeyValuePair<string, string>[]
			{
				SimpleDataCollectHelper.GetKeyValuePair("BackupDevice_Type", this.destDevice.DeviceInfo.OSPlatform.ToString(), null),
				SimpleDataCollectHelper.GetKeyValuePair("RestoreMode", this.chkEraseData.Checked ? "1" : "0", null),
				SimpleDataCollectHelper.GetKeyValuePair("RSMusic_Count", this.restoreMusicItem.TotalCount.ToString(), null),
				SimpleDataCollectHelper.GetKeyValuePair("RSVideos_Count", this.restoreVideoItem.TotalCount.ToString(), null),
				SimpleDataCollectHelper.GetKeyValuePair("RSPhoto_Count", this.restorePhotoItem.TotalCount.ToString(), null),
				SimpleDataCollectHelper.GetKeyValuePair("RSApps_Count", this.restoreAppItem.TotalCount.ToString(), null),
				SimpleDataCollectHelper.GetKeyValuePair("Restore_SuccessRate", num3.ToString(), null)
			});
		}
		/// <summary>
		/// Passes when the source fits in free space, or when erase is checked and it fits in free
		/// space plus the space the erased data frees. For example, 5 GB of source, 3 GB free and 4
		/// GB of destination data with erase checked gives 5 &lt; 7, so it passes.
		/// </summary>
		private bool CheckDestDeviceSpace()
		{
			return this.SourceTotalSize < this.totalSize || (this.chkEraseData.Checked && this.SourceTotalSize < this.totalSize + this.DestTotalFileSize);
		}
		/// <summary>
		/// Goes back to choosing a backup file through the shared form step.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectBackupFile;
		}
		/// <summary>
		/// One button with three roles chosen by the shared step: start the restore, cancel a
		/// running restore, or close the form once finished or cancelled.
		/// </summary>
		private void btnRestore_Click(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Tools", "Restore_Restore", "", MainForm.CurrentDevice);
			if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.SelectRestoreItem)
			{
				this.RestoreData();
				return;
			}
			if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.Restoring)
			{
				this.CancelAll();
				return;
			}
			if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.RestoreFinished || RestoreForm.Instance.CurrentRestoreStep == RestoreStep.Cancelled)
			{
				RestoreForm.Instance.Close();
			}
		}
		/// <summary>
		/// Asks for confirmation only while the destination is online, so an offline device is
		/// cancelled without asking. Returns false only when the user declines.
		/// </summary>
		public bool CancelAll()
		{
			if (this.destDevice.Connection.IsOnline && MsgBox.ShowQuestion(this, DORLAVIO.Localization.ML.GetText("INF_CancelScanning", "Are you sure to cancel?")) != DialogResult.Yes)
			{
				return false;
			}
			if (this.eraseTask != null)
			{
				this.eraseTask.Cancel();
			}
			if (this.loadSmsTask != null)
			{
				this.loadSmsTask.Cancel();
			}
			if (this.asyncTask != null)
			{
				this.asyncTask.Cancel();
			}
			// The source device is released on every confirmed cancel, before the step is set to
			// finished.
			this.sourceDevice.Dispose();
			RestoreForm.Instance.CurrentRestoreStep = RestoreStep.RestoreFinished;
			return true;
		}
		/// <summary>
		/// Confirms before enabling erase. Unchecking needs no confirmation, and declining the
		/// question unchecks the box again.
		/// </summary>
		private void chkEraseData_Click(object sender, EventArgs e)
		{
			if (!this.chkEraseData.Checked)
			{
				return;
			}
			if (MsgBox.ShowQuestion(this, DORLAVIO.Localization.ML.GetText("INF_EraseMsg", "This action will delete the selected contents on your phone before restore, are you sure you want to delete before restore?")) != DialogResult.Yes)
			{
				this.chkEraseData.Checked = false;
				return;
			}
			this.chkEraseData.Checked = true;
		}
		/// <summary>
		/// Hides the root tip until the page is rebuilt.
		/// </summary>
		private void btnHide_Click(object sender, EventArgs e)
		{
			this.pnlAppdataRootTip.Visible = false;
		}
		/// <summary>
		/// Disposes designer components, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout. Every item starts selected with zero counts, and each Title holds a
		/// "{0}" placeholder that later gets filled with counts. The app and app-data items are
		/// linked to each other as ChildItem and ParentItem.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnRestore = new DORLAVIO.Ctrls.GButton();
			this.panelSizeCal = new DORLAVIO.Ctrls.GPanel();
			this.lblPhoneSizeMsg = new DORLAVIO.Ctrls.GLabel();
			this.pbTransfer = new DORLAVIO.Ctrls.GProgressBar();
			this.lblRestoreContentMessage = new DORLAVIO.Ctrls.GLabel();
			this.lblMessage = new DORLAVIO.Ctrls.GLabel();
			this.btnBack = new DORLAVIO.Ctrls.GButton();
			this.pnlAppdataRootTip = new DORLAVIO.Ctrls.GPanel();
			this.lbAppdataRootTip = new DORLAVIO.Ctrls.GLabel();
			this.chkEraseData = new DORLAVIO.Ctrls.GCheckBox();
			this.restoreAppItem = new AppBackupRestoreItem();
			this.restoreAppdataItem = new AppDataBackupRestoreItem();
			this.restoreMusicItem = new MusicBackupRestoreItem();
			this.restoreVideoItem = new VideoBackupRestoreItem();
			this.restorePhotoItem = new PhotoBackupRestoreItem();
			this.btnHide = new DORLAVIO.Ctrls.GButton();
			this.panelSizeCal.SuspendLayout();
			this.pnlAppdataRootTip.SuspendLayout();
			base.SuspendLayout();
			this.btnRestore.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnRestore.BackgroundSkin = "BlueButton";
			this.btnRestore.Font = new Font("Tahoma", 9f, FontStyle.Bold);
			this.btnRestore.Location = new Point(651, 394);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new Size(130, 31);
			this.btnRestore.TabIndex = 28;
			this.btnRestore.Text = "Restore";
			this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
			this.panelSizeCal.BackColor = Color.Transparent;
			this.panelSizeCal.Dock = DockStyle.Bottom;
			this.panelSizeCal.GControls.Add(this.lblPhoneSizeMsg);
			this.panelSizeCal.Location = new Point(0, 471);
			this.panelSizeCal.Name = "panelSizeCal";
			this.panelSizeCal.Size = new Size(800, 20);
			this.panelSizeCal.TabIndex = 24;
			this.lblPhoneSizeMsg.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblPhoneSizeMsg.BackColor = Color.Transparent;
			this.lblPhoneSizeMsg.Dock = DockStyle.Bottom;
			this.lblPhoneSizeMsg.ForeColor = SystemColors.ControlText;
			this.lblPhoneSizeMsg.Location = new Point(0, 0);
			this.lblPhoneSizeMsg.Name = "lblPhoneSizeMsg";
			this.lblPhoneSizeMsg.Size = new Size(800, 20);
			this.lblPhoneSizeMsg.Text = "Calculating the target device.";
			this.lblPhoneSizeMsg.TextAlign = ContentAlignment.MiddleCenter;
			this.pbTransfer.Dock = DockStyle.Bottom;
			this.pbTransfer.ForeColor = Color.Transparent;
			this.pbTransfer.Location = new Point(0, 457);
			this.pbTransfer.Name = "pbTransfer";
			this.pbTransfer.Size = new Size(800, 14);
			this.pbTransfer.TabIndex = 25;
			this.pbTransfer.TabStop = false;
			this.pbTransfer.Visible = false;
			this.lblRestoreContentMessage.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblRestoreContentMessage.Location = new Point(17, 10);
			this.lblRestoreContentMessage.Name = "lblRestoreContentMessage";
			this.lblRestoreContentMessage.Size = new Size(759, 19);
			this.lblRestoreContentMessage.TabIndex = 26;
			this.lblRestoreContentMessage.Text = "Select content(s) to restore:";
			this.lblMessage.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblMessage.Dock = DockStyle.Bottom;
			this.lblMessage.Location = new Point(0, 437);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(800, 20);
			this.lblMessage.TabIndex = 29;
			this.lblMessage.Text = "Restoring 0%...";
			this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
			this.lblMessage.Visible = false;
			this.btnBack.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnBack.BackgroundSkin = "BlueButton";
			this.btnBack.Font = new Font("Tahoma", 9f, FontStyle.Bold);
			this.btnBack.Location = new Point(512, 394);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(130, 31);
			this.btnBack.TabIndex = 27;
			this.btnBack.Text = "Back";
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			this.pnlAppdataRootTip.AutoSize = true;
			this.pnlAppdataRootTip.BackgroundSkin = "TipControl";
			this.pnlAppdataRootTip.GControls.Add(this.lbAppdataRootTip);
			this.pnlAppdataRootTip.GControls.Add(this.btnHide);
			this.pnlAppdataRootTip.Location = new Point(377, 20);
			this.pnlAppdataRootTip.Name = "pnlAppdataRootTip";
			this.pnlAppdataRootTip.Size = new Size(368, 74);
			this.pnlAppdataRootTip.TabIndex = 13;
			this.pnlAppdataRootTip.Visible = false;
			this.lbAppdataRootTip.AutoHeight = true;
			this.lbAppdataRootTip.Font = new Font("Tahoma", 9.5f);
			this.lbAppdataRootTip.ForeColor = Color.FromArgb(102, 102, 102);
			this.lbAppdataRootTip.Location = new Point(26, 13);
			this.lbAppdataRootTip.Name = "lbAppdataRootTip";
			this.lbAppdataRootTip.Padding = new Padding(0, 0, 23, 26);
			this.lbAppdataRootTip.Size = new Size(339, 58);
			this.lbAppdataRootTip.Text = "If you want to backup appdata, you need to root your Android device fist.";
			this.chkEraseData.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.chkEraseData.AutoSize = true;
			this.chkEraseData.Location = new Point(25, 398);
			this.chkEraseData.Name = "chkEraseData";
			this.chkEraseData.Size = new Size(225, 21);
			this.chkEraseData.TabStop = true;
			this.chkEraseData.Text = "Delete contents on phone then restore.";
			this.chkEraseData.Click += new EventHandler(this.chkEraseData_Click);
			this.restoreAppItem.BackupRestorePage = null;
			this.restoreAppItem.CanTransfer = true;
			this.restoreAppItem.ChildItem = this.restoreAppdataItem;
			this.restoreAppItem.CurTransferType = TransferType.Restore;
			this.restoreAppItem.DestFileSize = 0L;
			this.restoreAppItem.DestState = UpdateState.None;
			this.restoreAppItem.ImageIconSkin = "imgAppBackupRestore";
			this.restoreAppItem.ImgSelectedIconShow = false;
			this.restoreAppItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
			this.restoreAppItem.IsSelected = true;
			this.restoreAppItem.IsSourceLoaded = false;
			this.restoreAppItem.Location = new Point(55, 270);
			this.restoreAppItem.Name = "restoreAppItem";
			this.restoreAppItem.ShowLoadingAnimate = true;
			this.restoreAppItem.Size = new Size(175, 75);
			this.restoreAppItem.SourceState = UpdateState.None;
			this.restoreAppItem.StepState = StepStates.Normal;
			this.restoreAppItem.TabIndex = 11;
			this.restoreAppItem.TabStop = true;
			this.restoreAppItem.Title = "Apps {0}";
			this.restoreAppItem.TitleText = "Apps ";
			this.restoreAppItem.TotalCount = 0;
			this.restoreAppItem.TotalFileSize = 0L;
			this.restoreAppItem.TransferedFileCount = 0;
			this.restoreAppdataItem.BackupRestorePage = null;
			this.restoreAppdataItem.CanTransfer = true;
			this.restoreAppdataItem.CurTransferType = TransferType.Restore;
			this.restoreAppdataItem.DestDevice = null;
			this.restoreAppdataItem.DestFileSize = 0L;
			this.restoreAppdataItem.DestState = UpdateState.None;
			this.restoreAppdataItem.ImageIconSkin = "imgAppdataBackupRestore";
			this.restoreAppdataItem.ImgSelectedIconShow = false;
			this.restoreAppdataItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
			this.restoreAppdataItem.IsSelected = true;
			this.restoreAppdataItem.IsSourceLoaded = false;
			this.restoreAppdataItem.Location = new Point(201, 20);
			this.restoreAppdataItem.Name = "restoreAppdataItem";
			this.restoreAppdataItem.ParentItem = this.restoreAppItem;
			this.restoreAppdataItem.ShowLoadingAnimate = true;
			this.restoreAppdataItem.Size = new Size(175, 75);
			this.restoreAppdataItem.SourceDevice = null;
			this.restoreAppdataItem.SourceState = UpdateState.None;
			this.restoreAppdataItem.StepState = StepStates.Normal;
			this.restoreAppdataItem.TabIndex = 11;
			this.restoreAppdataItem.TabStop = true;
			this.restoreAppdataItem.Title = "Apps Data {0}";
			this.restoreAppdataItem.TitleText = "Apps Data ";
			this.restoreAppdataItem.TotalCount = 0;
			this.restoreAppdataItem.TotalFileSize = 0L;
			this.restoreAppdataItem.TransferedFileCount = 0;
			this.restoreAppdataItem.Visible = false;
			this.restoreMusicItem.BackupRestorePage = null;
			this.restoreMusicItem.CanTransfer = true;
			this.restoreMusicItem.CurTransferType = TransferType.Restore;
			this.restoreMusicItem.DestFileSize = 0L;
			this.restoreMusicItem.DestState = UpdateState.None;
			this.restoreMusicItem.ImageIconSkin = "imgMusicBackupRestore";
			this.restoreMusicItem.ImgSelectedIconShow = false;
			this.restoreMusicItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
			this.restoreMusicItem.IsSelected = true;
			this.restoreMusicItem.IsSourceLoaded = false;
			this.restoreMusicItem.Location = new Point(55, 120);
			this.restoreMusicItem.Name = "restoreMusicItem";
			this.restoreMusicItem.ShowLoadingAnimate = true;
			this.restoreMusicItem.Size = new Size(175, 75);
			this.restoreMusicItem.SourceState = UpdateState.None;
			this.restoreMusicItem.StepState = StepStates.Normal;
			this.restoreMusicItem.TabIndex = 14;
			this.restoreMusicItem.TabStop = true;
			this.restoreMusicItem.Title = "Musics {0}";
			this.restoreMusicItem.TitleText = "Musics ";
			this.restoreMusicItem.TotalCount = 0;
			this.restoreMusicItem.TotalFileSize = 0L;
			this.restoreMusicItem.TransferedFileCount = 0;
			this.restoreVideoItem.BackupRestorePage = null;
			this.restoreVideoItem.CanTransfer = true;
			this.restoreVideoItem.CurTransferType = TransferType.Restore;
			this.restoreVideoItem.DestFileSize = 0L;
			this.restoreVideoItem.DestState = UpdateState.None;
			this.restoreVideoItem.ImageIconSkin = "imgVideoBackupRestore";
			this.restoreVideoItem.ImgSelectedIconShow = false;
			this.restoreVideoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
			this.restoreVideoItem.IsSelected = true;
			this.restoreVideoItem.IsSourceLoaded = false;
			this.restoreVideoItem.Location = new Point(276, 120);
			this.restoreVideoItem.Name = "restoreVideoItem";
			this.restoreVideoItem.ShowLoadingAnimate = true;
			this.restoreVideoItem.Size = new Size(175, 75);
			this.restoreVideoItem.SourceState = UpdateState.None;
			this.restoreVideoItem.StepState = StepStates.Normal;
			this.restoreVideoItem.TabIndex = 10;
			this.restoreVideoItem.TabStop = true;
			this.restoreVideoItem.Title = "Videos {0}";
			this.restoreVideoItem.TitleText = "Videos ";
			this.restoreVideoItem.TotalCount = 0;
			this.restoreVideoItem.TotalFileSize = 0L;
			this.restoreVideoItem.TransferedFileCount = 0;
			this.restorePhotoItem.BackupRestorePage = null;
			this.restorePhotoItem.CanTransfer = true;
			this.restorePhotoItem.CurTransferType = TransferType.Restore;
			this.restorePhotoItem.DestFileSize = 0L;
			this.restorePhotoItem.DestState = UpdateState.None;
			this.restorePhotoItem.ImageIconSkin = "imgPhotoBackupRestore";
			this.restorePhotoItem.ImgSelectedIconShow = false;
			this.restorePhotoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
			this.restorePhotoItem.IsSelected = true;
			this.restorePhotoItem.IsSourceLoaded = false;
			this.restorePhotoItem.Location = new Point(497, 120);
			this.restorePhotoItem.Name = "restorePhotoItem";
			this.restorePhotoItem.ShowLoadingAnimate = true;
			this.restorePhotoItem.Size = new Size(175, 75);
			this.restorePhotoItem.SourceState = UpdateState.None;
			this.restorePhotoItem.StepState = StepStates.Normal;
			this.restorePhotoItem.TabIndex = 13;
			this.restorePhotoItem.TabStop = true;
			this.restorePhotoItem.Title = "Photos {0}";
			this.restorePhotoItem.TitleText = "Photos ";
			this.restorePhotoItem.TotalCount = 0;
			this.restorePhotoItem.TotalFileSize = 0L;
			this.restorePhotoItem.TransferedFileCount = 0;
			this.btnHide.BackgroundSkin = "TipControl(1)";
			this.btnHide.Location = new Point(345, 6);
			this.btnHide.Name = "btnHide";
			this.btnHide.Size = new Size(12, 12);
			this.btnHide.TabIndex = 2;
			this.btnHide.Click += new EventHandler(this.btnHide_Click);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.GControls.Add(this.restoreMusicItem);
			base.GControls.Add(this.restorePhotoItem);
			base.GControls.Add(this.restoreVideoItem);
			base.GControls.Add(this.restoreAppItem);
			base.GControls.Add(this.btnBack);
			base.GControls.Add(this.lblRestoreContentMessage);
			base.GControls.Add(this.panelSizeCal);
			base.GControls.Add(this.btnRestore);
			base.GControls.Add(this.pbTransfer);
			base.GControls.Add(this.lblMessage);
			base.GControls.Add(this.chkEraseData);
			base.Name = "RestorePage";
			base.Size = new Size(800, 491);
			base.Load += new EventHandler(this.RestorePage_Load);
			this.panelSizeCal.ResumeLayout(false);
			this.pnlAppdataRootTip.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
