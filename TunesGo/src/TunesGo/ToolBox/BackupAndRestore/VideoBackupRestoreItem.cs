/*
 * Represents the video entry in the backup and restore list. LoadStat loads source statistics and,
 * when the source has videos and the destination is online, also loads destination statistics.
 * OnStatLoad takes the count from VideoCount and sums item sizes across all folders. The
 * destination override records the media database error code. InitTask creates the video transfer
 * task before the base call, and on restore the handler flattens the videos from folders outside
 * the library-exclude category into the task's items.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class VideoBackupRestoreItem : BackupRestoreItem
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
                // The "Can" icon appears only after source videos have loaded; false returns to
                // the plain video icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgVideoBackupRestore";
                }
                else
                {
                    this.ImageIconSkin = "imgVideoCanBackupRestore";
                }
            }
        }

        public VideoBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = DeviceCapacitabilities.Video;
        }

        public VideoBackupRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Video;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_VIDEOS", "Videos {0}");
            this.TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 获取当前数据项的统计信息
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            // Checked after base.LoadStat, so an untransferable item loads neither source nor
            // destination statistics.
            if (CanTransfer == false)
            {
                return;
            }

            //先源设备统计信息
            if (LoadSourceStat(sourceDevice.VideoManager, forceReload))
            {
                // Destination statistics load only when the destination is online and the source
                // reports at least one video.
                if (destDevice != null && destDevice.Connection.IsOnline && sourceDevice.VideoManager.VideoCount > 0)
                {
                    this.LoadDestStat(destDevice.VideoManager, true, forceReload);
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
            this.ShowLoadingAnimate = !Enabled;
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                // The count comes from VideoCount, while the size below is summed over folder
                // items, so the two come from different sources.
                TotalCount = sourceDevice.VideoManager.VideoCount;
                // Sums sizes across every folder, excluded categories included, skipping only null
                // items.
                for (int i = 0; i < sourceDevice.VideoManager.Folders.Count; ++i)
                {
                    for (int j = 0; j < sourceDevice.VideoManager.Folders[i].Items.Count; ++j)
                    {
                        if (sourceDevice.VideoManager.Folders[i].Items[j] != null)
                        {
                            TotalFileSize += sourceDevice.VideoManager.Folders[i].Items[j].Size;
                        }
                    }
                }
                
            }
            // Runs whether or not there is a source device, so the title always shows the current
            // TotalCount.
            this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            base.OnDestStatLoad(sender, e);
            // Stores the destination load's error code before the media database check; this item
            // passes false, where the music item passes true.
            this.iOSMediaDBError = e.ErrorCode;
            this.CheckMediaDBDrror(destDevice, false);
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            // Assigned before base.InitTask, so the base call already finds this video task in
            // backupFatherTask.
            this.backupFatherTask = new ZALRELIN.Device.Transfer.VideosTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            // Only a restore sets the items here; any other transfer type gets just the base
            // handling.
            if (this.CurTransferType != TransferType.Restore)
            {
                return;
            }
            List<IVideo> iVideosList = new List<IVideo>();
            IMobileList<IVideoFolder> mobileList = sourceDevice.VideoManager.Folders;
            foreach (IVideoFolder folder in mobileList)
            {
                // Folders in the library-exclude category are left out, so their videos are not
                // restored.
                if (folder.Category != MediaFolderCategory.kVideoCategoryLibraryExclude)
                {
                    IMobileList<IVideo> items = folder.Items;
                    foreach (IVideo video in items)
                    {
                        iVideosList.Add(video);
                    }
                }
            }
            // The task receives a new flattened list of videos rather than the folder structure.
            this.backupFatherTask.TransferItems = iVideosList;
        }
    }
}
