/*
 * Shows the backup files that can be restored to a destination device and lets the user pick one.
 * Files are gathered from several configured folders and from any folder the user opens, kept
 * unique by path, sorted, and then checked one by one on a thread-pool worker, which tries to open
 * each file as one of several backup formats and adds a row on the UI thread only when one
 * connects. currentPassList is shared between the UI thread and the worker: each new listing
 * replaces it, so an older worker stops and its queued row additions are dropped. Selecting a row
 * sets the restore form's source device. Next runs a device check and then advances the restore,
 * opens the backup form, or opens repair.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;
using ZALRELIN.Device.Backup;
using ZALRELIN.Device.Backup.Archive;
using TGConfig;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    public partial class BackupFileSelectPage : GUserControl
    {
        /// <summary>
        /// Every backup file found so far, from the startup folders and from folders opened later.
        /// ExistItem keeps its file paths unique, ignoring case.
        /// </summary>
        List<IBackupFileInfo> fileInfosList;
        /// <summary>
        /// Sorts fileInfosList before each listing. Its ordering is decided by
        /// BackupFileInfoCompare.
        /// </summary>
        BackupFileInfoCompare fileInfoCompare;
        /// <summary>
        /// Read by the worker before each file and before posting rows. When false, the worker
        /// stops listing and skips auto-selecting the first row.
        /// </summary>
        private bool isSelectBackupFile = true;
        /// <summary>
        /// The list most recently handed to a worker. It is volatile so the worker sees a
        /// replacement made on the UI thread. A worker whose state is no longer this list stops at
        /// its next file, and its pending row additions return without effect.
        /// </summary>
        private volatile List<IBackupFileInfo> currentPassList;
        /// <summary>
        /// Restore target. It supplies the name label, the platform image and the free-space text,
        /// and it is passed to the fix check, the backup form and repair.
        /// </summary>
        IMobileDevice destDevice;

        /// <summary>
        /// destDevice and its DeviceInfo are dereferenced here, so both must be non-null.
        /// </summary>
        public BackupFileSelectPage(IMobileDevice destDevice)
        {
            InitializeComponent();
            InitLanguage();

            // A 1×30 image list is assigned to the list view, matching the 30-pixel FixedItemSize
            // set in the designer.
            System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
            imageList.ImageSize = new Size(1, 30);
            glvBackupFile.SmallImageList = imageList;

            this.destDevice = destDevice;

            this.isSelectBackupFile = true;
            fileInfosList = new List<IBackupFileInfo>();
            fileInfoCompare = new BackupFileInfoCompare();

            lblDestDeviceName.Text = destDevice.DeviceInfo.DisplayName;
            // Only Android gets the Android picture; every other platform shows the iOS picture.
            if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                imgDestDevice.SkinName = "imgSourceDeviceAndroid";
            }
            else
            {
                imgDestDevice.SkinName = "imgSourceDeviceIOS";
            }
        }
        
        /// <summary>
        /// The file list is started before the free space is loaded. Rows keep arriving from the
        /// background worker after the page appears.
        /// </summary>
        void BackupFileSelect_Load(object sender, EventArgs e)
        {
            InitListViewColor();

            LoadBackUpFiles();
            LoadDestDeviceFreeSpace();

            // The loading image is stretched over the whole page and then hidden. OnStartCheck
            // shows it as an overlay while the Next check runs.
            imgLoading.SetBounds(0, 0, Width, Height);
            imgLoading.Visible = false;
        }
        /// <summary>
        /// Applies the application's shared highlight, hot-light and selection colors to the list
        /// view.
        /// </summary>
        void InitListViewColor()
        {

            glvBackupFile.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            glvBackupFile.HotlightBackColor = Global.HotlightBackColor;
            glvBackupFile.HighlightBackColor = Global.HighlightBackColor;
            glvBackupFile.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            glvBackupFile.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            glvBackupFile.HotlightForeColor = Global.HotlightForeColor;
            glvBackupFile.HighlightForeColor = Global.HighlightForeColor;
            glvBackupFile.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;

        }
        /// <summary>
        /// Replaces the designer texts with localized strings, falling back to the English defaults
        /// given here.
        /// </summary>
        void InitLanguage()
        {
            columnBackfileName.Text = ML.GetText("INF_BackupFileName", "Backup File Name");
            columnBackupDate.Text = ML.GetText("INF_BackupDate", "Backup Date");
            columnBackFileSize.Text = ML.GetText("INF_BackupFileSize", "Size");
            lblSelectBackupFileMsg.Text = ML.GetText("INF_SelectBackupFileMsg", "Select BackUp Files：");
            btnSelectFolder.Text = ML.GetText("INF_SelectOtherFolder", "Open Other Backup");
            btnNext.Text = ML.GetText("INF_Next", "Next");
        }
        /// <summary>
        /// Scans four configured folders for backup files. The last-used directory is scanned as
        /// is; the other three are scanned only when they exist.
        /// </summary>
        void LoadBackUpFiles()
        {
            List<IBackupFileInfo> backupFileInfos = new List<IBackupFileInfo>();
            string latestPath = TGConfig.AppConfig.Backup.LastestDirectory;
            string officalPath = TGConfig.AppConfig.WorkingDirectory.MGBackPath;
            string defaultPath = TGConfig.AppConfig.Backup.DefaultDirectory;
            string curPath = TGConfig.AppConfig.WorkingDirectory.CurrentRestorePath;

            backupFileInfos.AddRange(BackupFileManager.GetFiles(latestPath, ""));
            if (System.IO.Directory.Exists(officalPath))
            {
                backupFileInfos.AddRange(BackupFileManager.GetFiles(officalPath, ""));
            }
            if (System.IO.Directory.Exists(defaultPath))
            {
                backupFileInfos.AddRange(BackupFileManager.GetFiles(defaultPath, ""));
            }

            if (System.IO.Directory.Exists(curPath))
            {
                backupFileInfos.AddRange(BackupFileManager.GetFiles(curPath, ""));
            }

            // ExistItem also searches fileInfosList, which grows inside this loop, so duplicates
            // between folders collapse. For example, if the current restore path equals the
            // default folder, each of its files is added once and the second copy is skipped.
            foreach (IBackupFileInfo fileInfo in backupFileInfos)
            {
                if (!ExistItem(fileInfo.FilePath))
                {
                    fileInfosList.Add(fileInfo);
                }
            }

            fileInfosList.Sort(fileInfoCompare);

            AddRestoreListItems(fileInfosList);
        }
        /// <summary>
        /// When storage info is already loaded, the label updates at once. Otherwise a load starts,
        /// and LoadStorageCompleted updates the label later. Until then the designer text stays.
        /// </summary>
        void LoadDestDeviceFreeSpace()
        {
            if (destDevice.StorageInfos.SyncState == SyncState.Loaded)
            {
                long Available = destDevice.StorageInfos.Card.Available;
                lblDestFreeSize.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(Available));
            }
            else
            {
                destDevice.StorageInfos.Load(new SyncCompletedHandler(LoadStorageCompleted), null);
            }
        }
        /// <summary>
        /// The label change is marshaled to the UI thread with SafeInvoke. Any result other than
        /// Done leaves the label unchanged.
        /// </summary>
        protected void LoadStorageCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Done)
            {
                this.SafeInvoke(new MethodInvoker(
                    ()
                    =>
                    {
                        long Available = destDevice.StorageInfos.Card.Available;
                        lblDestFreeSize.Text = string.Format(ML.GetText("INF_DestDeviceFreeSize", "{0} Free on your Device"), Global.GetFileSizeStr(Available));
                    }));
            }
        }
        /// <summary>
        /// Matches the path, ignoring case, first against the rows already in the list and then
        /// against fileInfosList. Every list item is cast to RestoreFileItem.
        /// </summary>
        bool ExistItem(string filePath)
        {
            bool findflag = false;
            foreach (RestoreFileItem fileItem in glvBackupFile.Items)
            {
                if (string.Equals(fileItem.BackupfilePath, filePath, StringComparison.InvariantCultureIgnoreCase))
                {
                    findflag = true;
                    break;
                }
            }

            if (!findflag)
            {
                foreach (IBackupFileInfo fileInfo in fileInfosList)
                {
                    if (string.Equals(fileInfo.FilePath, filePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        findflag = true;
                        break;
                    }
                }
            }

            return findflag;
        }

        /// <summary>
        /// Clears the rows and hands the worker a copy of the list, so later additions on the UI
        /// thread cannot change the list the worker is enumerating. Setting currentPassList before
        /// queuing makes any earlier worker stop at its next file.
        /// </summary>
        void AddRestoreListItems(List<IBackupFileInfo> fileInfosList)
        {
            glvBackupFile.Items.Clear();

            List<IBackupFileInfo> passList = new List<IBackupFileInfo>(fileInfosList);
            currentPassList = passList;
            ThreadPool.QueueUserWorkItem(AddRestoreListItemsProc, passList);
        }
        /// <summary>
        /// Runs on a thread-pool thread and blocks on each connection attempt. Files whose own
        /// Device is null are skipped. Otherwise the file is opened in its own format; on failure
        /// it is retried as TunesGo1323, then MobileGo818, then MobileTrans1125. backupFileType
        /// records the format of the last attempt, so a listed row knows which format opened it.
        /// </summary>
        void AddRestoreListItemsProc(object state)
        {
            foreach (IBackupFileInfo fileInfo in (List<IBackupFileInfo>)state)
            {
                // Stops when the page no longer lists files or a newer listing has replaced this
                // one.
                if (!isSelectBackupFile || state != currentPassList)
                    break;

                IMobileDevice device = null;
                bool connectOk = false;

                device = fileInfo.Device;
                if (device == null)
                {
                    continue;
                }
                else
                {
                    // Assumes the current format until a connection attempt fails.
                    BackupFileType backupFileType = BackupFileType.TunesGo;                    
                    connectOk = device.Connection.BeginConnect().WaitDone();
                    if (!connectOk)
                    {
                        IMobileDevice device1323 = null;
                        backupFileType = BackupFileType.OldTunesGo;                        
                        device1323 = BackupFileManager.CreateDevice(fileInfo.FilePath, "TunesGo1323", BackupRestoreMode.Restore);
                        connectOk = device1323.Connection.BeginConnect().WaitDone();
                        device = device1323;
                    }
                    if (!connectOk)
                    {
                        IMobileDevice device818 = null;
                        backupFileType = BackupFileType.MobileGo;
                        device818 = BackupFileManager.CreateDevice(fileInfo.FilePath, "MobileGo818", BackupRestoreMode.Restore);
                        connectOk = device818.Connection.BeginConnect().WaitDone();
                        device = device818;
                    }
                    // The MobileTrans device is only created here. Its connection is attempted in
                    // the combined check below.
                    if (!connectOk)
                    {
                        IMobileDevice deviceMobileTrans = null;
                        backupFileType = BackupFileType.MobileTrans;
                        deviceMobileTrans = BackupFileManager.CreateDevice(fileInfo.FilePath, "MobileTrans1125", BackupRestoreMode.Restore);
                        device = deviceMobileTrans;
                    }
                    if (!isSelectBackupFile)
                        break;

                    // Because of short-circuiting, this connects only when every earlier attempt
                    // failed, which means the MobileTrans device.
                    if (connectOk || device.Connection.BeginConnect().WaitDone())
                    {
                        // A row is added only when the device is actually connected and the page
                        // is still listing.
                        if (fileInfo.Device != null &&
                            device.Connection.Status == DeviceConnectionStatus.Connected&&
                            isSelectBackupFile)
                        {
                            this.SafeInvoke(new MethodInvoker(
                            () =>
                            {
                                // Checked again on the UI thread, since a newer listing may have
                                // started while this call was queued.
                                if (state != currentPassList)
                                    return;

                                this.gPnlNoFileMessage.Visible = false;

                                RestoreFileItem newFileItem = new RestoreFileItem(fileInfo, backupFileType);

                                // Contains guards against a duplicate row; equality is decided by
                                // RestoreFileItem.
                                if (!glvBackupFile.Items.Contains(newFileItem))
                                {
                                    glvBackupFile.Items.Add(newFileItem);
                                }
                            }));
                        }
                    }
                }
            }
            
            // When rows exist and none is selected, the first row is selected.
            if (isSelectBackupFile)
            {
                this.SafeInvoke(new MethodInvoker(
                ()
                =>
                {
                    if (this.glvBackupFile.Items != null && this.glvBackupFile.Items.Count > 0 && this.glvBackupFile.SelectedIndex < 0)
                    {
                        this.glvBackupFile.SelectedIndex = 0;
                    }
                }));
            }
            // After the pass, an empty list shows the no-file panel and relabels Next as "Go to
            // Backup". OnEndChecked uses the same empty-list test to open the backup form instead.
            this.SafeBeginInvoke(new MethodInvoker(
            ()
            =>
            {
                if (this.glvBackupFile.Items.Count == 0)
                {
                    this.gPnlNoFileMessage.Visible = true;
                    btnNext.Text = ML.GetText("INF_GotoBackUpFile", "Go to Backup");
                }
                else
                {
                    btnNext.Text = ML.GetText("INF_Next", "Next");
                }
            }));
        }
        /// <summary>
        /// Records an analytics event, then runs the device fix check. OnStartCheck and
        /// OnEndChecked are its start and end callbacks.
        /// </summary>
        void btnNext_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Tools", "Restore_Next", "", MainForm.CurrentDevice);
            DeviceManagerUtil.IsiPodNeedFix(destDevice, OnStartCheck, OnEndChecked, null, false);
        }
        void OnStartCheck(object sender, EventArgs e)
        {
            imgLoading.Visible = true;
        }
        /// <summary>
        /// The result is handled on the UI thread through SafeBeginInvoke.
        /// </summary>
        void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            this.SafeBeginInvoke(new MethodInvoker(
            ()
            =>
            {
                switch (result)
                {
                    case DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        {
                            imgLoading.Visible = false;
                            // With no rows, or no source device chosen by a selection, this form
                            // is closed and the backup form is shown modally.
                            if (glvBackupFile.Items.Count == 0 || RestoreForm.Instance.SourceDevice == null)
                            {
                                FindForm().Hide();
                                FindForm().Close();
                                using (BackupForm backUpForm = new BackupForm(destDevice))
                                {
                                    backUpForm.ShowDialog(this);
                                }
                            }
                            else
                            {
                                // Setting the step moves the restore form on to loading the items
                                // of the chosen backup.
                                RestoreForm.Instance.CurrentRestoreStep = RestoreStep.LoadBackupItem;
                            }
                        }
                        break;
                    // The user agreed to repair, so this form closes and the repair form opens for
                    // the destination device.
                    case DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        FindForm().Hide();
                        FindForm().Close();
                        ToolBox.Repair.RepairForm.ShowRepair(Program.MainForm, destDevice);
                        break;
                    // The user declined repair, so the overlay is removed and the page stays.
                    case DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        {
                            imgLoading.Visible = false;
                        }
                        break;
                }
            }));
        }

        /// <summary>
        /// Opens in the current restore path. New files from the chosen folder are merged into
        /// fileInfosList without duplicates, and the whole list is sorted and listed again, which
        /// restarts the worker. The folder is then saved.
        /// </summary>
        void btnSelectFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlgSelectPath = new FolderBrowserDialog())
            {
                string savePath = TGConfig.AppConfig.WorkingDirectory.CurrentRestorePath;
                dlgSelectPath.SelectedPath = savePath;
                dlgSelectPath.Description = ML.GetText("INF_BACKUP_TITLE", "Select other backup file folder.");
                if (dlgSelectPath.ShowDialog(this) == DialogResult.OK)
                {
                    string selectFolder = dlgSelectPath.SelectedPath;

                    List<IBackupFileInfo> backupFileInfos = new List<IBackupFileInfo>();
                    backupFileInfos.AddRange(BackupFileManager.GetFiles(selectFolder, ""));
                    foreach (IBackupFileInfo fileInfo in backupFileInfos)
                    {
                        if (!ExistItem(fileInfo.FilePath))
                        {
                            fileInfosList.Add(fileInfo);
                        }
                    }

                    fileInfosList.Sort(fileInfoCompare);

                    AddRestoreListItems(fileInfosList);

                    SaveRestoreConfig(selectFolder);
                }
            }
        }

        /// <summary>
        /// Puts savePath at the front of the saved backup directories unless it is already present,
        /// comparing case-sensitively. For example, [A, B] plus C gives [C, A, B], while saving A
        /// leaves the list unchanged. Either way savePath becomes the current restore path.
        /// </summary>
        public static void SaveRestoreConfig(string savePath)
        {
            List<string> oldBackupDirectories = new List<string>(TGConfig.AppConfig.Backup.BackupDirectories);
            bool isExit = false;

            foreach(string oldPath in oldBackupDirectories)
            {
                isExit = String.Equals(oldPath, savePath, StringComparison.CurrentCulture);
                if (isExit)
                {
                    break;
                }
            }
            
            if(!isExit)
            {
                oldBackupDirectories.Insert(0, savePath);
            }
            TGConfig.AppConfig.Backup.BackupDirectories = oldBackupDirectories.ToArray();
            TGConfig.AppConfig.WorkingDirectory.CurrentRestorePath = savePath;
        }
        /// <summary>
        /// Any format other than TunesGo marks the package as old-version. A fresh device is
        /// created for the format the worker recorded. A null device keeps the previous
        /// SourceDevice, while a null item or one that is not a RestoreFileItem clears it.
        /// </summary>
        private void glvBackupFile_SelectItem(object sender, GCustomListSelectItemEventArgs e)
        {
            RestoreFileItem fileItem = e.Item as RestoreFileItem;
            if (fileItem != null)
            {
                RestoreForm.IsOldVersionPackage = !(fileItem.CurBackupFileType == BackupFileType.TunesGo);

                IMobileDevice device = null;
                switch (fileItem.CurBackupFileType)
                {
                    case BackupFileType.TunesGo:
                        {
                            device = fileItem.BackupInfo.Device;
                        }
                        break;
                    case BackupFileType.OldTunesGo:
                        {
                            device = BackupFileManager.CreateDevice(fileItem.BackupfilePath, "TunesGo1323", BackupRestoreMode.Restore);
                        }
                        break;
                    case BackupFileType.MobileGo:
                        {
                            device = BackupFileManager.CreateDevice(fileItem.BackupfilePath, "MobileGo818", BackupRestoreMode.Restore);
                        }
                        break;
                    case BackupFileType.MobileTrans:
                        {
                            device = BackupFileManager.CreateDevice(fileItem.BackupfilePath, "MobileTrans1125", BackupRestoreMode.Restore);
                        }
                        break;
                    default:
                        {
                            device = fileItem.BackupInfo.Device;
                        }
                        break;
                }

                if (device != null)
                {
                    RestoreForm.Instance.SourceDevice = device;
                }
            }
            else
            {
                RestoreForm.Instance.SourceDevice = null;
            }
        }

        /// <summary>
        /// Clicks are ignored when the list is empty and on the first (checkbox) column.
        /// </summary>
        private void glvBackupFile_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (glvBackupFile.Items.Count < 1)
                return;

            if (e.Column == 0)
                return;

            GHeader.GHeaderItem item = glvBackupFile.Columns[e.Column];
            if ((item == null) || (item == this.columnSelected))
                return;

            SortItem(item);
        }

        /// <summary>
        /// Toggles the clicked column: Ascending becomes Descending, and None or Descending becomes
        /// Ascending. The other columns are reset to None before the rows are re-sorted.
        /// </summary>
        private void SortItem(GHeader.GHeaderItem gItem)
        {
            if (gItem.SortDirection == SortOrder.Ascending)
            {
                gItem.SortDirection = SortOrder.Descending;
            }
            else
            {
                gItem.SortDirection = SortOrder.Ascending;
            }
            foreach (GHeader.GHeaderItem ghi in glvBackupFile.Header.Items)
            {
                if (ghi != gItem)
                {
                    ghi.SortDirection = SortOrder.None;
                }
            }
            glvBackupFile.Items.Sort(new ListViewComparer(gItem.Index, gItem.SortDirection));
        }

        /// <summary>
        /// Orders rows by one column: 0 by checked state, 1 by file name ignoring case, 2 by the
        /// date text, and 3 by size.
        /// </summary>
        class ListViewComparer : IComparer
        {
            private int sortColumIndex;
            private SortOrder sortOrder;

            public ListViewComparer(int sortColumIndex, SortOrder sortOrder)
            {
                this.sortColumIndex = sortColumIndex;
                this.sortOrder = sortOrder;
            }

            public int Compare(object x, object y)
            {
                RestoreFileItem item1 = (RestoreFileItem)x;
                RestoreFileItem item2 = (RestoreFileItem)y;
                int num;
                switch (sortColumIndex)
                {
                    case 0:
                        num = item1.Checked.CompareTo(item2.Checked);
                        break;
                    case 1:
                        num = string.Compare(item1.BackupFileName, item2.BackupFileName, true);
                        break;
                    case 2:
                        // Dates are compared as strings with a culture-sensitive comparison, not
                        // as parsed dates.
                        num = string.Compare(item1.BackupDate, item2.BackupDate);
                        break;
                    case 3:
                        num = item1.BackupFileSize.CompareTo(item2.BackupFileSize);
                        break;
                    default:
                        num = 0;
                        break;
                }

                // Any order other than Ascending reverses the result. For example, sizes 10 and 20
                // compare as -1 when ascending and as 1 when descending.
                if (sortOrder != SortOrder.Ascending)
                    num = -num;

                return num;
            }
        }
    }
}
