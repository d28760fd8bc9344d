/*
 * A video tile on the transfer page, built like the music tile. It checks that both devices
 * support video sync, loads the source video statistics and then the destination's. It counts
 * videos across every folder of the video manager and sums their sizes. A media database error on
 * the destination is recorded without a dialog, so the message only goes into the tooltip.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
    public class VideoTransferItem : TransferContentsItem
    {
        public VideoTransferItem()
        {
            // Both devices need every bit of this flag; otherwise base LoadStat disables the tile.
            itemCapacitab = DeviceCapacitabilities.VideoSync;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            // The {0} placeholder later takes the load percentage or the item count.
            this.Title = ML.GetText("INF_BACKUP_VIDEOS", "Videos {0}");
            TitleText = string.Format(Title, "");
        }

        private bool canTransfer = true;

        /// <summary>
        /// Like the base setter, but a disabled tile also shows its icon and stops the loading
        /// animation. IsSelected is set before canTransfer, so re-enabling leaves the tile
        /// unticked.
        /// </summary>
        public override bool CanTransfer
        {
            set
            {
                this.IsSelected = value;
                canTransfer = value;
                if (!value)
                {
                    ImgSelectedIconSkin = "imgCannotTransferIcon";
                    ImgSelectedIconShow = true;
                    ShowLoadingAnimate = false;
                }
                else
                {
                    ImgSelectedIconSkin = "imgTransferSelectedIcon";
                }
            }
            get
            {
                return this.canTransfer;
            }
        }

        private bool isSourceLoaded = false;
        /// <summary>
        /// Switches the large icon between the not-loaded skin and the loaded skin.
        /// </summary>
        public override bool IsSourceLoaded
        {
            set
            {
                isSourceLoaded = value;
                if (!value)
                {
                    ImageIconSkin = "imgVideoTransfer";
                }
                else
                {
                    ImageIconSkin = "imgVidoeCanTransfer";
                }
            }
            get
            {
                return isSourceLoaded;
            }
        }

        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            // After a capability mismatch in the base call, CanTransfer is false and nothing
            // loads; the destination is queried only when the source manager was accepted and the
            // destination is online.
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }

            if (LoadSourceStat(sourceDevice.VideoManager, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                    LoadDestStat(destDevice.VideoManager, true, forceReload);
                }
            }
        }
        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            // Enabled is set first, so the animation hidden by !Enabled goes away as the load
            // ends.
            this.ImgSelectedIconShow = this.Enabled = true;
            this.ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;

            int totalcount = 0;
            if (sourceDevice != null)
            {
                for (int i = 0; i < sourceDevice.VideoManager.Folders.Count; i++)
                {
                    // The count adds every item slot, nulls included, while sizes skip nulls. A
                    // folder of 3 items with one null gives a count of 3 and sums the sizes of 2.
                    totalcount += sourceDevice.VideoManager.Folders[i].Items.Count;
                    for (int j = 0; j < sourceDevice.VideoManager.Folders[i].Items.Count; j++)
                    {
                        if (sourceDevice.VideoManager.Folders[i].Items[j] != null)
                        {
                            this.TotalFileSize += sourceDevice.VideoManager.Folders[i].Items[j].Size;
                        }
                    }
                }
            }
            // This runs even when sourceDevice is null; with IsSourceLoaded already true, a total
            // of 0 disables the tile.
            this.TotalCount = totalcount;
            this.TitleText = string.Format(ML.GetText("INF_BACKUP_VIDEOS", "Videos {0}"), "(" + this.TotalCount.ToString() + ")");

            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            // The base completion runs first and disposes curTask. Passing false suppresses the
            // dialog, so an error only sets the tooltip and the shown flag is cleared again.
            base.OnDestStatLoad(sender, e);
            iOSMediaDBError = e.ErrorCode;
            CheckMediaDBDrror(destDevice, false);
        }

        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            // Sums every non-null video on the destination device's own video manager, then lets
            // the base mark DestState Loaded and check Download support.
            IVideoManager taskVideo = destDevice.VideoManager;
            for (int b = 0; b < taskVideo.Folders.Count; b++)
            {
                for (int c = 0; c < taskVideo.Folders[b].Items.Count; c++)
                {
                    if (taskVideo.Folders[b].Items[c] != null)
                    {
                        this.DestFileSize += taskVideo.Folders[b].Items[c].Size;
                    }
                }
            }

            base.OnDestStatLoad(destManager);
        }
    }
}
