/*
 * A user-control page that lets the user check library playlists and copy their tracks to a
 * connected mobile device. On Load, an AsyncTask fills the list and checks every row. Depending on
 * Global.hasBeyond1015System and the library type, the rows come from the general library manager,
 * the iTunes library, or both. The same task then totals the de-duplicated size of the checked
 * tracks, and CalSelectTrackSizeFinished shows the count and the low-space warning. Every later
 * check change reruns the size task. Pressing Transfer first runs a device check; if space and the
 * trial quota allow, StartSync uploads the checked rows one at a time, chaining through
 * SingleSyncedHandler until no row is left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TunesGo.Connection;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.Main;
using ZALRELIN.Serialization;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox
{
    /// <summary>
    /// The page targets one device at a time through the device field. Choosing another entry in
    /// cbDeviceLists moves the EndConnected and DeviceInfo.Changed subscriptions from the old
    /// device to the new one, so only the current device's events update the page.
    /// </summary>
    [ToolboxItem(true)]
    public class TransferiTunesMediasToDevicePage : GUserControl
    {
        #region private params
        /// <summary>
        /// Every list row is built with this same instance. SyncStartUpdateUI calls
        /// InitExistsMedias on it for the current device before the first upload of a run.
        /// </summary>
        MediaDeduplicationUtil mediaDpUtil = new MediaDeduplicationUtil();
        /// <summary>
        /// This instance is also shared by every row. StartSync calls ReGetDeviceStorage on it
        /// before each playlist upload, so each playlist starts from freshly read storage figures.
        /// </summary>
        DeviceStorageUtil deviceStorageUtil = new DeviceStorageUtil();
        IMobileDevice device;
        /// <summary>
        /// This object is the key for the Close handler inside the control's Events list. It is
        /// static, so all instances use the same key object, and it only identifies the handler
        /// slot.
        /// </summary>
        static readonly object EVENT_CLOSE = new object();
        /// <summary>
        /// Tracks already sent in this run. InitData clears it when the page is bound to a device,
        /// and StartSync passes it by reference to every row's upload.
        /// </summary>
        Dictionary<object, IPlayableMedia> syncedMedias = new Dictionary<object, IPlayableMedia>();
        /// <summary>
        /// Only the keys are read, by the Standard-playlist filter in
        /// InitAlliTunesLibraryChildNodes.
        /// </summary>
        Dictionary<int, object> ConstPlaylist = new Dictionary<int, object>() { { 4, 2 }, { 2, 2 }, { 3, 2 }, { 47, 2 }, { 205, 2 }, { 48, 2 }, { 31, 2 }, { 10, 2 }, { 58, 2 } };
        /// <summary>
        /// When this is false, the device insert and remove handlers and InitDeviceLists return at
        /// once, so the combo box is never filled.
        /// </summary>
        private bool canSelectDevice = false;
        /// <summary>
        /// btnCancel_Click sets this and SyncStartUpdateUI clears it. While it is true, StartSync
        /// picks no further row and UpdateProgressBar drops progress callbacks.
        /// </summary>
        private bool isCanceled = false;
        /// <summary>
        /// InitDataCallBack sets this after the first list load. Later runs of that callback only
        /// point the existing rows at the current device.
        /// </summary>
        private bool playlistInited = false;
        private GHostForm owner ;
        /// <summary>
        /// This dictionary is used as a set of visited playlists; every value stored is null.
        /// </summary>
        Dictionary<Syromex.iTunes.Playlist, object> iTunesResPlaylist = new Dictionary<Syromex.iTunes.Playlist, object>();
        /// <summary>
        /// The sum of Size over the de-duplicated tracks of all checked rows.
        /// CalSelectTrackTotalSize writes it on an AsyncTask thread, and the space checks read it.
        /// </summary>
        long totalSize;
        /// <summary>
        /// The number of distinct tracks behind totalSize. EndCalSize enables Transfer only when it
        /// is above zero.
        /// </summary>
        int totalSelectCount;
        /// <summary>
        /// The track total across checked rows, with duplicates included, as set by
        /// SetTotalProgress. It equals progressBar.Maximum.
        /// </summary>
        int totalTasks;
        /// <summary>
        /// This holds either a size-only run or the initial load-plus-size run. Because both kinds
        /// are stored here, RunCalSelectTracksTotalSizeTask can cancel whichever one is active.
        /// </summary>
        AsyncTask CalSizeTask;
        /// <summary>
        /// The row whose upload StartSync started most recently. The cancel paths and
        /// UpdateProgressBar read it.
        /// </summary>
        iTunesResListItem curSyncItem;
        #endregion

        #region init
        /// <summary>
        /// The constructor subscribes to the owner and device events, sets the localized texts and
        /// binds the page to the device. It does not load playlists; that happens in the Load
        /// handler. InitData runs before canSelectDevice is stored, but InitData does not read that
        /// flag.
        /// </summary>
        public TransferiTunesMediasToDevicePage(IMobileDevice device, GHostForm owner,bool canSelectDevice = true)
        {
            InitializeComponent();
            this.device = device;
            this.owner = owner;
            // Hooking the host form lets closing it ask for confirmation and cancel a running
            // upload.
            owner.FormClosing += TransferiTunesMediasToDevicePage_FormClosing;

            // These are static events, so Dispose detaches both of them.
            DeviceManager.DeviceInserted += DeviceManager_DeviceInserted;
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
            ((IDeviceConnectionEvents)device.Connection).EndConnected+= OnDeviceEndConnected;

            // ML.GetText takes a resource key and the fallback text to use for it.
            btnSync.Text = ML.GetText("INF_Transfer", "Transfer");
            lblTips.Text = ML.GetText("INF_SelectedThanDeviceSpage", "The selected files may use up all the space on your device. Do you want to transfer anyway?"); ;
            lbEntirelibrary.Text = ML.GetText("INF_Entirelibrary", "Entire library");
            lbTitle.Text = ML.GetText("INF_SelectiTunesPlaylist", "Select a playlist to transfer");
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            BtnOk.Text = ML.GetText("INF_OK", "OK");

            // Resets the view to the selection panel and starts loading the device name.
            InitData(device);
            this.canSelectDevice = canSelectDevice;
            if (canSelectDevice)
            {
                InitDeviceLists();
            }

            // The three buttons share one location in the designer, so the code keeps exactly one
            // of them visible at a time.
            Global.AdjustPositionAndWidth(BtnOk, HorizontalAlignment.Right, 12, false);
            Global.AdjustPositionAndWidth(btnSync, HorizontalAlignment.Right, 12, false);
            Global.AdjustPositionAndWidth(btnCancel, HorizontalAlignment.Right, 12, false);


            this.lvPlayList.HighlightBackColor = Global.HighlightBackColor;
            this.lvPlayList.HotlightBackColor = Global.HotlightBackColor;
            this.lvPlayList.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            this.lvPlayList.HighlightForeColor = Global.HighlightForeColor;
            this.lvPlayList.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
            this.lvPlayList.HotlightForeColor = Global.HotlightForeColor;
   
        }

        /// <summary>
        /// Rebuilds the device combo from the devices that remain. When no device remains, the
        /// combo is emptied and nothing else changes.
        /// </summary>
        void DeviceManager_DeviceRemoved(IMobileDevice connection)
        {
            if (!canSelectDevice)
            {
                return;
            }
            
            this.SafeInvoke(new MethodInvoker(() =>
            {
                cbDeviceLists.Items.Clear();
                // This flag stays true when the name currently shown in labCustomerName still
                // belongs to one of the remaining devices.
                bool isSelectedDevVisable = false;
                if (DeviceManager.Devices.Count > 0)
                {
                    foreach (var item in DeviceManager.Devices)
                    {
                        cbDeviceLists.Items.Add(item.DeviceInfo.DisplayName);
                        if (labCustomerName.Text == item.DeviceInfo.DisplayName)
                        {
                            isSelectedDevVisable = true;
                        }
                    }
                    // These lines always hide labCustomerName, since this handler returns early
                    // unless canSelectDevice is true. The combo appears only when two or more
                    // devices remain.
                    cbDeviceLists.Visible = canSelectDevice && DeviceManager.Devices.Count > 1;
                    labCustomerName.Visible = !canSelectDevice && !(DeviceManager.Devices.Count > 1);
                    // If the device shown here was removed, the first remaining device is
                    // selected. Setting SelectedIndex fires cbDeviceLists_SelectedIndexChanged,
                    // which switches the page to that device.
                    if (!isSelectedDevVisable)
                    {
                        cbDeviceLists.SelectedIndex = 0;
                        labCustomerName.Text = cbDeviceLists.Text;
                    }
                    
                }
                
                
            }));
        }

        /// <summary>
        /// InitDeviceLists does nothing unless canSelectDevice is set. Any exception from the
        /// rebuild is logged and not rethrown.
        /// </summary>
        void DeviceManager_DeviceInserted(IMobileDevice connection)
        {
            try
            {
                this.SafeInvoke(new MethodInvoker(() => { InitDeviceLists();}));            
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[iTunesToDevicePage] - DeviceManager_DeviceInserted: Exception");
                Loger.Write(ex);
            }
        }

        /// <summary>
        /// Binds the page to a device and returns it to the selection view. It clears the set of
        /// visited playlists and the tracks already sent, because both describe the previous
        /// device.
        /// </summary>
        void InitData(IMobileDevice device)
        {
            this.device = device;
            this.iTunesResPlaylist.Clear();
            this.syncedMedias.Clear();

            LoadDeviceInfo();

            // Android devices get the Android phone image; every other platform gets the iOS
            // image.
            if (device.DeviceInfo.OSPlatform==MobilePlatformID.Android)
            {
                imgPhone.SkinName = "ImgAndroidPhone";
            }
            else
            {
                imgPhone.SkinName = "imgIOSPhone"; 
            }
            
            progressBar.Value = 0;
            pnlSelect.Visible = true;
            pnlProgress.Visible = false;
            btnSync.Visible = true;
            BtnOk.Visible = btnCancel.Visible = false;

        }

        /// <summary>
        /// The combo is filled only when two or more devices are connected. With a single device it
        /// is only cleared, and labCustomerName keeps showing that device's name.
        /// </summary>
        void InitDeviceLists()
        {
            if (!canSelectDevice)
                return;

            cbDeviceLists.Items.Clear();
            if (DeviceManager.Devices.Count > 1)
            {
                foreach (var item in DeviceManager.Devices)
                {
                    cbDeviceLists.Items.Add(item.DeviceInfo.DisplayName);
                }
                cbDeviceLists.Visible = canSelectDevice;
                // This tries to show the current device's name as the combo's text.
                cbDeviceLists.Text = labCustomerName.Text;
                labCustomerName.Visible = !canSelectDevice;
            }

        }

        /// <summary>
        /// This is called from InitDataCallBack on the AsyncTask thread, so every list change goes
        /// through SafeInvoke. It adds one row for each playlist that passes the filters and holds
        /// at least one track with a usable local file.
        /// </summary>
        private void InitAlliTunesLibraryChildNodes()
        {

            // On a hasBeyond1015System install using iTunesCommon, once rows are already in the
            // list (for example from initLibraryMediaData) this method only resets the flag and
            // keeps those rows.
            if (Global.hasBeyond1015System 
                && LibraryMgrHelper.libraryType == LibraryType.iTunesCommon 
                && File.Exists(LibraryMgrHelper.currentLibraryPath)
                && lvPlayList.Items.Count > 0)
            {
                LibraryMgrHelper.isLoadiTunesLibWithNoiTunes = false;
                return;
            }

            // The list is hidden and put in BeginUpdate while rows are added. The finally block
            // below ends the update even when the method returns early because no library is
            // loaded.
            this.SafeInvoke(new MethodInvoker(() => {
                lvPlayList.Items.Clear();
                lvPlayList.Visible = false;
                lvPlayList.BeginUpdate();
            }));

            try
            {

                // With no library loaded, the method returns and leaves the list empty, since it
                // was cleared above.
                if (iTunesLibraryHelper.Library == null)
                {
                    return;
                }


                // Track dictionary from the library XML, used only to repair missing paths. It
                // stays null when no XML path is found, and FindTrackPath then returns an empty
                // string.
                NSDictionary tracksDic = null;
                string libraryXmlFullPath = iTunesLibraryHelper.GetLibraryXml();
                if (!string.IsNullOrEmpty(libraryXmlFullPath))
                {
                    tracksDic = NSDictionary.FromFile(libraryXmlFullPath).TryGetDict("Tracks", null);
                }

                foreach (Syromex.iTunes.Playlist plist in iTunesLibraryHelper.Library.Playlists)
                {
                    // General-kind playlists are never listed.
                    if (plist.Kind == Syromex.iTunes.PlaylistKind.General)
                    {
                        continue;
                    }

                    if (plist.Kind == Syromex.iTunes.PlaylistKind.Standard)
                    {
                        // Standard playlists are kept only when their DistinguishedKind is a key
                        // of ConstPlaylist. Empty ones are dropped, except kinds 2 and 4, which
                        // stay even with no items.
                        if (!ConstPlaylist.ContainsKey((int)plist.DistinguishedKind) || (plist.ItemCount <= 0 && plist.DistinguishedKind != 2 && plist.DistinguishedKind != 4))
                        {
                            continue;
                        }

                    }

                    // Kinds 5, 58 and 3 are skipped unless the target is iOS or platform value
                    // 128. AvailableSize groups the same two platform values together.
                    if (device.DeviceInfo.OSPlatform != MobilePlatformID.iOS
                        && (int)device.DeviceInfo.OSPlatform != 128
                        && ((plist.DistinguishedKind == 5) || (plist.DistinguishedKind == 58) || (plist.DistinguishedKind == 3)))
                    {
                        continue;
                    }

                    // iTunesResPlaylist records every playlist already visited, including those
                    // that added no row, so a second call does not re-add them. InitData clears it
                    // when the device changes.
                    if (iTunesResPlaylist.ContainsKey(plist))
                    {
                        continue;
                    }
                    // Each playlist that reaches this point is logged at Warning level with its
                    // name, kind, distinguished kind, type and item count.
                    Loger.WriteLine(plist.Name + "_" + plist.Kind + "_" + plist.DistinguishedKind + "_" + plist.Type + "_" + plist.ItemCount, LogLevel.Warning);
                    // iCount counts the tracks whose file was found. It only decides whether a row
                    // is added; the row itself is built from plist.
                    int iCount = 0;
                    foreach (Syromex.iTunes.PlaylistItem iTunePlayItem in plist.Items)
                    {
                        Syromex.iTunes.Track track = iTunesLibraryHelper.Library.Tracks.Find(iTunePlayItem.TrackId);
                        if (track == null)
                        {
                            continue;
                        }

                        // Tracks are skipped when their path is empty, starts with "http", or ends
                        // in ".pdf" (case-insensitive).
                        var path = Global.urlToStringForMac(track.Path);
                        if (track == null || string.IsNullOrEmpty(path)
                            || path.StartsWith("http")
                            || track.Path.EndsWith(".pdf",StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // When the stored path is missing, the track's Location in the library XML
                        // is tried instead. The Track's Path is overwritten in memory so that
                        // later reads use the path that was found.
                        if (!File.Exists(path))
                        {
                            var trackPath = FindTrackPath(tracksDic, iTunePlayItem.TrackId);
                            if (string.IsNullOrEmpty(trackPath))
                            {
                                continue;
                            }
                            track.Path = trackPath;
                        }
                        iCount++;
                    }

                    // A playlist with no usable tracks gets no row, but the line below still marks
                    // it as visited.
                    if (iCount > 0)
                    {
                        this.SafeInvoke(new MethodInvoker(() =>
                        {
                            iTunesResListItem item = new iTunesResListItem(plist, plist.Name, device, mediaDpUtil, deviceStorageUtil);
                            lvPlayList.Items.Add(item);
                        }));
                    }
                    // Because of the ContainsKey check above, this Add never meets a key that is
                    // already present.
                    iTunesResPlaylist.Add(plist, null);
                }

            }
            finally
            {
                this.SafeInvoke(new MethodInvoker(() => {
                    lvPlayList.Visible = true;
                    lvPlayList.EndUpdate();
                }));
            }
            
        }

        private string FindTrackPath(NSDictionary tracksDic, int trackId)
        {
            try
            {
                if (tracksDic != null)
                {
                    var path = System.Web.HttpUtility.UrlDecode(tracksDic.TryGetDict(trackId.ToString(), null).TryGetString("Location"), Encoding.UTF8);
                    int index = path.LastIndexOf(":/");
                    if (index > 1)
                    {
                        int index2 = path.LastIndexOf("/", index);
                        string newPath = path.Substring(index2 + 1);
                        if (File.Exists(newPath))
                        {
                            return newPath;
                        }
                    }
                }               
            }
            catch { }
            return string.Empty;
        }
        
        /// <summary>
        /// Builds rows from LibraryMgrHelper.currentLibraryManager. If MediaList has any entries, a
        /// whole-library row titled currentLibraryTitle comes first, followed by one row per
        /// eligible playlist. An exception is printed to the console, and the finally block still
        /// restores the list.
        /// </summary>
        private void initLibraryMediaData()
        {
            this.SafeInvoke(new MethodInvoker(() => {
                lvPlayList.Items.Clear();
                lvPlayList.Visible = false;
                lvPlayList.BeginUpdate();
            }));
            
            try
            {
                var allMetaDataListObj = LibraryMgrHelper.currentLibraryManager.MediaList;
                // Only zero or "all" is traced, not the actual count.
                System.Diagnostics.Trace.WriteLine("media count " + (allMetaDataListObj.Count == 0 ? "0" : "all"));
                if (allMetaDataListObj.Count > 0)
                {
                    this.SafeInvoke(new MethodInvoker(() =>
                    {
                        string title = LibraryMgrHelper.currentLibraryTitle;

                        iTunesResListItem item = new iTunesResListItem(allMetaDataListObj, title, device, mediaDpUtil, deviceStorageUtil);
                        lvPlayList.Items.Add(item);
                    }));
                }


                foreach (var playlist in LibraryMgrHelper.currentLibraryManager.PlaylistList)
                {
                    // Smart playlists, type value 128, PlaylistNone and empty playlists are not
                    // listed. The whole library is offered as a single first row instead.
                    if (playlist.Type == PlaylistType.PlaylistSmart || (int)playlist.Type == 128 || playlist.Type == PlaylistType.PlaylistNone)
                        continue;
                    
                    if (playlist.Items.Count<=0)
                    {
                        continue;
                    }

                    this.SafeInvoke(new MethodInvoker(() =>
                    {
                    iTunesResListItem item = new iTunesResListItem(playlist, playlist.Title, device, mediaDpUtil, deviceStorageUtil);
                    lvPlayList.Items.Add(item);
                    }));

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine("Load media data ex: " + ex.Message);
            }finally {
                this.SafeInvoke(new MethodInvoker(() => {
                    lvPlayList.Visible = true;
                    lvPlayList.EndUpdate();
                }));
            }
       }

        #endregion
        #region totalsize
        /// <summary>
        /// This runs on the UI thread, from check changes and the Entire library box. BeginCalSize
        /// shows the loading panel and locks the box until EndCalSize runs in the completion
        /// callback.
        /// </summary>
        void RunCalSelectTracksTotalSizeTask()
        {
            BeginCalSize();
            // A new selection supersedes any size run still in progress. The old task is cancelled
            // and awaited so that two runs never write totalSize at the same time.
            if (CalSizeTask != null && !CalSizeTask.IsCompleted)
            {
                CalSizeTask.Cancel();
                // WaitDone blocks the calling thread until the old task has stopped.
                CalSizeTask.WaitDone();
            }
            btnSync.Enabled = false;
            // AsyncTask is given the work delegate CalSelectTrackTotalSize and the completion
            // callback CalSelectTrackSizeFinished.
            CalSizeTask = new AsyncTask(CalSelectTrackTotalSize, null, CalSelectTrackSizeFinished, null);
            CalSizeTask.Start();
        }
        
        /// <summary>
        /// Paired with EndCalSize. It hides nothing; it shows pnlBk over the list and disables the
        /// Entire library box and Transfer.
        /// </summary>
        void BeginCalSize()
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                rbEntirelibrary.Enabled = false;
                pnlBk.Visible = true;
                btnSync.Enabled = false;
            }));
        }

        /// <summary>
        /// Transfer is re-enabled only when at least one distinct track is selected, so an empty
        /// selection cannot start a sync. The tri-state box is then updated to match the rows.
        /// </summary>
        void EndCalSize()
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                rbEntirelibrary.Enabled = true;
                pnlBk.Visible = false;
                btnSync.Enabled = totalSelectCount > 0;
                SetSelectAllStatus();
            }));
        }

        /// <summary>
        /// Reads lvPlayList.Items from the task thread and always returns true, even after a
        /// cancel. When hasBeyond1015System is set, a row's currentMedias is used; otherwise its
        /// CurTracks.
        /// </summary>
        private bool CalSelectTrackTotalSize(AsyncTask sender, object userState)
        {
            // This runs on an AsyncTask thread, not the UI thread. totalSize and totalSelectCount
            // are reset first and read later by CalSelectTrackSizeFinished and OnEndChecked, so a
            // cancelled run leaves partial totals until the next run completes.
            totalSize = 0;
            totalSelectCount = 0;
            // A track counts once even when several checked playlists hold it. For example, two
            // checked playlists that share one 5 MB track add 5 MB and a count of 1, not 10 MB and
            // 2.
            Dictionary<object, object> alreadyAddedMetadataFile = new Dictionary<object, object>();
            foreach (iTunesResListItem item in lvPlayList.Items)
            {
                if (sender.IsCancelled)
                {
                    break;
                }
                if (item.Checked)
                {
                    if (Global.hasBeyond1015System)
                    {
                        foreach (var track in item.currentMedias)
                        {
                            if (sender.IsCancelled)
                            {
                                break;
                            }

                            if (!alreadyAddedMetadataFile.ContainsKey(track))
                            {

                                totalSize += track.Size;
                                totalSelectCount++;
                                alreadyAddedMetadataFile.Add(track, null);
                            }
                        }


                        // When currentMedias exists but is empty, the size falls back to
                        // CurTracks. If currentMedias is null, the foreach above throws before
                        // this point is reached.
                        if (item.currentMedias != null && item.currentMedias.Count == 0)
                        {

                            foreach (var track in item.CurTracks)
                            {
                                if (sender.IsCancelled)
                                    break;
                                if (!alreadyAddedMetadataFile.ContainsKey(track))
                                {

                                    totalSize += track.Size;
                                    totalSelectCount++;
                                    alreadyAddedMetadataFile.Add(track, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var track in item.CurTracks)
                        {
                            if (sender.IsCancelled)
                            {
                                break;
                            }
                            if (!alreadyAddedMetadataFile.ContainsKey(track))
                            {

                                totalSize += track.Size;
                                totalSelectCount++;
                                alreadyAddedMetadataFile.Add(track, null);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the Entire library box to Checked, Indeterminate or Unchecked from the row checks.
        /// With no rows, allChecked equals Count, since both are 0, so the box shows Checked.
        /// </summary>
        void SetSelectAllStatus()
        {
            int allChecked = 0;
            foreach (iTunesResListItem item in lvPlayList.Items)
            {
                if (item.Checked)
                    allChecked++;
            }
            if (allChecked == lvPlayList.Items.Count)
            {
                rbEntirelibrary.CheckState = CheckState.Checked;
            }
            else if (allChecked > 0)
            {
                rbEntirelibrary.CheckState = CheckState.Indeterminate;
            }
            else
            {
                rbEntirelibrary.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// The completion callback for both the size-only task and the initial load task. The
        /// finally block re-enables the combo and ends the loading state on every return path.
        /// </summary>
        void CalSelectTrackSizeFinished(object sender, SyncCompletedEventArgs e)
        {
            try
            {
                // A cancelled run must not refresh the labels, because the run that replaced it
                // will do so. EndCalSize in the finally block still runs, so the list and checkbox
                // are re-enabled.
                if (CalSizeTask != null && CalSizeTask.IsCancelled)
                    return;
                // While device info is not yet loaded, the labels are left as they were.
                if (device.DeviceInfo.SyncState != SyncState.Success)
                    return;
                // Storage info is loaded synchronously when it is neither loaded nor loading,
                // because AvailableSize below reads it. A load already in Progress is not awaited,
                // so AvailableSize may read values that are not yet final.
                if (device.StorageInfos.SyncState != SyncState.Success
                   && device.StorageInfos.SyncState != SyncState.Progress)
                    device.StorageInfos.Load(null, null).WaitDone();
                
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    // Library types other than iTunes get a count-only message. The size text is
                    // shown only for the iTunes library or when hasBeyond1015System is off.
                    if (Global.hasBeyond1015System && LibraryMgrHelper.libraryType!= LibraryType.iTunes)
                    {
                        // The count shown is totalTasks, which includes duplicates, while
                        // labInfo's visibility below depends on the de-duplicated
                        // totalSelectCount. The resource key switches to the singular form when
                        // the count is exactly 1.
                        string title = totalTasks == 1 ? "INF_SelectedOneItemInfoForNoiTunes" : "INF_SelectedItemInfoForNoiTunes";
                        labInfo.Text = string.Format(ML.GetText(title, "{0} items selected"),totalTasks);
                    }
                    else
                    {
                        labInfo.Text = string.Format(ML.GetText("INF_SelectedItemInfo", "{0} items selected, {1}"), totalTasks, Global.GetFileSizeStr(totalSize));
                    }

                    // AvailableSize is evaluated again here, inside the log message.
                    Loger.WriteLine(string.Format("TrasferiTunesMediasToDevicePage CalSelectTrackSizeFinished MediaTotalSize ={0},DeviceAvailableSize ={1}, preleftSize =  52428800", totalSize, AvailableSize), LogLevel.Info);
                    labInfo.Visible = totalSelectCount > 0;
                    // The warning threshold adds 500 * 1024 * 1024 / 10 bytes, which is 52,428,800
                    // (50 MB), to the selected size before comparing with free space. The
                    // arithmetic is done in int and only then widened to long, so raising the
                    // reserve past about 2 GB would overflow before the addition.
                    if ((totalSize + 500 * 1024 * 1024 / 10) > AvailableSize)
                    {
                        lblTips.Visible = true;                                               
                    }
                    else
                    {
                        lblTips.Visible = false; 
                    }
                }));

 
            }
            finally
            {
                cbDeviceLists.Enabled = true;
                EndCalSize();
            }         
               
        }
        #endregion
        #region private method
        /// <summary>
        /// Must run on the UI thread, which is why InitDataCallBack wraps it in SafeInvoke. The
        /// handler is removed before being added back, so it stays attached exactly once, and the
        /// finally block restores it even if setting Checked throws.
        /// </summary>
        private void CheckAllPlaylist(bool bcheck)
        {
            try
            {
                // The ItemCheck handler is detached while items are checked in bulk, so one size
                // recalculation is not started per item. Callers start a single run afterwards.
                lvPlayList.ItemCheck -= new GCustomListItemCheckEventHandler(lvPlayList_ItemCheck);
                lvPlayList.BeginUpdate();
                foreach (iTunesResListItem item in lvPlayList.Items)
                {
                    item.Checked = bcheck;
                }
            }
            finally
            {
                lvPlayList.ItemCheck += new GCustomListItemCheckEventHandler(lvPlayList_ItemCheck);
                lvPlayList.EndUpdate();
            }
        }

        /// <summary>
        /// Nothing is cached. Each read sums whatever StorageInfos holds at that moment, which
        /// CalSelectTrackSizeFinished tries to load first.
        /// </summary>
        public long AvailableSize
        {
            get
            {
                // iOS and platform value 128 count internal memory and card. Other platforms also
                // add ExternalCard.
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS 
                    || (int)device.Connection.DeviceInfo.OSPlatform == 128)
                {
                    return device.StorageInfos.Memory.Available + device.StorageInfos.Card.Available;
                }
                else
                {
                    // On the non-iOS branch, every storage figure is logged before the sum is
                    // returned.
                    Loger.WriteLine(string.Format("Andrice Device Memory.Total ={0}; Memory.Available = {1}; ExternalCard.Total = {2},ExternalCard.Available = {3},Card.Total={4},Card.Available={5}", device.StorageInfos.Memory.Total, device.StorageInfos.Memory.Available, device.StorageInfos.ExternalCard.Total, device.StorageInfos.ExternalCard.Available, device.StorageInfos.Card.Total, device.StorageInfos.Card.Available), LogLevel.Info);
                    return device.StorageInfos.Memory.Available + device.StorageInfos.ExternalCard.Available + device.StorageInfos.Card.Available;
                }
            }
        }

        #endregion
        #region DeviceInfo
        /// <summary>
        /// When the current device finishes connecting, its display name is reloaded on the UI
        /// thread.
        /// </summary>
        void OnDeviceEndConnected(object sender, EventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                LoadDeviceInfo();
            }));
        }

        /// <summary>
        /// Handlers are stored in the control's Events list under EVENT_CLOSE instead of in a
        /// delegate field.
        /// </summary>
        public event EventHandler Close
        {
            add { Events.AddHandler(EVENT_CLOSE, value); }
            remove { Events.RemoveHandler(EVENT_CLOSE, value); }
        }

        /// <summary>
        /// Raises Close with this page as the sender; nothing happens when no handler is attached.
        /// </summary>
        public void OnClose()
        {
            EventHandler evt = Events[EVENT_CLOSE] as EventHandler;
            if (evt != null)
                evt(this, new EventArgs());
        }

        private void devInfo_Changed(object sender, EventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(LoadDeviceInfo));
        }

        /// <summary>
        /// Shows the device name once the info is loaded, and otherwise starts a load whose
        /// callback comes back here.
        /// </summary>
        private void LoadDeviceInfo()
        {
            IDeviceInfo devInfo = device.DeviceInfo;
            if (devInfo == null)
                return;
            // Once loaded, the name is shown and Changed is subscribed exactly once, by removing
            // the handler before adding it. Otherwise OnLoadDeviceInfo calls back here after the
            // load.
            if (devInfo.SyncState == SyncState.Success)
            {
                LoadDeviceInfo(devInfo);
                device.DeviceInfo.Changed -= devInfo_Changed;
                device.DeviceInfo.Changed += devInfo_Changed;
                return;
            }
            device.DeviceInfo.Changed -= devInfo_Changed;
            devInfo.Load(OnLoadDeviceInfo, null);
        }

        /// <summary>
        /// Only a successful load re-enters LoadDeviceInfo, which then sees Success and subscribes
        /// to Changed. After a failed load the label is left as it was.
        /// </summary>
        private void OnLoadDeviceInfo(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
                this.SafeInvoke(new MethodInvoker(LoadDeviceInfo));
        }

        private void LoadDeviceInfo(IDeviceInfo devInfo)
        {
            labCustomerName.Text = devInfo.DisplayName;
        }
        #endregion
        #region Sync
        /// <summary>
        /// Device returns the current device field, so the check always targets the device chosen
        /// last.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            // Transfer begins only after the device check. OnEndChecked decides whether to stop,
            // close the owner so it can be fixed, or start the sync.
            DeviceManagerUtil.IsiPodNeedFix(Device, OnStartCheck, OnEndChecked, owner , false);
        }

        /// <summary>
        /// imgFixLoading lies over the button area, covering Transfer while the device check runs.
        /// </summary>
        private void OnStartCheck(object sender, EventArgs e)
        {
            imgFixLoading.Visible = true;
        }

        /// <summary>
        /// SafeBeginInvoke queues the decision on the UI thread without blocking the caller of this
        /// callback.
        /// </summary>
        private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                switch (result)
                {
                    case DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        imgFixLoading.Visible = false;
                        // This uses the same 50 MB reserve as the warning label but compares with
                        // >=, so a selection that exactly fills the space less the reserve shows
                        // only a warning yet is refused here.
                        if ((totalSize + 500 * 1024 * 1024 / 10) >= AvailableSize)
                        {
                            // For example, with 1,000,000,000 bytes free, a selection of
                            // 947,571,200 bytes plus the 52,428,800-byte reserve reaches exactly
                            // 1,000,000,000 and lands here.
                            MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                            return;
                        }

                        int quota;
                        // The trial quota is checked with the de-duplicated selection count (each song
                        // copied is charged as it is put). If it is refused, the sync does not start.
                        if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), totalSelectCount, out quota, this, "iTunestoDevice"))
                        {
                            return;
                        }
                        // Switches to the progress view and starts the first playlist upload.
                        SyncStartUpdateUI();
                        break;
                    case DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        // ShowFixForm lets the owner know, after closing, that the fix flow should
                        // follow.
                        this.ShowFixForm = true;
                        this.owner.Close();
                        return;
                    case DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        imgFixLoading.Visible = false;
                        return;
                    default:
                        break;
                }

            }));

        }

        /// <summary>
        /// Set to true only in the NeedFixingAndYes case, just before the owner is closed.
        /// </summary>
        public bool ShowFixForm { get; set; }

        /// <summary>
        /// The order matters. The de-duplication data is loaded for the device, the bar maximum is
        /// set before any progress callback can arrive, and isCanceled is cleared before StartSync,
        /// which would otherwise return at once.
        /// </summary>
        private void SyncStartUpdateUI()
        {
            mediaDpUtil.InitExistsMedias(device, null);
            lblCaption.Text = ML.GetText("INF_Waiting", "Waiting");
            lblCaption.Visible = true;
            labStatus.Visible = false;
            // The caption sits Global.Adjust(10) above the progress bar, with the file name on the
            // same row.
            lblCaption.Top = progressBar.Top - Global.Adjust(10) - lblCaption.Height;
            labFileName.Top = lblCaption.Top;
            SetTotalProgress();
            btnCancel.Visible = true;
            BtnOk.Visible = false;
            btnSync.Visible = false;
            pnlProgress.Visible = true;
            progressBar.Visible = true;
            pnlSelect.Visible = false;
            cbDeviceLists.Enabled = false;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android ? "TransferFileAnimate" : "TransferFileAnimate";
            lvPlayList.Enabled = false;
            isCanceled = false;
            StartSync();
        }

        /// <summary>
        /// Registered copies always pass. For unregistered copies, the counter stored under the
        /// Media key must be above zero; the 10 and 0 set here are replaced, because the callee
        /// must assign out arguments.
        /// </summary>
        private bool TrialCountCheck()
        {
            bool ret = true;
            if (!RegisterHelper.Registered)
            {
                int quota = 10;
                int counter = 0;
                RegisterHelper.GetValue(RegisterHelper.GetCurrentKey("Media"), out quota, out counter);
                if (counter <= 0)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Started from SyncStartUpdateUI and then from SingleSyncedHandler after each playlist. On
        /// each call it uploads at most one row.
        /// </summary>
        private void StartSync()
        {

            // Unregistered copies stop when the trial counter is zero or less. This is checked
            // before each playlist, so a run can end part-way through.
            if (!TrialCountCheck())
            {
                SyncedALLFinished();
                return;
            }
            // This local hides the field. Only the assignment below updates this.curSyncItem,
            // which cancel and progress read, so it keeps the last row that was started.
            iTunesResListItem curSyncItem = null;

            if (isCanceled)
            {
                return;
            }

            // Playlists upload one at a time. SingleSyncedHandler calls back here after each one
            // finishes, and the next checked row still Waiting or Canceled is picked. When none is
            // left, the run ends.
            foreach (iTunesResListItem item in lvPlayList.Items)
            {
                if (item.Checked)
                {
                    // A row left Canceled by an earlier run is picked again, so pressing Transfer
                    // after a cancel resumes with it.
                    if (item.ItemStatus == SyncStatus.Waiting || item.ItemStatus == SyncStatus.Canceled)
                    {
                        curSyncItem = item;
                        break;
                    }
                }
            }
            if (curSyncItem != null)
            {
                this.curSyncItem = curSyncItem;
                deviceStorageUtil.ReGetDeviceStorage(device);
                // syncedMedias is shared by reference across playlists, so a track already sent
                // for an earlier playlist can be recognised later.
                curSyncItem.UploadMediasToDevice(ref syncedMedias, SingleSyncedHandler, UpdateProgressBar);
                curSyncItem.EnsureVisible();
            }
            else
            {
                SyncedALLFinished();
            }
        }

        /// <summary>
        /// The completion result e is not inspected; the chain moves on to the next row in either
        /// case.
        /// </summary>
        void SingleSyncedHandler(object sender, SyncCompletedEventArgs e)
        {
            StartSync();
        }


        /// <summary>
        /// Called after every check change, after loading and before a sync starts, so that the bar
        /// maximum and totalTasks follow the current checks.
        /// </summary>
        void SetTotalProgress()
        {
            int total = 0;
            foreach (iTunesResListItem item in lvPlayList.Items)
            {
                if (item.Checked)
                {
                    total += item.TraksCount;
                }
            }
            // totalTasks counts tracks across all checked rows, duplicates included. This differs
            // from totalSelectCount, which removes duplicates, and it is the maximum of the
            // progress bar.
            totalTasks = progressBar.Maximum = total;
        }

        /// <summary>
        /// Adds FailCount over every row, checked or not. SyncedALLFinished uses the result to
        /// choose its closing message.
        /// </summary>
        int GetSyncFailCount()
        {
            int ret = 0;
            foreach (iTunesResListItem item in lvPlayList.Items)
            {
                ret += item.FailCount;
            }
            return ret;
        }

        /// <summary>
        /// Each callback advances the bar by one and shows the file name that curSyncItem is
        /// uploading.
        /// </summary>
        private void UpdateProgressBar(object sender, EventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                // After a cancel, late progress callbacks are ignored, so they cannot bring the
                // progress panel back over the cancelled state.
                if (!isCanceled)
                {
                    // Progress is capped at Maximum, so callbacks beyond the expected track count
                    // do not throw.
                    if (progressBar.Value < progressBar.Maximum)
                        progressBar.Value++;
                    labStatus.Visible = false;
                    progressBar.Visible = true;
                    // The caption reads, for example, "Syncing 3/12 items:", which is the bar's
                    // Value over its Maximum.
                    lblCaption.Text = string.Format(ML.GetText("INF_SyncingEx", "Syncing {0}/{1} items:"), progressBar.Value, progressBar.Maximum);
                    lblCaption.Visible = labFileName.Visible = true;
                
                    labFileName.Text = curSyncItem.SyncingFileName;
                }
            }));
        }

        /// <summary>
        /// Switches to the finished view. The success message is shown only when GetSyncFailCount
        /// is 0; otherwise the generic Completed text is used.
        /// </summary>
        private void SyncedALLFinished()
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                btnCancel.Visible = false;
                btnSync.Visible = false;
                BtnOk.Visible = true;
                imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android ? "imgAndroidtransferFinished" : "imgIostransferFinished";
                if (GetSyncFailCount() == 0)
                {
                    string tip = string.Format(ML.GetText("INF_TransferToDeviceSuccess", "Your {0} music files have been transferred to your device successfully."), Global.libraryAppName);
                    labStatus.Text = tip;
                }
                else
                {
                    labStatus.Text = ML.GetText("INF_SyncFinished", "Completed");
                }
                labStatus.Visible = true;
                progressBar.Visible = false;
                lblCaption.Visible = labFileName.Visible = false;
                lvPlayList.Enabled = true;
                // The caption is centred vertically in pnlProgress, undoing the offset set in
                // SyncStartUpdateUI.
                lblCaption.Top = (pnlProgress.Height - lblCaption.Height) / 2;
                cbDeviceLists.Enabled = true;
            }));
        }
        /// <summary>
        /// Cancels only the row most recently started, if there is one.
        /// </summary>
        private void CancelSync()
        {
            if (curSyncItem != null)
                curSyncItem.CancelSync();
        }
        #endregion
        #region comm event
        /// <summary>
        /// A single check change starts a new size run, which cancels any run still going, and
        /// resets the bar maximum through ResetDefault.
        /// </summary>
        private void lvPlayList_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            RunCalSelectTracksTotalSizeTask();
            // ResetDefault leaves a finished or cancelled transfer view, so any change to the
            // checks brings back the selection panel.
            ResetDefault();
        }

        /// <summary>
        /// Finds the device whose display name matches the combo text; the first match wins. The
        /// subscriptions move off the old device before device is replaced.
        /// </summary>
        private void cbDeviceLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (var item in DeviceManager.Devices)
            {
                if (item.DeviceInfo.DisplayName.CompareTo(cbDeviceLists.Text) == 0)
                {
                    ((IDeviceConnectionEvents)this.device.Connection).EndConnected -= new DeviceConnectingEventHandler(OnDeviceEndConnected);
                    device.DeviceInfo.Changed -= devInfo_Changed;
                    this.device = item;
                    ((IDeviceConnectionEvents)this.device.Connection).EndConnected += new DeviceConnectingEventHandler(OnDeviceEndConnected);
                    device.DeviceInfo.Changed += devInfo_Changed;
                    cbDeviceLists.Enabled = false;
                    // When the user declines to connect an offline device, Close is raised, but
                    // the reload below still runs for that device.
                    if (!device.Connection.IsOnline && !ConnectForm.ShowConnect(this, ref device))
                    {
                        this.OnClose();
                    }

                    InitData(device);
                    // BeginCalSize is called on the UI thread to show the loading panel before
                    // InitDataEx recalculates for the new device.
                    BeginCalSize();
                    // Because playlistInited is already set, this run only points the existing
                    // rows at the new device and then recalculates the size.
                    InitDataEx();
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the bar value and restores the device image, then shows the selection panel with
        /// only Transfer visible.
        /// </summary>
        private void ResetDefault()
        {
            progressBar.Value = 0;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android 
                ? "ImgAndroidPhone" 
                : "imgIOSPhone";
        
            pnlSelect.Visible = true;
            pnlProgress.Visible = false;
            btnSync.Visible = true;
            btnCancel.Visible = BtnOk.Visible = false;
            SetTotalProgress();
        }

        public IMobileDevice Device
        {
            get
            {
                return device;
            }
        }

        /// <summary>
        /// The loading panel is shown before the load task starts, so the list stays covered until
        /// CalSelectTrackSizeFinished calls EndCalSize.
        /// </summary>
        private void TransferiTunesMediasToDevicePage_Load(object sender, EventArgs e)
        {
            imgFixLoading.Visible = false;
            BeginCalSize();
            InitDataEx();
        }

        /// <summary>
        /// CalSizeTask is assigned before Start. InitDataCallBack passes this same field to
        /// CalSelectTrackTotalSize, so a cancel of this task also stops the inline size loop.
        /// </summary>
        private void InitDataEx()
        {
            CalSizeTask = new AsyncTask(InitDataCallBack, null, CalSelectTrackSizeFinished, null);
            CalSizeTask.Start();
        }

        /// <summary>
        /// The first run fills the list: under hasBeyond1015System from the library manager, adding
        /// the iTunes playlists too for iTunesCommon, and otherwise from the iTunes library alone.
        /// </summary>
        private bool InitDataCallBack(AsyncTask sender, object userState)
        {
            if (!playlistInited)
            {
                if (Global.hasBeyond1015System)
                {
                    initLibraryMediaData();
                    
                    if (LibraryMgrHelper.libraryType == LibraryType.iTunesCommon)
                    {
                        this.InitAlliTunesLibraryChildNodes();
                    }
                }
                else
                {
                    this.InitAlliTunesLibraryChildNodes();
                }
                // This runs on the AsyncTask thread, and the rows are checked on the UI thread so
                // they match the "Entire library" box, which is checked by default. playlistInited
                // keeps the load to once; later calls only retarget the existing rows to the
                // current device.
                this.SafeInvoke(new MethodInvoker(() => { CheckAllPlaylist(rbEntirelibrary.Checked); }));
                playlistInited = true;
            }
            else
            {
                // Each row is pointed at the current device without being rebuilt.
                foreach (iTunesResListItem item in lvPlayList.Items)
                {
                    item.DestDevice = this.device;
                }
            }

            // The size is computed inline on this same task, passing CalSizeTask so that a cancel
            // is seen. CalSelectTrackSizeFinished then runs once for both steps.
            CalSelectTrackTotalSize(CalSizeTask, null);
            SetTotalProgress();

            return true;
        }



        /// <summary>
        /// Does nothing unless the user answers Yes. After a cancel the progress panel stays up
        /// showing Canceled, and Transfer is visible again.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (MsgBox.ShowQuestion(ML.GetText("INF_ASKCancel", "Are your Cancel?")) != DialogResult.Yes)
            {
                return;
            }
            if (curSyncItem != null)
            {
                curSyncItem.CancelSync();
            }
            // With this flag set, a later SingleSyncedHandler call makes StartSync return without
            // picking the next row and without showing the finished view.
            isCanceled = true;
            labStatus.Text = ML.GetText("INF_TransferCanced", "Canceled");
            labStatus.Visible = true;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android ? "ImgAndroidPhone" : "imgIOSPhone";
            progressBar.Visible = false;
            btnSync.Visible = true;
            BtnOk.Visible = false;
            btnCancel.Visible = false;
            lvPlayList.Enabled = true;
            lblCaption.Visible = labFileName.Visible = false;
            lblCaption.Top = (pnlProgress.Height - lblCaption.Height) / 2;
            cbDeviceLists.Enabled = true;
        }

        /// <summary>
        /// Keeps the file name directly right of the caption, filling the rest of pnlLeft's width
        /// as the caption's text changes.
        /// </summary>
        private void lblCaption_SizeChanged(object sender, EventArgs e)
        {
            labFileName.Width = pnlLeft.Width - lblCaption.Width;
            labFileName.Left = lblCaption.Right;
        }

        #endregion

        /// <summary>
        /// btnCancel is visible only while a transfer view is active, so only then does closing ask
        /// for confirmation first.
        /// </summary>
        private void TransferiTunesMediasToDevicePage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing while a transfer is running asks first. The current item is cancelled only
            // when the window actually closes.
            if (btnCancel.Visible && MsgBox.ShowQuestion(ML.GetText("INF_ASKCancel", "Are your Cancel?")) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }

            if (this.curSyncItem != null)
            {
                curSyncItem.CancelSync();
            }
        }

        /// <summary>
        /// The rows follow the box's new state with ItemCheck detached. Afterwards one size run and
        /// one progress total are started for the whole change.
        /// </summary>
        private void rbEntirelibrary_Click(object sender, EventArgs e)
        {
            if (rbEntirelibrary.Checked)
            {
                CheckAllPlaylist(true);
            }
            else
            {
                CheckAllPlaylist(false);
            }
            RunCalSelectTracksTotalSizeTask();

            SetTotalProgress();
            
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer container for components; Dispose disposes it when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GPanel pnlTop;
        private GImage gImage1;
        private GButton btnSync;
        private GLabel labCustomerName;
        private GImage imgPhone;
        private GLabel labInfo;
        private GLabel lblTips;
        private GPanel pnlLeft;
        private GCustomListView lvPlayList;
        private GImage imgSpiteLine;
        private GLabel lbEntirelibrary;
        private GPanel pnlBk;
        private GImage imgAnimate;
        private GComboBox cbDeviceLists;
        private GProgressBar progressBar;
        private GPanel pnlProgress;
        private GPanel pnlSelect;
        private GButton BtnOk;
        private GButton btnCancel;
        private GHtmlLabel lblCaption;
        private GLabel labFileName;
        private GLabel labStatus;
        private GCheckBox rbEntirelibrary;
        private GLabel lbTitle;
        private GImage imgFixLoading;

        /// <summary>
        /// The DeviceManager events are static and keep a reference to this control through its
        /// handlers, so they are detached when the control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeviceManager.DeviceInserted -= DeviceManager_DeviceInserted;
                DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. pnlProgress and pnlSelect share one position and size and are toggled
        /// in code. BtnOk, btnSync and btnCancel share one spot. The Entire library box starts
        /// checked, and Transfer starts disabled until the first size run ends.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTop = new GPanel();
            this.imgPhone = new GImage();
            this.gImage1 = new GImage();
            this.labCustomerName = new GLabel();
            this.pnlLeft = new GPanel();
            this.imgSpiteLine = new GImage();
            this.lvPlayList = new GCustomListView();
            this.pnlBk = new GPanel();
            this.imgAnimate = new GImage();
            this.pnlProgress = new GPanel();
            this.progressBar = new GProgressBar();
            this.lblCaption = new GHtmlLabel();
            this.labFileName = new GLabel();
            this.labStatus = new GLabel();
            this.pnlSelect = new GPanel();
            this.lbEntirelibrary = new GLabel();
            this.rbEntirelibrary = new GCheckBox();
            this.cbDeviceLists = new GComboBox();
            this.lbTitle = new GLabel();
            this.btnSync = new GButton();
            this.labInfo = new GLabel();
            this.lblTips = new GLabel();
            this.BtnOk = new GButton();
            this.btnCancel = new GButton();
            this.imgFixLoading = new GImage();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.pnlBk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).BeginInit();
            this.pnlProgress.SuspendLayout();
            this.pnlSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.Transparent;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.imgPhone);
            this.pnlTop.GControls.Add(this.gImage1);
            this.pnlTop.GControls.Add(this.labCustomerName);
            this.pnlTop.GControls.Add(this.pnlLeft);
            this.pnlTop.GControls.Add(this.cbDeviceLists);
            this.pnlTop.GControls.Add(this.lbTitle);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(748, 404);
            // 
            // imgPhone
            // 
            this.imgPhone.ErrorImage = null;
            this.imgPhone.InitialImage = null;
            this.imgPhone.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.imgPhone.Location = new System.Drawing.Point(535, 39);
            this.imgPhone.Name = "imgPhone";
            this.imgPhone.Size = new System.Drawing.Size(160, 300);
            this.imgPhone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgPhone.SkinName = "TransferFileAnimate";
            this.imgPhone.TabIndex = 2;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(429, 141);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(82, 93);
            this.gImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "imgTransfer";
            // 
            // labCustomerName
            // 
            this.labCustomerName.AutoHeight = true;
            this.labCustomerName.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labCustomerName.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.labCustomerName.Location = new System.Drawing.Point(494, 354);
            this.labCustomerName.Name = "labCustomerName";
            this.labCustomerName.Size = new System.Drawing.Size(251, 17);
            this.labCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.GControls.Add(this.imgSpiteLine);
            this.pnlLeft.GControls.Add(this.lvPlayList);
            this.pnlLeft.GControls.Add(this.pnlBk);
            this.pnlLeft.GControls.Add(this.pnlProgress);
            this.pnlLeft.GControls.Add(this.pnlSelect);
            this.pnlLeft.Location = new System.Drawing.Point(44, 33);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(357, 353);
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.Location = new System.Drawing.Point(2, 56);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(350, 2);
            this.imgSpiteLine.SkinName = "imgHLine";
            this.imgSpiteLine.TabIndex = 5;
            // 
            // lvPlayList
            // 
            this.lvPlayList.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.lvPlayList.BackgroundSkin = "ListBox";
            this.lvPlayList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvPlayList.CheckBoxes = true;
            this.lvPlayList.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lvPlayList.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.FrameSelectionBorderColor = System.Drawing.Color.Transparent;
            this.lvPlayList.FrameSelectionFillColor = System.Drawing.Color.Transparent;
            this.lvPlayList.GridLines = ListViewGridLines.Horizontal;
            this.lvPlayList.GridLinesColor = System.Drawing.Color.White;
            this.lvPlayList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvPlayList.HighlightBackColor = System.Drawing.Color.Transparent;
            this.lvPlayList.HighlightForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.HighlightNoFocusBackColor = System.Drawing.Color.Transparent;
            this.lvPlayList.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.HotlightBackColor = System.Drawing.Color.FromArgb(247, 250, 253);
            this.lvPlayList.InsertMarkColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.LineScroll = false;
            this.lvPlayList.Location = new System.Drawing.Point(4, 60);
            this.lvPlayList.Name = "lvPlayList";
            this.lvPlayList.ScrollBars = GScrollBars.Vertical;
            this.lvPlayList.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvPlayList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvPlayList.Size = new System.Drawing.Size(350, 289);
            this.lvPlayList.TabIndex = 2;
            this.lvPlayList.TabStop = false;
            this.lvPlayList.ItemCheck += new GCustomListItemCheckEventHandler(this.lvPlayList_ItemCheck);
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.imgAnimate);
            this.pnlBk.Location = new System.Drawing.Point(86, 102);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(179, 169);
            this.pnlBk.TabIndex = 8;
            // 
            // imgAnimate
            // 
            this.imgAnimate.Location = new System.Drawing.Point(30, 26);
            this.imgAnimate.Name = "imgAnimate";
            this.imgAnimate.Size = new System.Drawing.Size(116, 116);
            this.imgAnimate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgAnimate.SkinName = "LoadingAnimate";
            // 
            // pnlProgress
            // 
            this.pnlProgress.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pnlProgress.GControls.Add(this.progressBar);
            this.pnlProgress.GControls.Add(this.lblCaption);
            this.pnlProgress.GControls.Add(this.labFileName);
            this.pnlProgress.GControls.Add(this.labStatus);
            this.pnlProgress.Location = new System.Drawing.Point(1, 1);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(355, 55);
            this.pnlProgress.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(3, 41);
            this.progressBar.Name = "progressBar";
            this.progressBar.NewStyle = true;
            this.progressBar.ShowPercent = false;
            this.progressBar.Size = new System.Drawing.Size(338, 5);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 5;
            this.progressBar.TabStop = false;
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.lblCaption.Location = new System.Drawing.Point(3, 19);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(73, 17);
            this.lblCaption.TabIndex = 10;
            this.lblCaption.TabStop = true;
            this.lblCaption.Text = "gHtmlLabel1";
            this.lblCaption.Visible = false;
            this.lblCaption.SizeChanged += new System.EventHandler(this.lblCaption_SizeChanged);
            // 
            // labFileName
            // 
            this.labFileName.AutoEllipsis = true;
            this.labFileName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labFileName.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labFileName.Location = new System.Drawing.Point(82, 19);
            this.labFileName.Name = "labFileName";
            this.labFileName.Size = new System.Drawing.Size(256, 17);
            this.labFileName.TabIndex = 11;
            this.labFileName.Text = "Sync iTunes to Your Device";
            this.labFileName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labFileName.Visible = false;
            // 
            // labStatus
            // 
            this.labStatus.AutoEllipsis = true;
            this.labStatus.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labStatus.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labStatus.Location = new System.Drawing.Point(8, 9);
            this.labStatus.Name = "labStatus";
            this.labStatus.Size = new System.Drawing.Size(334, 41);
            this.labStatus.TabIndex = 12;
            this.labStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSelect
            // 
            this.pnlSelect.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pnlSelect.GControls.Add(this.lbEntirelibrary);
            this.pnlSelect.GControls.Add(this.rbEntirelibrary);
            this.pnlSelect.Location = new System.Drawing.Point(1, 1);
            this.pnlSelect.Name = "pnlSelect";
            this.pnlSelect.Size = new System.Drawing.Size(355, 55);
            // 
            // lbEntirelibrary
            // 
            this.lbEntirelibrary.AutoSize = true;
            this.lbEntirelibrary.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbEntirelibrary.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.lbEntirelibrary.Location = new System.Drawing.Point(30, 20);
            this.lbEntirelibrary.Name = "lbEntirelibrary";
            this.lbEntirelibrary.Size = new System.Drawing.Size(82, 17);
            this.lbEntirelibrary.TabIndex = 6;
            this.lbEntirelibrary.Text = "Entire library";
            // 
            // rbEntirelibrary
            // 
            this.rbEntirelibrary.AutoSize = true;
            this.rbEntirelibrary.Checked = true;
            this.rbEntirelibrary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rbEntirelibrary.Location = new System.Drawing.Point(7, 19);
            this.rbEntirelibrary.Name = "rbEntirelibrary";
            this.rbEntirelibrary.Size = new System.Drawing.Size(21, 21);
            this.rbEntirelibrary.TabStop = true;
            this.rbEntirelibrary.Click += new System.EventHandler(this.rbEntirelibrary_Click);
            // 
            // cbDeviceLists
            // 
            this.cbDeviceLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceLists.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbDeviceLists.Location = new System.Drawing.Point(525, 351);
            this.cbDeviceLists.Name = "cbDeviceLists";
            this.cbDeviceLists.Size = new System.Drawing.Size(187, 24);
            this.cbDeviceLists.TabStop = true;
            this.cbDeviceLists.Visible = false;
            this.cbDeviceLists.SelectedIndexChanged += new System.EventHandler(this.cbDeviceLists_SelectedIndexChanged);
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lbTitle.Location = new System.Drawing.Point(46, 10);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(167, 17);
            this.lbTitle.TabIndex = 3;
            this.lbTitle.Text = "Select a playlist to transfer";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnSync
            // 
            this.btnSync.BackgroundSkin = "BlueButton";
            this.btnSync.Enabled = false;
            this.btnSync.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSync.Location = new System.Drawing.Point(596, 425);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(120, 31);
            this.btnSync.Text = "sync";
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labInfo.Location = new System.Drawing.Point(45, 409);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(484, 13);
            this.labInfo.TabIndex = 1;
            this.labInfo.Text = "Sync iTunes to Your Device";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labInfo.Visible = false;
            // 
            // lblTips
            // 
            this.lblTips.AutoHeight = true;
            this.lblTips.ForeColor = System.Drawing.Color.Red;
            this.lblTips.Location = new System.Drawing.Point(45, 431);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(505, 13);
            this.lblTips.TabIndex = 2;
            this.lblTips.Text = "The selected files may use up all the space on your device. Do you want to transfer anyway?";
            this.lblTips.Visible = false;
            // 
            // BtnOk
            // 
            this.BtnOk.BackgroundSkin = "BlueButton";
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.BtnOk.Location = new System.Drawing.Point(596, 425);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(120, 31);
            this.BtnOk.TabIndex = 8;
            this.BtnOk.Text = "Ok";
            this.BtnOk.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "BlueButton";
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.Location = new System.Drawing.Point(596, 425);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 31);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // imgFixLoading
            // 
            this.imgFixLoading.BackColor = System.Drawing.Color.FromArgb(49, 182, 255);
            this.imgFixLoading.Location = new System.Drawing.Point(595, 423);
            this.imgFixLoading.Name = "imgFixLoading";
            this.imgFixLoading.Size = new System.Drawing.Size(121, 33);
            this.imgFixLoading.SkinName = "loadingAnimateEx";
            this.imgFixLoading.Visible = false;
            // 
            // TransferiTunesMediasToDevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.btnSync);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.lblTips);
            this.GControls.Add(this.BtnOk);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.imgFixLoading);
            this.Name = "TransferiTunesMediasToDevicePage";
            this.Size = new System.Drawing.Size(748, 480);
            this.Load += new System.EventHandler(this.TransferiTunesMediasToDevicePage_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).EndInit();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.pnlSelect.ResumeLayout(false);
            this.pnlSelect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
