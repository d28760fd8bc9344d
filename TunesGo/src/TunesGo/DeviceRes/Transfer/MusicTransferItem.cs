/*
 * A music tile on the transfer page. It checks that both devices support music sync, loads the
 * source device's music statistics and, once that load has started and the destination is online,
 * the destination's statistics. When the source statistics arrive on the UI thread, it counts
 * tracks that are not audiobooks, sums their sizes and shows the count in the title. When the
 * destination load completes, it sums the destination's music sizes and reports any media database
 * error with a dialog.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
    public class MusicTransferItem : TransferContentsItem
    {
        public MusicTransferItem()
        {
            // The base class requires every bit of this flag on both devices; if either device
            // lacks it, LoadStat turns CanTransfer off.
            itemCapacitab = DeviceCapacitabilities.iPhoneMusicSnyc;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            // Title keeps the {0} placeholder so progress ("45%") and counts ("(12)") can be
            // formatted into it later; formatting with "" gives the bare caption.
            this.Title = ML.GetText("INF_BACKUP_MUSIC", "Musics {0}");
            TitleText = string.Format(Title, "");
        }

        private bool canTransfer = true;
        /// <summary>
        /// Extends the base setter: a disabled tile shows the cannot-transfer icon and stops the
        /// loading animation. IsSelected is assigned before canTransfer, so the base IsSelected
        /// setter sees the old value. Re-enabling a disabled tile therefore leaves it unticked,
        /// because isSelected is stored as false.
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
        /// Swaps the large icon between the not-loaded skin and the loaded skin.
        /// </summary>
        public override bool IsSourceLoaded
        {
            set
            {
                isSourceLoaded = value;
                if (!value)
                {
                    ImageIconSkin = "imgMusicTransfer";
                }
                else
                {
                    ImageIconSkin = "imgMusicCanTransfer";
                }
            }
            get
            {
                return isSourceLoaded;
            }
        }

        /// <summary>
        /// base.LoadStat may turn CanTransfer off on a capability mismatch, and then nothing is
        /// loaded. The destination is only queried when LoadSourceStat accepted the source manager;
        /// needLoad is true so a fresh destination load is started unless one is already loaded or
        /// running.
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }

            if (LoadSourceStat(sourceDevice.MusicManager, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                    LoadDestStat(destDevice.MusicManager, true, forceReload);
                }
            }
        }
        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            // Enabled is set to true first, so ShowLoadingAnimate = !Enabled hides the animation.
            this.ImgSelectedIconShow = this.Enabled = true;
            this.ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                int iTotalcount = 0;

                // Null entries and audiobooks are neither counted nor sized. Example: 3 tracks,
                // one of them an audiobook, gives a count of 2. An exception on one entry is
                // logged and the loop moves on to the next entry. TotalFileSize is added to here,
                // not reset.
                for (int i = 0; i < sourceDevice.MusicManager.Musics.Count; i++)
                {
                    try
                    {
                        if (sourceDevice.MusicManager.Musics[i] != null && sourceDevice.MusicManager.Musics[i].Category != MediaCategoryType.AudioBook)
                        {
                            TotalFileSize += sourceDevice.MusicManager.Musics[i].Size;
                            iTotalcount++;
                        }
                    }
                    catch (Exception ei)
                    {
                        ZALRELIN.Common.Loger.WriteLine(ei.ToString());
                    }
                }
                // IsSourceLoaded is already true, so a count of 0 makes the TotalCount setter turn
                // CanTransfer off.
                this.TotalCount = iTotalcount;
                this.TitleText = string.Format(ML.GetText("INF_BACKUP_MUSIC", "Musics {0}"), "(" + this.TotalCount.ToString() + ")");
            }

            // The base call marks the source Loaded and adds TotalCount to the page total the
            // first time this Title is seen, so the count must be set before it.
            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            // The base call first runs the manager overload below and disposes curTask. Only then
            // is the completion's error code stored and checked; passing true shows a dialog the
            // first time an error is seen.
            base.OnDestStatLoad(sender, e);
            iOSMediaDBError = e.ErrorCode;
            CheckMediaDBDrror(destDevice, true);
        }

        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            // Reads the device's own music manager rather than the destManager argument, and sums
            // every non-null track, audiobooks included. The base call then marks DestState
            // Loaded.
            IMusicManager taskMusic = destDevice.MusicManager;
            for (int i = 0; i < taskMusic.Musics.Count; i++)
            {
                if (taskMusic.Musics[i] != null)
                {
                    this.DestFileSize += taskMusic.Musics[i].Size;
                }
            }

            base.OnDestStatLoad(destManager);
        }

        protected override bool Transfer()
        {
            return true;
        }

    }
}
