/*
 * Drives the restore step of a backup-and-restore wizard, copying music, video, photo and app
 * content from a source device onto a destination device. The constructor builds the list of
 * restore items and decides which ones can transfer based on both devices' platforms; the items
 * then report back through PrepareFinished once their sizes are loaded. From that point the page
 * shows the selected total against the destination's free space. Pressing the restore button
 * builds one parent MobileDeviceTransferTask with a child task per selected item. Its progress,
 * step and completion events update the page, and RestoreForm.Instance.CurrentRestoreStep drives
 * both the button's meaning and the control states.
 */
using DrFone.RootHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TunesGo.DeviceRes.Transfer;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Transfer;
using ZALRELIN.UI.Main;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
  public class Restore2018Page : GUserControl, BackupRestoreInterface
  {
    /// <summary>
    /// Free space on the destination, set in PrepareFinished and read by CheckDestDeviceSpace; it
    /// stays 0 until PrepareFinished has run.
    /// </summary>
    private long totalSize;
    private int transferedCount;
    private IMobileDevice sourceDevice;
    private IMobileDevice destDevice;
    /// <summary>
    /// The most recently constructed page, set in the constructor and exposed through Instance.
    /// </summary>
    private static Restore2018Page instance;
    /// <summary>
    /// Holds the music, video, photo and app items; the app data item is not in this list, so loops
    /// over it never touch that item.
    /// </summary>
    private List<BackupRestoreItem> backupItems;
    /// <summary>
    /// Set when the restore is cancelled, either from a confirmed CancelAll or a Cancelled
    /// completion result; task_Completed uses it to pick the finished or cancelled text.
    /// </summary>
    private bool isCancel;
    /// <summary>
    /// Parent task that owns one child task per selected item; it is created in RestoreData and its
    /// handlers are removed in OnTransferCompleted.
    /// </summary>
    private MobileDeviceTransferTask backupGrandpaTask;
    /// <summary>
    /// True when the destination is iOS 12.1.1 or later; set on Load and used to choose how the
    /// NeedUnlock and reboot steps are handled.
    /// </summary>
    private bool isIOS1211;
    /// <summary>
    /// Guards task_Completed so only the first completion updates the page.
    /// </summary>
    private bool isRestoreFinished;
    private long sourceTotalSize;
    private long destTotalFileSize;
    public int selectedTotalCount;
    private bool isPswFromShown;
    /// <summary>
    /// Keeps the reboot-step warning from showing more than once; it is reset at the start of each
    /// RestoreData.
    /// </summary>
    private bool isShowingMsg;
    private System.ComponentModel.IContainer components;
    private GButton btnRestore;
    private GPanel panelSizeCal;
    private GLabel lblPhoneSizeMsg;

    private GProgressBar pbTransfer;
    private GLabel lblRestoreContentMessage;
    private GLabel lblMessage;
    private GButton btnBack;
    private PhotoBackupRestoreItem restorePhotoItem;
    private VideoBackupRestoreItem restoreVideoItem;
    private MusicBackupRestoreItem restoreMusicItem;
    private AppDataBackupRestoreItem restoreAppdataItem;
    private AppBackupRestoreItem restoreAppItem;
    private GCheckBox chkEraseData;
    private GLabel lbAppdataRootTip;
    private GButton btnHide;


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
      get => sourceTotalSize;
      set => sourceTotalSize = value;
    }
    public long DestTotalFileSize
    {
      get => destTotalFileSize;
      set => destTotalFileSize = value;
    }
    public static Restore2018Page Instance
    {
      get => instance;
    }
    public Restore2018Page(IMobileDevice sourceDevice, IMobileDevice destDevice)
    {
      this.InitializeComponent();
      // Must run after InitializeComponent, which creates the item controls, and before
      // SetTansferItem, whose last branch loops over backupItems.
      this.SetCurrentPageToControl();
      this.sourceDevice = sourceDevice;
      this.destDevice = destDevice;
      instance = this;
      InitLanguage();
      SetTansferItem();
    }
    private void InitLanguage()
    {
      this.chkEraseData.Text = ML.GetText("INF_EraseDataTip", "Delete contents on phone then restore.");
      this.btnBack.Text = ML.GetText("INF_Back", "Back");
      this.btnRestore.Text = ML.GetText("INF_Restore", "Restore");
      this.lblRestoreContentMessage.Text = ML.GetText("INF_RestoreContentMessage", "Select content(s) to restore:");
      this.lblPhoneSizeMsg.Text = ML.GetText("INF_INITPhoneTransfer", "Calculating the target device.");
    }
    private void SetTansferItem()
    {
      // Checked in order: a platform value of 128 on either device, then iOS or Android on either
      // device, otherwise every listed item is disabled. For example, an Android destination with
      // a rooted phone allows apps and app data, while an iOS destination refuses apps.
      if ((int)destDevice.DeviceInfo.OSPlatform == 128 || (int)sourceDevice.DeviceInfo.OSPlatform == 128)
      {
        restorePhotoItem.Visible = false;
        restoreMusicItem.CanTransfer = true;
        restoreVideoItem.CanTransfer = true;
        restoreAppItem.CanTransfer = false;
        restoreAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
        restorePhotoItem.CanTransfer = false;
        restorePhotoItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
        restorePhotoItem.Enabled = true;
      }
      else if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android
        || sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android || sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
      {
        restoreMusicItem.CanTransfer = true;
        restoreVideoItem.CanTransfer = true;
        restorePhotoItem.CanTransfer = true;
        if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
        {
          restoreAppItem.CanTransfer = true;

          // App data can only be restored onto a rooted Android destination; an unrooted one
          // leaves the item unable to transfer.
          if (DeviceRootCheckHelper.HasRooted(destDevice))
          {
            restoreAppdataItem.CanTransfer = true;
          }
          else
          {
            restoreAppdataItem.CanTransfer = false;
          }
        }
        else
        {
          restoreAppItem.CanTransfer = false;
          restoreAppItem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
        }
      }
      else
      {
        foreach (BackupRestoreItem backupitem in backupItems)
        {
          backupitem.CanTransfer = false;
          backupitem.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
          backupitem.Enabled = false;
        }
      }
    }
    private void SetCurrentPageToControl()
    {
      this.backupItems = new List<BackupRestoreItem>();
      this.backupItems.Add(this.restoreMusicItem);
      this.backupItems.Add(this.restoreVideoItem);
      this.backupItems.Add(this.restorePhotoItem);
      this.backupItems.Add(this.restoreAppItem);
      foreach (BackupRestoreItem item in this.backupItems)
      {
        // Gives each item a back-reference to this page, which the items use to report their state
        // to it.
        item.BackupRestorePage = this;
      }
    }

    private void RestorePage_Load(object sender, EventArgs e)
    {
      this.LoadDestDeviceFreeSpace();
      // Compares the whole version, so 12.1.1 and 13.0 both count, while 12.1.0 does not.
      this.isIOS1211 = this.destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS && this.destDevice.Connection.DeviceInfo.OSVersion >= new Version("12.1.1");
    }
    private void LoadDestDeviceFreeSpace()
    {
      // If storage is already loaded the free space is shown at once; otherwise an asynchronous
      // load is started and LoadStorageCompleted fills in the label later.
      if (this.destDevice.StorageInfos.SyncState == SyncState.Loaded)
      {
        long Available = destDevice.StorageInfos.Card.Available;
        this.lblPhoneSizeMsg.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(Available));
        return;
      }
      this.destDevice.StorageInfos.Load(new SyncCompletedHandler(this.LoadStorageCompleted), null);
    }
    /// <summary>
    /// The callback is marshalled to the UI thread with SafeInvoke before touching the label. On a
    /// failed load the label keeps its calculating text.
    /// </summary>
    protected void LoadStorageCompleted(object sender, SyncCompletedEventArgs e)
    {
      if (e.Result == SyncResult.Successed)
      {
        base.SafeInvoke(new MethodInvoker(delegate
       {
         long Available = destDevice.StorageInfos.Card.Available;
         this.lblPhoneSizeMsg.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(Available));
       }));

      }
    }
    public void InitBackupItems()
    {
      // The selected count is reset before the items reload, so stats from an earlier load are not
      // carried over.
      this.SelectedToltalCount = 0;
      foreach (BackupRestoreItem item in backupItems)
      {
        if (item.CanTransfer && !(item is AppDataBackupRestoreItem))
        {
          // Each item's failure is logged and skipped, so one item that fails to load does not
          // stop the others from loading.
          try
          {
            item.LoadStat(this.sourceDevice, this.destDevice, false);
          }
          catch (Exception ex)
          {
            Loger.WriteLine(ex.ToString(), LogLevel.ERROR);
          }
        }
      }
    }

    /// <summary>
    /// Maps a wizard step onto button, progress bar and message visibility. The restore button
    /// reads Restore, Cancel or OK depending on the step, and btnRestore_Click dispatches on the
    /// same step.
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
      }
      else if (currentStep == RestoreStep.Restoring)
      {
        this.btnBack.Enabled = false;
        this.btnBack.Visible = false;
        this.btnRestore.Enabled = true;
        this.btnRestore.Text = ML.GetText("INF_Cancel", "Cancel");
        this.pbTransfer.Visible = true;
        this.lblMessage.Visible = true;
      }
      else if (currentStep == RestoreStep.RestoreFinished)
      {
        this.btnBack.Enabled = false;
        this.btnBack.Visible = false;
        // Shows the last progress value the bar reached before completion.
        this.lblMessage.Text = string.Format(ML.GetText("INF_RestoringDataPercent", "Restoring data {0}%..."), this.pbTransfer.Value);
        this.btnRestore.Text = ML.GetText("INF_OK", "OK");
        this.btnRestore.Enabled = true;
      }
    }

    public int SelectedToltalCount {
      get => selectedTotalCount;
      set => selectedTotalCount = value;
    }
    /// <summary>
    /// Totals are rebuilt from zero on every call, so calling it again does not double count. App
    /// size is added whenever apps are selected, and app items never add to DestTotalFileSize.
    /// </summary>
    public void CalculateTotalSize()
    {
      this.SourceTotalSize = 0;
      this.DestTotalFileSize = 0;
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
      if (this.restoreAppItem.IsSelected)
      {
        this.SourceTotalSize += this.restoreAppItem.TotalFileSize;
      }

    }
    /// <summary>
    /// Called as items finish loading; it does nothing until every selected, transferable item has
    /// its source loaded. It then blocks on a storage load if needed, colours the size bar red when
    /// the internal card's free space is below the selected size, and computes totalSize. Finally
    /// it moves the wizard from LoadBackupItem to SelectRestoreItem.
    /// </summary>
    public void PrepareFinished()
    {
      if (this.CheckAllItemIsPrepared())
      {
        if (this.destDevice.StorageInfos.SyncState != SyncState.Loaded)
        {
          // Waits synchronously, because the comparison and totalSize below both need loaded
          // storage figures.
          this.destDevice.StorageInfos.Load(null, null).WaitDone();
        }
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

        totalSize = destDevice.StorageInfos.Card.Available;
        // Only non-iOS destinations whose platform value is not 128 add the external card's free
        // space. For example, an 8 GB card plus 2 GB external gives a totalSize of 10 GB.
        if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS || (int)destDevice.DeviceInfo.OSPlatform == 128)
        {
          totalSize = destDevice.StorageInfos.Card.Available;
        }
        else
        {
          totalSize = destDevice.StorageInfos.Card.Available + destDevice.StorageInfos.ExternalCard.Available;
        }
        this.BottomMessageText = string.Format(ML.GetText("INF_SelectedFiles", "{0} files selected, {1} total; {2} free on your target device."), this.SelectedToltalCount, Global.GetFileSizeStr(this.SourceTotalSize), Global.GetFileSizeStr(totalSize));
        this.btnRestore.Enabled = true;
        if (RestoreForm.Instance.CurrentRestoreStep == RestoreStep.LoadBackupItem)
        {
          RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectRestoreItem;
        }

      }
    }
    /// <summary>
    /// Returns false at the first transferable, selected item whose source is not yet Loaded.
    /// Unselected or non-transferable items never block, and with no such items it returns true.
    /// </summary>
    public bool CheckAllItemIsPrepared()
    {
      foreach (BackupRestoreItem backupRestoreItem in backupItems)
      {
        if (backupRestoreItem.CanTransfer && !(backupRestoreItem is AppDataBackupRestoreItem) &&
          backupRestoreItem.CanTransfer && backupRestoreItem.IsSelected &&
          backupRestoreItem.SourceState != UpdateState.Loaded)
        {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Runs the checks, then builds the parent task and starts it. The handlers are attached before
    /// child tasks are added and before Start, so no early event is missed. Every failure path
    /// returns before the step changes, so the page stays on item selection.
    /// </summary>
    private void RestoreData()
    {
      try
      {
        this.isShowingMsg = false;
        // If RegisterHelper.TryOperation returns false, the restore stops here without any further
        // message from this method.
        if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("BackupRestore"), this, "BackupRestore", false))
        {
          return;
        }
        if (!CheckDestDeviceSpace())
        {

          MsgBox.ShowInfo(this, ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
          return;
        }

        TransferOptions flag = TransferOptions.AllowClean | TransferOptions.OperateRecycle | TransferOptions.OperateWallPaper;
        // The erase flag is passed both to the parent task and to each child's InitTask.
        if (this.chkEraseData.Checked)
          flag |= TransferOptions.DeleteAllBeforeCopy;

        this.backupGrandpaTask = new MobileDeviceTransferTask(
              this.sourceDevice, this.destDevice, unchecked((TransferContentType)(-1)), flag, null, null
              );

        backupGrandpaTask.Completed += new SyncCompletedHandler(this.OnTransferCompleted);
        backupGrandpaTask.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backupGrandpaTask_ProgressChanged);
        backupGrandpaTask.StepChanged += new IAsyncTaskStepEventHandler(this.backupGrandpaTask_StepChanged);
        foreach (BackupRestoreItem backupRestoreItem in backupItems)
        {
          if (backupRestoreItem.CanTransfer && backupRestoreItem.IsSelected)
          {
            this.backupGrandpaTask.Add(backupRestoreItem.InitTask(this.sourceDevice, this.destDevice, flag));
          }
        }

        // When nothing is selected, the user gets a prompt and Start is never called.
        if (this.backupGrandpaTask.Tasks.Count <= 0)
        {
          MsgBox.ShowInfo(this, ML.GetText("INF_SelectRestoreItem", "Selected restore item please."));
          return;
        }
        // The step changes before Start so the button already acts as Cancel when the first events
        // arrive.
        RestoreForm.Instance.CurrentRestoreStep = RestoreStep.Restoring;
        this.DisableTransferItem(false);
        if (this.backupGrandpaTask.Tasks.Count>0)
          this.backupGrandpaTask.Start();
      }
      catch (Exception ex)
      {
        Loger.WriteLine(ex.ToString(), LogLevel.ERROR);
      }

    }
    /// <summary>
    /// Runs on the UI thread and only moves the bar forward while below 100. For example, reports
    /// of 40 then 35 leave it at 40, and a report of 100 is ignored because task_Completed sets 100
    /// itself.
    /// </summary>
    private void backupGrandpaTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
      base.SafeBeginInvoke(new MethodInvoker(delegate
      {
        if (e.ProgressPercentage < 100 && pbTransfer.Value < e.ProgressPercentage)
        {
          pbTransfer.Value = e.ProgressPercentage;
          this.lblMessage.Text = string.Format(ML.GetText("INF_RestoringDataPercent", "Restoring {0}%..."), this.pbTransfer.Value);
        }
      }));
    }

    private void backupGrandpaTask_StepChanged(object sender, IAsyncTaskStepEventArgs e)
    {
      Trace.WriteLine("<BR_OnStepChanged> GrandFatherTask: " + e.Name);
      base.SafeBeginInvoke(new MethodInvoker(delegate
      {
        // Shows the passcode warning for a locked destination, except on iOS 12.1.1 or later,
        // where the reboot step handles it instead.
        if (e.Name == "NeedUnlock" && !this.isPswFromShown)
        {
          this.isPswFromShown = true;
          e.Handled = true;

          if (!this.isIOS1211)
          {
            MsgBox.ShowWarn(this, string.Format(ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), destDevice.DeviceInfo.DisplayName));
          }
          this.isPswFromShown = false;
        }
        else if (e.Name == "reboot")
        {
          // On iOS 12.1.1 or later a reboot ends the restore: a successful completion with error
          // code 110 is raised by hand, then the passcode warning is shown once. task_Completed
          // treats code 110 as finished even if isCancel is set.
          if (this.isIOS1211)
          {
            if (!this.isShowingMsg)
            {
              this.isShowingMsg = true;
              this.OnTransferCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successed, 110, ""));
              MsgBox.ShowWarn(this, string.Format(ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), destDevice.DeviceInfo.DisplayName));
            }
          }
          else
          {
            if (e.Status == TaskCompletedStatus.Successed)
            {
              this.lblMessage.Text = string.Format(ML.GetText("INF_Transfer_IOSSMS_Success", "The destination phone is restarting, please wait."), destDevice.DeviceInfo.DisplayName);
            }
          }
        }
      }));
    }

    /// <summary>
    /// Detaches this page from the task so later events do not reach it, and raises
    /// DoDeviceMonitorReleased on the calling thread. It then queues task_Completed on the UI
    /// thread. It can be reached from the task's Completed event or from the reboot step.
    /// </summary>
    private void OnTransferCompleted(object sender, SyncCompletedEventArgs e)
    {
      if (  backupGrandpaTask != null)
      {
        this.backupGrandpaTask.Completed -= new SyncCompletedHandler(this.OnTransferCompleted);
        this.backupGrandpaTask.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.backupGrandpaTask_ProgressChanged);
        this.backupGrandpaTask.StepChanged -= new IAsyncTaskStepEventHandler(this.backupGrandpaTask_StepChanged);
      }

      // The handler is copied to a local first, so a subscriber removed between the null test and
      // the call cannot cause a null invocation.
      EventHandler eventHandler = this.DoDeviceMonitorReleased;
      if (eventHandler != null)
        eventHandler(this, EventArgs.Empty);
      base.SafeBeginInvoke(new MethodInvoker(() => task_Completed(sender, e)));
    }
    public event EventHandler DoDeviceMonitorReleased;
    /// <summary>
    /// Passing false locks the item tiles and erase checkbox and shows the restoring caption for
    /// the duration of a transfer.
    /// </summary>
    private void DisableTransferItem(bool enable)
    {
      this.restoreMusicItem.Enabled = enable;
      this.restorePhotoItem.Enabled = enable;
      this.restoreVideoItem.Enabled = enable;
      this.restoreAppItem.Enabled = enable;
      this.chkEraseData.Enabled = enable;
      this.lblMessage.Visible = !enable;
      if (enable)
      {
        this.lblRestoreContentMessage.Text = string.Format(ML.GetText("INF_RestoreContentMessage", "Select content(s) to restore:"), new object[]
        {
        });
      }
      else
      {
        this.lblRestoreContentMessage.Text = string.Format(ML.GetText("INF_RestoringData", "Restoring files to {0}..."), this.destDevice.DeviceInfo.DisplayName);
      }
    }
    /// <summary>
    /// Counts as cancelled when the result is Cancelled or isCancel was already set, except for
    /// error code 110, which always shows as finished. Both branches move the wizard to
    /// RestoreFinished, so the button then closes the form.
    /// </summary>
    private void task_Completed(object sender, SyncCompletedEventArgs e)
    {
      if (this.isRestoreFinished)
      {
        return;
      }
      this.isRestoreFinished = true;

      if (e.Result == SyncResult.Cancelled)
      {
        isCancel = true;
      }

      this.pbTransfer.Value = 100;
      this.sourceDevice.Dispose();

      int complete = 0;
      foreach (BackupRestoreItem backupRestoreItem in this.backupItems)
      {

        if (backupRestoreItem.SuccessCount > 0)
        { complete += 1; }
      }

      if (!this.isCancel || e.ErrorCode == 110)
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
    }
    /// <summary>
    /// Passes when the selected size fits in free space. It also passes when erase is checked and
    /// the selection fits in free space plus the size already on the destination. For example, 5 GB
    /// selected, 3 GB free and 4 GB on the destination fails without erase, but with erase 5 &lt; 7
    /// passes.
    /// </summary>
    private bool CheckDestDeviceSpace()
    {
      if (this.SourceTotalSize < totalSize) { return true; }
      else if (this.chkEraseData.Checked && (this.SourceTotalSize) < totalSize + DestTotalFileSize) { return true; }
      else return false;
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
      RestoreForm.Instance.CurrentRestoreStep = RestoreStep.SelectBackupFile;
    }

    /// <summary>
    /// One button serves three roles, chosen by the current wizard step: start the restore, cancel
    /// it, or close the form.
    /// </summary>
    private void btnRestore_Click(object sender, EventArgs e)
    {
      GACollectHelper.CollectDataByPlatfrom("Tools", "Restore_Restore","",MainForm.CurrentDevice);
      switch (RestoreForm.Instance.CurrentRestoreStep)
      {
        case RestoreStep.SelectRestoreItem:

          RestoreData();

          break;
        case RestoreStep.Restoring:
          this.CancelAll();
          break;
        case RestoreStep.RestoreFinished:
        case RestoreStep.Cancelled:
          RestoreForm.Instance.Close();
          break;
      }
    }

    /// <summary>
    /// isCancel is set only once the cancel is confirmed, so answering No leaves the restore to
    /// finish as complete. An offline phone is cancelled without asking.
    /// </summary>
    public bool CancelAll()
    {
      if (this.destDevice.Connection.IsOnline && MsgBox.ShowQuestion(this, ML.GetText("INF_CancelScanning", "Are you sure to cancel?")) != DialogResult.Yes)
      {
        return false;
      }
      isCancel = true;
      if (this.backupGrandpaTask != null)
        this.backupGrandpaTask.CancelAll();
      this.sourceDevice.Dispose();
      RestoreForm.Instance.CurrentRestoreStep = RestoreStep.RestoreFinished;
      return true;
    }

    /// <summary>
    /// Runs after the box has toggled. Only a newly checked box asks for confirmation, and
    /// answering anything but Yes unchecks it again; unchecking never asks.
    /// </summary>
    private void chkEraseData_Click(object sender, EventArgs e)
    {
      if (!chkEraseData.Checked)
      {
        return;
      }
      DialogResult dr = MsgBox.ShowQuestion(this, ML.GetText("INF_EraseMsg", "This action will delete the selected contents on your phone before restore, are you sure you want to delete before restore?"));
      if (dr == DialogResult.Yes)
      {
        chkEraseData.Checked = true;
      }
      else
      {
        chkEraseData.Checked = false;
      }
    }

    private void btnHide_Click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Releases the designer container's components before the base control is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    // <summary>
    // Required method for Designer support - do not modify
    // the contents of this method with the code editor.
    // </summary>
    private void InitializeComponent()
    {
      this.btnRestore = new DORLAVIO.Ctrls.GButton();
      this.panelSizeCal = new DORLAVIO.Ctrls.GPanel();
      this.lblPhoneSizeMsg = new DORLAVIO.Ctrls.GLabel();
      this.pbTransfer = new DORLAVIO.Ctrls.GProgressBar();
      this.lblRestoreContentMessage = new DORLAVIO.Ctrls.GLabel();
      this.lblMessage = new DORLAVIO.Ctrls.GLabel();
      this.btnBack = new DORLAVIO.Ctrls.GButton();
      this.lbAppdataRootTip = new DORLAVIO.Ctrls.GLabel();
      this.chkEraseData = new DORLAVIO.Ctrls.GCheckBox();
      this.restoreAppItem = new TunesGo.ToolBox.BackupAndRestore.AppBackupRestoreItem();
      this.restoreAppdataItem = new TunesGo.ToolBox.BackupAndRestore.AppDataBackupRestoreItem();
      this.restoreMusicItem = new TunesGo.ToolBox.BackupAndRestore.MusicBackupRestoreItem();
      this.restoreVideoItem = new TunesGo.ToolBox.BackupAndRestore.VideoBackupRestoreItem();
      this.restorePhotoItem = new TunesGo.ToolBox.BackupAndRestore.PhotoBackupRestoreItem();
      this.btnHide = new DORLAVIO.Ctrls.GButton();
      this.panelSizeCal.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnRestore
      // 
      this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRestore.BackgroundSkin = "BlueButton";
      this.btnRestore.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
      this.btnRestore.Location = new System.Drawing.Point(578, 342);
      this.btnRestore.Name = "btnRestore";
      this.btnRestore.Size = new System.Drawing.Size(130, 31);
      this.btnRestore.TabIndex = 28;
      this.btnRestore.Text = "Restore";
      this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
      // 
      // panelSizeCal
      // 
      this.panelSizeCal.BackColor = System.Drawing.Color.Transparent;
      this.panelSizeCal.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelSizeCal.GControls.Add(this.lblPhoneSizeMsg);
      this.panelSizeCal.Location = new System.Drawing.Point(0, 425);
      this.panelSizeCal.Name = "panelSizeCal";
      this.panelSizeCal.Size = new System.Drawing.Size(726, 20);
      this.panelSizeCal.TabIndex = 24;
      // 
      // lblPhoneSizeMsg
      // 
      this.lblPhoneSizeMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblPhoneSizeMsg.BackColor = System.Drawing.Color.Transparent;
      this.lblPhoneSizeMsg.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblPhoneSizeMsg.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblPhoneSizeMsg.Location = new System.Drawing.Point(0, 0);
      this.lblPhoneSizeMsg.Name = "lblPhoneSizeMsg";
      this.lblPhoneSizeMsg.Size = new System.Drawing.Size(726, 20);
      this.lblPhoneSizeMsg.Text = "Calculating the target device.";
      this.lblPhoneSizeMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // pbTransfer
      // 
      this.pbTransfer.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pbTransfer.ForeColor = System.Drawing.Color.Transparent;
      this.pbTransfer.Location = new System.Drawing.Point(0, 411);
      this.pbTransfer.Name = "pbTransfer";
      this.pbTransfer.Size = new System.Drawing.Size(726, 14);
      this.pbTransfer.TabIndex = 25;
      this.pbTransfer.TabStop = false;
      this.pbTransfer.Visible = false;
      // 
      // lblRestoreContentMessage
      // 
      this.lblRestoreContentMessage.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblRestoreContentMessage.Location = new System.Drawing.Point(17, 10);
      this.lblRestoreContentMessage.Name = "lblRestoreContentMessage";
      this.lblRestoreContentMessage.Size = new System.Drawing.Size(759, 19);
      this.lblRestoreContentMessage.TabIndex = 26;
      this.lblRestoreContentMessage.Text = "Select content(s) to restore:";
      // 
      // lblMessage
      // 
      this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblMessage.Location = new System.Drawing.Point(0, 391);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(726, 20);
      this.lblMessage.TabIndex = 29;
      this.lblMessage.Text = "Restoring 0%...";
      this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblMessage.Visible = false;
      // 
      // btnBack
      // 
      this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBack.BackgroundSkin = "BlueButton";
      this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
      this.btnBack.Location = new System.Drawing.Point(439, 342);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(130, 31);
      this.btnBack.TabIndex = 27;
      this.btnBack.Text = "Back";
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      // 
      // chkEraseData
      // 
      this.chkEraseData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chkEraseData.AutoSize = true;
      this.chkEraseData.Location = new System.Drawing.Point(25, 356);
      this.chkEraseData.Name = "chkEraseData";
      this.chkEraseData.Size = new System.Drawing.Size(217, 21);
      this.chkEraseData.TabStop = true;
      this.chkEraseData.Text = "Delete contents on phone then restore.";
      this.chkEraseData.Click += new System.EventHandler(this.chkEraseData_Click);
      // 
      // restoreAppItem
      // 
      this.restoreAppItem.BackupRestorePage = null;
      this.restoreAppItem.CanTransfer = true;
      this.restoreAppItem.ChildItem = this.restoreAppdataItem;
      this.restoreAppItem.CurTransferType = TransferType.Restore;
      this.restoreAppItem.DestFileSize = 0L;
      this.restoreAppItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreAppItem.ImageIconSkin = "imgAppBackupRestore";
      this.restoreAppItem.ImgSelectedIconShow = false;
      this.restoreAppItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
      this.restoreAppItem.IsSelected = true;
      this.restoreAppItem.IsSourceLoaded = false;
      this.restoreAppItem.Location = new System.Drawing.Point(52, 196);
      this.restoreAppItem.Name = "restoreAppItem";
      this.restoreAppItem.ShowLoadingAnimate = true;
      this.restoreAppItem.Size = new System.Drawing.Size(175, 75);
      this.restoreAppItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreAppItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
      this.restoreAppItem.TabIndex = 11;
      this.restoreAppItem.TabStop = true;
      this.restoreAppItem.Title = "Apps {0}";
      this.restoreAppItem.TitleText = "Apps ";
      this.restoreAppItem.TotalCount = 0;
      this.restoreAppItem.TotalFileSize = 0L;
      this.restoreAppItem.TransferedFileCount = 0;
      // 
      // restoreAppdataItem
      // 
      this.restoreAppdataItem.BackupRestorePage = null;
      this.restoreAppdataItem.CanTransfer = true;
      this.restoreAppdataItem.CurTransferType = TransferType.Restore;
      this.restoreAppdataItem.DestDevice = null;
      this.restoreAppdataItem.DestFileSize = 0L;
      this.restoreAppdataItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreAppdataItem.ImageIconSkin = "imgAppdataBackupRestore";
      this.restoreAppdataItem.ImgSelectedIconShow = false;
      this.restoreAppdataItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
      this.restoreAppdataItem.IsSelected = true;
      this.restoreAppdataItem.IsSourceLoaded = false;
      this.restoreAppdataItem.Location = new System.Drawing.Point(277, 196);
      this.restoreAppdataItem.Name = "restoreAppdataItem";
      this.restoreAppdataItem.ParentItem = this.restoreAppItem;
      this.restoreAppdataItem.ShowLoadingAnimate = true;
      this.restoreAppdataItem.Size = new System.Drawing.Size(175, 75);
      this.restoreAppdataItem.SourceDevice = null;
      this.restoreAppdataItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreAppdataItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
      this.restoreAppdataItem.TabIndex = 11;
      this.restoreAppdataItem.TabStop = true;
      this.restoreAppdataItem.Title = "Apps Data {0}";
      this.restoreAppdataItem.TitleText = "Apps Data ";
      this.restoreAppdataItem.TotalCount = 0;
      this.restoreAppdataItem.TotalFileSize = 0L;
      this.restoreAppdataItem.TransferedFileCount = 0;
      this.restoreAppdataItem.Visible = false;
      // 
      // restoreMusicItem
      // 
      this.restoreMusicItem.BackupRestorePage = null;
      this.restoreMusicItem.CanTransfer = true;
      this.restoreMusicItem.CurTransferType = TransferType.Restore;
      this.restoreMusicItem.DestFileSize = 0L;
      this.restoreMusicItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreMusicItem.ImageIconSkin = "imgMusicBackupRestore";
      this.restoreMusicItem.ImgSelectedIconShow = false;
      this.restoreMusicItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
      this.restoreMusicItem.IsSelected = true;
      this.restoreMusicItem.IsSourceLoaded = false;
      this.restoreMusicItem.Location = new System.Drawing.Point(52, 82);
      this.restoreMusicItem.Name = "restoreMusicItem";
      this.restoreMusicItem.ShowLoadingAnimate = true;
      this.restoreMusicItem.Size = new System.Drawing.Size(175, 75);
      this.restoreMusicItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreMusicItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
      this.restoreMusicItem.TabIndex = 14;
      this.restoreMusicItem.TabStop = true;
      this.restoreMusicItem.Title = "Musics {0}";
      this.restoreMusicItem.TitleText = "Musics ";
      this.restoreMusicItem.TotalCount = 0;
      this.restoreMusicItem.TotalFileSize = 0L;
      this.restoreMusicItem.TransferedFileCount = 0;
      // 
      // restoreVideoItem
      // 
      this.restoreVideoItem.BackupRestorePage = null;
      this.restoreVideoItem.CanTransfer = true;
      this.restoreVideoItem.CurTransferType = TransferType.Restore;
      this.restoreVideoItem.DestFileSize = 0L;
      this.restoreVideoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreVideoItem.ImageIconSkin = "imgVideoBackupRestore";
      this.restoreVideoItem.ImgSelectedIconShow = false;
      this.restoreVideoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
      this.restoreVideoItem.IsSelected = true;
      this.restoreVideoItem.IsSourceLoaded = false;
      this.restoreVideoItem.Location = new System.Drawing.Point(277, 82);
      this.restoreVideoItem.Name = "restoreVideoItem";
      this.restoreVideoItem.ShowLoadingAnimate = true;
      this.restoreVideoItem.Size = new System.Drawing.Size(175, 75);
      this.restoreVideoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restoreVideoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
      this.restoreVideoItem.TabIndex = 10;
      this.restoreVideoItem.TabStop = true;
      this.restoreVideoItem.Title = "Videos {0}";
      this.restoreVideoItem.TitleText = "Videos ";
      this.restoreVideoItem.TotalCount = 0;
      this.restoreVideoItem.TotalFileSize = 0L;
      this.restoreVideoItem.TransferedFileCount = 0;
      // 
      // restorePhotoItem
      // 
      this.restorePhotoItem.BackupRestorePage = null;
      this.restorePhotoItem.CanTransfer = true;
      this.restorePhotoItem.CurTransferType = TransferType.Restore;
      this.restorePhotoItem.DestFileSize = 0L;
      this.restorePhotoItem.DestState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restorePhotoItem.ImageIconSkin = "imgPhotoBackupRestore";
      this.restorePhotoItem.ImgSelectedIconShow = false;
      this.restorePhotoItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
      this.restorePhotoItem.IsSelected = true;
      this.restorePhotoItem.IsSourceLoaded = false;
      this.restorePhotoItem.Location = new System.Drawing.Point(499, 82);
      this.restorePhotoItem.Name = "restorePhotoItem";
      this.restorePhotoItem.ShowLoadingAnimate = true;
      this.restorePhotoItem.Size = new System.Drawing.Size(175, 75);
      this.restorePhotoItem.SourceState = TunesGo.DeviceRes.Transfer.UpdateState.None;
      this.restorePhotoItem.StepState = TunesGo.DeviceRes.Transfer.StepStates.Normal;
      this.restorePhotoItem.TabIndex = 13;
      this.restorePhotoItem.TabStop = true;
      this.restorePhotoItem.Title = "Photos {0}";
      this.restorePhotoItem.TitleText = "Photos ";
      this.restorePhotoItem.TotalCount = 0;
      this.restorePhotoItem.TotalFileSize = 0L;
      this.restorePhotoItem.TransferedFileCount = 0;
      // 
      // btnHide
      // 
      this.btnHide.BackgroundSkin = "TipControl(1)";
      this.btnHide.Location = new System.Drawing.Point(344, 5);
      this.btnHide.Name = "btnHide";
      this.btnHide.Size = new System.Drawing.Size(12, 12);
      this.btnHide.TabIndex = 2;
      this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
      // 
      // Restore2018Page
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.GControls.Add(this.restoreVideoItem);
      this.GControls.Add(this.restorePhotoItem);
      this.GControls.Add(this.restoreMusicItem);
      this.GControls.Add(this.restoreAppItem);
      this.GControls.Add(this.btnBack);
      this.GControls.Add(this.lblRestoreContentMessage);
      this.GControls.Add(this.panelSizeCal);
      this.GControls.Add(this.btnRestore);
      this.GControls.Add(this.pbTransfer);
      this.GControls.Add(this.lblMessage);
      this.GControls.Add(this.chkEraseData);
      this.Name = "Restore2018Page";
      this.Size = new System.Drawing.Size(726, 445);
      this.Load += new System.EventHandler(this.RestorePage_Load);
      this.panelSizeCal.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
