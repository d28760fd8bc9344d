/*
 * Represents the music entry in the backup and restore list. LoadStat loads source statistics and,
 * when the source has at least one track and the destination is online, also loads destination
 * statistics. OnStatLoad counts valid source tracks and sums their sizes for the counted title,
 * and the destination overrides sum destination track sizes and record the media database error
 * code. InitTask creates the music transfer task before the base call, and on restore the source
 * track list becomes its items.
 */
using System;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class MusicBackupRestoreItem : BackupRestoreItem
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
                // The "Can" icon appears only once source music has loaded; false returns to the
                // plain music icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgMusicBackupRestore";                    
                }
                else
                {
                    this.ImageIconSkin = "imgMusicCanBackupRestore";
                }
            }
        }

        public MusicBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = DeviceCapacitabilities.Music;
        }

        public MusicBackupRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Music;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_MUSIC", "Musics {0}");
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
            if (LoadSourceStat(sourceDevice.MusicManager, forceReload))
            {
                //目标设备
                if (destDevice != null && destDevice.Connection.IsOnline && sourceDevice.MusicManager.Musics.Count > 0)
                {
                    // Called with needLoad set true, along with the caller's forceReload flag.
                    LoadDestStat(destDevice.MusicManager, true, forceReload);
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
                int totalValidCount = 0;
                // Walks the source tracks by index; TotalCount is the number of counted tracks,
                // not Musics.Count.
                for (int i = 0; i < sourceDevice.MusicManager.Musics.Count; ++i)
                {
                    try
                    {
                        // Null tracks and tracks in the library-exclude category are skipped:
                        // tracks of null, an excluded 5 MB file and a 4 MB file give a count of 1
                        // and add 4 MB.
                        if (sourceDevice.MusicManager.Musics[i] != null && sourceDevice.MusicManager.Musics[i].Category != MediaCategoryType.kMediaCategoryLibraryExclude)
                        {
                            TotalFileSize += sourceDevice.MusicManager.Musics[i].Size;
                            totalValidCount += 1;
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failing track is logged and skipped, so one bad entry doesn't stop the
                        // count; it adds nothing to the count or the size.
                        ZALRELIN.Common.Loger.WriteLine(ex.ToString());
                    }
                }
                TotalCount = totalValidCount;
                // The title is updated only inside this block, so without a source device it keeps
                // its earlier text.
                this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            }
            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            base.OnDestStatLoad(sender, e);
            // Stores the destination load's error code before checking the media database; this
            // item passes true, while the video item passes false.
            this.iOSMediaDBError = e.ErrorCode;
            this.CheckMediaDBDrror(destDevice, true);
        }

        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            // Sums the sizes of every non-null destination track into DestFileSize before the base
            // handler runs.
            for (int i = 0; i < destDevice.MusicManager.Musics.Count; ++i)
            {
                if (destDevice.MusicManager.Musics[i] != null)
                {
                    DestFileSize += destDevice.MusicManager.Musics[i].Size;
                }
            }
            base.OnDestStatLoad(destManager);
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            // Assigned before base.InitTask, so the base call already finds this music task in
            // backupFatherTask.
            this.backupFatherTask = new ZALRELIN.Device.Transfer.MusicTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            if (this.CurTransferType == TransferType.Restore)
            {
                // On restore, the source Musics list itself, not a copy, becomes the items to
                // transfer.
                this.backupFatherTask.TransferItems = sourceDevice.MusicManager.Musics;
            }
        }
    }
}
