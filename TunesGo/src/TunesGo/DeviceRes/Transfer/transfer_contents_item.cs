/*
 * Four transfer items (playlists, photos, contacts and SMS) each measure one kind of content on a
 * source device and a destination device, and show the result in a selectable list entry. In each
 * item, LoadStat defers to the base, stops when CanTransfer is false, and asks LoadSourceStat to
 * load the source manager for its kind. When that returns true, the playlist and photo items call
 * LoadDestStat for an online destination, while the SMS item checks that the destination has an
 * SMS manager. OnStatLoad then fills TotalCount and TotalFileSize from the source device and
 * writes the count into TitleText. OnDestStatLoad adds destination sizes into DestFileSize, and
 * the CanTransfer and IsSourceLoaded setters keep selection and icon skins in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Windows.Forms;

using DORLAVIO;
using DORLAVIO.Localization;

using ZALRELIN.Device;
using ZALRELIN.Common;

namespace TunesGo.DeviceRes.Transfer
{
    #region Playlist传输项
    /// <summary>
    /// Counts the tracks behind the source device's ordinary playlists and sizes the distinct media
    /// they point to; smart playlists are left out of both the count and the size.
    /// </summary>
    public class PlaylistTransferItem : TransferContentsItem
    {
        /// <summary>
        /// Backing value for IsSourceLoaded; starts false, so the item shows its not-yet-loaded
        /// icon skin.
        /// </summary>
        private bool isSourceLoaded = false;
        /// <summary>
        /// Backing value for CanTransfer; LoadStat returns early while it is false.
        /// </summary>
        private bool canTransfer = true;

        public PlaylistTransferItem()
        {
            // Marks this item as the playlist content type; each item class sets its own
            // capability value here.
            itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.AS_TYPE_PLAYLIST;
        }

        /// <summary>
        /// Title keeps the localized "{0}" template, while TitleText gets it with an empty
        /// placeholder until OnStatLoad fills in the count.
        /// </summary>
        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = ML.GetText("INF_BACKUP_Playlist", "Playlist {0}");
            TitleText = string.Format(Title, "");
        }

        public override bool CanTransfer
        {
            get { return this.canTransfer; }
            // Writing this also sets IsSelected, so an item that cannot transfer is deselected at
            // the same time. False switches to the cannot-transfer skin, forces that icon visible
            // and stops the loading animation; true only restores the selected skin.
            set
            {
                this.IsSelected = value;
                this.canTransfer = value;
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
        }

        public override bool IsSourceLoaded
        {
            get
            {
                return isSourceLoaded;
            }
            // Swaps the main icon between the plain and the can-transfer skin; OnStatLoad sets
            // this to true once source figures are in.
            set
            {
                isSourceLoaded = value;
                if (value == false)
                {
                    ImageIconSkin = "imgPlaylistTransfer";
                }
                else
                {
                    ImageIconSkin = "imgPlaylistCanTransfer";
                }
            }
        }

        /// <summary>
        /// Number of entries read from ordinary playlists, counting a track again for each playlist
        /// and repeat it appears in, even when the track is not found in the music library.
        /// </summary>
        public int TotalMusicCount { get; private set; }

        /// <summary>
        /// The base call comes first; the destination is loaded only when LoadSourceStat returns
        /// true and the destination is non-null and online, so an offline destination leaves
        /// DestFileSize untouched here.
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            if (LoadSourceStat(sourceDevice.MusicManager.Playlists, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                    LoadDestStat(destDevice.MusicManager.Playlists, true, forceReload);
                }
            }
        }

        /// <summary>
        /// Enabled is set true and ShowLoadingAnimate then reads its negation, so the animation is
        /// always turned off here.
        /// </summary>
        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            ImgSelectedIconShow = this.Enabled = true;
            ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;
            // Media IDs already sized, so a track that sits in several playlists adds its size to
            // TotalFileSize only once.
            List<object> IDList = new List<object>();
            try
            {
                if (sourceDevice != null)
                {
                    // Counts ordinary playlists only; it becomes TotalCount after the loop.
                    int I_savedVal = 0;
                    this.TotalMusicCount = 0;
                    for (int i = 0; i < sourceDevice.MusicManager.Playlists.Count; ++i)
                    {
                        IPlaylist playlist = sourceDevice.MusicManager.Playlists[i];
                        // Smart playlists are skipped entirely: none of their items reach
                        // TotalMusicCount or the size, and they do not raise the playlist count.
                        if (playlist.Kind != MediaFolderKind.itpfk_SmartPlaylist)
                        {
                            for (int j = 0; j < playlist.Items.Count; ++j)
                            {
                                IPlaylistItem playlistItem = playlist.Items[j];
                                ++TotalMusicCount;
                                // An item whose media ID is not in the music library still counts
                                // in TotalMusicCount but adds no size. Example: regular playlists
                                // A (tracks x, y) and B (track x) plus one smart playlist give
                                // TotalCount 2, TotalMusicCount 3 and TotalFileSize
                                // size(x)+size(y).
                                IPlayableMedia musicTitle = sourceDevice.MusicManager.Musics.Find(playlistItem.MediaId);
                                if (musicTitle != null)
                                {
                                    if (!IDList.Contains(playlistItem.MediaId))
                                    {
                                        IDList.Add(playlistItem.MediaId);
                                        TotalFileSize += musicTitle.Size;
                                    }
                                }
                            }
                            ++I_savedVal;
                        }
                    }
                    TotalCount = I_savedVal;
                }
            }
            catch (Exception err)
            {
                // Any failure while walking the playlists is logged and swallowed. If it happens
                // before TotalCount is assigned, the title below shows the value TotalCount held
                // before.
                Loger.WriteLine(err.ToString(), ZALRELIN.Common.LogLevel.Error);
            }

            // The count goes in brackets, so 4 playlists fill the template with "(4)";
            // base.OnStatLoad runs only after the totals are set.
            TitleText = string.Format(ML.GetText("INF_BACKUP_Playlist", "Playlist {0}"), "(" + TotalCount.ToString() + ")");
            base.OnStatLoad(sourceManager);
        }
        /// <summary>
        /// Stores the destination's completion error code in iOSMediaDBError before
        /// CheckMediaDBDrror is called with the destination device.
        /// </summary>
        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            base.OnDestStatLoad(sender, e);
            this.iOSMediaDBError = e.ErrorCode;
            CheckMediaDBDrror(destDevice);
        }

        /// <summary>
        /// Adds the size of every destination playlist item whose Media is non-null, once per
        /// occurrence. A track in two playlists is counted twice, and smart playlists are included.
        /// </summary>
        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            for (int i = 0; i < destDevice.MusicManager.Playlists.Count; ++i)
            {
                for (int j = 0; j < destDevice.MusicManager.Playlists[i].Items.Count; ++j)
                {
                    if (destDevice.MusicManager.Playlists[i].Items[j].Media != null)
                        DestFileSize += destDevice.MusicManager.Playlists[i].Items[j].Media.Size;
                }
            }
            base.OnDestStatLoad(destManager);
        }
    }
    #endregion

    #region Photo传输项
    /// <summary>
    /// Counts and sizes photos on the source device, excluding those in PhotoTemplate folders.
    /// </summary>
    public class PhotoTransferItem : TransferContentsItem
    {
        private bool isSourceLoaded = false;
        private bool canTransfer = true;
        /// <summary>
        /// Receives the error code from the destination load completion.
        /// </summary>
        private int iOSPhotoDBError;

        public PhotoTransferItem()
        {
            itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.AS_TYPE_PHOTO;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = ML.GetText("INF_BACKUP_PHOTO", "Photos {0}");
            TitleText = string.Format(Title, "");
        }

        public override bool CanTransfer
        {
            get { return this.canTransfer; }
            set
            {
                this.IsSelected = value;
                this.canTransfer = value;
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
        }

        public override bool IsSourceLoaded
        {
            get
            {
                return this.isSourceLoaded;
            }
            set
            {
                this.isSourceLoaded = value;
                if (value == false)
                {
                    ImageIconSkin = "imgPhotoTransfer";
                }
                else
                {
                    ImageIconSkin = "imgPhotoCanTransfer";
                }
            }
        }

        /// <summary>
        /// Same loading order as the playlist item, using the PhotoManager of each device.
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            if (LoadSourceStat(sourceDevice.PhotoManager, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                    LoadDestStat(destDevice.PhotoManager, true, forceReload);
                }
            }
        }

        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            ImgSelectedIconShow = this.Enabled = true;
            ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;
            try
            {
                if (sourceDevice != null)
                {
                    // Starts from the manager's overall photo count and removes the items in
                    // template folders. Example: PhotoCount 100 with one PhotoTemplate folder of 5
                    // items gives TotalCount 95.
                    TotalCount = sourceDevice.PhotoManager.PhotoCount;
                    for (int i = 0; i < sourceDevice.PhotoManager.Folders.Count; ++i)
                    {
                        if (sourceDevice.PhotoManager.Folders[i].Category == MediaFolderCategory.PhotoTemplate)
                        {
                            TotalCount -= sourceDevice.PhotoManager.Folders[i].Items.Count;
                        }
                        else
                        {
                            // Only non-template folders contribute size, and null entries are
                            // skipped; a photo listed in two folders is sized once per folder.
                            for (int j = 0; j < sourceDevice.PhotoManager.Folders[i].Items.Count; ++j)
                            {
                                if (sourceDevice.PhotoManager.Folders[i].Items[j] != null)
                                {
                                    TotalFileSize += sourceDevice.PhotoManager.Folders[i].Items[j].Size;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are logged, and the title is still written from whatever TotalCount
                // holds.
                Loger.WriteLine(err.ToString(), ZALRELIN.Common.LogLevel.Error);
            }

            TitleText = string.Format(ML.GetText("INF_BACKUP_PHOTO", "Photo {0}"), "(" + TotalCount.ToString() + ")");
            base.OnStatLoad(sourceManager);
        }

        protected override void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
        {
            base.OnDestStatLoad(sender, e);
            this.iOSPhotoDBError = e.ErrorCode;
        }

        /// <summary>
        /// Sums every non-null item in every destination folder, template folders included.
        /// </summary>
        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            for (int i = 0; i < destDevice.PhotoManager.Folders.Count; ++i)
            {
                for (int j = 0; j < destDevice.PhotoManager.Folders[i].Items.Count; ++j)
                {
                    if (destDevice.PhotoManager.Folders[i].Items[j] != null)
                        DestFileSize += destDevice.PhotoManager.Folders[i].Items[j].Size;
                }
            }
            base.OnDestStatLoad(destManager);
        }
    }
    #endregion

    #region Contact项

    /// <summary>
    /// Counts contacts on the source device and estimates their size from a fixed per-contact
    /// amount plus picture bytes.
    /// </summary>
    public class ContactTransferItem : TransferContentsItem
    {
        private bool isSourceLoaded = false;
        private bool canTransfer = true;

        public ContactTransferItem()
        {
            itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.AS_TYPE_CONTACT;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = ML.GetText("INF_BACKUP_CONTACT", "Contacts {0}");
            TitleText = string.Format(Title, "");
        }

        public override bool CanTransfer
        {
            get { return this.canTransfer; }
            set
            {
                this.IsSelected = value;
                this.canTransfer = value;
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
        }

        public override bool IsSourceLoaded
        {
            get
            {
                return this.isSourceLoaded;
            }
            set
            {
                this.isSourceLoaded = value;
                if (value == false)
                {
                    ImageIconSkin = "imgContactsTransfer";
                }
                else
                {
                    ImageIconSkin = "imgContactCanTransfer";
                }
            }
        }

        /// <summary>
        /// Loads source contacts only; the destination-online branch holds no statement, so
        /// LoadDestStat is not called from here.
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            if (LoadSourceStat(sourceDevice.ContactManager, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                }
            }
        }

        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            ImgSelectedIconShow = this.Enabled = true;
            ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                TotalCount = sourceDevice.ContactManager.Contacts.Count;
                for (int i = 0; i < sourceDevice.ContactManager.Contacts.Count; ++i)
                {
                    // Each contact is costed at a flat 1024 bytes, plus its picture length when it
                    // has one. Example: three contacts, one with a 2048-byte picture, give
                    // 3*1024+2048 = 5120.
                    TotalFileSize += 1024;
                    if (sourceDevice.ContactManager.Contacts[i].PictureData != null)
                    {
                        TotalFileSize += sourceDevice.ContactManager.Contacts[i].PictureData.Length;
                    }
                }
            }

            TitleText = string.Format(ML.GetText("INF_BACKUP_CONTACT", "Contacts {0}"), "(" + TotalCount.ToString() + ")");
            base.OnStatLoad(sourceManager);
        }

        /// <summary>
        /// Destination contacts add only picture bytes, without the 1024 per contact used on the
        /// source side.
        /// </summary>
        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            for (int i = 0; i < destDevice.ContactManager.Contacts.Count; ++i)
            {
                if (destDevice.ContactManager.Contacts[i].PictureData != null)
                {
                    DestFileSize += destDevice.ContactManager.Contacts[i].PictureData.Length;
                }
            }
            base.OnDestStatLoad(destManager);
        }
    }

    #endregion

    #region SMS项
    /// <summary>
    /// Sizes SMS threads on the source device, checks that both devices have an SMS manager, and
    /// can run a sync-purpose save preparation on the destination.
    /// </summary>
    public class SmsTransferItem : TransferContentsItem
    {
        private bool isSourceLoaded = false;
        private bool canTransfer = true;

        public SmsTransferItem()
        {
            itemCapacitab = ZALRELIN.Device.DeviceCapacitabilities.AS_TYPE_SMS;
        }

        /// <summary>
        /// Runs synchronously. If the destination's SmsManager implements IMobilePrepareSaveSync,
        /// it starts a SAVEFOR_SYNC preparation, routes its step changes to TransferPage.Instance
        /// and blocks in WaitDone until that finishes. If the manager lacks that interface or
        /// returns no task, nothing happens.
        /// </summary>
        public void PrepareSave(IMobileDevice destDevice)
        {
            IMobilePrepareSaveSync smsManager_TmpWrite = destDevice.SmsManager as IMobilePrepareSaveSync;
            if (smsManager_TmpWrite != null)
            {
                IAsyncTask task = null;
                task = smsManager_TmpWrite.PrepareSave(PurposeOfPrepareSave.SAVEFOR_SYNC, null, null);
                if (task != null)
                {
                    // The handler is subscribed before waiting, so step changes during the wait
                    // reach the transfer page.
                    task.StepChanged += new IAsyncTaskStepEventHandler(TransferPage.Instance.OnSafeCheckSaveStepChanged);
                    task.WaitDone();
                    task = null;
                }
            }
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            Title = ML.GetText("INF_BACKUP_SMS", "SMS {0}");
            TitleText = string.Format(Title, "");
        }

        public override bool CanTransfer
        {
            get { return this.canTransfer; }
            set
            {
                this.IsSelected = value;
                this.canTransfer = value;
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
        }

        public override bool IsSourceLoaded
        {
            get
            {
                return isSourceLoaded;
            }
            set
            {
                isSourceLoaded = value;
                if (value == false)
                {
                    ImageIconSkin = "imgSmsTransfer";
                }
                else
                {
                    ImageIconSkin = "imgSmsCanTransfer";
                }
            }
        }

        /// <summary>
        /// A null source SmsManager marks the item as untransferable. When source loading returns
        /// true and an online destination has no SmsManager, CanTransfer is also set false, and the
        /// setter then deselects the item and shows the cannot-transfer icon. LoadDestStat is not
        /// called from here.
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            if (!CanTransfer)
            {
                return;
            }
            if (sourceDevice.SmsManager != null)
            {
                if (LoadSourceStat(sourceDevice.SmsManager.Threads, forceReload))
                {
                    if (destDevice != null)
                    {
                        if (destDevice.Connection.IsOnline)
                        {
                            if (destDevice.SmsManager == null)
                            {
                                CanTransfer = false;
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                CanTransfer = false;
            }
        }

        /// <summary>
        /// When the threads collection does not implement IMobileStatistics, each thread's messages
        /// are loaded one after another, blocking, before the base handler runs. A null
        /// sourceDevice skips both the loading and the base call.
        /// </summary>
        protected override void OnLoadStatInner(object sender, SyncCompletedEventArgs e)
        {
            if (sourceDevice == null)
            {
                return;
            }
            if (!(sourceDevice.SmsManager.Threads is IMobileStatistics))
            {
                // Copying into an array sized from Count fixes the set of threads walked, so the
                // loop does not enumerate the live collection.
                ISmsThread[] allSmsThreads = new ISmsThread[sourceDevice.SmsManager.Threads.Count];
                sourceDevice.SmsManager.Threads.CopyTo(allSmsThreads, 0);
                foreach (ISmsThread thread in allSmsThreads)
                {
                    // Threads already in the Syncronizing state are skipped rather than loaded a
                    // second time.
                    if (thread != null && thread.Items.SyncState != SyncState.Syncronizing)
                    {
                        IAsyncTask task = thread.Items.Load((SyncCompletedHandler)null, null);
                        if (task != null)
                        {
                            // loadTask holds the running task only while WaitDone blocks, and is
                            // cleared afterwards.
                            loadTask = task;
                            task.WaitDone();
                            loadTask = null;
                        }
                    }
                }
            }
            base.OnLoadStatInner(sender, e);
        }

        protected override void OnStatLoad(IMobileReadSync sourceManager)
        {
            ImgSelectedIconShow = this.Enabled = true;
            ShowLoadingAnimate = !this.Enabled;
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                // Uses the statistics item count when the threads collection offers a non-empty
                // one, and otherwise falls back to SMSCount.
                IMobileStatistics st = sourceDevice.SmsManager.Threads as IMobileStatistics;
                if (st != null && st.StatItem.Count > 0)
                {
                    TotalCount = st.StatItem.Count;
                }
                else
                {
                    TotalCount = sourceDevice.SmsManager.SMSCount;
                }
                // Each message is costed at a flat 1024 bytes, then every attachment size across
                // AllSms is added. Example: 10 messages with one 5000-byte attachment give
                // 10240+5000 = 15240.
                TotalFileSize += 1024 * TotalCount;
                for (int i = 0; i < sourceDevice.SmsManager.AllSms.Count; ++i)
                {
                    for (int j = 0; j < sourceDevice.SmsManager.AllSms[i].Attachments.Count; ++j)
                    {
                        TotalFileSize+= sourceDevice.SmsManager.AllSms[i].Attachments[j].Size;
                    }
                }
            }
            TitleText = string.Format(ML.GetText("INF_BACKUP_SMS", "SMS {0}"), "(" + TotalCount.ToString() + ")");
            base.OnStatLoad(sourceManager);
        }

        /// <summary>
        /// Passes straight through to the base with the same arguments.
        /// </summary>
        protected override bool LoadDestStat(IMobileReadSync destManager, bool needLoad, bool forceReload)
        {
            return base.LoadDestStat(destManager, needLoad, forceReload);
        }

        /// <summary>
        /// Destination size covers only SMS attachments, with no 1024 bytes per message.
        /// </summary>
        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            for (int i = 0; i < destDevice.SmsManager.AllSms.Count; ++i)
            {
                for (int j = 0; j < destDevice.SmsManager.AllSms[i].Attachments.Count; ++j)
                {
                    DestFileSize += destDevice.SmsManager.AllSms[i].Attachments[j].Size;
                }
            }

            base.OnDestStatLoad(destManager);
        }
    }
    #endregion

}
