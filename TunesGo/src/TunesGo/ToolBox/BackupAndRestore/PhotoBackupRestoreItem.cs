/*
 * Defines the photo, app and app-data entries of a backup/restore page, each a BackupRestoreItem
 * for one device capability. Each item follows the same cycle: its title is localized, LoadStat
 * loads source stats and sometimes destination stats, and OnStatLoad computes the item's
 * TotalCount and TotalFileSize. For a transfer, InitTask creates a type-specific task in
 * backupFatherTask, and on restore backupFatherTask_DetermineTasks fills that task's TransferItems
 * from the source device. The app item and the app-data item are linked as parent and child: the
 * parent passes its devices to the child and runs the child's OnStatLoad, and clicks on either
 * item keep their selections and the page's selected total consistent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Transfer;
using DeviceKit = ZALRELIN.Device;


namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// Photo 备份恢复Item
    /// </summary>
    public class PhotoBackupRestoreItem:BackupRestoreItem
    {
        #region [属性]


        /// <summary>
        /// Setting CanTransfer also sets IsSelected, so disabling an item deselects it. A disabled
        /// item shows the "cannot" icon and stops the loading animation. Enabling it selects it and
        /// restores the selected icon.
        /// </summary>
        public override bool CanTransfer
        {
            get { return canTransfer; }
            set
            {
                IsSelected = value;
                canTransfer = value;
                if (!value)
                {
                    ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    ImgSelectedIconShow = true;
                    ShowLoadingAnimate = false;
                }
                else
                {
                    ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }            
        }
        private bool canTransfer = true;

        private bool isSourceLoaded;
        /// <summary>
        /// Switches the item's main icon between the plain photo skin and the "can backup/restore"
        /// skin, so the icon shows whether source stats have been loaded.
        /// </summary>
        public override bool IsSourceLoaded
        {
            get { return isSourceLoaded; }

            set
            {
                isSourceLoaded = value;
                if (!value)
                {
                    ImageIconSkin = "imgPhotoBackupRestore";
                }
                else
                {
                    ImageIconSkin = "imgPhotoCanBackupRestore";
                }
            }
        }
        /// <summary>
        /// Holds the ErrorCode from the most recent destination sync-completed event, as recorded
        /// by OnDestStatLoad(object, SyncCompletedEventArgs).
        /// </summary>
        int iOSPhotoDBError = 0;
        #endregion


        #region [构造函数]

        /// <summary>
        /// 重载构造函数
        /// </summary>
        public PhotoBackupRestoreItem(BackupRestoreInterface backupRestorePage) : base(backupRestorePage)
        {
            // Both constructors set the capability, because the parameterless one does not go
            // through the page-taking base constructor.
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.Photo;
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PhotoBackupRestoreItem()
        {
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.Photo;
        }
        #endregion

        #region [事件处理]

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            // Title keeps its {0} placeholder so it can be formatted again later, with "(count)"
            // after stats load or "n%" during progress; for now it is filled with nothing.
            Title = DORLAVIO.Localization.ML.GetText("INF_BACKUPRESTORE_PHOTO", "Photos {0}");
            TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 加载Stat信息
        /// </summary>
        /// <param name="sourceDevice"></param>
        /// <param name="destDevice"></param>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            // The base call runs first. The item then returns early if it cannot transfer, so a
            // disabled item loads no stats at all.
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            //读取Photo Stat信息
            if (LoadSourceStat(sourceDevice.PhotoManager, forceReload) && destDevice != null && destDevice.Connection.IsOnline)
            {
                // Destination stats are requested only when the source load returned true, the
                // destination is online, and the source has at least one photo.
                if (sourceDevice.PhotoManager.PhotoCount > 0)
                {
                    LoadDestStat(destDevice.PhotoManager, true, forceReload);
                }
            }
        }

        /// <summary>
        /// Marks the item enabled and loaded and hides the spinner, then works out the counts.
        /// </summary>
        public override void OnStatLoad(IMobileReadSync sourceManager)
        {
            ImgSelectedIconShow = Enabled = true;
            ShowLoadingAnimate = !Enabled;
            IsSourceLoaded = true;
            try
            {
                if (sourceDevice != null)
                {
                    // The count starts from PhotoCount and subtracts items in Recycle folders,
                    // while the size adds up only non-null items in non-Recycle folders. For
                    // example, with PhotoCount 120 and a Recycle folder holding 20 items,
                    // TotalCount becomes 100.
                    TotalCount = sourceDevice.PhotoManager.PhotoCount;
                    for (int i = 0; i < sourceDevice.PhotoManager.Folders.Count; i++)
                    {
                        if (sourceDevice.PhotoManager.Folders[i].Category == MediaFolderCategory.Recycle)
                        {
                            TotalCount -= sourceDevice.PhotoManager.Folders[i].Items.Count;
                        }
                        else
                        {
                            for (int j = 0; j < sourceDevice.PhotoManager.Folders[i].Items.Count; j++)
                            {
                                if (sourceDevice.PhotoManager.Folders[i].Items[j] != null)
                                {
                                    this.TotalFileSize += this.sourceDevice.PhotoManager.Folders[i].Items[j].Size;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while walking the folders is only logged. The title below still shows
                // whatever TotalCount had reached.
                Loger.WriteLine(ex.ToString(), LogLevel.ALL);
            }
            // With the default text this gives, for example, "Photos (100)".
            TitleText = string.Format(Title, "(" + TotalCount.ToString() + ")");
            // The base handler runs last, after TotalCount and TotalFileSize are set.
            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            base.OnDestStatLoad(sender, e);
            // The base handler runs first, and then the event's error code is kept.
            iOSPhotoDBError = e.ErrorCode;
        }

        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            // Adds up the sizes of non-null items in every destination folder into DestFileSize,
            // with no Recycle filter here, before the base handler runs.
            for (int i = 0; i < this.destDevice.PhotoManager.Folders.Count; i++)
            {
                for (int j = 0; j < this.destDevice.PhotoManager.Folders[i].Items.Count; j++)
                {
                    if (destDevice.PhotoManager.Folders[i].Items[j] != null)
                    {
                        this.DestFileSize += this.destDevice.PhotoManager.Folders[i].Items[j].Size;
                    }
                }
            }

            base.OnDestStatLoad(destManager);
        }
        #endregion

        #region [Transfer - Backup/Restore]

        /// <summary>
        /// Init transfer task.
        /// </summary>
        public override ZALRELIN.Device.Transfer.ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, ZALRELIN.Device.Transfer.TransferOptions options)
        {
            // The photo-specific task is created and stored in backupFatherTask before the base
            // InitTask call. backupFatherTask_DetermineTasks later fills its items.
            backupFatherTask = new PhotosTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            // On restore, the items to transfer are every photo from the source's non-Recycle
            // folders. On backup, whatever the base call set up is left as it is.
            if (CurTransferType == TransferType.Restore)
            {
                List<IPhoto> photo = new List<IPhoto>();
                foreach (IPhotoFolder folder in this.sourceDevice.PhotoManager.Folders)
                {
                    if (folder.Category != DeviceKit.MediaFolderCategory.Recycle)
                    {
                        foreach (IPhoto temp in folder.Items)
                        {
                            photo.Add(temp);
                        }
                    }
                }
                backupFatherTask.TransferItems = photo;
            }
        }
        #endregion
    }

    /// <summary>
    /// APP的备份恢复选项
    /// </summary>
    public class AppBackupRestoreItem : BackupRestoreItem
    {
        #region [属性]

        /// <summary>
        /// Flag indicates whether can be transfered.
        /// </summary>
        public override bool CanTransfer
        {
            // Same pattern as the photo item: disabling an item deselects it and shows the
            // "cannot" icon, and enabling it selects it again.
            get { return canTransfer; }
            set
            {
                IsSelected = value;
                canTransfer = value;
                if (!value)
                {
                    ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    ImgSelectedIconShow = true;
                    ShowLoadingAnimate = false;
                }
                else
                {
                    ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }
        }
        private bool canTransfer = true;


        private bool isSourceLoaded;
        public override bool IsSourceLoaded
        {
            get { return isSourceLoaded; }

            set
            {
                // Chooses between the plain app icon and the app "can backup/restore" icon,
                // depending on whether source stats are loaded.
                isSourceLoaded = value;
                if (!value)
                {
                    ImageIconSkin = "imgAppBackupRestore";
                }
                else
                {
                    ImageIconSkin = "imgAppCanBackupRestore";
                }
            }
        }

        /// <summary>
        /// The linked app-data item. LoadStat and the click and progress handlers use it without a
        /// null check, so it must be assigned before those run.
        /// </summary>
        public AppDataBackupRestoreItem ChildItem { get; set; }
        #endregion


        #region [构造函数]

        /// <summary>
        /// 重载构造函数
        /// </summary>
        public AppBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.App;
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AppBackupRestoreItem()
        {
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.App;
        }
        #endregion

        #region [事件处理]

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = DORLAVIO.Localization.ML.GetText("INF_BACKUPRESTORE_APP", "Apps {0}");
            TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 加载Stat信息
        /// </summary>
        /// <param name="sourceDevice"></param>
        /// <param name="destDevice"></param>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            // The devices are passed to the child so that its OnStatLoad, which this item calls,
            // reads the same source and destination.
            ChildItem.SourceDevice = sourceDevice;
            ChildItem.DestDevice = destDevice;

            if (sourceDevice.AppManager != null)
            {
                // in the same platform or dest device is xcode user device.
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                    // Apps can move only between devices on the same OS platform, or when either
                    // side is XCode. Any other pair disables the item through CanTransfer, which
                    // also deselects it, and no stats are loaded.
                    if (destDevice.DeviceInfo.OSPlatform == sourceDevice.DeviceInfo.OSPlatform ||
                        destDevice.DeviceInfo.OSPlatform == DeviceKit.MobilePlatformID.XCode ||
                        sourceDevice.DeviceInfo.OSPlatform == DeviceKit.MobilePlatformID.XCode)
                    {
                        //读取APP Stat信息
                        if (LoadSourceStat(sourceDevice.AppManager.Applications, forceReload) && destDevice != null && destDevice.Connection.IsOnline && destDevice.AppManager != null && sourceDevice.AppManager.Applications.Count > 0)
                        {
                            LoadDestStat(destDevice.AppManager.Applications, false, forceReload);
                        }
                    }
                    else
                    {
                        CanTransfer = false;
                        return;
                    }
                }
                else
                {
                    // With no online destination, only the source list is loaded.
                    LoadSourceStat(sourceDevice.AppManager.Applications, forceReload);
                }
            }
        }

        /// <summary>
        /// Counts user apps: those that are not system apps and whose package name differs from the
        /// daemon's, compared case-insensitively under the current culture. It also adds their Size
        /// to TotalFileSize. For example, 50 apps with 40 system apps and the daemon give a count
        /// of 9.
        /// </summary>
        private void GetUserAppsCount()
        {
            int count = 0;
            string daemonPackageName = string.Empty;
            if (sourceDevice.DaemonManager != null)
            {
                daemonPackageName = sourceDevice.DaemonManager.PackageName;
            }
            foreach (IDeviceAppItem app in sourceDevice.AppManager.Applications)
            {
                if (!app.IsSystem && !string.Equals(app.PackageName, daemonPackageName, StringComparison.CurrentCultureIgnoreCase))
                {
                    count++;
                    this.TotalFileSize += app.Size;
                }
            }
            // With no user apps, the app-data child is disabled and its count is set to 0.
            if (count == 0)
            {
                ChildItem.CanTransfer = false;
                ChildItem.TotalCount = 0;
            }
            TotalCount = count;
        }

        public override void OnStatLoad(IMobileReadSync sourceManager)
        {
            // The child's OnStatLoad runs before this item's own stats are computed, so the
            // child's count is ready when this item finishes.
            loadTask = null;
            if (ChildItem != null)
            {
                ChildItem.OnStatLoad(sourceManager);
            }
            ImgSelectedIconShow = Enabled = true;
            ShowLoadingAnimate = !Enabled;
            IsSourceLoaded = true;
            if (sourceDevice != null && sourceDevice.AppManager != null)
            {
                GetUserAppsCount();
            }
            TitleText = string.Format(Title, "(" + TotalCount.ToString() + ")");
            base.OnStatLoad(sourceManager);
        }

        /// <summary>
        /// While source stats are still loading, the title shows the load percentage, for example
        /// "Apps 45%". The child's title shows it too, but only if the child can transfer.
        /// </summary>
        protected override void OnSafeLoadProgress(object sender, ProgressChangedEventArgs e)
        {
            if (!IsSourceLoaded)
            {
                TitleText = string.Format(Title, e.ProgressPercentage.ToString() + "%");

                if (ChildItem.CanTransfer)
                {
                    ChildItem.TitleText = string.Format(ChildItem.Title, e.ProgressPercentage.ToString() + "%");
                }
            }
        }

        /// <summary>
        /// 选择或不选择图标Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void imgSelectedIcon_Click(object sender, EventArgs e)
        {
            // Clicks on a disabled item are ignored.
            if (!CanTransfer)
            {
                return;
            }
            // Deselecting apps also drops the appdata child, because appdata cannot be transferred
            // without its apps. The page total is lowered by the child's TotalCount before the
            // base click toggles this item.
            if (IsSelected && ChildItem.IsSelected)
            {
                ChildItem.IsSelected = false;
                ChildItem.ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
                backupRestorePage.SelectedToltalCount -= ChildItem.TotalCount;
            }
            base.imgSelectedIcon_Click(sender, e);
        }

        #endregion


        #region [Transfer - Backup/Restore]

        /// <summary>
        /// Init transfer task.
        /// </summary>
        public override ZALRELIN.Device.Transfer.ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, ZALRELIN.Device.Transfer.TransferOptions options)
        {
            // The app-specific task is created before the base InitTask call and kept in
            // backupFatherTask.
            backupFatherTask = new AppsTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            // On restore, TransferItems becomes every application in the source AppManager, with
            // no system or daemon filter applied.
            if (CurTransferType == TransferType.Restore)
            {
                List<IDeviceAppItem> apps = new List<IDeviceAppItem>();
                foreach (IDeviceAppItem app in sourceDevice.AppManager.Applications)
                {
                    apps.Add((IDeviceAppItem)app);
                }
                backupFatherTask.TransferItems = apps;
            }
        }
        #endregion
    }

    /// <summary>
    /// App-data entry. It is the child of an AppBackupRestoreItem, which supplies its devices and
    /// runs its OnStatLoad.
    /// </summary>
    public class AppDataBackupRestoreItem : BackupRestoreItem
    {
        #region [属性]

        /// <summary>
        /// Flag indicates whether can be transfered.
        /// </summary>
        public override bool CanTransfer
        {
            get { return canTransfer; }
            set
            {
                IsSelected = value;
                canTransfer = value;
                if (!value)
                {
                    ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    ImgSelectedIconShow = true;
                    ShowLoadingAnimate = false;
                }
                else
                {
                    ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }
        }
        private bool canTransfer = true;

        private bool isSourceLoaded;
        public override bool IsSourceLoaded
        {
            get { return isSourceLoaded; }

            set
            {
                isSourceLoaded = value;
                if (!value)
                {
                    ImageIconSkin = "imgAppdataBackupRestore";
                }
                else
                {
                    ImageIconSkin = "imgAppdataCanBackupRestore";
                }
            }
        }

        /// <summary>
        /// The owning app item. The click handler uses it without a null check, so it must be set
        /// before any click.
        /// </summary>
        public AppBackupRestoreItem ParentItem { get; set; }

        /// <summary>
        /// SourceDevice and DestDevice expose the base fields so that the parent app item can set
        /// the devices this item reads in OnStatLoad.
        /// </summary>
        public IMobileDevice SourceDevice
        {
            get { return this.sourceDevice; }
            set { this.sourceDevice = value; }
        }
        public IMobileDevice DestDevice
        {
            get { return this.destDevice; }
            set { this.destDevice = value; }
        }
        #endregion


        #region [构造函数]

        /// <summary>
        /// 重载构造函数
        /// </summary>
        public AppDataBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.App;
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AppDataBackupRestoreItem()
        {
            this.itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.App;
        }
        #endregion

        #region [事件处理]

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = DORLAVIO.Localization.ML.GetText("INF_BACKUPRESTORE_APPDATA", "Apps Data {0}");
            TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// Considers only apps that implement IAppDataAppItem. It skips system apps, apps that have
        /// every bit of Mask_CanSoloCopy set, and the daemon package (ordinal, case-insensitive).
        /// DataSize is added for every app that qualifies, but an app is counted only if it has at
        /// least one Appdatas entry. For example, three qualifying apps with DataSize 10, 20 and
        /// 30, one of them with no app data, add 60 to the size and give a count of 2.
        /// </summary>
        private void GetUserAppsCount()
        {
            int count = 0;
            string daemonPackageName = string.Empty;
            if (sourceDevice.DaemonManager != null)
            {
                daemonPackageName = sourceDevice.DaemonManager.PackageName;
            }
            foreach (IDeviceAppItem item in sourceDevice.AppManager.Applications)
            {
                IAppDataAppItem appdataItem = item as IAppDataAppItem;
                if (appdataItem != null)
                {
                    // The attribute test requires all bits of the mask, not just any one of them.
                    bool can_back = (item.AppAttributes & AppAttributes.Mask_CanSoloCopy) == AppAttributes.Mask_CanSoloCopy;
                    if (!item.IsSystem && !can_back && !string.Equals(item.PackageName, daemonPackageName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.TotalFileSize += item.DataSize;
                        if (appdataItem.Appdatas.Count > 0)
                        {
                            count++;
                        }
                    }
                }
            }            
            TotalCount = count;
        }

        public override void OnStatLoad(IMobileReadSync sourceManager)
        {
            this.loadTask = null;
            IsSourceLoaded = true;
            if (sourceDevice != null && sourceDevice.AppManager != null)
            {
                GetUserAppsCount();
            }
            // A backup needs a rooted source and a restore needs a rooted destination. Without
            // that, the item is shown as not selected and the base stat handler is skipped.
            if ((this.CurTransferType == TransferType.Backup && !DrFone.RootHelper.DeviceRootCheckHelper.HasRooted(sourceDevice))
                 || (this.CurTransferType == TransferType.Restore && !DrFone.RootHelper.DeviceRootCheckHelper.HasRooted(destDevice)))
            {
                IsSelected = false;
                ImgSelectedIconSkin = "imgBackupRestoreItemNotSelectedIcon";
            }
            else
                base.OnStatLoad(sourceManager);
            // This runs in both branches, so the item is enabled and its count shown even when it
            // stays unselected.
            ImgSelectedIconShow = Enabled = true;
            ShowLoadingAnimate = !Enabled;
            TitleText = string.Format(Title, "(" + TotalCount.ToString() + ")");
        }

        /// <summary>
        /// 选择或不选择图标Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void imgSelectedIcon_Click(object sender, EventArgs e)
        {
            // Clicks on a disabled item are ignored.
            if (!CanTransfer)
            {
                return;
            }
            // Picking appdata while its parent app item is unselected selects the parent too. The
            // parent's icon is set by hand and the page total is raised by the parent's TotalCount,
            // before the base click toggles this item.
            if (!IsSelected && !ParentItem.IsSelected)
            {
                ParentItem.IsSelected = true;
                ParentItem.ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                backupRestorePage.SelectedToltalCount += ParentItem.TotalCount;
            }
            base.imgSelectedIcon_Click(sender, e);
        }

        #endregion 


        #region [Transfer - Backup/Restore]

        /// <summary>
        /// Init transfer task.
        /// </summary>
        public override ZALRELIN.Device.Transfer.ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, ZALRELIN.Device.Transfer.TransferOptions options)
        {
            // The app-data task is created before the base InitTask call and kept in
            // backupFatherTask.
            backupFatherTask = new AppDataTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            // On restore, only source apps that implement IAppDataAppItem and report HasAppdatas
            // are transferred.
            if (CurTransferType == TransferType.Restore)
            {
                List<IDeviceAppItem> apps = new List<IDeviceAppItem>();
                foreach (IDeviceAppItem app in sourceDevice.AppManager.Applications)
                {
                    IAppDataAppItem appdataItem = app as IAppDataAppItem;
                    if (appdataItem != null && appdataItem.HasAppdatas)
                    {
                        apps.Add((IDeviceAppItem)appdataItem);
                    }
                }
                this.backupFatherTask.TransferItems = apps;
            }
        }
        #endregion
    }
}
