/*
 * Represents the call log entry in the backup and restore list. LoadStat loads source statistics
 * from the call log and disables the item when an online destination has no call manager.
 * OnStatLoad then sets the count, a per-record size estimate and the counted title. InitTask
 * creates the call log transfer task before the base call, and on restore the determine-tasks
 * handler hands that task the source call log.
 */
using System;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class CalllogBackUpRestoreItem : BackupRestoreItem
    {
        private bool canTransfer = true;
        public override bool CanTransfer
        {
            get
            {
                return canTransfer;
            }
            set
            {
                // Selection follows transferability, so disabling also deselects the item, shows
                // the cannot-transfer icon and stops the loading animation.
                IsSelected = value;
                canTransfer = value;
                if (value == false)
                {
                    this.ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    this.ImgSelectedIconShow = true;
                    this.ShowLoadingAnimate = false;
                }
                else
                {
                    this.ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }
        }

        private bool isSourceLoaded;
        public override bool IsSourceLoaded
        {
            get
            {
                return isSourceLoaded;
            }
            set
            {
                isSourceLoaded = value;
                // Chooses the "Can" icon only after source data has loaded; false restores the
                // plain call log icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgCalllogBackupRestore";
                }
                else
                {
                    this.ImageIconSkin = "imgCalllogCanBackupRestore";
                }
            }
        }

        public CalllogBackUpRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = DeviceCapacitabilities.Calllog;
        }

        public CalllogBackUpRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Calllog;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_CALLLOGS", "Calllogs {0}");
            this.TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 获取当前数据项的统计信息
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            // Checked after base.LoadStat, so an item already marked untransferable does no
            // further loading.
            if (CanTransfer == false)
            {
                return;
            }

            //先源设备统计信息
            if (sourceDevice.CallManager != null)
            {
                // The source stat is loaded from the CallLog list itself rather than from the call
                // manager object.
                if (LoadSourceStat(sourceDevice.CallManager.CallLog, forceReload))
                {
                    if (destDevice != null && destDevice.Connection.IsOnline)
                    {
                        if (destDevice.CallManager == null)
                        {
                            // Using the property also deselects the item and swaps in the
                            // cannot-transfer icon.
                            this.CanTransfer = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 源设备有数据项源数据
        /// </summary>
        public override void OnStatLoad(IMobileReadSync sourceManager)
        {
            loadTask = null;
            this.ImgSelectedIconShow = Enabled = true;
            // Enabled was just set true, so this hides the loading animation.
            this.ShowLoadingAnimate = !Enabled;
            this.IsSourceLoaded = true;
            if (sourceDevice != null && sourceDevice.CallManager != null)
            {
                // TotalCount comes straight from the call log's Count, with no enumeration.
                TotalCount = sourceDevice.CallManager.CallLog.Count;
            }
            // Estimated at 1024 bytes per record and added to the existing TotalFileSize rather
            // than replacing it: 40 calls add 40960.
            TotalFileSize += 1024 * sourceDevice.CallManager.CallLog.Count;
            this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            base.OnStatLoad(sourceManager);
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            // Assigned before base.InitTask, so the base call already finds this call log task in
            // backupFatherTask.
            this.backupFatherTask = new ZALRELIN.Device.Transfer.CalllogsTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            if (this.CurTransferType == TransferType.Restore)
            {
                // Passes the source CallLog list itself, not a copy, as the items to restore.
                this.backupFatherTask.TransferItems = sourceDevice.CallManager.CallLog;
            }
        }
    }
}
