/*
 * Compares a connected device's media with the desktop library and copies the differences into it,
 * in two stages. StartMatch loads the device media, then the playlists, then runs
 * DeviceMediasMatchTask. Each asynchronous callback is marshalled to the UI thread and moves the
 * private State property forward; its setter swaps the header page, button text, device image and
 * row checkability. After a scan, RefreshUI fills one list row per category plus a playlist row,
 * and StartTrans turns the checked rows into export items for a BatchExportTask. The single
 * button's meaning follows State, and a Close event tells the host to dismiss the control.
 */
namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Drawing;
    using ZALRELIN.Device;
    using DORLAVIO.Localization;
    using TunesGo.DeviceRes.MediaCommon;
    using ZALRELIN.UI.Main;
    using DORLAVIO.Ctrls;
    using static DORLAVIO.Ctrls.GHeader;
    using System.ComponentModel;

    /// <summary>
    /// Hosts the device image, a paged header (progress, cancel, finished and activation-finished
    /// pages) and the category list. The state field and the task fields are shared by all
    /// callbacks, which read them on the UI thread through SafeInvoke.
    /// </summary>
    [ToolboxItem(true)]
    public class MatchCopyControl : GUserControl
    {
        /// <summary>
        /// Phases of the scan/copy cycle. Assigning a value through the State property updates the
        /// UI; assigning the state field directly changes only the phase.
        /// </summary>
        private enum ScanCopyState
        {
            /// <summary>
            /// The state field holds this value from construction until the first StartMatch,
            /// because it is the enum's first member; the setter has no case for it.
            /// </summary>
            Init,
            /// <summary>
            /// 正在扫描，以及完成
            /// </summary>
            Matching,
            /// <summary>
            /// Scan succeeded. The setter redirects to MatchedEmpty when no row needs transfer, so
            /// a state that stays Matched means at least one item was found.
            /// </summary>
            Matched,
            /// <summary>
            /// Scan cancelled or failed; the button rescans.
            /// </summary>
            MatchedCancel,
            /// <summary>
            /// Reached through the Matched case when there is nothing to copy; the button then only
            /// closes.
            /// </summary>
            MatchedEmpty,
            /// <summary>
            /// 正在拷贝
            /// </summary>
            Copying,
            /// <summary>
            /// 拷贝取消，拷贝异常
            /// </summary>
            CopyCancel,
            /// <summary>
            /// 拷贝已完成
            /// </summary>
            Copyed,
            /// <summary>
            /// Copy succeeded while RegisterHelper.Registered is false. Shows the activation page
            /// and stops checked rows that did not finish.
            /// </summary>
            CopyedActive,
            /// <summary>
            /// Shows the same page as CopyCancel; btnOperate_Click rescans from this state.
            /// </summary>
            CopyError,
            /// <summary>
            /// Set only by ForeceClose, written straight into the field so no page changes. Pending
            /// load, match and copy callbacks see it and raise Close.
            /// </summary>
            ForceClose
        }

        /// <summary>
        /// Current phase, read directly by the callbacks. Writing this field instead of going
        /// through State skips the page update.
        /// </summary>
        ScanCopyState state;
        /// <summary>
        /// Pending device media load. OnLoadMedias clears it, so Cancel targets it only during the
        /// first scan stage.
        /// </summary>
        IAsyncTask mediaLoadTask;
        /// <summary>
        /// Match task of the latest scan; Cancel uses it once mediaLoadTask is null.
        /// </summary>
        DeviceMediasMatchTask matchTask;
        BatchExportTask copyTask;
        /// <summary>
        /// Row whose export item began most recently. exportItem_Begin sets it; InitListView,
        /// RefreshUI and StartMatch() clear it. A non-null value after a copy means at least one
        /// item started, and that decides between CopyCancel and CopyError.
        /// </summary>
        CategoryListViewItem currentListViewItem;
        /// <summary>
        /// Times a copy from StartTrans to a successful finish; used only for the debug output.
        /// </summary>
        Stopwatch watch;
        /// <summary>
        /// Device passed to the constructor. Used for the device image, for analytics, and by the
        /// button's rescan.
        /// </summary>
        IMobileDevice device;
        private IContainer components = null;
        private GPageControl headerPage;
        private GCustomListView lvMatchResult;
        private GHeaderItem hCkeck;
        private GHeaderItem hTitle;
        private GHeaderItem hSize;
        private GHeaderItem hStatus;
        private GImage imgDeviceImage;
        private GButton btnOperate;
        /// <summary>
        /// Key under which the Close handlers are stored in the component's Events list.
        /// </summary>
        static readonly object EVENT_CLOSE = new object();
        /// <summary>
        /// The four header pages, added to headerPage in InitPageControl; the State setter chooses
        /// which one is active.
        /// </summary>
        ProgressHeaderControl progressHeaderControl = new ProgressHeaderControl();
        CancelHeaderControl cancelHeaderControl = new CancelHeaderControl();
        FinishedHeaderControl finishHeaderControl = new FinishedHeaderControl();
        ActiveFinishedHeaderControl activeFinishedHeaderControl = new ActiveFinishedHeaderControl();
        /// <summary>
        /// InitializeComponent must run first, because InitPageControl and the button setup use the
        /// child controls it creates. The button starts as Cancel, matching the progress page that
        /// shows before any scan.
        /// </summary>
        public MatchCopyControl(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            InitPageControl();
            btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
            TunesGo.Global.AdjustPositionAndWidth(btnOperate, HorizontalAlignment.Right, 12, false);
        }
        /// <summary>
        /// 强制关闭界面请特别注意，强制关闭界面后不会发出Close事件！
        /// </summary>
        public bool ForeceClose()
        {
            // While a scan or copy runs, the running task is cancelled, the field is set to
            // ForceClose and false is returned; the load, match and copy callbacks check for
            // ForceClose and call OnClose. In any other state nothing is cancelled and true is
            // returned.
            if (state == ScanCopyState.Matching || state == ScanCopyState.Copying)
            {
                Cancel();
                state = ScanCopyState.ForceClose;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The Rescan events of both the cancel page and the finish page run
        /// cancelHeaderControl_Rescan, which rescans curDevice. The progress page is active first
        /// with a 0–100 range, and the load, match and copy progress handlers all map into that
        /// range.
        /// </summary>
        private void InitPageControl()
        {
            cancelHeaderControl.Rescan += new EventHandler(cancelHeaderControl_Rescan);
            finishHeaderControl.Rescan += new EventHandler(cancelHeaderControl_Rescan);
            headerPage.Pages.Add(progressHeaderControl);
            headerPage.Pages.Add(cancelHeaderControl);
            headerPage.Pages.Add(finishHeaderControl);
            headerPage.Pages.Add(activeFinishedHeaderControl);
            headerPage.ActivePage = progressHeaderControl;
            progressHeaderControl.ProgressMax = 100;
            setDeviceDefaultImage();
            lvMatchResult.HighlightBackColor = TunesGo.Global.HighlightBackColor;
            lvMatchResult.HotlightBackColor = TunesGo.Global.HotlightBackColor;
            lvMatchResult.HighlightNoFocusBackColor = TunesGo.Global.HighlightNoFocusBackColor;
            lvMatchResult.HighlightForeColor = TunesGo.Global.HighlightForeColor;
            lvMatchResult.HighlightNoFocusForeColor = TunesGo.Global.HighlightNoFocusForeColor;
            lvMatchResult.HotlightForeColor = TunesGo.Global.HotlightForeColor;
        }

        /// <summary>
        /// Win32CE and Apple both get the iOS phone skin; every other platform gets the Android
        /// one. Called when a scan ends, to replace the scan animation.
        /// </summary>
        private void setDeviceDefaultImage()
        {
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Win32CE || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                imgDeviceImage.SkinName = "ImgIOSPhone";
            }
            else
            {
                imgDeviceImage.SkinName = "ImgAndroidPhone";
            }

        }
        /// <summary>
        /// Rebuilds the rows before a scan: one disabled, unchecked row per allowed category, plus
        /// a final playlist row. When hasBeyond1015System is set, only categories from
        /// showCategoryForNoiTunes remain, and the playlist row is added only for the iTunes
        /// library type. EndUpdate sits in finally, so the early return or an exception still ends
        /// the update.
        /// </summary>
        private void InitListView(bool supportiTunesU, IMediaCategoryList supportCategorys)
        {
            try
            {
                currentListViewItem = null;

                lvMatchResult.BeginUpdate();
                lvMatchResult.Items.Clear();

                CategoryListViewItem item;
                ArrayList sortArray = showCategoryForNoiTunes();
                bool hasBeyond1015System = TunesGo.Global.hasBeyond1015System;
                foreach (IMediaCategory category in supportCategorys)
                {
                    if (hasBeyond1015System && !sortArray.Contains(category.CategoryType))
                    {
                        continue;
                    }
                    // iTunes U rows appear only when StartMatch found an Apple device with major
                    // OS version 11 or lower.
                    if (category.CategoryType == MediaCategoryType.ITunesU && !supportiTunesU)
                        continue;
                    // A tone-alert row is dropped when the library has no Tones playlist.
                    if (category.CategoryType == MediaCategoryType.ToneAlert)
                    {
                        var tones = iTunesLibraryHelper.Library.Playlists.Tones;
                        if (tones == null)
                        {
                            continue;
                        }
                    }
                    item = new CategoryListViewItem(category.CategoryType, category.Title);
                    lvMatchResult.Items.Add(item);
                    // Rows stay inert until the Matched state enables the ones that have
                    // differences.
                    item.Checked = false;
                    item.Enabled = false;
                    item.Selectable = false;
                }
                if (hasBeyond1015System)
                {
                    if (LibraryMgrHelper.libraryType != LibraryType.iTunes)
                    {
                        return;
                    }
                }
                item = new CategoryListViewItem(ML.GetText("INF_Playlist", "Playlist"));
                lvMatchResult.Items.Add(item);
                item.Checked = false;
                item.Enabled = false;
                item.Selectable = false;
            }
            finally
            {
                lvMatchResult.EndUpdate();
            }
        }
        /// <summary>
        /// Maps the library type to the categories allowed for it; any other type gives an empty
        /// list. The same list filters the rows here and is handed to DeviceMediasMatchTask in
        /// StartMatch().
        /// </summary>
        private ArrayList showCategoryForNoiTunes()
        {
            ArrayList sortArray = new ArrayList();
            switch (LibraryMgrHelper.libraryType)
            {
                case LibraryType.iTunes:
                    {
                        sortArray.Add(MediaCategoryType.Song);
                        break;
                    }
                case LibraryType.BigSur:
                    {
                        sortArray.Add(MediaCategoryType.Ringtone);
                        break;
                    }
                case LibraryType.Catalina:
                    {
                        sortArray.Add(MediaCategoryType.MoviesHome);
                        sortArray.Add(MediaCategoryType.Podcast);
                        sortArray.Add(MediaCategoryType.Radio);
                        sortArray.Add(MediaCategoryType.Audiobook);
                        break;
                    }
            }
            return sortArray;
        }
        /// <summary>
        /// Recomputes the result from all rows, so unchecking the last checked row disables the
        /// copy button. Any later State assignment re-enables the button unconditionally.
        /// </summary>
        void lvMatchResult_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            bool hasCheck = false;
            foreach (CategoryListViewItem item in this.lvMatchResult.Items)
            {
                if (item.Checked)
                {
                    hasCheck = true;
                    break;
                }
            }
            btnOperate.Enabled = hasCheck;
        }
        /// <summary>
        /// The activation page's OK only closes.
        /// </summary>
        void activeFinishedHeaderControl_OK(object sender, EventArgs e)
        {
            OnClose();
        }
        /// <summary>
        /// Offers the same choices as the main button for these states: Matched starts the copy,
        /// and the finished or cancelled states close.
        /// </summary>
        void finishHeaderControl_OK(object sender, EventArgs e)
        {
            switch (this.State)
            {
                case ScanCopyState.Matched:
                    StartTrans();
                    break;
                case ScanCopyState.Copyed:
                case ScanCopyState.MatchedCancel:
                case ScanCopyState.MatchedEmpty:
                case ScanCopyState.CopyCancel:
                    OnClose();
                    break;
            }
        }
        /// <summary>
        /// Rescans with curDevice, the device of the last scan.
        /// </summary>
        private void cancelHeaderControl_Rescan(object sender, EventArgs e)
        {
            StartMatch(curDevice);
        }
        void cancelHeaderControl_OK(object sender, EventArgs e)
        {
            OnClose();
        }
        private void progressHeaderControl_Cancel(object sender, EventArgs e)
        {
            Cancel();
        }
        /// <summary>
        /// Cancels whichever task the current phase owns. During a scan, mediaLoadTask is preferred
        /// while it is set; once OnLoadMedias clears it, matchTask is cancelled. Other states do
        /// nothing. The cancellation is reported later through the task callbacks, which set the
        /// next state.
        /// </summary>
        private void Cancel()
        {
            switch (this.State)
            {
                case ScanCopyState.Matching:
                    if (mediaLoadTask != null)
                    {
                        mediaLoadTask.Cancel();
                    }
                    else if (matchTask != null)
                    {
                        matchTask.Cancel();
                    }
                    break;
                case ScanCopyState.Copying:
                    {
                        if (copyTask != null)
                        {
                            copyTask.Cancel();
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Device of the latest StartMatch call, used by every later scan stage and by
        /// cancelHeaderControl_Rescan.
        /// </summary>
        IMobileDevice curDevice;
        /// <summary>
        /// First stage of a scan: loads the device media, then the playlists, then runs the match.
        /// Exceptions are traced and the control moves to MatchedCancel so a rescan is possible.
        /// </summary>
        public void StartMatch(IMobileDevice device)
        {
            try
            {
                this.curDevice = device;
                // Progress resets to 0 before State switches to Matching, so the progress page
                // opens empty.
                this.progressHeaderControl.ProgressValue = 0;
                this.State = ScanCopyState.Matching;

                // 我们需要先遍历Media
                bool supportiTunesU = curDevice.DeviceInfo.OSPlatform == MobilePlatformID.Apple && curDevice.DeviceInfo.OSVersionCode.Major <= 11;
                // Rows are rebuilt before loading so each scan starts from fresh rows; RefreshUI
                // needs these rows to place the results.
                InitListView(supportiTunesU, curDevice.MediaManager.Categories);
                if (mediaLoadTask != null)
                {
                    mediaLoadTask = null;
                }
                // Stage one. The load reports into 0–50% of the bar and completes in OnLoadMedias.
                mediaLoadTask = device.MediaManager.Load(OnLoadMedias, null);
                mediaLoadTask.ProgressChanged += mediaLoadTask_ProgressChanged;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("MatchCopyControl StatMatch Except {0}", e.Message));
                State = ScanCopyState.MatchedCancel;
            }
        }
        /// <summary>
        /// Runs on the UI thread. Clearing mediaLoadTask first makes a later Cancel target
        /// matchTask. Success moves on to playlist loading, cancellation shows the rescan page, and
        /// any other result reports the device error, then calls ForeceClose and raises Close.
        /// </summary>
        private void OnLoadMedias(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                this.mediaLoadTask = null;
                if (this.state == ScanCopyState.ForceClose)
                {
                    OnClose();
                    return;
                }

                if (e.Result == SyncResult.Successed)
                {
                    curDevice.MediaManager.Playlists.Load(OnPlaylistsLoaded, null);
                }
                else if (e.Result == SyncResult.Cancelled)
                {
                    State = ScanCopyState.MatchedCancel;
                }
                else
                {
                    TunesGo.DeviceManagerUtil.IsDBorCDBError(e, curDevice);
                    ForeceClose();
                    OnClose();
                }
            }));
        }
        private void OnPlaylistsLoaded(object sender, SyncCompletedEventArgs e)
        {
            // Passes the work to the UI thread through SafeBeginInvoke; SafeOnPlaylistsLoaded then
            // marshals once more through SafeInvoke.
            SafeBeginInvoke(new SyncCompletedHandler(SafeOnPlaylistsLoaded), sender, e);
        }
        /// <summary>
        /// Only success continues to the match. A cancelled or failed playlist load reports the
        /// error and closes, unlike OnLoadMedias, which shows the rescan page on cancel.
        /// </summary>
        private void SafeOnPlaylistsLoaded(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                if (this.state == ScanCopyState.ForceClose)
                {
                    OnClose();
                    return;
                }
                if (e.Result == SyncResult.Successed)
                {
                    StartMatch();
                }
                else
                {
                    TunesGo.DeviceManagerUtil.IsDBorCDBError(e, curDevice);

                    ForeceClose();
                    OnClose();
                }
            }));
        }
        /// <summary>
        /// Media loading fills the first half of the bar: 37% becomes 18 by integer division.
        /// </summary>
        private void mediaLoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                progressHeaderControl.ProgressValue = e.ProgressPercentage / 2;
            }));
        }

        /// <summary>
        /// Matching fills the second half: 37% becomes 18 + 50 = 68, and 100% reaches 100.
        /// </summary>
        private void asncyMediaMatch_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                progressHeaderControl.ProgressValue = e.ProgressPercentage / 2 + 50;
            }));
        }
        /// <summary>
        /// Stage three. Assigning Matching again changes no page, because the setter ignores an
        /// unchanged value, but it still re-enables the button. A new task is created for each scan
        /// and receives the same category list that filtered the rows.
        /// </summary>
        private void StartMatch()
        {
            this.State = ScanCopyState.Matching;
            this.currentListViewItem = null;
            matchTask = new DeviceMediasMatchTask(curDevice, showCategoryForNoiTunes());
            matchTask.ProgressChanged += asncyMediaMatch_ProgressChanged;
            matchTask.Completed += matchTask_Finish;
            matchTask.Start();
        }

        /// <summary>
        /// Distributes the match results onto the rows. A media item counts when it is missing from
        /// the library, or present but different; only missing items add their size. Example: a 4
        /// MB song absent from the library and a changed song already present both count, giving
        /// TotalTransferCount 2, but ScanSize grows by 4 MB only. Results whose category has no row
        /// are dropped.
        /// </summary>
        private void RefreshUI(MatchResult matchResult)
        {
            currentListViewItem = null;
            Dictionary<MediaCategoryType, CategoryListViewItem> categoryDict = new Dictionary<MediaCategoryType, CategoryListViewItem>();
            CategoryListViewItem playlist = null;
            foreach (CategoryListViewItem item in this.lvMatchResult.Items)
            {
                if (item.IsPlaylist)
                {
                    playlist = item;
                    continue;
                }
                // Dictionary.Add throws if two rows share a category.
                categoryDict.Add(item.Category, item);
            }
            foreach (KeyValuePair<object, MediaMatchInfo> kv in matchResult.Media)
            {
                MediaMatchInfo info = kv.Value;
                if (info == null)
                    continue;
                if (!info.IsExsistInItunes || (info.IsExsistInItunes && info.HasDifference))
                {
                    CategoryListViewItem infoToAdd;
                    if (categoryDict.TryGetValue(info.Media.Category, out infoToAdd))
                    {
                        infoToAdd.ChangedMedias.Add(info);
                        infoToAdd.TotalTransferCount = infoToAdd.ChangedMedias.Count;
                        if (!info.IsExsistInItunes)
                        {
                            infoToAdd.ScanSize += info.Media.Size;
                        }
                    }
                }
            }

            // Without a playlist row, playlist results are ignored.
            if (playlist != null)
            {
                foreach (KeyValuePair<object, PlaylistMatchInfo> kv in matchResult.Playlist)
                {
                    PlaylistMatchInfo info = kv.Value;
                    if (info == null)
                        continue;
                    if (!info.IsExsistInItunes || (info.IsExsistInItunes && info.HasDifference))
                    {
                        if (info.Playlist.Kind != MediaFolderKind.Smart)//智能列表不进行传输
                        {
                            // The playlist row's size is the sum of its difference items that are
                            // missing from the library, looked up in the media results.
                            playlist.ChangedPlaylists.Add(info);
                            playlist.TotalTransferCount = playlist.ChangedPlaylists.Count;
                            foreach (object item in info.DifferenceItems)
                            {
                                MediaMatchInfo builderMedaiinfo;
                                if (matchResult.Media.TryGetValue(item, out builderMedaiinfo) && (!builderMedaiinfo.IsExsistInItunes))
                                {
                                    playlist.ScanSize += builderMedaiinfo.Media.Size;
                                }
                            }
                        }

                    }
                }
            }
            // A row with changes but no size, such as one holding only changed items already in
            // the library, gets ScanSize 1048 (1*1024 + 24) so it does not show zero.
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                if (item.ChangedMedias.Count > 0 || item.ChangedPlaylists.Count > 0)
                {
                    if (item.ScanSize == 0)
                        item.ScanSize = 1 * 1024 + 24;
                }
            }

        }
        /// <summary>
        /// Runs on the UI thread. If the library did not load successfully, the bar is filled,
        /// HandleResult reports it and the control closes instead of showing results. Otherwise,
        /// success fills the rows from task.MatchResult and enters Matched, which may turn into
        /// MatchedEmpty; every other result shows the rescan page.
        /// </summary>
        private void matchTask_Finish(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                if (this.state == ScanCopyState.ForceClose)
                {
                    OnClose();
                }

                if (TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != TunesGo.DeviceRes.MediaCommon.LoadState.Success)
                {
                    this.progressHeaderControl.ProgressValue = 100;
                    TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.HandleResult(this);
                    State = ScanCopyState.Matched;
                    OnClose();
                    return;
                }
                DeviceMediasMatchTask task = sender as DeviceMediasMatchTask;
                switch (e.Result)
                {
                    case SyncResult.Successed:
                        RefreshUI(task.MatchResult);
                        State = ScanCopyState.Matched;
                        break;
                    case SyncResult.Cancelled:
                        State = ScanCopyState.MatchedCancel;
                        break;
                    // Other results show the rescan page.
                    default:
                        State = ScanCopyState.MatchedCancel;
                        break;
                }
            }));
        }
        /// <summary>
        /// Builds the export queue from checked rows that have differences. Media are keyed by
        /// MediaId, so an item found in two rows, or in both a category and a playlist, is exported
        /// once and tagged with the first row that added it. Each playlist gets one
        /// SmartPlaylistExportItem after its missing or changed members.
        /// </summary>
        private void StartTrans()
        {
            try
            {
                watch = new Stopwatch();
                watch.Start();

                Dictionary<object, SmartMediaExportItem> dict = new Dictionary<object, SmartMediaExportItem>();
                List<SmartPlaylistExportItem> playlistItems = new List<SmartPlaylistExportItem>();
                //选中项加入到传输队列
                foreach (CategoryListViewItem item in lvMatchResult.Items)
                {
                    if (item.HasDifferent && item.Checked)
                    {
                        //选中后，排除已有的Media加入到队列，同时排除包含在playlist中的已有媒体
                        foreach (MediaMatchInfo info in item.ChangedMedias)
                        {
                            // A duplicate MediaId keeps the first export item. The later row still
                            // counts the item in its TotalTransferCount but never receives its
                            // Begin or Complete.
                            if (!dict.ContainsKey(info.MediaId))
                            {
                                SmartMediaExportItem exportItem = new SmartMediaExportItem(info);
                                //传输队列里的Tag对应列表项，用于更新传输数据
                                exportItem.Tag = item;
                                //绑定两个传输事件
                                exportItem.Begin += new EventHandler(exportItem_Begin);
                                exportItem.Complete += new EventHandler(exportItem_Complete);
                                //添加到传奇数据传字典里
                                dict.Add(info.MediaId, exportItem);
                            }
                        }
                        //选中的播放列表创建传输队列
                        foreach (PlaylistMatchInfo info in item.ChangedPlaylists)
                        {
                            //排除播放列表中已有的Media
                            foreach (MediaMatchInfo mediaInfo in info.DifferenceItems)
                            {
                                if (!dict.ContainsKey(mediaInfo.MediaId))
                                {
                                    //ku不存在或修改过的加入传输队列
                                    if (!mediaInfo.IsExsistInItunes || mediaInfo.HasDifference == true)
                                    {
                                        SmartMediaExportItem exportItem = new SmartMediaExportItem(mediaInfo);
                                        exportItem.Tag = item;
                                        exportItem.Begin += new EventHandler(exportItem_Begin);
                                        exportItem.Complete += new EventHandler(exportItem_Complete);
                                        dict.Add(mediaInfo.MediaId, exportItem);
                                    }
                                }
                            }
                            //播放列表
                            {
                                SmartPlaylistExportItem exportItem = new SmartPlaylistExportItem(info);
                                exportItem.Tag = item;
                                exportItem.Begin += new EventHandler(exportItem_Begin);
                                exportItem.Complete += new EventHandler(exportItem_Complete);
                                playlistItems.Add(exportItem);
                            }
                        }
                    }
                }

                // All media export items are placed before all playlist export items.
                ArrayList sendItems = new ArrayList();
                sendItems.AddRange(dict.Values);
                sendItems.AddRange(playlistItems);
                int transferCount;
                // TryOperation decides whether the copy may go ahead and returns in transferCount
                // how many items are allowed. On refusal the state is set to Matched again, which
                // changes nothing but re-enables the button.
                bool canRebuild = RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), sendItems.Count, out transferCount, this, "RebuildiTunes");
                if (!canRebuild)
                {
                    this.State = ScanCopyState.Matched;
                    return;
                }
                ArrayList active = new ArrayList(sendItems);
                // The queue is cut to the allowance: with 12 items and transferCount 5, the first
                // five go, and these are media rather than playlists. A queue shorter than the
                // allowance passes unchanged.
                if (sendItems.Count >= transferCount)
                {
                    active = sendItems.GetRange(0, transferCount);
                }
                if (active.Count == 0)
                {
                    OnClose();
                }
                // If CheckExportDiskSpace fails for the library media path, the method returns and
                // the state stays Matched.
                if (!BatchExportTask.CheckExportDiskSpace(this, TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.ItunesMediaPath, active))
                {
                    return;
                }
                // Handlers are attached before State becomes Copying and before Start. Progress is
                // reset because the bar last showed the scan.
                copyTask = new BatchExportTask(false, null, null);
                copyTask.ProgressChanged += copyTask_ProgressChanged;
                copyTask.Finish += copyTask_Finish;
                progressHeaderControl.ProgressMax = 100;
                progressHeaderControl.ProgressValue = 0;
                progressHeaderControl.Caption = string.Empty;
                this.State = ScanCopyState.Copying;
                copyTask.Start(active);
            }
            catch (Exception e)
            {
                // An exception is only traced. The state stays where it was: Matched, unless the
                // failure came after the switch to Copying.
                Trace.WriteLine("StartTrans Exception:" + e.ToString());
            }
        }

        /// <summary>
        /// Reports and records the outcome on the UI thread. The analytics status is Success,
        /// Failed when the library is not loaded, Cancel when the task was cancelled after some
        /// item began, and Failed otherwise. On success, registration chooses between the plain and
        /// the activation finished pages, and the success count is committed.
        /// </summary>
        private void copyTask_Finish(object sender, EventArgs e)
        {
            try
            {
                SafeInvoke(new MethodInvoker(() =>
                {
                    if (this.state == ScanCopyState.ForceClose)
                    {
                        OnClose();
                    }
                    //统计下载数据
                    int totalCount = GetTotalNeedTransferCount();
                    int transferSucessCount = this.GetSuccessTransferedCount();
                    int TransferFailCount = this.GetFailedTransferedCount();
                    string status = "Success";
                    BatchExportTask task = sender as BatchExportTask;
                    if (task.IsSuccess)
                    {
                        status = "Success";
                    }
                    else if (TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != TunesGo.DeviceRes.MediaCommon.LoadState.Success)
                    {
                        status = "Failed";
                    }
                    else if (task.IsCancelled && currentListViewItem != null)
                    {
                        status = "Cancel";
                    }
                    else
                    {
                        status = "Failed";
                    }
                    TunesGo.GACollectHelper.CollectDataByPlatfrom("MediaTo", "ToiTunes_State", status, device);

                    if (task.IsSuccess)
                    {
                        if (RegisterHelper.Registered)
                        {
                            State = ScanCopyState.Copyed;
                        }
                        else
                        {
                            State = ScanCopyState.CopyedActive;
                        }
                        // Commits the sum of TransferedSucessCount over all rows.
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), transferSucessCount);
                        Debug.WriteLine("传输所用时间：" + watch.ElapsedMilliseconds);
                        watch.Stop();
                        watch.Reset();
                    }
                    else
                    {
                        // On failure with an unloaded library, HandleResult reports it and the
                        // control closes; otherwise CopyCancel or CopyError is shown.
                        if (TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != TunesGo.DeviceRes.MediaCommon.LoadState.Success)
                        {
                            TunesGo.DeviceRes.MediaCommon.iTunesLibraryHelper.HandleResult(this);
                            OnClose();
                            return;
                        }

                        // Cancel before any item began is shown as CopyError, which uses the
                        // CopyCancel page.
                        if (task.IsCancelled && currentListViewItem != null)
                        {
                            State = ScanCopyState.CopyCancel;
                        }
                        else
                        {
                            State = ScanCopyState.CopyError;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("copyTask_Finish:" + ex.ToString());
            }
        }
        /// <summary>
        /// Marks the row of the item that starts and records it as currentListViewItem, so the
        /// cancel handling knows which row was mid-transfer.
        /// </summary>
        private void exportItem_Begin(object sender, EventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                CategoryListViewItem item = (sender as IExportItem).Tag as CategoryListViewItem;
                currentListViewItem = item;
                item.IsCopying = true;
            }));
        }
        /// <summary>
        /// Tallies the outcome on the row tagged when the item was queued; results other than OK
        /// and Failed change no counter. The finished pages and RegisterHelper.Commit read these
        /// sums.
        /// </summary>
        void exportItem_Complete(object sender, EventArgs e)
        {
            CategoryListViewItem item = (sender as IExportItem).Tag as CategoryListViewItem;
            ExportResult result = (sender as IExportItem).Result;
            switch (result)
            {
                case ExportResult.OK:
                    item.TransferedSucessCount++;
                    break;
                case ExportResult.Failed:
                    item.TransferedFailedCount++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copy progress maps straight onto the bar's 0–100 range.
        /// </summary>
        void copyTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            SafeInvoke(new MethodInvoker(() =>
            {
                this.progressHeaderControl.ProgressValue = e.ProgressPercentage;
            }));
        }
        /// <summary>
        /// Total across rows. The Matched case uses it to choose between the results page and the
        /// empty page.
        /// </summary>
        private int GetTotalNeedTransferCount()
        {
            int count = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                count += item.TotalTransferCount;
            }
            return count;
        }
        /// <summary>
        /// Sum of per-row successes, read by the finished and cancel pages and committed to
        /// RegisterHelper after a successful copy.
        /// </summary>
        private int GetSuccessTransferedCount()
        {
            int count = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                count += item.TransferedSucessCount;
            }
            return count;
        }
        private int GetFailedTransferedCount()
        {
            int count = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                count += item.TransferedFailedCount;
            }
            return count;
        }
        /// <summary>
        /// Sum of the rows' ScanSize, including the 1048 floor that RefreshUI gives to changed rows
        /// of zero size.
        /// </summary>
        private long GetListViewFileSize()
        {
            long alllength = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                alllength += item.ScanSize;
            }
            return alllength;
        }
        /// <summary>
        /// Raises Close synchronously on the calling thread, with this control as sender; with no
        /// subscriber nothing happens.
        /// </summary>
        public void OnClose()
        {
            EventHandler handler = Events[EVENT_CLOSE] as EventHandler;
            if (handler != null)
                handler(this, new EventArgs());
        }


        /// <summary>
        /// Handlers live in the component's Events list under EVENT_CLOSE, so they are added and
        /// removed there rather than in a field.
        /// </summary>
        public event EventHandler Close
        {
            add
            {
                Events.AddHandler(EVENT_CLOSE, value);
            }

            remove
            {
                Events.RemoveHandler(EVENT_CLOSE, value);
            }
        }
        /// <summary>
        /// Phase property. Assigning a new value redraws the header page, button text, device image
        /// and row checkboxes; assigning the current value only re-enables the button.
        /// </summary>
        private ScanCopyState State
        {
            get
            {
                return state;
            }
            set
            {
                if (state != value)
                {
                    state = value;
                    switch (state)
                    {
                        case ScanCopyState.Matching:
                            // Rows are cleared and locked again so nothing can be checked during
                            // the scan.
                            imgDeviceImage.SkinName = "DeviceScamAnimate";
                            progressHeaderControl.Caption = ML.GetText("INF_MatchingiTunes", "Scanning Device…");
                            btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                            foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                            {
                                item.Checked = false;
                                item.Enabled = false;
                                item.Selectable = false;
                            }
                            this.headerPage.ActivePage = progressHeaderControl;
                            break;
                        case ScanCopyState.Matched:
                            {
                                setDeviceDefaultImage();
                                string caption = ML.GetText("INF_MatchFinished", "Scan Complete.");
                                finishHeaderControl.Caption = caption;
                                // No rows with counts means nothing to copy, so control jumps to
                                // the MatchedEmpty case, which rewrites the field to MatchedEmpty.
                                if (GetTotalNeedTransferCount() <= 0)
                                {
                                    goto case ScanCopyState.MatchedEmpty;
                                }
                                this.state = ScanCopyState.Matched;
                                // Chooses singular or plural text: a total of 1 uses the File
                                // message, 2 or more the Files message.
                                if (GetTotalNeedTransferCount() > 1)
                                {
                                    finishHeaderControl.Content = string.Format(ML.GetText("INF_MatchiTunesFilesResult", "Files ({0}) need to be copied to {1} library."), GetTotalNeedTransferCount(), TunesGo.Global.libraryAppName);
                                }
                                else
                                {
                                    finishHeaderControl.Content = string.Format(ML.GetText("INF_MatchiTunesFileResult", "File ({0}) need to be copied to {1} library."), GetTotalNeedTransferCount(), TunesGo.Global.libraryAppName);
                                }
                                btnOperate.Text = ML.GetText("INF_CopyToiTunes", "Copy to iTunes.");
                                this.headerPage.ActivePage = finishHeaderControl;
                                // Only rows with differences become checked, enabled and
                                // selectable, so the copy starts with every changed category
                                // selected.
                                foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                                {
                                    CategoryListViewItem probalyUsedItem = item;
                                    bool hasDiffer = probalyUsedItem.HasDifferent;
                                    item.Checked = hasDiffer;
                                    item.Enabled = hasDiffer;
                                    item.CheckBox.Enabled = hasDiffer;
                                    item.Selectable = hasDiffer;
                                }
                                break;
                            }
                        // Scan cancelled or failed: progress is zeroed and the button turns into
                        // Rescan.
                        case ScanCopyState.MatchedCancel:
                            setDeviceDefaultImage();
                            progressHeaderControl.ProgressValue = 0;
                            string caption1 = ML.GetText("INF_MatchCancel", "Scan Cancelled");
                            cancelHeaderControl.Caption = caption1;
                            btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
                            this.headerPage.ActivePage = cancelHeaderControl;
                            foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                            {
                                item.Checked = false;
                                item.Enabled = false;
                                item.Selectable = false;
                            }
                            break;
                        case ScanCopyState.MatchedEmpty:
                            {
                                setDeviceDefaultImage();
                                this.state = ScanCopyState.MatchedEmpty;
                                string caption = ML.GetText("INF_MatchFinished", "Scan Complete.");
                                finishHeaderControl.Caption = caption;
                                string content = ML.GetText("INF_MatchiTunesNoFileResult", "Scan complete. No file needs to be transferred.");
                                finishHeaderControl.Content = content;
                                btnOperate.Text = ML.GetText("INF_OK", "OK");
                                this.headerPage.ActivePage = finishHeaderControl;
                                foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                                {
                                    CategoryListViewItem probalyUsedItem = item;
                                    bool hasDiffer = probalyUsedItem.HasDifferent;
                                    item.Checked = hasDiffer;
                                    item.Enabled = hasDiffer;
                                    item.CheckBox.Enabled = hasDiffer;
                                    item.Selectable = hasDiffer;
                                }
                                break;
                            }
                        // Rows are disabled during the copy but keep their check marks, which the
                        // CopyedActive case reads.
                        case ScanCopyState.Copying:
                            imgDeviceImage.SkinName = "TransferFileAnimate";
                            progressHeaderControl.Caption = ML.GetText("INF_ExportToiTunes", "Copying file…");
                            foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                            {
                                item.Enabled = false;
                            }
                            btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                            this.headerPage.ActivePage = progressHeaderControl;
                            break;
                        // Shows how many items succeeded before the stop; both the cancel page's
                        // Rescan and the button scan again.
                        case ScanCopyState.CopyCancel:
                            setDeviceDefaultImage();
                            progressHeaderControl.ProgressValue = 0;
                            int cancelCount = GetSuccessTransferedCount();
                            string caption2 = ML.GetText("INF_CopyToiTunesCancel", "Copy Cancelled");
                            cancelHeaderControl.Caption = caption2;
                            cancelHeaderControl.Content = string.Format(ML.GetText("INF_CopyToiTunesFileCancel", "{0} files have been copied to your {1} library."), cancelCount, TunesGo.Global.libraryAppName);
                            btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
                            this.headerPage.ActivePage = cancelHeaderControl;
                            //取消时候，正在拷贝的项，应该移除这个已拷贝了的数据
                            if (currentListViewItem != null)
                                currentListViewItem.StopExport();
                            break;
                        case ScanCopyState.CopyError:
                            {
                                goto case ScanCopyState.CopyCancel;
                            }
                        // Registered success; the text depends on the counts. With failed 0 and
                        // success 3, the plural success line shows. With failed 1 and success 3,
                        // the text reads "3 files ... 1 failed". A success count of 0 gives the
                        // no-file line in both branches.
                        case ScanCopyState.Copyed:
                            {
                                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Win32CE || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
                                {
                                    imgDeviceImage.SkinName = "imgIostransferFinished";
                                }
                                else
                                {
                                    imgDeviceImage.SkinName = "imgAndroidtransferFinished";
                                }
                                int successCount = GetSuccessTransferedCount();
                                int failedCount = GetFailedTransferedCount();
                                string content = string.Empty;
                                if (failedCount == 0)
                                {
                                    string caption = ML.GetText("INF_CopyComplete", "Copy complete!");
                                    if (successCount == 0)
                                    {
                                        content = ML.GetText("INF_CopyToiTunesNoFileFinished", "No file has been transferred. <a>Rescan</a>");
                                    }
                                    else if (successCount == 1)
                                    {
                                        content = string.Format(ML.GetText("INF_CopyToiTunesFileFinished", "1 file have been successfully copied to {0}."), TunesGo.Global.libraryAppName);
                                    }
                                    else
                                    {
                                        content = string.Format(ML.GetText("INF_CopyToiTunesFilesFinished", " {0} files have been successfully copied to {1}."), successCount, TunesGo.Global.libraryAppName);
                                    }
                                    finishHeaderControl.Caption = caption;
                                    finishHeaderControl.Content = content;
                                }
                                else
                                {
                                    string caption = ML.GetText("INF_CopyComplete", "Copy complete!");
                                    if (successCount == 0)
                                    {
                                        content = ML.GetText("INF_CopyToiTunesNoFileFinished", "No file has been transferred. <a>Rescan</a>");
                                    }
                                    else if (successCount == 1)
                                    {
                                        content = string.Format(ML.GetText("INF_CopyToiTunesFileErrorFinished", "1 file have been successfully copied to {0}, {1} failed. <a>Rescan</a>"), TunesGo.Global.libraryAppName, failedCount);
                                    }
                                    else
                                    {
                                        content = string.Format(ML.GetText("INF_CopyToiTunesFilesErrorFinished", "{0} files have been successfully copied to {1}, {2} failed. <a>Rescan</a>"), successCount, TunesGo.Global.libraryAppName, failedCount);
                                    }
                                    finishHeaderControl.Caption = caption;
                                    finishHeaderControl.Content = content;
                                }
                                btnOperate.Text = ML.GetText("INF_OK", "OK");
                                this.headerPage.ActivePage = finishHeaderControl;
                                break;
                            }
                        // Unregistered success: shows the activation page. Each checked row whose
                        // successes plus failures fall below its total stops exporting; for
                        // example, a checked row of 10 with 5 succeeded and 0 failed is stopped.
                        case ScanCopyState.CopyedActive:
                            {
                                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Win32CE || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
                                {
                                    imgDeviceImage.SkinName = "imgIostransferFinished";
                                }
                                else
                                {
                                    imgDeviceImage.SkinName = "imgAndroidtransferFinished";
                                }
                                int successCount = GetSuccessTransferedCount();
                                string content = string.Empty;

                                this.activeFinishedHeaderControl.Caption = ML.GetText("INF_CopyComplete", "Copy complete!");

                                // A count of 0 or 1 uses the singular message.
                                if (successCount <= 1)
                                {
                                    content = string.Format(ML.GetText("INF_ActiveCopyToiTunesFileFinished", "{0} file has been successfully copied to {1}. Click to <a>activate</a> and copy more files."), successCount, TunesGo.Global.libraryAppName);
                                }
                                else
                                {
                                    content = string.Format(ML.GetText("INF_ActiveCopyToiTunesFilesFinished", "{0} files have been successfully copied to {1}. Click to <a>activate</a> and copy more files."), successCount, TunesGo.Global.libraryAppName);
                                }
                                activeFinishedHeaderControl.Content = content;
                                btnOperate.Text = ML.GetText("INF_OK", "OK");
                                foreach (CategoryListViewItem item in this.lvMatchResult.Items)
                                {
                                    if (item.Checked)
                                    {
                                        if (item.TransferedFailedCount + item.TransferedSucessCount < item.TotalTransferCount)
                                        {
                                            item.StopExport();
                                        }
                                    }
                                }
                                this.headerPage.ActivePage = activeFinishedHeaderControl;
                                break;
                            }
                        default:
                            break;
                    }
                }
                // Runs on every assignment, so any state change, or a repeat of the same state,
                // re-enables the button even when no row is checked.
                btnOperate.Enabled = true;
            }
        }
        void btnOperate_Click(object sender, EventArgs e)
        {
            // MatchedCancel, CopyCancel and CopyError rescan with the constructor's device, not
            // curDevice; ForceClose does nothing.
            switch (state)
            {
                // During a scan or copy the button cancels; the task's callback later sets the
                // next state.
                case ScanCopyState.Matching:
                case ScanCopyState.Copying:
                    Cancel();
                    break;
                // After a scan the button starts the copy; after an empty scan or any finished
                // copy it closes.
                case ScanCopyState.Matched:
                    StartTrans();
                    break;
                case ScanCopyState.MatchedEmpty:
                case ScanCopyState.Copyed:
                case ScanCopyState.CopyedActive:
                    OnClose();
                    break;
                case ScanCopyState.MatchedCancel:
                case ScanCopyState.CopyCancel:
                case ScanCopyState.CopyError:
                    StartMatch(device);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each new caption can change the button width, so the button is re-aligned to the right
        /// with a 12-pixel margin.
        /// </summary>
        private void btnOperate_TextChanged(object sender, EventArgs e)
        {
            TunesGo.Global.AdjustPositionAndWidth(btnOperate, HorizontalAlignment.Right, 12, false);
        }

        /// <summary>
        /// Disposes the component container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the header pager, the four-column list with checkboxes and fixed 32-pixel rows,
        /// the device image starting on the scan animation, and the bottom-right button. It then
        /// wires the ItemCheck, TextChanged and Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.headerPage = new DORLAVIO.Ctrls.GPageControl();
            this.lvMatchResult = new DORLAVIO.Ctrls.GCustomListView();
            this.hCkeck = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hTitle = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hSize = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hStatus = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.imgDeviceImage = new DORLAVIO.Ctrls.GImage();
            this.btnOperate = new DORLAVIO.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.headerPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceImage)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPage
            // 
            this.headerPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPage.Location = new System.Drawing.Point(286, 10);
            this.headerPage.Name = "headerPage";
            this.headerPage.Size = new System.Drawing.Size(292, 75);
            this.headerPage.TabStop = false;
            // 
            // lvMatchResult
            // 
            this.lvMatchResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvMatchResult.BorderColor = System.Drawing.Color.FromArgb(228, 228, 228);
            this.lvMatchResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvMatchResult.CheckBoxes = true;
            this.lvMatchResult.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[] {
            this.hCkeck,
            this.hTitle,
            this.hSize,
            this.hStatus});
            this.lvMatchResult.FixedItemSize = 32;
            this.lvMatchResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvMatchResult.Location = new System.Drawing.Point(286, 85);
            this.lvMatchResult.Name = "lvMatchResult";
            this.lvMatchResult.OddLineColor = System.Drawing.Color.FromArgb(243, 246, 250);
            this.lvMatchResult.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvMatchResult.ShowZebras = true;
            this.lvMatchResult.Size = new System.Drawing.Size(292, 328);
            this.lvMatchResult.TabStop = true;
            this.lvMatchResult.ItemCheck += new DORLAVIO.Ctrls.GCustomListItemCheckEventHandler(this.lvMatchResult_ItemCheck);
            // 
            // hCkeck
            // 
            this.hCkeck.Name = "hCkeck";
            this.hCkeck.Width = 35;
            // 
            // hTitle
            // 
            this.hTitle.Name = "hTitle";
            this.hTitle.Width = 200;
            // 
            // hSize
            // 
            this.hSize.Name = "hSize";
            this.hSize.Width = 80;
            // 
            // hStatus
            // 
            this.hStatus.Name = "hStatus";
            // 
            // imgDeviceImage
            // 
            this.imgDeviceImage.Location = new System.Drawing.Point(5, 6);
            this.imgDeviceImage.Name = "imgDeviceImage";
            this.imgDeviceImage.Size = new System.Drawing.Size(261, 409);
            this.imgDeviceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imgDeviceImage.SkinName = "DeviceScamAnimate";
            this.imgDeviceImage.TabIndex = 1;
            // 
            // btnOperate
            // 
            this.btnOperate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOperate.BackgroundSkin = "BlueButton";
            this.btnOperate.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOperate.Location = new System.Drawing.Point(463, 438);
            this.btnOperate.Name = "btnOperate";
            this.btnOperate.Size = new System.Drawing.Size(120, 31);
            this.btnOperate.TabIndex = 5;
            this.btnOperate.Text = "Cancel";
            this.btnOperate.TextChanged += new System.EventHandler(this.btnOperate_TextChanged);
            this.btnOperate.Click += new System.EventHandler(this.btnOperate_Click);
            // 
            // MatchCopyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.headerPage);
            this.GControls.Add(this.lvMatchResult);
            this.GControls.Add(this.imgDeviceImage);
            this.GControls.Add(this.btnOperate);
            this.Name = "MatchCopyControl";
            this.Size = new System.Drawing.Size(608, 482);
            ((System.ComponentModel.ISupportInitialize)(this.headerPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
