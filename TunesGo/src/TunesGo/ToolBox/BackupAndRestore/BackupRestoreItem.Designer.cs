namespace TunesGo.ToolBox.BackupAndRestore
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Transfer;
    using DORLAVIO.Ctrls;
    using DORLAVIO.Localization;
    using TunesGo.DeviceRes.Transfer;
    using TunesGo.ToolBox.BackupAndRestore.Restore;
    using TunesGo.ToolBox.BackupAndRestore;
    using TunesGo.Dialogs;

    public class BackupRestoreItem : GUserControl
    {
        protected ContentTransferTask backupFatherTask;
        protected IAsyncTask loadTask;
        protected IAsyncTask curTask;
        protected IAsyncTask destLoadTask;
        protected IMobileDevice sourceDevice;
        protected IMobileDevice destDevice;
        protected DeviceCapacitabilities itemCapacitab;
        private IMobileReadSync sourceManager = null;
        protected BackupRestoreInterface backupRestorePage;
        protected int iOSMediaDBError = 0;
        protected bool iOSMediaDBErrorShowed = false;
        private bool canTransfer = true;
        private bool isSelected = true;
        private Dictionary<string, IMobileReadSync> AddTotalDic = new Dictionary<string, IMobileReadSync>();
        public String title;

        int totalCount = 0;

        private int transferedFileCount = 0;//transfered file

        private System.ComponentModel.IContainer components;
        private DORLAVIO.Ctrls.GImage imgIcon;
        private DORLAVIO.Ctrls.GLabel lblTitle;
        private DORLAVIO.Ctrls.GImage imgSelectedIcon;
        private DORLAVIO.Ctrls.GImage imgLoadAnimate;

        public int SuccessCount
        {
            get
            {
                return successCount;
            }
        }

        public virtual ContentTransferTask InitTask(
            IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            sourceDevice = srcDevice;
            this.destDevice = destDevice;

            if (backupFatherTask != null)
            {
                backupFatherTask.StepChanged += OnStepChanged;
                backupFatherTask.Completed += OnTransferCompleted;
                backupFatherTask.ItemCompleted += OnItemCompleted;
                backupFatherTask.LoadProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(backupFatherTask_LoadProgressChanged);
                backupFatherTask.DetermineTasks += new EventHandler(backupFatherTask_DetermineTasks);
            }
            return backupFatherTask;
        }

        public virtual void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            TransferType t = CurTransferType;
        }

        void backupFatherTask_LoadProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (!ShowLoadingAnimate)
                {
                    ShowLoadingAnimate = true;
                }
                lblTitle.Text = string.Format(Title, (e.ProgressPercentage.ToString() + "%"));
            }));
        }

        private void OnTransferCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new SyncCompletedHandler(OnSafeTransferCompleted), sender, e);
        }
        private void OnSafeTransferCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Trace.WriteLine("<> User Cancel iOS backup...");
            }

            if (e.IsSuccessCompleted)
            {
                TitleText = string.Format(Title, "(" + totalCount + "/" + totalCount + ")");

            }

            if (CurTransferType == TransferType.Backup)
            {
                ShowLoadingAnimate = false;
            }
            else
            {
                ShowLoadingAnimate = false;

            }
        }



        int successCount = 0;
        private void OnItemCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (!e.Cancelled)
                {
                    if (totalCount != backupFatherTask.TransferCount)
                    {
                        totalCount = backupFatherTask.TransferCount;
                    }
                    successCount = backupFatherTask.SucceededCount;
                    TitleText = string.Format(Title, string.Format("({0}/{1})", backupFatherTask.SucceededCount, totalCount));

                }
                else
                {
                    Trace.WriteLine("<> User Cancel iOS backup...");

                }
            }));

        }

        protected void OnStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            SafeInvoke(new MethodInvoker(delegate()
            {
                Trace.WriteLine("GrandsonTask: " + e.Name);
                e.Handled = true;
                switch (e.Name)
                {
                    case "BackupWillEncrypt":
                        {
                            string str1 = ML.GetText("INF_Transfer_IOSSMS_BackupEncryptError", "Encypt iPhone backup must be disabled before transfer SMS.");

                            string str2 = ML.GetText("INF_CancelRetryError", "Skip the process may cause the failure of data transferring.");
                            string text = str1 + Environment.NewLine + str2;

                            var url = Global.urlInBundleForKey("HowToUnlockiTunesBackupPageURL");
                            if (string.IsNullOrEmpty(url))
                            {
                                url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=10", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                            }

                            String Description = ML.GetText("INF_HowToUnlock", "How to unlock?");
                            using (PasswordMessageForm pwForm = new PasswordMessageForm(text, ML.GetText("INF_Message", "Information"),
                                              MessageBoxIcon.Information, Description, url))
                            {
                                if (pwForm.ShowDialog(this) == DialogResult.OK)
                                {
                                    e.UserValue = pwForm.Input;
                                }
                                else
                                {
                                    ContentTransferTask task = this.backupFatherTask;
                                    if (task != null)
                                    {
                                        task.Cancel();
                                    }
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                    case "ChangeBackupPassword":
                        if (e.Status == TaskCompletedStatus.InteractiveError)
                        {
                            MsgBox.ShowError(this, ML.GetText("INF_iTunesRemovePasswordError", "The password is error."));
                        }
                        break;
                    case "FindMyiPhone":
                        {
                           string text = ML.GetText("INF_Transfer_IOSSMS_FindMyiPhoneError", "Find My iPhone must be disabled before transfer SMS.");

                            var url = Global.urlInBundleForKey("HowToCloseFindMyiPhonePageURL");
                            if (string.IsNullOrEmpty(url))
                            {
                                url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=11", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                            }
                            String Description = ML.GetText("INF_HowToCloseFindMyiphone", "How to Close Find my iphone?");
                            using (PhoneSettingCheckForm pCheckForm = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), text, Description, url))
                            {
                                if (pCheckForm.ShowDialog(this) != DialogResult.OK)
                                {
                                    ContentTransferTask task = this.backupFatherTask;
                                    if (task != null)
                                    {
                                        task.Cancel();
                                    }
                                    e.Cancel = true;
                                }
                            }

                        }

                        break;
                    case "InsufficientSpace":
                        MsgBox.ShowWarn(this, ML.GetText("INF_NoEnoughDiskSpace", "Threre is no enough space to backup, please select another path."));
                        e.Cancel = true;
                        this.backupFatherTask.Cancel();
                        break;

                    
                    case "NeedUnlock":
                        if (this.backupFatherTask != null && !this.backupFatherTask.IsCompleted)
                        {
                            IMobileDevice lockedDevice = (CurTransferType == TransferType.Backup || destDevice == null) ? sourceDevice : destDevice;
                            MsgBox.ShowWarn(this, string.Format(DORLAVIO.Localization.ML.GetText("INF_PhoneTransfer_HasPasswordProtected", "TunesGo could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), lockedDevice != null ? lockedDevice.DeviceInfo.DisplayName : string.Empty));
                        }
                        break;
                    case "ChangeSmsApp":
                        DialogResult result;
                        if (CurTransferType == TransferType.Backup)
                        {
                            result = ShowSetDefaultSMSMessageBox();
                        }
                        else
                        {
                            result = ShowRestoreDefaultSMSMessageBox();
                        }
                        if (result != DialogResult.OK)
                        {
                            e.Cancel = true;
                            this.backupFatherTask.Cancel();
                        }
                        break;
                    case "DeviceGrantAuth":
                        MsgBox.ShowWarn(this, ML.GetText("INF_DeviceGrantAuth", "Please check your device and allow the authorization"));
                        break;
                    case "AllowUnmarket":
                        if (ShowAllowUnMarketMessageBox() == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                            this.backupFatherTask.Cancel();
                        }
                        break;
                }

            }));
        }

        private DialogResult ShowSetDefaultSMSMessageBox()
        {
            string title = ML.GetText("INF_Message", "Information");
            string message = ML.GetText("INF_NeedSetSmsApp",
                    "Please authorize TunesGo Connector as the default app to transfer messages.");
            string imgkey = "imgSetTGAppSendSMS";
            DialogResult ret;
            using (AndroidOperationNavForm aForm = new Dialogs.AndroidOperationNavForm(title,
                imgkey, message))
            {
                ret = aForm.ShowDialog(this);
            }
            return ret;
        }

        private DialogResult ShowRestoreDefaultSMSMessageBox()
        {
            string title = ML.GetText("INF_Message", "Information");
            string message = ML.GetText("INF_NeedRestoreSmsApp",
                    "Please restore default message app to the original one.");
            string imgkey = "imgSetDefaultSMSAPP";
            DialogResult ret;
            using (AndroidOperationNavForm aForm = new Dialogs.AndroidOperationNavForm(title,
                imgkey, message))
            {
                ret = aForm.ShowDialog(this);
            }
            return ret;

        }
        private DialogResult ShowAllowUnMarketMessageBox()
        {
            return MsgBox.Show(ML.GetText("INF_IsAllowUnMarketInstal", "To install applications directly from local computer, please check your phone screen and enable \"Unknown sources\" on the phone now.").Replace("\\n", "\n"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
        }

 

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                if (value == 0 && IsSourceLoaded)
                {
                    ImgSelectedIconSkin = "imgNoDataIcon";
                    if (CurTransferType == TransferType.Backup)
                    {
                        this.ToolTip = ML.GetText("INF_NoFilesToBackup", "No files on your device.");
                    }
                    else
                    {
                        this.ToolTip = ML.GetText("INF_NoFilesToRestore", "No files on your backed file.");
                    }
                }
                totalCount = value;
            }
        }

        /// <summary>
        ///  Used to show in the backup/restore report, TransferedFileCount/TransferedDataSize
        /// </summary>
        public int TransferedFileCount
        {
            get { return transferedFileCount; }
            set { transferedFileCount = value; }
        }


        public virtual bool CanTransfer
        {
            set
            {
                IsSelected = value;
                canTransfer = value;
                if (!value)
                {
                    ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                }
                else
                {
                    ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }
            get
            {
                return canTransfer;
            }

        }
        public bool IsSelected
        {
            set
            {
                if (CurTransferType == TransferType.Backup)
                {
                    isSelected = value && CanTransfer;
                }
                else
                {
                    if (!CanTransfer || (TotalCount == 0 && this.IsSourceLoaded))
                    {
                        isSelected = false;
                        return;
                    }

                    isSelected = value;
                }
            }
            get
            {
                if (CurTransferType == TransferType.Backup)
                {
                    return isSelected && CanTransfer;
                }
                else
                {
                    if (!CanTransfer || (TotalCount == 0 && this.IsSourceLoaded))
                    {
                        return false;
                    }
                    return isSelected;
                }
            }
        }

        public string TitleText
        {
            set
            {
                lblTitle.Text = value;
            }
            get
            {
                return lblTitle.Text;
            }
        }

        protected virtual void imgSelectedIcon_Click(object sender, EventArgs e)
        {
            if (!CanTransfer || (TotalCount == 0 && CurTransferType == TransferType.Restore))
            {
                return;
            }
            if (IsSelected)
            {
                IsSelected = false;
                ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
                backupRestorePage.SelectedToltalCount -= TotalCount;
            }
            else
            {
                IsSelected = true;
                ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                backupRestorePage.SelectedToltalCount += TotalCount;

            }
            backupRestorePage.CalculateTotalSize();
            backupRestorePage.PrepareFinished();

        }
        public void Cancel()
        {
            if (loadTask != null)
            {
                loadTask.Cancel();
                loadTask = null;
            }
            if (destLoadTask != null)
            {
                destLoadTask.Cancel();
                destLoadTask = null;
            }
        }

        public long TotalFileSize
        {
            get
            {
                return totalFileSize;

            }
            set
            {
                totalFileSize = value;
            }
        }

        public long DestFileSize
        {
            get
            {
                return destFileSize;

            }
            set
            {
                destFileSize = value;
            }
        }

        public bool ShowLoadingAnimate
        {
            get
            {
                return imgLoadAnimate.Visible;
            }
            set
            {
                imgLoadAnimate.Visible = value;
            }
        }
        public string ImageIconSkin
        {
            get
            {
                return imgIcon.SkinName;
            }
            set
            {
                imgIcon.SkinName = value;
            }
        }

        public string ImgSelectedIconSkin
        {
            get
            {
                return imgSelectedIcon.SkinName;
            }
            set
            {
                imgSelectedIcon.SkinName = value;
            }
        }

        public bool ImgSelectedIconShow
        {
            get
            {
                return imgSelectedIcon.Visible;
            }
            set
            {
                imgSelectedIcon.Visible = value;
            }
        }

        private UpdateState sourceState;
        private UpdateState destState;
        private StepStates stepState;



        public UpdateState SourceState
        {
            get { return sourceState; }
            set { sourceState = value; }
        }
        public UpdateState DestState
        {
            get { return destState; }
            set
            {
                if (value != destState)
                {
                    destState = value;
                }
            }
        }

        public StepStates StepState
        {
            get { return stepState; }
            set
            {
                if (stepState != value)
                {
                    stepState = value;
                }
            }
        }

        public TransferType CurTransferType { get; set; }


        public IAsyncTask SourceLoadTask
        {
            get { return loadTask; }
        }

        public IAsyncTask DestLoadTask
        {
            get { return curTask; }
        }

        public BackupRestoreInterface BackupRestorePage
        {
            get { return backupRestorePage; }
            set { backupRestorePage = value; }
        }

        private bool isSourceLoaded;

        public virtual bool IsSourceLoaded
        {
            get { return isSourceLoaded; }
            set { isSourceLoaded = value; }
        }


        public BackupRestoreItem(BackupRestoreInterface backupRestorePage) 
        {
            InitializeComponent();
            this.backupRestorePage = backupRestorePage;
        }

        public BackupRestoreItem()
        {
            InitializeComponent();
        }

        public virtual void RequestRootPowerConfirm(IMobileDevice device)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                var text = ML.GetText("INF_SetRootPowerContent",
                    "TunesGo Connector requests root permission to restore Appdata. Please authorize the root permission to TunesG on your phone.");
                var url = Global.urlInBundleForKey("GetRootPowerPageURL");
                if (string.IsNullOrEmpty(url))
                {
                    url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=12", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                }
                var htDescription = ML.GetText("INF_HowToSetRootPower", "How to authorize?");

                using (var optForm = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), text, htDescription, url))
                {
                    optForm.ShowDialog(this);
                }
            }));
        }
        public virtual void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            if (sourceDevice == null && destDevice == null) return;
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            bool shouldSkipSrcDev = !CanTransfer;
            if (forceReload)
            {
                shouldSkipSrcDev = false;
            }
            if (sourceDevice != null)
                shouldSkipSrcDev |= (sourceDevice.Capacitabilities & itemCapacitab) != itemCapacitab;
            if (destDevice != null)
                shouldSkipSrcDev |= (destDevice.Capacitabilities & itemCapacitab) != itemCapacitab;
            if (shouldSkipSrcDev != !CanTransfer)
            {
                CanTransfer = !shouldSkipSrcDev;
                if (shouldSkipSrcDev)
                {

                    ImgSelectedIconShow = Enabled = true;
                    ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
                   
                    SourceState = UpdateState.Loaded;
                
                }
            }
            
        }

        protected virtual bool LoadSourceStat(IMobileReadSync sourceManager, bool forceReload)
        {
            bool ret = false;
            if (sourceManager!=null && (sourceDevice.Capacitabilities & itemCapacitab) == itemCapacitab && ((sourceManager.SyncSupports & MobileSyncSupports.Load) == MobileSyncSupports.Load))
            {
                ret = true;
                this.sourceManager = sourceManager;
                SyncLoadKind kind = forceReload ? SyncLoadKind.Forced : SyncLoadKind.Quick;
                IMobileStatistics readSync = RestoreForm.IsOldVersionPackage ? sourceManager as IMobileStatistics : null;
                if (!forceReload
                    && ((readSync == null && sourceManager.SyncState == SyncState.Loaded)
                        || (readSync != null && !readSync.StatItem.IsDirtied)))
                {
                    new SyncCompletedHandler(OnLoadStatInner).BeginInvoke(sourceManager, new SyncCompletedEventArgs(sourceManager, SyncResult.Successful, 0, string.Empty), null, null);
                }
                else if (SourceState != UpdateState.Loading)
                {
                    SourceState = UpdateState.Loading;
                    if (readSync != null)
                        loadTask = readSync.LoadStat(kind, new SyncCompletedHandler(OnLoadStatInner), sourceManager);
                    else
                        loadTask = sourceManager.Load(new SyncCompletedHandler(OnLoadStatInner), sourceManager);

                }
                if (loadTask != null)
                {
                    loadTask.ProgressChanged += OnLoadProgress;
                    loadTask.StepChanged += OnLoadStepChanged;
                }
            }
            else
            {
                CanTransfer = false;
            }
            return ret;

        }

        protected virtual bool LoadDestStat(IMobileReadSync destManager, bool needLoad, bool forceReload)
        {
            bool ret = false;
            if (destDevice != null && (destDevice.Capacitabilities & itemCapacitab) == itemCapacitab && destManager != null)
            {
                ret = true;
                if (!forceReload)
                {
                    if (DestState == UpdateState.Loaded || !needLoad)
                    {
                        OnDestStatLoad(destManager);
                    }
                    else
                    {
                        if (DestState != UpdateState.Loading)
                        {
                            DestState = UpdateState.Loading;
                            destLoadTask = destManager.Load(new SyncCompletedHandler(OnDestStatLoadInner), destManager);
                            destLoadTask.StepChanged += OnLoadStepChanged;
                        }
                    }
                }
                else
                {
                    if (DestState != UpdateState.Loading)
                    {
                        DestState = UpdateState.Loading;
                        destLoadTask = destManager.Load(new SyncCompletedHandler(OnDestStatLoadInner), destManager);
                        destLoadTask.StepChanged += OnLoadStepChanged;
                    }
                }
            }
            else
            {
                CanTransfer = false;
            }
            return ret;
        }

        protected virtual void OnLoadStatInner(object sender, SyncCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                this.OnLoadStat(sender, e);
            }
        }

        protected void OnForceLoadStatInner(object sender, SyncCompletedEventArgs e)
        {
            if (!e.Cancelled && sourceManager != null)
            {
                IAsyncTask tmpLoadTask = sourceManager.Load(new SyncCompletedHandler(OnLoadStatInner), sourceManager);
                loadTask = tmpLoadTask;
                if (tmpLoadTask != null)
                {
                    tmpLoadTask.WaitDone();
                }
                loadTask = null;
            }
            else
            {
                OnLoadStatInner(sender, e);
            }
        }
        private void OnLoadStat(object sender, SyncCompletedEventArgs e)
        {
            if (sourceDevice != null)
            {
                IMobileReadSync sourceRead = (IMobileReadSync)e.UserState;
                if (sourceRead != null)
                {
                   

                    OnStatLoad(sourceRead);
                   
                }
            }

         
        }

        public virtual void OnStatLoad(IMobileReadSync sourceManager)
        {
            SourceState = UpdateState.Loaded;
            if (backupRestorePage != null)
            {
                IsSelected = true;             
                   lock (backupRestorePage)
                   if (!AddTotalDic.ContainsKey(Title))
                    {
                        AddTotalDic.Add(Title, sourceManager);                  
                        backupRestorePage.SelectedToltalCount += this.TotalCount;
                        backupRestorePage.CalculateTotalSize();
                        backupRestorePage.PrepareFinished();
                    }
            }
        }

        private void OnDestStatLoadInner(object sender, SyncCompletedEventArgs e)
        {
        }
        protected virtual void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            if (destDevice != null)
            {
                IMobileReadSync destRead = (IMobileReadSync)e.UserState;
                if (destRead != null)
                {
                    OnDestStatLoad(destRead);
                }
            }
        }
        private void OnLoadProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(new System.ComponentModel.ProgressChangedEventHandler(OnSafeLoadProgress), sender, e);
        }
        protected virtual void OnSafeLoadProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (!IsSourceLoaded)
            {
                lblTitle.Text = String.Format(Title, (e.ProgressPercentage.ToString() + "%"));
            }
        }

        public void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            SafeInvoke(new IAsyncTaskStepEventHandler(OnSafeLoadStepChanged), sender, e);
        }

        public void OnSafeLoadStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            e.Handled = true;
            switch (e.Name)
            {
                case "BackupWillEncrypt":
                    {
                        string str1 = ML.GetText("INF_Transfer_IOSSMS_BackupEncryptError", "Encypt iPhone backup must be disabled before transfer SMS.");

                        string str2 = ML.GetText("INF_CancelRetryError", "Skip the process may cause the failure of data transferring.");
                        string text = str1 + Environment.NewLine + str2;

                        var url = Global.urlInBundleForKey("HowToUnlockiTunesBackupPageURL");
                        if (string.IsNullOrEmpty(url))
                        {
                            url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=10", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                        }
                        String Description = ML.GetText("INF_HowToUnlock", "How to unlock?");
                        using (PasswordMessageForm pwForm = new PasswordMessageForm(text, ML.GetText("INF_Message", "Information"),
                                          MessageBoxIcon.Information, Description, url))
                        {
                            if (pwForm.ShowDialog(this) == DialogResult.OK)
                            {
                                e.UserValue = pwForm.Input;
                            }
                            else
                            {
                                IAsyncTask stepTask = (sender as IAsyncTask) ?? loadTask;
                                if (stepTask != null)
                                {
                                    stepTask.Cancel();
                                }
                                e.Cancel = true;
                            }
                        }
                    }
                    break;
                case "ChangeBackupPassword":
                    if (e.Status == TaskCompletedStatus.InteractiveError)
                    {
                        MsgBox.ShowError(ML.GetText("INF_iTunesRemovePasswordError", "The password is error."));
                    }
                    break;
            }

        }
        protected virtual void OnDestStatLoad(IMobileReadSync destManager)
        {
            DestState = UpdateState.Loaded;

            if ((destManager.SyncSupports & MobileSyncSupports.Sync) != MobileSyncSupports.Sync)
            {
                CanTransfer = false;
            }
        }

        protected void OnStatusChanged(EventArgs e)
        {

        }
        private long totalFileSize;
        private long destFileSize;
        protected bool CheckMediaDBDrror(IMobileDevice destDevice, bool showErrorForm)
        {
            bool ret = (iOSMediaDBError != 0);
            if (ret && !iOSMediaDBErrorShowed)
            {
                iOSMediaDBErrorShowed = true;
            }
            return ret;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.imgIcon = new DORLAVIO.Ctrls.GImage();
            this.lblTitle = new DORLAVIO.Ctrls.GLabel();
            this.imgSelectedIcon = new DORLAVIO.Ctrls.GImage();
            this.imgLoadAnimate = new DORLAVIO.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSelectedIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoadAnimate)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgIcon.BackColor = System.Drawing.Color.Transparent;
            this.imgIcon.Location = new System.Drawing.Point(24, 7);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(60, 60);
            this.imgIcon.SkinName = "imgMusicTransfer";
            this.imgIcon.TabIndex = 5;
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(87, 17);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(82, 40);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "Contacts\r\n(99999/99999)";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgSelectedIcon
            // 
            this.imgSelectedIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgSelectedIcon.Location = new System.Drawing.Point(2, 27);
            this.imgSelectedIcon.Name = "imgSelectedIcon";
            this.imgSelectedIcon.Size = new System.Drawing.Size(20, 20);
            this.imgSelectedIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgSelectedIcon.SkinName = "imgTransferSelectedIcon";
            this.imgSelectedIcon.TabIndex = 2;
            this.imgSelectedIcon.Visible = false;
            this.imgSelectedIcon.Click += new System.EventHandler(this.imgSelectedIcon_Click);
            // 
            // imgLoadAnimate
            // 
            this.imgLoadAnimate.Location = new System.Drawing.Point(23, 6);
            this.imgLoadAnimate.Name = "imgLoadAnimate";
            this.imgLoadAnimate.Size = new System.Drawing.Size(62, 62);
            this.imgLoadAnimate.SkinName = "imgLoadingBackupRestoreItem";
            this.imgLoadAnimate.TabIndex = 3;
            // 
            // BackupRestoreItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.imgLoadAnimate);
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.imgSelectedIcon);
            this.Name = "BackupRestoreItem";
            this.Size = new System.Drawing.Size(175, 75);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSelectedIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoadAnimate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
