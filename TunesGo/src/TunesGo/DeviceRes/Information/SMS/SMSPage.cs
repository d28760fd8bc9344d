using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Reflection;
using TunesGo.Dialogs;
using TunesGo.DeviceRes.Files;
using ZALRELIN.UI.Main;
using System.Collections.Generic;
using ZALRELIN.Common;
using TunesGo.Controls;
using ZALRELIN.UI.DataCollectUtil;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Implements IInfoPage and IResPage so the host can hand it a tree node through LoadData. It
    /// also implements ISearchUINavigate, so it can be passed to the SearchManager as the
    /// navigator; Next and Preview below step the detail pane from one search match to the next.
    /// </summary>
    public class SMSPage : BasePage, IInfoPage, IResPage, ISearchUINavigate
    {
        /// <summary>
        /// CanImport resets this to -1 on each import attempt. It stays -1 when the registration
        /// check passes outright, and otherwise holds the count TryOperation allowed, for example
        /// 20 when the check reports 20.
        /// </summary>
        public static int MaxImportCount = -1;
        private InfoMainPage infoMainPage;
        private InfoNode smsNode;
        private ResNode resNode;

        /// <summary>
        /// The thread that RefreshRightDetail most recently put into the detail pane.
        /// searchBar_SearchTextChanged saves it when a search starts, and OnSearch uses it to find
        /// the row to reselect after a view switch.
        /// </summary>
        private ISmsThread currentSmsThread;

        /// <summary>
        /// The rows handed to DeleteForm. A new list is built for every delete, so no rows carry
        /// over from an earlier one.
        /// </summary>
        private List<SMSThreadListItem> delList;
        /// <summary>
        /// Cache of one row per thread, filled by InitLv and by new-thread notifications and
        /// matched by thread reference. The All view is rebuilt from copies of these rows, and
        /// selection and check state are written back here so they survive view switches. The cache
        /// is also sorted when a column header is clicked.
        /// </summary>
        private List<SMSThreadListItem> allThreadsItems = new List<SMSThreadListItem>();
        /// <summary>
        /// Cache of rows for threads with unread messages. InitLv gives it separate row objects,
        /// while a notification may insert the same object that allThreadsItems holds. A row leaves
        /// this cache when its thread is opened while this app is the default SMS app, or when the
        /// detail pane reports it read. The Unread view is rebuilt from copies of these rows.
        /// </summary>
        private List<SMSThreadListItem> allUnReadThreasItems = new List<SMSThreadListItem>();

        /// <summary>
        /// Snapshot of the device thread list taken by ParseSMSThread; currList is pointed at the
        /// same list once the device list is Loaded.
        /// </summary>
        private List<ISmsThread> allList;
        private List<ISmsThread> currList;
        /// <summary>
        /// Ids of the rows that were checked when a search started. OnSearch checks them again when
        /// the search box is emptied, then clears the list. A capture happens only while the list
        /// is empty, so a new search before clearing keeps the first set.
        /// </summary>
        private List<int> selectedThreadIds = new List<int>();
        /// <summary>
        /// A thread requested through HotlightThread while the device list was still Loading.
        /// ParseSMSThread clears this field and then selects the thread's row by Id once the load
        /// is done.
        /// </summary>
        private ISmsThread hotlightThread;
        /// <summary>
        /// Stays false until InitLv finishes its first build. DoReadSms ignores requests before
        /// that, and InitLv's first-load counters run only while it is false.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Percentage of the progress bar given to loading the thread list; the rest is spread over
        /// the per-thread item loads. It starts at 10 and becomes 80 when progress arrives on iOS,
        /// and no code here sets it back.
        /// </summary>
        private float progressRatio = 10;

        /// <summary>
        /// The view now on screen. Only LoadSMSData assigns it, after the rows for the new view are
        /// in place, so the SMSShowType setter compares against the view that is really shown.
        /// </summary>
        private SMSShowType smsShowType;

        private SearchManager searchMgr;
        /// <summary>
        /// Holds the result of the last RefreshRightDetail made through UpdateSelectItem;
        /// MoveSearch resets it to false before each search step.
        /// </summary>
        private bool isRereshed = false;
        /// <summary>
        /// Created on the first text change and then reused. Its Elapsed handler stops it, so each
        /// start leads to one OnSearch, 500 ms later.
        /// </summary>
        private System.Timers.Timer searchTimer;
        /// <summary>
        /// The number of threads whose item load has been reported to OnLoadThreadSMSItems in the
        /// current load. LoadSMS resets it, and EndLoadThreads is scheduled when it reaches the
        /// device thread count.
        /// </summary>
        private int threadIndex = 0;
        private ISmsThread lastSeletedThreadBeforeSearch;
        /// <summary>
        /// Saved search texts for the two views, stored under the view being left. Switching to All
        /// saves the box text as unReadSMSSearchText, and switching to Unread saves it as
        /// allSMSSearchText. LoadSMSData then puts the new view's saved text back in the box.
        /// </summary>
        private string allSMSSearchText = string.Empty;
        private string unReadSMSSearchText = string.Empty;
        /// <summary>
        /// The thread shown in the detail pane when the user switched to the Unread view. On the
        /// return to All, LoadSMSData reopens it if it is still listed, then clears it.
        /// </summary>
        private ISmsThread lastShowThread;
        /// <summary>
        /// True while the search box is empty. It lets the first non-empty keystroke capture the
        /// checked rows and the shown thread, and it becomes true again only when the box is
        /// emptied.
        /// </summary>
        bool canAddSelected = true;
        /// <summary>
        /// Set when the All view comes back with a saved search and a thread to reopen. The next
        /// OnSearch then keeps the current selection and reselects currentSmsThread instead of
        /// selecting row 0, and clears this flag.
        /// </summary>
        bool searchFromChangeShowType;

        /// <summary>
        /// The result list that SearchLoad last built for a row through sendSMSPage.LoadSmsInno;
        /// each SearchLoad resets it to null first.
        /// </summary>
        SearchListItem searchListItem = null;
        /// <summary>
        /// The device comes from the InfoMainPage, and the page subscribes to its SmsNotification
        /// before any load, so notifications are handled even while the first load runs. The saved
        /// panel width is applied only when splSend_SplitterMoved stored a positive width.
        /// </summary>
        public SMSPage(InfoMainPage infoMainPage, InfoNode smsNode)
        {
            InitializeComponent();
            this.infoMainPage = infoMainPage;
            this.smsNode = smsNode;
            this.device = infoMainPage.Device;
            device.SmsManager.SmsNotification += SmsManager_SmsNotification;
            InitSendSMSPage();
            // ContactChanged is reached through the type name, so it is a static event: a change
            // raised by any row updates this page's detail header.
            SMSThreadListItem.ContactChanged += SMSThreadListItem_ContactChanged;
            if (TGConfig.AppConfig.SMS.PanelWidth > 0)
            {
                pnlSendSms.Width = TGConfig.AppConfig.SMS.PanelWidth;
            }
            this.emptyControl.Visible = false;
            this.searchMgr = new SearchManager(this);
        }

        /// <summary>
        /// Tests the raw box text, so whitespace alone counts as searching, while InitialSearch
        /// trims the text before handing it to the SearchManager.
        /// </summary>
        public bool InSearching
        {
            get { return !string.IsNullOrEmpty(this.searchBar.Text); }
        }

        /// <summary>
        /// The setter does not store the value itself; LoadSMSData rebuilds the rows and assigns
        /// the field at its end. Setting the view already shown does nothing, so calling LoadData
        /// again for the same node does not rebuild the list.
        /// </summary>
        public SMSShowType SMSShowType
        {
            get { return smsShowType; }
            set
            {
                if (value == smsShowType)
                {
                    return;
                }
                LoadSMSData(value);
            }
        }

        /// <summary>
        /// The load starts before layout, so the shadow window appears at once. Each of the five
        /// toolbar buttons is adjusted against a height of 48, then they are chained left to right
        /// from x = 0 on the New button's top. InitUI runs last because on iOS it hides some
        /// buttons and moves Export and Refresh into the gaps.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadSMS(true);

            int hegiht = 48;
            Global.AdjustPositionAndWidth(btnNew, HorizontalAlignment.Left, hegiht);
            Global.AdjustPositionAndWidth(btnImport, HorizontalAlignment.Left, hegiht);
            Global.AdjustPositionAndWidth(btnExport, HorizontalAlignment.Left, hegiht);
            Global.AdjustPositionAndWidth(btnDelete, HorizontalAlignment.Left, hegiht);
            Global.AdjustPositionAndWidth(btnRefresh, HorizontalAlignment.Left, hegiht);

            btnNew.Left = 0;
            btnImport.Left = btnNew.Right;
            btnExport.Left = btnImport.Right;
            btnDelete.Left = btnExport.Right;
            btnRefresh.Left = btnDelete.Right;

            btnRefresh.Top = btnDelete.Top = btnExport.Top = btnImport.Top = btnNew.Top;

            InitUI();
        }

        /// <summary>
        /// Either starts a device load or reuses data already present. A new load reports to
        /// SmsManager_LoadCompleted and sends its step and progress events to the main page.
        /// </summary>
        private void LoadSMS(bool forceLoad = false)
        {
            SetButtonStatus();
            infoMainPage.ShowShadowWindow(true, string.Empty);
            threadIndex = 0;
            // && binds tighter than ||, so this reads forceLoad || (not Loading and not Loaded). A
            // forced call always calls Load; an unforced one calls it only when no load is running
            // or finished.
            if (forceLoad || device.SmsManager.Threads.SyncState != SyncState.Loading && device.SmsManager.Threads.SyncState != SyncState.Loaded)
            {
                IAsyncTask task = device.SmsManager.Threads.Load(SyncLoadKind.UI, SmsManager_LoadCompleted, null);
                // Load may return null, in which case no step or progress handlers are attached.
                if (task != null)
                {
                    task.StepChanged += new IAsyncTaskStepEventHandler(infoMainPage.task_StepChanged);
                    task.ProgressChanged += this.task_ProgressChanged;
                }
            }
            else
            {
                // With data already Loading or Loaded, rows are built from the device threads only
                // when the cache is empty; otherwise only the counts and detail visibility are
                // refreshed.
                if (allThreadsItems.Count == 0)
                {
                    ParseSMSThread(device.SmsManager.Threads);
                }
                else
                {
                    FixGroupNodeCount();
                }
                infoMainPage.ShowShadowWindow(false, string.Empty);
            }
        }

        /// <summary>
        /// Callback of the thread-list load; it may run off the UI thread, so every UI step goes
        /// through SafeInvoke. A completion whose SyncVersion equals the one already handled is
        /// dropped, so it neither restarts the item loads nor repeats the telemetry.
        /// </summary>
        void SmsManager_LoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // A load may finish after the page has been closed; the callback then does nothing.
            if (Disposing || IsDisposed)
            {
                return;
            }
            ISmsManager mgr = this.device.SmsManager;
            if (syncVersion != mgr.Threads.SyncVersion)
            {
                syncVersion = mgr.Threads.SyncVersion;
                // Only a Completed result goes on to load each thread's items; any other result
                // goes straight to EndLoadThreads.
                if (e.Result == SyncResult.Completed)
                {
                    SafeInvoke(OnSmsLoadCompleted);
                }
                else
                {
                    SafeInvoke(EndLoadThreads);
                }
                // On Android, an empty thread list after the load is treated as a permission
                // problem and a modal warning with a how-to link is shown. The link comes from the
                // bundle key, with a formatted fallback when that key is empty.
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    if (mgr.Threads.Count == 0)
                    {
                        SafeInvoke(() =>
                        {
                            string msg = ML.GetText("INF_BackupAuthorizeRootMessage", "TunesGo can't read your data, the possibility is that your phone system or security apps restricted permissions, please authorize TunesGo to read your Messages or Contacts on your phone first.");
                            string url = Global.urlInBundleForKey("GetInformationRightPageURL");
                            if (string.IsNullOrEmpty(url))
                            {
                                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=13", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                            }
                            string howto = ML.GetText("INF_HowToSetRootPower", "How to authorize?");
                            using (PhoneSettingCheckForm dlg = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), msg, howto, url))
                            {
                                dlg.ShowDialog(this);
                            }

                        }
                            );
                    }
                }
                // Telemetry is sent for every new SyncVersion, whatever the result.
                CollecSmsLoadCompleted(e);
            }
        }

        /// <summary>
        /// Counts every item of every thread, MMS included, and sends the load status and that
        /// count twice. The first send is an experiment record; the second goes through
        /// GACollectHelper with keys prefixed by the device platform string, so the keys differ by
        /// platform.
        /// </summary>
        private void CollecSmsLoadCompleted(ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            int smsCount = 0;
            foreach (ZALRELIN.Device.ISmsThread ts in device.SmsManager.Threads)
            {
                smsCount += ts.Items.Count;
            }
            SimpleDataCollectHelper.CollectExpData("SMSLoad_Complete"
                ,
                SimpleDataCollectHelper.GetKeyValuePair("SMSLoad_State", e.Status.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("SMS_Count", smsCount.ToString())
                );

            string platform = GACollectHelper.GetDevicePlatform(device);
            Dictionary<string, string> collectDict = new Dictionary<string, string>();
            collectDict.Add(platform + "SMSLoad_State", e.Status.ToString());
            collectDict.Add(platform + "SMS_Count", smsCount.ToString());
            GACollectHelper.CollectDataByThread(platform + "SMS", collectDict);
        }
        /// <summary>
        /// Starts the item load of each thread and depends on one OnLoadThreadSMSItems call per
        /// thread. Threads that are not Normal, and threads whose Load throws, are counted through
        /// direct calls as well. With no threads at all nothing would ever be counted, so
        /// EndLoadThreads is scheduled here instead.
        /// </summary>
        void OnSmsLoadCompleted()
        {
            ISmsManager mgr = this.device.SmsManager;
            if (mgr.Threads.Count > 0)
            {
                foreach (ISmsThread thread in mgr.Threads)
                {
                    try
                    {
                        if (thread.ItemState == DataItemState.Normal)
                        {
                            if (thread.Items.SyncState != SyncState.Loading
                                && thread.Items.SyncState != SyncState.Loaded)
                            {
                                // The thread is passed as the user state; OnLoadThreadSMSItems
                                // forwards it into the progress event.
                                thread.Items.Load(OnLoadThreadSMSItems, thread);
                            }
                            else
                            {
                                // 这种情况下，就不会再收到 OnLoaded 事件了，所以显式调用消化掉这一次，将 threadIndex 记数与 mgr.Threads.Count 的值对齐
                                OnLoadThreadSMSItems(null, new SyncCompletedEventArgs(null, SyncResult.Completed, 0, ""));
                            }
                        }
                        else
                        {
                            OnLoadThreadSMSItems(null, new SyncCompletedEventArgs(null, SyncResult.Completed, 0, ""));
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("[InfoMainPage] - Load SMS Error: " + ex.Message);
                        OnLoadThreadSMSItems(null, new SyncCompletedEventArgs(null, SyncResult.Completed, 0, ""));
                    }
                }
            }
            else
            {
                SafeInvoke(EndLoadThreads);
            }
        }

        /// <summary>
        /// Scales the list-load progress into the first progressRatio percent of the main page's
        /// bar. With the default 10, a 50% report shows as 5; on iOS the ratio becomes 80, so the
        /// same report shows as 40.
        /// </summary>
        public void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (MainForm.CurrentIsIOS)
            {
                progressRatio = 80;
            }
            int progress = (int)(e.ProgressPercentage * progressRatio / 100);
            infoMainPage.task_ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, e.UserState));
        }

        /// <summary>
        /// Counts one finished thread and reports overall progress as progressRatio plus this
        /// count's share of the rest. With a ratio of 10 and 3 threads, the second call gives 10 +
        /// 2 × 90 / 3 = 70, and the third gives 100 and schedules EndLoadThreads.
        /// </summary>
        private void OnLoadThreadSMSItems(object sender, SyncCompletedEventArgs e)
        {
            threadIndex++;
            if (threadIndex == device.SmsManager.Threads.Count)
            {
                SafeInvoke(EndLoadThreads);
            }
            int progress = (int)(threadIndex * (100 - progressRatio) / device.SmsManager.Threads.Count);
            progress = (int)progressRatio + progress;
            infoMainPage.task_ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, e.UserState));
        }

        /// <summary>
        /// Runs on the UI thread once every thread has been counted, or at once after a failed or
        /// empty load. It hides the shadow window, builds the rows, recomputes the node counts,
        /// refreshes the buttons and clears the select-all box.
        /// </summary>
        private void EndLoadThreads()
        {
            infoMainPage.ShowShadowWindow(false, string.Empty);
            ParseSMSThread(device.SmsManager.Threads);
            FixGroupNodeCount();
            SetButtonStatus();
            chkAll.Checked = false;
        }

        /// <summary>
        /// Rebuilds the list for the given view from copies of the matching cache, carries
        /// selection and search text across the switch, and decides what the detail pane shows. The
        /// parameter shadows the field, so until the field is assigned below, smsShowType here
        /// means the view being switched to.
        /// </summary>
        private void LoadSMSData(SMSShowType smsShowType)
        {
            RefreshNotItemVisible();
            // When switching to All, selections on the rows now on screen are written into
            // allThreadsItems. This happens only while no search is active and only for selected
            // rows, so a row left unselected in the Unread view does not clear its All-view
            // selection.
            if (smsShowType == SMSShowType.AllSMS)
            {
                foreach (SMSThreadListItem item in smsThreadListView.Items)
                {
                    SMSThreadListItem dataThread = allThreadsItems.Find(p => p.Thread == item.Thread);
                    if (dataThread != null)
                    {
                        if (item.IsSelected && string.IsNullOrEmpty(searchBar.Text))
                        {
                            dataThread.IsSelected = item.IsSelected;
                        }
                    }
                }
            }
            // The box text belongs to the view being left, so it is saved under that view's
            // variable before the rows change.
            List<SMSThreadListItem> targetItems = new List<SMSThreadListItem>();
            switch (smsShowType)
            {
                case SMSShowType.AllSMS:
                    this.unReadSMSSearchText = searchBar.Text;
                    targetItems = GetSMSThreads(this.allThreadsItems);
                    break;
                case SMSShowType.UnReadSMS:
                    this.allSMSSearchText = searchBar.Text;
                    targetItems = GetSMSThreads(this.allUnReadThreasItems, true);
                    // Remembers the thread in the detail pane so that the later return to All can
                    // reopen it.
                    lastShowThread = sendSMSPage.SmsThread;
                    break;
                default:
                    break;
            }

            // Detached during the rebuild so that clearing and adding rows does not run the
            // selection handler, which would refresh the detail pane and copy check state into the
            // cache partway through.
            smsThreadListView.SelectedIndexChanged -= lvSmsThread_SelectedIndexChanged;
            smsThreadListView.BeginUpdate();
            smsThreadListView.Items.Clear();
            smsThreadListView.Items.AddRange(targetItems.ToArray());
            smsThreadListView.EndUpdate();
            this.smsShowType = smsShowType;
            // Sets the select-all box: no rows selected gives Unchecked, every row selected gives
            // Checked, anything else gives Indeterminate. For example, 2 selected out of 7 rows
            // gives Indeterminate, and an empty list gives Unchecked.
            chkAll.CheckState = smsThreadListView.SelectedItems.Count > 0 ? smsThreadListView.SelectedItems.Count == this.smsThreadListView.Items.Count ? CheckState.Checked : CheckState.Indeterminate : CheckState.Unchecked;
            smsThreadListView.SelectedIndexChanged += lvSmsThread_SelectedIndexChanged;
            // The parent node total is copied from the first child's count, which
            // FixGroupNodeCount fills with the all-messages total.
            if (this.resNode.Nodes.Count > 0)
            {
                this.resNode.Count = (this.resNode.Nodes[0] as IResNode).Count;
            }
            pnlEmpty.Visible = smsThreadListView.SelectedItems.Count == 0;
            this.sendSMSPage.Visible = !pnlEmpty.Visible;

            SMSThreadListItem smsThreadListItem = null;

            // Only the All view tries to reopen the thread remembered when Unread was entered. The
            // Unread view starts with the detail pane cleared unless a checked row is found below.
            if (smsShowType == SMSShowType.AllSMS)
            {
                smsThreadListItem = targetItems.Find(p => p.Thread == lastShowThread);
            }

            if (smsThreadListItem != null)
            {
                RefreshRightDetail(smsThreadListItem);
                // With a saved All-view search, the search that follows must keep this thread
                // selected rather than move to row 0.
                if (!string.IsNullOrEmpty(this.allSMSSearchText))
                {
                    this.searchFromChangeShowType = true;
                }
            }
            else
            {
                // There is no thread to reopen, so the detail pane is cleared. When there is also
                // no saved All-view search, it is filled from the first checked row in list order.
                sendSMSPage.ClearContent();
                if (string.IsNullOrEmpty(allSMSSearchText))
                {
                    foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                    {
                        if (item.Checked)
                        {
                            RefreshRightDetail(item);
                            break;
                        }
                    }
                }
            }

            // The new view's saved text goes back into the box only after the rows are rebuilt and
            // searchFromChangeShowType is set, so any search it starts works on the new rows with
            // the right flag.
            switch (this.smsShowType)
            {
                case SMSShowType.AllSMS:
                    searchBar.Text = this.allSMSSearchText;
                    break;
                case SMSShowType.UnReadSMS:
                    searchBar.Text = this.unReadSMSSearchText;
                    break;
                default:
                    break;
            }
            // The remembered thread is used once; clearing it keeps a later switch from reopening
            // an old thread.
            if (smsShowType == SMSShowType.AllSMS)
            {
                lastShowThread = null;
            }
            SetButtonStatus();
        }

        /// <summary>
        /// The detail pane reports read, delete, forward, send and contact changes to this page
        /// through these five events.
        /// </summary>
        private void InitSendSMSPage()
        {
            sendSMSPage.ReadSms += new EventHandler(sendSMSPage_ReadSms);
            sendSMSPage.DeleteSms += new EventHandler<DeleteSMSItemsEventArgs>(sendSMSPage_DeleteSms);
            sendSMSPage.ForwardSms += new EventHandler(sendSMSPage_ForwardSms);
            sendSMSPage.SendSmsItemEvent += new EventHandler(sendSMSPage_SendSmsItemEvent);
            sendSMSPage.ContacterChanged += new EventHandler<ContacterChangedEventArgs>(sendSMSPage_ContacterChanged);
            sendSMSPage.Owner = this;
        }

        /// <summary>
        /// On iOS the write actions are hidden and Export and Refresh move left to close the gap.
        /// On other platforms, two child nodes are added under the SMS node, each carrying its show
        /// type. The empty-state image and button are centred in the detail pane: a 106-pixel image
        /// in a 354-pixel pane lands at x = 124.
        /// </summary>
        private void InitUI()
        {
            if (MainForm.CurrentIsIOS)
            {
                btnNewSMS.Visible = false;
                btnImport.Visible = false;
                btnNew.Visible = false;
                btnDelete.Visible = false;
                separator2.Visible = false;
                miDelete.Visible = false;
                separator3.Visible = false;
                miNewSMS.Visible = false;
                btnExport.Left = btnNew.Left;
                btnRefresh.Left = btnExport.Right;
            }
            else
            {
                smsNode.Nodes.Add(new SMSNode(ML.GetText("INF_AllSMS", "All Messages"), SMSShowType.AllSMS));
                smsNode.Nodes.Add(new SMSNode(ML.GetText("INF_UnreadSMS", "Unread Messages"), SMSShowType.UnReadSMS));
            }
            imgEmpty.Location = new Point((sendSMSPage.Width - imgEmpty.Width) / 2, imgEmpty.Location.Y);
            btnNewSMS.Location = new Point((sendSMSPage.Width - btnNewSMS.Width) / 2, btnNewSMS.Location.Y);
            smsThreadListView.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            smsThreadListView.HotlightBackColor = Global.HotlightBackColor;
            smsThreadListView.HighlightBackColor = Global.HighlightBackColor;
            smsThreadListView.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            smsThreadListView.FrameSelectionFillColor = Global.FrameSelectionFillColor;
        }

        private void SMSPage_LanguageChanged(object sender, EventArgs e)
        {
            btnNew.Text = ML.GetText("INF_New", "New");
            btnImport.Text = ML.GetText("INF_Import", "Import");
            btnExport.Text = ML.GetText("INF_Export", "Export");
            btnDelete.Text = ML.GetText("INF_Delete", "Delete");
            btnRefresh.Text = ML.GetText("INF_Refresh", "Refresh");
        }

        /// <summary>
        /// The node is kept as a ResNode, so a node of any other type leaves resNode null; resNode
        /// is read later for counts and expansion.
        /// </summary>
        public void LoadData(IResNode resNode)
        {
            this.resNode = resNode as ResNode;
            LoadData();
        }

        /// <summary>
        /// Picks the view from the node: an ISMSNode names its own view, and any other node shows
        /// All. Going through the property means that choosing the view already shown does not
        /// rebuild the list.
        /// </summary>
        public void LoadData()
        {
            this.SMSShowType = resNode is ISMSNode ? (resNode as ISMSNode).SMSShowType : SMSShowType.AllSMS;
        }

        /// <summary>
        /// After a send, the row for the thread in the detail pane is found in the cache by thread
        /// reference and its items are reloaded. Nothing happens when that thread has no cached
        /// row.
        /// </summary>
        void sendSMSPage_SendSmsItemEvent(object sender, EventArgs e)
        {
            SMSThreadListItem smsThreadListItem = this.allThreadsItems.Find(p => p.Thread == this.sendSMSPage.SmsThread);
            if (smsThreadListItem != null)
            {
                smsThreadListItem.Thread.Items.Load(SyncLoadKind.UI);
            }
        }

        void SMSThreadListItem_ContactChanged(object sender, ContacterChangedEventArgs e)
        {
            sendSMSPage.UpdateContactInfo(e.Contact);
        }

        /// <summary>
        /// May be raised off the UI thread. When OSVersionCode is 4.4 or later, a received message
        /// in a thread with a positive Id makes the matching row reload its items, and
        /// NewSMSFailAndLoadThread refreshes the row afterwards. Version compares component by
        /// component, so 10.0 counts as later than 4.4. Every notification is then passed to
        /// SafeOnSmsNotification on the UI thread.
        /// </summary>
        private void SmsManager_SmsNotification(object sender, SmsNotificationEventArgs e)
        {
            if (device.DeviceInfo.OSVersionCode >= new Version("4.4") && e.SmsItem.SendState == SmsSendState.Received && e.Thread.Id > 0)
            {
                foreach (SMSThreadListItem listItem in this.smsThreadListView.GControls)
                {
                    if (e.Thread.Id == listItem.Thread.Id)
                    {
                        listItem.Thread.Items.Load(SyncLoadKind.UI, NewSMSFailAndLoadThread, listItem);
                        break;
                    }
                }
            }
            SafeInvoke(new SmsNotificationEventHandler(SafeOnSmsNotification), sender, e);
        }

        /// <summary>
        /// Skips received messages on 4.4 and later, which the handler above reloads when the
        /// thread Id is positive, and handles the rest. A thread already in the list is
        /// re-initialised from the notification. A Normal thread with no row anywhere gets a new
        /// row at the top of both the list and the cache. The counts and empty-state panels are
        /// refreshed at the end.
        /// </summary>
        private void SafeOnSmsNotification(object sender, SmsNotificationEventArgs e)
        {
            if ((device.DeviceInfo.OSVersionCode >= new Version("4.4") && e.SmsItem.SendState != SmsSendState.Received) || device.DeviceInfo.OSVersionCode < new Version("4.4"))
            {
                bool isFind = false;
                foreach (SMSThreadListItem item in this.smsThreadListView.GControls)
                {
                    if (e.Thread.Id == item.Thread.Id)
                    {
                        item.Init(this.device, e.Thread);
                        isFind = true;
                        break;
                    }
                }

                // A thread that has a cached row but is not in the current list, as in the Unread
                // view, gets no new row here.
                if (!isFind)
                {
                    SMSThreadListItem find = allThreadsItems.Find(p => p.Thread.Id == e.Thread.Id);
                    if (find == null)
                    {
                        if (e.Thread.ItemState == DataItemState.Normal)
                        {
                            SMSThreadListItem item = CreateThreadListItem(this.device, e.Thread, AssetSMSWrite(this.device));
                            // A new row is hidden while a search is active, since the filter has
                            // not checked it.
                            item.Visible = string.IsNullOrEmpty(searchBar.Text);
                            this.smsThreadListView.GControls.Insert(0, item);
                            this.allThreadsItems.Insert(0, item);
                            item.Thread.Items.Load(SyncLoadKind.UI);
                        }
                    }
                }

                // A listed thread that now has unread messages joins the unread cache if it is
                // missing. The cache receives the same row object that allThreadsItems holds for
                // the thread, found by reference.
                if (isFind && e.Thread.UnReadCount > 0)
                {
                    SMSThreadListItem find = allUnReadThreasItems.Find(p => p.Thread.Id == e.Thread.Id);
                    if (find == null)
                    {
                        allUnReadThreasItems.Insert(0, allThreadsItems.Find(p => p.Thread == e.Thread));
                    }
                }
                FixGroupNodeCount();
                RefreshNotItemVisible();
            }

        }

        /// <summary>
        /// Load callback from SmsManager_SmsNotification. The row travels as the user state, and
        /// only a Completed load re-initialises it.
        /// </summary>
        private void NewSMSFailAndLoadThread(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Completed)
            {
                (e.UserState as SMSThreadListItem).Init(device, (e.UserState as SMSThreadListItem).Thread);
            }
        }

        /// <summary>
        /// Totals the messages across all device threads. On Android only items of type SmsType.All
        /// count, and elsewhere every item counts; the unread total is the sum of the threads'
        /// UnReadCount. Example: an Android thread with 3 SMS, 1 MMS and 2 unread adds 3 and 2.
        /// </summary>
        private void GetMsgCount(out int allCount, out int unReadCount)
        {
            allCount = 0;
            unReadCount = 0;
            foreach (ISmsThread thread in device.SmsManager.Threads)
            {
                foreach (ISmsItem item in thread.Items)
                {
                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        if (item.SmsType == SmsType.All)
                            allCount++;
                    }
                    else
                    {
                        allCount++;
                    }
                }
                unReadCount += thread.UnReadCount;
            }
        }

        /// <summary>
        /// Copies the device list into allList, expands the tree node when it is selected, and
        /// builds rows only when the device list is Loaded, so a failed or unfinished load leaves
        /// the current rows in place. A thread requested through HotlightThread during the load is
        /// selected afterwards.
        /// </summary>
        private void ParseSMSThread(ISmsThreadList threadList)
        {
            this.allList = new List<ISmsThread>();
        
            foreach (var d in threadList)
            {
                this.allList.Add(d);
            }
            
            if (resNode.IsSelected)
            {
                resNode.IsExpanded = true;
            }

            if (device.SmsManager.Threads.SyncState == SyncState.Loaded)
            {
                InitLv(device.SmsManager.Threads);
                currList = allList;
            }

            // The pending thread is cleared before selecting, so a later ParseSMSThread does not
            // select it again. Rows are matched by Id, so a fresh thread object with the same Id
            // still matches.
            if (hotlightThread != null)
            {
                ISmsThread thread = hotlightThread;
                hotlightThread = null;
                smsThreadListView.ClearSelected();

                foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                {
                    if (thread.Id == item.Thread.Id)
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the totals from the device threads into the node, and into the All and Unread
        /// child nodes when both exist. It then shows the detail pane when rows are selected, or
        /// the empty panel and a cleared detail pane when none are.
        /// </summary>
        private void FixGroupNodeCount()
        {
            int count = 0;
            int unReadCount = 0;
            GetMsgCount(out count, out unReadCount);
            resNode.Count = count;

            if (resNode.Nodes.Count > 1)
            {
                (resNode.Nodes[0] as IResNode).Count = count;
                (resNode.Nodes[1] as IResNode).Count = unReadCount;
            }
            if (smsThreadListView.SelectedItems.Count == 0)
            {
                this.pnlEmpty.Visible = true;
                sendSMSPage.ClearContent();
                sendSMSPage.Visible = false;
            }
            else 
            {
                pnlEmpty.Visible = false;
                this.sendSMSPage.Visible = true;
                this.smsThreadListView.Visible = true;
            }
        }

        /// <summary>
        /// Rebuilds the visible rows from the device threads and adds missing entries to both
        /// caches. The All view shows a row for each thread that gets one; the Unread view shows it
        /// only when the thread has unread messages.
        /// </summary>
        private void InitLv(IEnumerable threadList)
        {
            int index = 0;
            int msgCount = 0;
            smsThreadListView.BeginUpdate();
            smsThreadListView.Items.Clear();
            try
            {
                if (threadList != null)
                {
                    // Whether rows may edit is decided once for the whole rebuild.
                    bool assetSmsWrite = AssetSMSWrite(device);
                    foreach (ISmsThread thread in threadList)
                    {
                        // On non-iOS devices, a thread with no item of type SmsType.All is left
                        // out. For example, a thread holding two MMS items and no SMS has
                        // smsItemCount 0 and gets no row.
                        if (!MainForm.CurrentIsIOS)
                        {
                            int smsItemCount = 0;
                            foreach (var d in thread.Items)
                            {
                                if (d.SmsType == SmsType.All)
                                {
                                    smsItemCount++;
                                }
                            }

                            if (smsItemCount < 1)
                            {
                                continue; 
                            }
                        }
                        SMSThreadListItem list = CreateThreadListItem(device, thread, assetSmsWrite);

                        if (this.smsShowType == SMSShowType.AllSMS)
                        {
                            this.smsThreadListView.Items.Add(list);
                        }
                        else
                        {
                            if (thread.UnReadCount > 0)
                            {
                                this.smsThreadListView.Items.Add(list);
                            }
                        }

                        // Cache entries are matched by thread reference. When a row already exists
                        // for this thread, the old row stays cached and the new one is only
                        // displayed; btnRefresh_Click empties both caches before reloading, so a
                        // refresh replaces them.
                        if (allThreadsItems.Find(p => p.Thread == thread) == null)
                        {
                            allThreadsItems.Add(list);
                        }
                        // The unread cache gets its own row object, not the one displayed or
                        // cached above.
                        if (thread.UnReadCount > 0 && allUnReadThreasItems.Find(p => p.Thread == thread) == null)
                        {
                            allUnReadThreasItems.Add(CreateThreadListItem(device, thread, assetSmsWrite));
                        }

                        if (!isLoaded)
                        {
                            if (thread.Id == 0)
                            {
                                msgCount += thread.MessageCount;
                            }
                            if (list.IsStrange)
                            {
                                index++;
                            }
                        }
                    }
                    FixGroupNodeCount();
                }
            }
            finally
            {
                // Runs even when building throws, so the list leaves update mode and the
                // empty-state panels match the rows that were added.
                RefreshNotItemVisible();
                smsThreadListView.EndUpdate();
                pnlEmpty.Visible = smsThreadListView.SelectedItems.Count == 0;
                this.sendSMSPage.Visible = !pnlEmpty.Visible;
            }
            // Reached only when the build did not throw.
            isLoaded = true;
        }

        /// <summary>
        /// Every row created in this class comes from here, so each one has its delete and read
        /// handlers attached; canEdit becomes the row's edit flag.
        /// </summary>
        private SMSThreadListItem CreateThreadListItem(IMobileDevice device, ISmsThread thread, bool canEdit)
        {
            SMSThreadListItem threadItem = new SMSThreadListItem(device, thread, canEdit);
            threadItem.DeleteItem += new EventHandler(threadItem_DeleteItem);
            threadItem.Read += new EventHandler(threadItem_Read);
            return threadItem;
        }

        /// <summary>
        /// Deletes one thread from its own row. It asks with a count of 1, hands DeleteForm a
        /// one-row list and both caches, then clears the detail pane and recounts. Nothing happens
        /// when the sender is not a row or the user answers No.
        /// </summary>
        private void threadItem_DeleteItem(object sender, EventArgs e)
        {
            SMSThreadListItem item = sender as SMSThreadListItem;
            if (item != null)
            {
                if (MsgBox.Show(string.Format(ML.GetText("INF_DeleteDialogs", "Are you sure you want to delete the selected {0} thread(s)?"), 1), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    this.delList = new List<SMSThreadListItem>();
                    if (!delList.Contains(item))
                    {
                        delList.Add(item);
                    }
                    sendSMSPage.ClearContent();

                    // The caches are passed to the delete form, as in DeleteConversationSMS, so
                    // the deleted thread can be removed from them.
                    using (DeleteForm deleteFrom = new DeleteForm(device, null, delList, ML.GetText("INF_DeletingDialogs", "Deleting Dialogs ..."), this.allThreadsItems, this.allUnReadThreasItems))
                    {
                        deleteFrom.ShowDialog(this);
                    }

                    sendSMSPage.ClearContent();
                    FixGroupNodeCount();
                }
            }
        }

        /// <summary>
        /// Goes through SafeInvoke, so the button refresh and the restore of the default SMS app
        /// run on the UI thread.
        /// </summary>
        private void threadItem_Read(object sender, EventArgs e)
        {
            SafeInvoke(() =>
            {
                this.SetButtonStatus();
                SMSPage.RestoreDefaultSmsApp(this.device, this);
            });
        }

        /// <summary>
        /// Selects or clears every row and returns focus to the list. In the All view it also
        /// copies the choice into every cached row, including rows hidden by a search.
        /// </summary>
        private void chkAll_Click(object sender, EventArgs e)
        {
            if (chkAll.Checked)
            {
                this.smsThreadListView.SelectAll();
            }
            else
            {
                this.smsThreadListView.ClearSelected();
            }
            this.smsThreadListView.Focus();
            UpdateAllCache(chkAll.Checked);
            SetButtonStatus();
        }

        /// <summary>
        /// In the Unread view nothing is written here; the copied rows pass their state back
        /// through the CheckChanged handler set in GetSMSThreads.
        /// </summary>
        void UpdateAllCache(bool check)
        {
            if (this.smsShowType == SMSShowType.AllSMS)
            {
                for (int i = 0; i < this.allThreadsItems.Count; i++)
                {
                    this.allThreadsItems[i].IsSelected = check;
                }
            }
        }

        /// <summary>
        /// Sorts by the clicked column. Clicking the sorted column again flips its order, and any
        /// other column starts Ascending. For example, Date gives Ascending, Date again gives
        /// Descending, and then Content gives Ascending. Column 0 and an empty list are ignored.
        /// </summary>
        private void lvSmsThread_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (smsThreadListView.Items.Count < 1)
            {
                return;
            }
            if (e.Column == 0)
            {
                return;
            }

            GHeader.GHeaderItem ch = smsThreadListView.Columns[e.Column];

            SortOrder order = SortOrder.None;

            // GetCurrentSortClumIndex returns 0 when no column is sorted, and column 0 never gets
            // this far, so the first click on any column sorts Ascending.
            if (e.Column == GetCurrentSortClumIndex())
            {
                if (GetCurrentSortClumOrder() == SortOrder.Ascending)
                {
                    order = SortOrder.Descending;
                }
                else
                {
                    order = SortOrder.Ascending;
                }
            }
            else
            {
                order = SortOrder.Ascending;
            }

            // Every column is reset first so that exactly one header shows a direction;
            // GetCurrentSortClumIndex and GetCurrentSortClumOrder depend on that.
            for (int i = 0; i < this.smsThreadListView.Columns.Count; i++)
            {
                this.smsThreadListView.Columns[i].SortDirection = SortOrder.None;
            }

            this.smsThreadListView.Columns[e.Column].SortDirection = order;

            this.smsThreadListView.Sort(new SmsListViewComparer(e.Column, order));

            // The cache is sorted with the same rule, so a later rebuild of the All view keeps
            // this order.
            this.allThreadsItems.Sort(new SMSListComparee(e.Column, order));
            this.smsThreadListView.ScrollToTop();
        }

        /// <summary>
        /// Shows a thread in the detail pane and returns true, or returns false when any step
        /// throws; the exception is swallowed. When this app is the default SMS app, opening a
        /// thread also removes it from the unread cache, and in the All view the node counts are
        /// refreshed.
        /// </summary>
        private bool RefreshRightDetail(SMSThreadListItem item)
        {
            bool rf = false;
            try
            {
                currentSmsThread = item.Thread;
                sendSMSPage.InitSms(this.device, currentSmsThread);
                UpdateDetailContactImage(item);
                SMSThreadListItem readItem = this.allUnReadThreasItems.Find(p => p.Thread == item.Thread);
                if (readItem != null && IsMGDefaultSMS)
                {
                    this.allUnReadThreasItems.Remove(readItem);
                    if (this.smsShowType == SMSShowType.AllSMS)
                    {
                        FixGroupNodeCount();
                    }
                }
                
                rf = true;
            }
            catch
            {
            }
            return rf;
        }

        /// <summary>
        /// A real contact picture is used when there is one. Otherwise the row's skin is shown and
        /// the picture is cleared, so the previous thread's picture is not left behind.
        /// </summary>
        void UpdateDetailContactImage(SMSThreadListItem item)
        {
            if (item.ContactImage != null)
            {
                sendSMSPage.ContactImage = item.ContactImage;
                return;
            }
            sendSMSPage.ContactSkin = item.ContactSkin;
            sendSMSPage.ContactImage = null;
        }

        /// <summary>
        /// A drag starts only when there is a selection; the drop callback OnExportToPc receives
        /// the target path.
        /// </summary>
        private void lvSmsThread_DragStart(object sender, DORLAVIO.Ctrls.GControlEventArgs e)
        {
            if (smsThreadListView.SelectedIndex >= 0)
            {
                DragData dragData = new DragData();
                dragData.UserData = this.smsThreadListView;
                dragData.DropCallBack = OnExportToPc;

                DragDropHelper.Instance.DoDragDrop(dragData);
            }
        }

        /// <summary>
        /// Prepares the context menu for the current selection. Delete and export need at least one
        /// selected row, and the contact item needs exactly one. An unknown sender gets Add
        /// Contact; a known one gets View Contacter, enabled only when the thread has exactly one
        /// name. A thread Id of 0 or below disables the item in both cases.
        /// </summary>
        private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            miDelete.Enabled = smsThreadListView.SelectedItems.Count != 0;
            miExportCsv.Enabled = smsThreadListView.SelectedItems.Count != 0;
            miExportHtml.Enabled = smsThreadListView.SelectedItems.Count != 0;

            miContatcter.Enabled = smsThreadListView.SelectedItems != null && this.smsThreadListView.SelectedItems.Count == 1;
            if (miContatcter.Enabled)
            {
                SMSThreadListItem item = smsThreadListView.SelectedItem as SMSThreadListItem;
                if (item != null)
                {
                    if (item.IsStrange)
                    {
                        miContatcter.Enabled = true;
                        miContatcter.Text = ML.GetText("INF_AddContact", "Add Contact");
                    }
                    else
                    {
                        miContatcter.Text = ML.GetText("INF_ViewContacter", "View Contacter");
                        miContatcter.Enabled = item.Thread.Names != null && item.Thread.Names.Length == 1;
                    }
                    if (miContatcter.Enabled && item.Thread.Id <= 0)
                    {
                        miContatcter.Enabled = false;
                    }

                }
            }
        }

        /// <summary>
        /// Opens the contact for a known sender with at most one number, and offers to add a
        /// contact otherwise. This check uses Numbers, while the menu enabling above uses Names.
        /// </summary>
        private void miContatcter_Click(object sender, EventArgs e)
        {
            if (this.smsThreadListView.SelectedItems.Count == 1)
            {
                SMSThreadListItem item = this.smsThreadListView.SelectedItem as SMSThreadListItem;
                if (item != null)
                {
                    if (!item.IsStrange && item.Thread.Numbers.Length <= 1)
                    {
                        item.ViewContacter();
                    }
                    else
                    {
                        item.AddContacter();
                    }
                }
            }
        }

        /// <summary>
        /// Passes the completion of a contact save to the UI thread through SafeInvoke.
        /// </summary>
        private void OnSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new SyncCompletedHandler(OnSafeSaveContactCompleted), sender, e);
        }

        private void OnSafeSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
        }

        private void miDelete_Click(object sender, EventArgs e)
        {
            DeleteConversationSMS();
        }

        /// <summary>
        /// Deletes the selected threads after two checks: there must be a selection, and
        /// SetMGAsDefaultSMS must succeed, which may ask the user to accept this app as the phone's
        /// default SMS app. The user then confirms with the thread count, DeleteForm runs with both
        /// caches, and the counts and detail pane are refreshed.
        /// </summary>
        private void DeleteConversationSMS()
        {
            if (smsThreadListView.SelectedItems.Count == 0 || !SMSPage.SetMGAsDefaultSMS(this.device, this))
            {
                return;
            }

            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSDelete", "", device);
            string msg = ML.GetText("INF_DeleteDialogs", "Are you sure you want to delete the selected {0} thread(s)?");
            int selectCount = this.smsThreadListView.SelectedItems.Count;
            // The row to select afterwards is worked out before anything is deleted: the row after
            // the last selected entry, or the first row when that entry is last and some rows
            // survive. With 5 rows and entries at 1 and 4 it is row 0; with entries at 1 and 2 it
            // is row 3; with all 5 selected there is none.
            int lastIndex = this.smsThreadListView.SelectedItems[this.smsThreadListView.SelectedItems.Count - 1].Index;
            SMSThreadListItem nextSelectItem = null;

            if (lastIndex + 1 < this.smsThreadListView.Items.Count)
            {
                nextSelectItem = this.smsThreadListView.Items[lastIndex + 1] as SMSThreadListItem;
            }
            else if ((this.smsThreadListView.Items.Count - this.smsThreadListView.SelectedItems.Count) > 0)
            {
                nextSelectItem = this.smsThreadListView.Items[0] as SMSThreadListItem;
            }
            bool selectReload = false;
            // Goes ahead only on Yes, and only if the list and detail page are not disposed by the
            // time the question box closes.
            if ((MsgBox.ShowQuestion(string.Format(msg, selectCount)) == DialogResult.Yes) && !this.smsThreadListView.IsDisposed && !this.sendSMSPage.IsDisposed)
            {
                this.sendSMSPage.ClearContent();
                this.delList = new List<SMSThreadListItem>();
                using (DeleteForm deleteFrom = new DeleteForm(device, null, this.smsThreadListView.SelectedItems, ML.GetText("INF_DeletingDialogs", "Deleting Dialogs ..."), this.allThreadsItems, this.allUnReadThreasItems))
                {
                    if (deleteFrom.ShowDialog(this) == DialogResult.OK)
                    {
                        // Only an OK result from the delete dialog counts as success; it allows
                        // the reselect below and restores the previous default SMS app.
                        selectReload = true;
                        RestoreDefaultSmsApp(device, this);
                    }
                }
                if (chkAll.Checked)
                {
                    chkAll.Checked = false;
                }

                // Node counts are recomputed from the caches. The All count is the sum of the
                // cached rows' Count, the Unread count is the sum of the unread rows' UnReadCount,
                // and the parent node takes the All value.
                if (this.resNode.Nodes.Count > 1)
                {
                    (this.resNode.Nodes[0] as IResNode).Count = GetItemsCount(this.allThreadsItems);
                    this.resNode.Count = (this.resNode.Nodes[0] as IResNode).Count;
                    (this.resNode.Nodes[1] as IResNode).Count = GetItemsCount(this.allUnReadThreasItems, true);
                }
                sendSMSPage.ClearContent();
                FixGroupNodeCount();
                // The next row is selected again only after a successful delete during a search.
                if (selectReload && !string.IsNullOrEmpty(searchBar.Text) && nextSelectItem != null)
                {
                    this.smsThreadListView.SelectedItem = nextSelectItem;
                }
            }
        }

        /// <summary>
        /// Adds up the rows' Count, or the threads' UnReadCount when unRead is set, skipping rows
        /// without a thread; rows counting 4, 2 and 0 give 6.
        /// </summary>
        int GetItemsCount(List<SMSThreadListItem> items, bool unRead = false)
        {
            int count = 0;
            foreach (SMSThreadListItem item in items)
            {
                if (!unRead)
                {
                    count += item.Count;
                }
                else if (item.Thread != null)
                {
                    count += item.Thread.UnReadCount;
                }
            }
            return count;
        }

        private void OnDeleteDrafts(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new SyncCompletedHandler(SafeOnDeleteDrafts), sender, e);
        }

        /// <summary>
        /// On success, walks the selection from its end and removes the first row whose thread Id
        /// is 0 from its owner list, then recounts.
        /// </summary>
        private void SafeOnDeleteDrafts(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Completed)
            {

                for (int i = this.smsThreadListView.SelectedItems.Count - 1; i >= 0; i--)
                {
                    SMSThreadListItem item = this.smsThreadListView.SelectedItems[i] as SMSThreadListItem;
                    if (item != null && item.Thread.Id == 0)
                    {
                        item.Owner.Items.Remove(item);
                        break;
                    }
                }
                FixGroupNodeCount();
            }
        }



        /// <summary>
        /// Exports threads from the selection or from every row in the list. Html goes to one
        /// folder per thread, and every other type goes to a single file.
        /// </summary>
        void SmsExport(SMSExportType exportType, bool isSelectItem = false)
        {
            List<ISmsThread> smsThreadItems = new List<ISmsThread>();
            
            if (isSelectItem)
            {
                foreach (SMSThreadListItem item in this.smsThreadListView.SelectedItems)
                {
                    smsThreadItems.Add(item.Thread);
                }
            }
            else
            {
                foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                {
                    smsThreadItems.Add(item.Thread);
                }
            }

            int validCount = 0;
            var smsThreadItemTemp = new List<ISmsThread>();
            // The registration check may limit the count. Only the first validCount threads are
            // kept: with 5 threads and validCount 3, threads 0 to 2 go and 3 and 4 are dropped.
            // When the check fails nothing is kept and the method returns below.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"), smsThreadItems.Count, out validCount, this, "ExportSMS"))
            {
                for (int i = 0; i <= smsThreadItems.Count - 1; i++)
                {
                    if (i >= validCount) break;
                    smsThreadItemTemp.Add(smsThreadItems[i]);
                }
            }
            smsThreadItems.Clear();
            smsThreadItems.AddRange(smsThreadItemTemp);

            if (smsThreadItems.Count == 0)
            {
                return;
            }

            #region Get the count of the SMS to be exported

            int exportSmsCount = 0;
            int exportMmsCount = 0;
            foreach (var smsThreadItem in smsThreadItems)
            {
                foreach (var smsItem in smsThreadItem.Items)
                {
                    switch (smsItem.SmsType)
                    {
                        case SmsType.All:
                            exportSmsCount++;
                            break;
                        case SmsType.MMSIn:
                        case SmsType.MMSOut:
                            exportMmsCount++;
                            break;
                        default:
                            break;
                    }
                }
            }

            #endregion Get the count of the SMS to be exported

            if (exportType == SMSExportType.Html)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // The chosen folder must pass the access check before it is remembered or
                        // written to.
                        if (!Global.IsDicAccessControl(dlg.SelectedPath))
                        {
                            DORLAVIO.Ctrls.MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return;
                        }

                        #region Get Folders Name List

                        TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = dlg.SelectedPath;
                        Dictionary<ISmsThread, string> fileNamesDirct = new Dictionary<ISmsThread, string>();
                        Dictionary<ISmsThread, SmsExportHtmlFolerInfor> htmlDirs = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor>();
                        foreach (ISmsThread thread in smsThreadItems)
                        {
                            #region Get Folder Name
                            // The folder name comes from the first two names, each the contact
                            // name or the number when the name is empty, joined by &, with &more
                            // added when there are more than two. Characters that are invalid in
                            // file names become _. For names X, 555 and Y the result is
                            // X&555&more.
                            string contactName = string.Empty;
                            for (int i = 0; i < thread.Names.Length; i++)
                            {
                                SmsContactName name = thread.Names[i];
                                if (i == 0)
                                {
                                    if (string.IsNullOrEmpty(name.ContactName))
                                    {
                                        contactName += name.Number;
                                    }
                                    else
                                    {
                                        contactName += name.ContactName;
                                    }
                                }
                                if (i == 1)
                                {
                                    if (string.IsNullOrEmpty(name.ContactName))
                                    {
                                        contactName += "&" + name.Number;
                                    }
                                    else
                                    {
                                        contactName += "&" + name.ContactName;
                                    }

                                    break;
                                }
                            }
                            if (thread.Names.Length > 2)
                            {
                                contactName += "&" + "more";
                            }
                            contactName = System.IO.PathUtils.ReplaceFileNameInvalidChars(contactName, '_');
                            #endregion Get Folder Name

                            #region Check Folder Name Unique

                            // Threads in one export may share a name, so later ones get a numbered
                            // suffix: the second X becomes X (2), the third X (3).
                            if (!fileNamesDirct.ContainsValue(contactName))
                            {
                                fileNamesDirct.Add(thread, contactName);
                            }
                            else
                            {
                                contactName = GetNewFolderName(fileNamesDirct, contactName, 1);
                                fileNamesDirct.Add(thread, contactName);
                            }

                            #endregion Check contacts repetition

                            #region If exist this path,ask

                            string exportPath = System.IO.Path.Combine(dlg.SelectedPath, contactName);

                            // A folder that does not yet exist on disk is used as it is, without
                            // overwrite.
                            if (!System.IO.Directory.Exists(exportPath))
                            {
                                htmlDirs.Add(thread, new SmsExportHtmlFolerInfor(exportPath, false));
                                continue;
                            }

                            // A folder that already exists is handled either by asking the user or
                            // by the answer stored in CopyFileConfirmForm. Yes replaces it, using
                            // a path from GetUsableFolderPath marked for overwrite. No picks the
                            // next free numbered folder. Any other answer leaves the thread out of
                            // htmlDirs, so it is not exported.
                            if (CopyFileConfirmForm.ShouldShow)
                            {
                                using (CopyFileConfirmForm dlg1 = new CopyFileConfirmForm(string.Format(ML.GetText("INF_DuplicatesReplace", "此位置已经包含文件夹 [{0}],您是否想要替换?"), Global.GetFileName(exportPath)), true))
                                {
                                    // The checkbox is shown only when more than one thread is
                                    // being exported.
                                    dlg1.ShowCheckBox = smsThreadItems.Count > 1;
                                    switch (dlg1.ShowDialog(this))
                                    {
                                        case DialogResult.Yes:
                                            exportPath = Global.GetUsableFolderPath(dlg.SelectedPath, contactName);
                                            htmlDirs.Add(thread, new SmsExportHtmlFolerInfor(exportPath, true));
                                            break;
                                        case DialogResult.No:
                                            exportPath = GetNewFolderName(System.IO.Path.Combine(dlg.SelectedPath, contactName), 1);
                                            htmlDirs.Add(thread, new SmsExportHtmlFolerInfor(exportPath, false));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Without the dialog, a stored overwrite answer reuses the
                                // existing folder; otherwise the thread goes to the next free
                                // numbered folder, such as X (2) when X exists on disk.
                                if (CopyFileConfirmForm.ShouldOverwrite)
                                {
                                    htmlDirs.Add(thread, new SmsExportHtmlFolerInfor(exportPath, true));
                                    continue;
                                }

                                exportPath = GetNewFolderName(System.IO.Path.Combine(dlg.SelectedPath, contactName), 1);
                                htmlDirs.Add(thread, new SmsExportHtmlFolerInfor(exportPath, false));
                            }

                            #endregion If exist this path,ask
                        }
                        #endregion  Get Folders Name List
                        
                        // Reset to true after the loop, so a stored answer applies only within
                        // this export.
                        CopyFileConfirmForm.ShouldShow = true;

                        // Nothing is exported when every thread was left out.
                        if (htmlDirs.Count > 0)
                        {
                            ExpHtmlForm.ExportSmsToHtml(this, device, htmlDirs, dlg.SelectedPath);
                        }
                    }
                }
            }
            else
            {
                // File export: the filter and extension follow the type. The suggested name is the
                // device's custom name, or its display name when that is empty, followed by the
                // localized SMS word, a _yyyyMMddHHmmss timestamp and the extension.
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    string filter = string.Empty;
                    string extension = string.Empty;
                    switch (exportType)
                    {
                        case SMSExportType.XML:
                            filter = string.Format("{0} (*.xml)|*.xml", ML.GetText("INF_XmlFiles", "Xml files"));
                            extension = ".xml";
                            break;
                        case SMSExportType.Text:
                            filter = string.Format("{0} (*.txt)|*.txt", ML.GetText("INF_TxtFiles", "Txt files"));
                            extension = ".txt";
                            break;
                        case SMSExportType.CSV:
                            filter = string.Format("{0} (*.csv)|*.csv", ML.GetText("INF_CSVFiles", "CSV files"));
                            extension = ".csv";
                            break;
                    }
                    dlg.Filter = filter;
                    if (!string.IsNullOrEmpty(device.DeviceInfo.CustomName))
                    {
                        dlg.FileName = device.DeviceInfo.CustomName
                                       + ML.GetText("INF_ExportSms", "SMS")
                                       + DateTime.Now.ToString("_yyyyMMddHHmmss");
                    }
                    else
                    {
                        dlg.FileName = device.DeviceInfo.DisplayName
                                        + ML.GetText("INF_ExportSms", "SMS")
                                       + DateTime.Now.ToString("_yyyyMMddHHmmss");
                    }
                    dlg.FileName += extension;

                    dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        string path = dlg.FileName;
                        TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = Global.GetDirectoryName(dlg.FileName);
                        ExportSMSType smsType = ExportSMSType.TXT;
                        // The format follows the extension of the name the user finally chose,
                        // compared in lower case; any other extension falls back to TXT.
                        extension = Global.GetExtension(dlg.FileName).ToLower();
                        if (extension == ".xml")
                        {
                            smsType = ExportSMSType.XML;
                        }
                        else if (extension == ".txt")
                        {
                            smsType = ExportSMSType.TXT;
                        }
                        else if (extension == ".csv")
                        {
                            smsType = ExportSMSType.CSV;
                        }
                        DoExportSMS(smsType, smsThreadItems, dlg.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the threads to the export dialog; an empty list does nothing.
        /// </summary>
        private void DoExportSMS(ExportSMSType smsType, List<ISmsThread> smsThreadItems, string exportFileName)
        {
            if (smsThreadItems.Count == 0)
            {
                return;
            }
            ExpSmsForm.ShowExp(this, device, smsThreadItems, exportFileName, smsType);
        }

        /// <summary>
        /// Finds a folder name that is unique within this export. Number 1 tries the plain name,
        /// and each clash retries with " (n)" for n = 2, 3 and so on.
        /// </summary>
        private string GetNewFolderName(Dictionary<ISmsThread, string> fileNamesDirct, string newFolerName, int number)
        {
            string dictName = Global.GetFileName(newFolerName);
            if (number > 1)
            {
                dictName = dictName + " (" + number.ToString() + ")";
            }
            if (fileNamesDirct.ContainsValue(dictName))
            {
                return GetNewFolderName(fileNamesDirct, newFolerName, ++number);
            }
            return dictName;
        }

        /// <summary>
        /// The same scheme checked against the disk: returns the first path in the parent folder
        /// whose name is not an existing directory. The callers pass 1 only after the plain path
        /// was found to exist, so the result starts at " (2)".
        /// </summary>
        private string GetNewFolderName(string folerPath, int number)
        {
            string dictName = Global.GetFileName(folerPath);
            if (number > 1)
            {
                dictName = dictName + " (" + number.ToString() + ")";
            }
            string newPath = System.IO.Path.Combine(Global.GetDirectoryName(folerPath), dictName);
            if (System.IO.Directory.Exists(newPath))
            {
                return GetNewFolderName(folerPath, ++number);
            }
            return newPath;
        }

        private void OnExportToPc(string exportPath)
        {
            SafeInvoke(new DragDropCallBack(OnSafeExportToPc), exportPath);
        }

        /// <summary>
        /// Export after a drag onto a folder: writes the selected threads, limited by the
        /// registration check, as one CSV file. The file is named from the device name, the
        /// localized SMS word and a timestamp, with invalid file-name characters replaced by _.
        /// When the check fails the list stays empty and DoExportSMS returns at once.
        /// </summary>
        private void OnSafeExportToPc(string exportPath)
        {
            if (smsThreadListView.SelectedItems.Count > 0)
            {
                string fileName = string.Empty;
                if (!string.IsNullOrEmpty(device.DeviceInfo.CustomName))
                {
                    fileName = device.DeviceInfo.CustomName
                                   + ML.GetText("INF_ExportSms", "SMS")
                                   + DateTime.Now.ToString("_yyyyMMddHHmmss")
                                   + ".csv";
                    
                }
                else
                {
                    fileName = device.DeviceInfo.DisplayName
                                    + ML.GetText("INF_ExportSms", "SMS")
                                   + DateTime.Now.ToString("_yyyyMMddHHmmss")
                                   + ".csv";
                    
                }
                fileName = Global.ReplaceFileNameInvalidChars(fileName, '_');
                fileName = System.IO.Path.Combine(exportPath, fileName);

                TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = exportPath;
                List<ISmsThread> smsThreadItems = new List<ISmsThread>();
                foreach (SMSThreadListItem item in smsThreadListView.SelectedItems)
                {
                    smsThreadItems.Add(item.Thread);
                }

                int validCount = 0;
                var smsThreadItemTemp = new List<ISmsThread>();
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"), smsThreadItems.Count, out validCount, this, "ExportSMS"))
                {
                    for (int i = 0; i <= smsThreadItems.Count - 1; i++)
                    {
                        if (i >= validCount) break;
                        smsThreadItemTemp.Add(smsThreadItems[i]);
                    }
                }
                DoExportSMS(ExportSMSType.CSV, smsThreadItemTemp, fileName);
            }
        }

        /// <summary>
        /// Does nothing until the device list is Loaded, or once the list is disposed. Otherwise it
        /// updates the status line, enables Export and Delete only when there is a selection, and
        /// updates the empty-state panels.
        /// </summary>
        private void SetButtonStatus()
        {
            if (this.smsThreadListView.IsDisposed || this.device.SmsManager.Threads.SyncState != SyncState.Loaded)
            {
                return;
            }
            
            lblStatus.Text = this.GetStatusText();
            btnExport.Enabled = this.smsThreadListView.SelectedItems.Count != 0;

            btnDelete.Enabled = btnExport.Enabled;

            RefreshNotItemVisible();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            miNewSMS_Click(this.miNewSMS, e);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteConversationSMS();
        }

        private void miNewSMS_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSNew", "", device);
            SendSms(null, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Empties both caches and both saved search texts, so the forced reload rebuilds every row
        /// and no search is applied again.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            sendSMSPage.ClearContent();

            this.allThreadsItems.Clear();
            this.allUnReadThreasItems.Clear();

            searchBar.Text = string.Empty;
            allSMSSearchText = string.Empty;
            unReadSMSSearchText = string.Empty;
            LoadSMS(true);
        }

        /// <summary>
        /// The steps run in order: telemetry, the registration check, the request to become the
        /// default SMS app, and only then the file choice. Whatever the dialog returns, the import
        /// goes on only when the chosen path names an existing file holding at least one data line.
        /// </summary>
        private void miImport_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSImport", "", device);
            if (!CanImport())
            {
                return;
            }
            if (!SMSPage.SetMGAsDefaultSMS(this.device, this))
            {
                return;
            }
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = string.Format("{0} (*.csv)|*.csv"
                                   , ML.GetText("INF_CsvFiles", "CSV files"));
                dlg.Multiselect = false;

                dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;
                dlg.ShowDialog(this);
                if (System.IO.File.Exists(dlg.FileName))
                {
                    if (!CheckInvalidSms(dlg.FileName))
                    {
                        MsgBox.ShowWarn(ML.GetText("INF_NoValidSMSData", "文件中没有有效的短信数据，请重新选择"));
                        return;
                    }
                    TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = Global.GetDirectoryName(dlg.FileName);
                    if (ImpSmsForm.ShowImp(this, device, dlg.FileName) == DialogResult.OK)
                    {
                        RestoreDefaultSmsApp(this.device, this);
                        // After a successful import, the previous default app has been restored
                        // and a full refresh is posted to the UI thread; the refresh waits 200 ms
                        // on the thread that runs it.
                        SafeBeginInvoke(new MethodInvoker(() =>
                                                          {
                                                              Thread.Sleep(200);
                                                              btnRefresh_Click(null, null);
                                                          }));
                    }
                }
            }
        }
        
        /// <summary>
        /// A registered copy returns true at once and leaves MaxImportCount at -1. Otherwise
        /// TryOperation is asked for up to int.MaxValue, the allowed count is stored, and import
        /// goes on only when that count is above 0.
        /// </summary>
        private bool CanImport()
        {
            MaxImportCount = -1;
            if (RegisterHelper.Registered)
            {
                return true;
            }
            int count = 0;
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"), int.MaxValue, out count, this, "Import SMS"))
            {
                MaxImportCount = count;
                return count > 0;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the CSV holds a data line: a line, read as UTF-8, with at least
        /// ImpSmsForm.NeededFieldCount comma-separated fields whose first field is not the header
        /// word Number. A file with only a header line, a missing file or a read error gives false,
        /// and read errors are logged.
        /// </summary>
        private bool CheckInvalidSms(string csvPath)
        {
            if (!System.IO.File.Exists(csvPath))
            {
                return false;
            }
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(csvPath, System.Text.Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] Fileds = line.Split(',');
                        if (Fileds.Length >= ImpSmsForm.NeededFieldCount)
                        {
                            if (!Fileds[0].Equals("Number"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString(), LogLevel.Debug | LogLevel.Info);
            }
            return false;
        }

        private void miExportHtml_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "HTML", device);
            SmsExport(SMSExportType.Html, true);
        }

        private void miExportCsv_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "CSV", device);
            SmsExport(SMSExportType.CSV, true);
        }

        private void miExportText_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "TEXT", device);
            SmsExport(SMSExportType.Text, true);
        }

        /// <summary>
        /// Called when the detail pane has deleted messages from its thread. The matching row
        /// reloads on a pool thread. Back on the UI thread, the row is removed when its only item
        /// left is the first deleted message, and OnDeleteSMSItem removes it when it is empty and
        /// recounts.
        /// </summary>
        private void sendSMSPage_DeleteSms(object sender, DeleteSMSItemsEventArgs e)
        {
            SendSMSPage page = sender as SendSMSPage;
            if (page != null)
            {
                foreach (SMSThreadListItem threadItem in this.smsThreadListView.Items)
                {
                    if (threadItem.Thread == page.SmsThread)
                    {
                        ThreadPool.QueueUserWorkItem(obj =>
                        {
                            (obj as SMSThreadListItem).ReLoadThread();
                            SafeInvoke(() =>
                            {
                                if (threadItem.Thread.Items.Count == 1 && threadItem.Thread.Items[0] == e.SMSItems[0])
                                {
                                    RemoveThreadListItem(threadItem, threadItem.Thread);
                                }
                                OnDeleteSMSItem(obj);
                            });
                        }, threadItem);
                        break;
                    }
                }
            }

            // During a search, each deleted message's entry is looked up in the result list for
            // the detail pane's thread, found by Id. The entry is navigated past with a TunnelIn
            // Next and then removed from that list.
            if (!string.IsNullOrEmpty(searchBar.Text))
            {
                if (e.SMSItems.Count > 0)
                {
                    foreach (var sms in e.SMSItems)
                    {
                        SearchListItem listItem = this.searchMgr.ListItems.Find(p => (p.UINavigate as SMSThreadListItem).Thread.Id == page.SmsThread.Id);
                        if (listItem != null)
                        {
                            SearchItem searchItem = listItem.Items.Find(p => (p.CompareObj as ISmsItem) == sms);
                            if (searchItem != null)
                            {
                                searchItem.Next(null, NavigateType.TunnelIn);
                                listItem.Items.Remove(searchItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the row once its thread has no items, and refreshes the counts in either case.
        /// </summary>
        private void OnDeleteSMSItem(object threadItem)
        {
            SMSThreadListItem item = threadItem as SMSThreadListItem;
            ISmsThread thread = item.Thread;

            if (thread.Items.Count == 0)
            {
                RemoveThreadListItem(item, thread);
            }
            FixGroupNodeCount();
        }

        /// <summary>
        /// Removes the row from the list and the first row for the same thread from each cache, and
        /// resets the select-all box. Each loop stops right after Remove, because continuing a
        /// foreach over a List that has just changed would throw.
        /// </summary>
        void RemoveThreadListItem(SMSThreadListItem threadListItem, ISmsThread thread)
        {
            this.smsThreadListView.Items.Remove(threadListItem);
            chkAll.CheckState = smsThreadListView.SelectedItems.Count > 0 ? smsThreadListView.SelectedItems.Count == this.smsThreadListView.Items.Count ? CheckState.Checked : CheckState.Indeterminate : CheckState.Unchecked;
          
            foreach(SMSThreadListItem itemThread in this.allThreadsItems)
            {
                if (itemThread.Thread == thread)
                {
                    allThreadsItems.Remove(itemThread);
                    break;
                }
            }
            foreach (SMSThreadListItem itemThread in this.allUnReadThreasItems)
            {
                if (itemThread.Thread == thread)
                {
                    this.allUnReadThreasItems.Remove(itemThread);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the row for the detail pane's thread by reference and reloads its contact.
        /// </summary>
        private void sendSMSPage_ContacterChanged(object sender, ContacterChangedEventArgs e)
        {
            SendSMSPage page = sender as SendSMSPage;
            if (page != null)
            {
                foreach (SMSThreadListItem threadItem in this.smsThreadListView.Items)
                {
                    if (threadItem.Thread == page.SmsThread)
                    {
                        threadItem.LoadContact(e.Contact);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The sender is the thread that was read. Each list row for it reloads on a pool thread.
        /// Then, on the UI thread, the thread leaves the unread cache, counts are refreshed in the
        /// All view, and the previous default SMS app is restored.
        /// </summary>
        void sendSMSPage_ReadSms(object sender, EventArgs e)
        {
            ISmsThread thread = sender as ISmsThread;
            if (thread == null)
            {
                return;
            }
            foreach (SMSThreadListItem item in this.smsThreadListView.GControls)
            {
                if (item.Thread == thread)
                {
                    ThreadPool.QueueUserWorkItem(obj =>
                    {
                        (obj as SMSThreadListItem).ReLoadThread();
                        SafeInvoke(() =>
                        {
                            SMSThreadListItem unreadItem = this.allUnReadThreasItems.Find(
                                p => p.Thread == thread);
                            if (unreadItem != null)
                            {
                                this.allUnReadThreasItems.Remove(unreadItem);
                            }

                            if (this.smsShowType == SMSShowType.AllSMS)
                            {
                                FixGroupNodeCount();
                            }
                            SetButtonStatus();
                            SMSPage.RestoreDefaultSmsApp(this.device, this);
                        });

                    }, item);
                }
            }
        }

        /// <summary>
        /// A forward runs the same full reload as the Refresh button.
        /// </summary>
        private void sendSMSPage_ForwardSms(object sender, EventArgs e)
        {
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Opens the send dialog with only the content filled in. After OK, it lists each number
        /// the dialog rejected in quotes, so two rejected numbers end the message with "111" "222".
        /// </summary>
        private void SendSms(object sender, string contactName, string number, string content)
        {
            using (SendSmsForm dlg = new SendSmsForm(device))
            {
                dlg.Init(device, null, null, content);
                DialogResult dr = dlg.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    if (dlg.InvalidNumber.Count > 0)
                    {
                        string message = string.Format(ML.GetText("INF_RecipientNotExists", "Message has sent out, but the following contacts may not receive it because of the invalid phone number:"), dlg.InvalidNumber.Count) + "\n";
                        foreach (string num in dlg.InvalidNumber)
                        {
                            message += "\"" + num + "\" ";
                        }
                        MsgBox.Show(message);
                    }
                }
            }
        }

        /// <summary>
        /// With no selection the status shows the row count, as in 12 item(s); with a selection it
        /// shows the selected count out of the total, as in 3 of 12 item(s). Each part is
        /// localized.
        /// </summary>
        public string GetStatusText()
        {
            if (this.smsThreadListView.SelectedItems.Count == 0)
            {
                return smsThreadListView.Items.Count.ToString() + ML.GetText("INF_ItemsEx", " item(s)");
            }
            else
            {
                return smsThreadListView.SelectedItems.Count.ToString()
                    + " "
                    + ML.GetText("INF_OF", " of ")
                    + " "
                    + this.smsThreadListView.Items.Count.ToString()
                    + " "
                    + ML.GetText("INF_ItemsEx", " item(s)");
            }
        }

        /// <summary>
        /// Index of the first column that has a direction, or 0 when none has one.
        /// </summary>
        private int GetCurrentSortClumIndex()
        {
            int index = 0;
            foreach (GHeader.GHeaderItem clum in this.smsThreadListView.Columns)
            {
                if (clum.SortDirection != SortOrder.None)
                {
                    index = this.smsThreadListView.Columns.IndexOf(clum);
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Direction of the last column that has one, or None. After ColumnClick only one column
        /// has a direction, so this matches GetCurrentSortClumIndex.
        /// </summary>
        private SortOrder GetCurrentSortClumOrder()
        {
            SortOrder order = SortOrder.None;
            foreach (GHeader.GHeaderItem clum in this.smsThreadListView.Columns)
            {
                if (clum.SortDirection != SortOrder.None)
                {
                    order = clum.SortDirection;
                }
            }
            return order;
        }

        /// <summary>
        /// Selects the rows whose thread has the given Id. While the device list is Loading, it
        /// stores the thread for ParseSMSThread to select later instead. A null thread is ignored.
        /// </summary>
        public void HotlightThread(ISmsThread thread)
        {
            if (thread != null)
            {
                if (device.SmsManager.Threads.SyncState != SyncState.Loading)
                {
                    smsThreadListView.ClearSelected();
                    foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                    {
                        if (thread.Id == item.Thread.Id)
                        {
                            item.Selected = true;
                        }
                    }
                }
                else
                {
                    hotlightThread = thread;
                }
            }
        }

        /// <summary>
        /// Marks as read every row whose thread has the given Id, but only once the list has been
        /// built; earlier calls are dropped.
        /// </summary>
        public void DoReadSms(int threadId)
        {
            if (isLoaded)
            {
                foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                {
                    if (threadId == item.Thread.Id)
                    {
                        item.DoRead(true);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the detail panel width so that the constructor can restore it.
        /// </summary>
        private void splSend_SplitterMoved(object sender, SplitterEventArgs e)
        {
            TGConfig.AppConfig.SMS.PanelWidth = pnlSendSms.Width;
        }

        /// <summary>
        /// True when rows may change messages: the SMS manager lacks the default-app interface, the
        /// device does not support the default-app switch, or this app is already the default. It
        /// serves as the row edit flag and enables the Delete key.
        /// </summary>
        public static bool AssetSMSWrite(IMobileDevice device)
        {
            IDefaultSMSAppManager smsWriteFrame = device.SmsManager as IDefaultSMSAppManager;
            return smsWriteFrame == null || !smsWriteFrame.SupportDefaultSmsApp || smsWriteFrame.IsDefaultSmsApp;
        }

        /// <summary>
        /// Scroll bars show only while the pointer is over the list.
        /// </summary>
        private void lvSmsThread_MouseHover(object sender, EventArgs e)
        {
            smsThreadListView.ScrollBars = GScrollBars.Vertical;
        }

        private void lvSmsThread_MouseLeave(object sender, EventArgs e)
        {
            smsThreadListView.ScrollBars = GScrollBars.None;
        }

        private void lvSmsThread_Leave(object sender, EventArgs e)
        {
            if (this.smsThreadListView.SelectedItem != null)
            {
                ((SMSThreadListItem)this.smsThreadListView.SelectedItem).imagegMaskStateIndex = 1;
            }
        }

        /// <summary>
        /// Builds fresh rows for the given cache, copying selection and check state, so the rows
        /// shown after a view switch are copies, not the cached objects. If building fails, the
        /// error is logged and the rows built so far are returned.
        /// </summary>
        private List<SMSThreadListItem> GetSMSThreads(List<SMSThreadListItem> threads, bool needActionUnRead = false)
        {
            List<SMSThreadListItem> tempThreads = new List<SMSThreadListItem>();
            try
            {
                var assetSmsWrite = AssetSMSWrite(this.device);
                foreach (SMSThreadListItem item in threads)
                {
                    SMSThreadListItem tmpItem = CreateThreadListItem(this.device, item.Thread, assetSmsWrite);
                    tmpItem.IsSelected = item.IsSelected;
                    tmpItem.Checked = item.Checked;
                    // A copy's CheckChanged writes its IsSelected back to the cached row for the
                    // same thread, so the cache keeps the state when the view changes again.
                    tmpItem.CheckChanged += delegate(object s, EventArgs e)
                    {
                        SMSThreadListItem dataItem = threads.Find(p => p.Thread == tmpItem.Thread);
                        if (dataItem != null)
                        {
                            dataItem.IsSelected = tmpItem.IsSelected;
                        }
                    };
                    tempThreads.Add(tmpItem);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Get SMS ThreadsCP:" + ex.ToString());
            }
            return tempThreads;
        }

        /// <summary>
        /// Updates the detail pane for a row whose selection changed. Unless every row is checked,
        /// a row showing a different thread from the one in the pane is opened. With every row
        /// checked, the first row is opened only when nothing is shown and no search is active.
        /// During a search, SearchLoad then moves the pane to the row's match.
        /// </summary>
        private void UpdateSelectItem(SMSThreadListItem item)
        {
            switch (chkAll.CheckState)
            {
                case CheckState.Unchecked:
                case CheckState.Indeterminate:
                    if (item != null)
                    {
                        if (sendSMSPage.SmsThread == null || sendSMSPage.SmsThread != item.Thread)
                        {
                            isRereshed = RefreshRightDetail(item);
                        }
                    }
                    break;
                case CheckState.Checked:
                    if (sendSMSPage.SmsThread == null && smsThreadListView.Items.Count > 0 && string.IsNullOrEmpty(searchBar.Text))
                    {
                        isRereshed = RefreshRightDetail(smsThreadListView.Items[0] as SMSThreadListItem);
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(searchBar.Text))
            {
                if (SearchLoad(item, false))
                {
                    UpdateDetailContactImage(item);
                }
                return;
            }
            
        }

        /// <summary>
        /// Keeps the select-all box, buttons, detail pane and cache in step with the list
        /// selection.
        /// </summary>
        private void lvSmsThread_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.smsThreadListView.SelectedItems.Count == 0)
            {
                sendSMSPage.ClearContent();
            }
            SetButtonStatus();

            if (smsThreadListView.SelectedItems.Count == smsThreadListView.Items.Count)
            {
                if (smsThreadListView.Items.Count > 0)
                {
                    chkAll.CheckState = CheckState.Checked;
                }
                else
                {
                    chkAll.CheckState = CheckState.Unchecked;
                }
            }
            else
            {
                if (smsThreadListView.SelectedItems.Count > 0)
                {
                    chkAll.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    chkAll.CheckState = CheckState.Unchecked;
                }
            }
            int index = this.smsThreadListView.SelectedIndex;
            bool check = false;
            // The list's own event args name the row that changed and its new state; with plain
            // EventArgs, the current SelectedIndex is used and no deselection is assumed.
            if (e is GCustomListSelectItemEventArgs)
            {
                index = (e as GCustomListSelectItemEventArgs).Index;
                check = !(e as GCustomListSelectItemEventArgs).NewState;
            }

            if (this.smsThreadListView.Items.Count > 0 && index >= 0 && index < smsThreadListView.Items.Count)
            {
                UpdateSelectItem(this.smsThreadListView.Items[index] as SMSThreadListItem);
            }

            // check is true when a row was unselected. The detail pane then moves to the first
            // remaining selection, or is cleared when none is left.
            if (check)
            {
                if (this.smsThreadListView.SelectedItems.Count == 0)
                {
                    sendSMSPage.ClearContent();
                }
                else
                {
                    smsThreadListView.SelectedItem = this.smsThreadListView.SelectedItems[0];
                    UpdateSelectItem(this.smsThreadListView.SelectedItem as SMSThreadListItem);
                }
            }
            int selectcount = this.smsThreadListView.SelectedItems.Count;

            pnlEmpty.Visible = selectcount == 0;

            // The detail pane's visibility is set later, through the UI queue, using the count
            // captured here.
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.sendSMSPage.Visible = selectcount > 0 ;
            }));

            // UI添加了选中数据后，全局数据没有执行相应的操作，增加相应操作
            if (this.smsShowType == SMSShowType.AllSMS)
            {
                foreach (SMSThreadListItem item in this.smsThreadListView.Items)
                {
                    SMSThreadListItem dataThread = this.allThreadsItems.Find(p => p.Thread == item.Thread);
                    if (dataThread != null)
                    {
                        dataThread.Checked = item.Checked;
                    }
                }
            }

            // The search arrows work only while something is selected.
            this.searchBar.UpArrowEnable = this.searchBar.DownArrowEnable = !this.pnlEmpty.Visible;
        }

        private void smsThreadListView_MouseEnter(object sender, EventArgs e)
        {
            smsThreadListView.ScrollBars = GScrollBars.Vertical;
        }

        private void smsThreadListView_MouseLeave(object sender, EventArgs e)
        {
            smsThreadListView.ScrollBars = GScrollBars.None;
        }

        /// <summary>
        /// Caps the content column at the list width less the check and date columns; with the
        /// designer widths, 543 − 28 − 100 leaves at most 415 pixels.
        /// </summary>
        private void smsThreadListView_SizeChanged(object sender, EventArgs e)
        {
            this.hdrSms.MaximumSize = new Size(this.smsThreadListView.Width - this.hdrCheck.Width - this.hdrDate.Width, 0);
        }

        public void ScrollToContainerView(object sender)
        {

        }

        public bool SelectHighLight(object sender, bool enable)
        {
            return true;
        }

        /// <summary>
        /// BubbleUp moves straight to the next thread with a match. Otherwise the detail pane pages
        /// down to the next match after the given message, and when it has none the search moves on
        /// to the next thread.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            if (type == NavigateType.BubbleUp)
            {
                SearchNextThread(sender);
                return;
            }

            bool result = this.sendSMSPage.ListSMSLoadSMS(new SearchPageLoadParam(PageLoadType.PageDown, true), sender as ISmsItem);
            if (!result)
            {
                SearchNextThread(this.smsThreadListView.SelectedItem);
            }
        }

        /// <summary>
        /// Tries the rows after the current one until MoveSearch succeeds or the list ends,
        /// starting again at 0 when the current row is last. With 5 rows and the current row at 2,
        /// rows 3 and 4 are tried; with it at 4, rows 0 to 4 are tried. A hit scrolls the detail
        /// messages to the top.
        /// </summary>
        private void SearchNextThread(object sender)
        {
            SMSThreadListItem currentItem = sender as SMSThreadListItem;
            if (currentItem != null)
            {
                int index = currentItem.Index + 1;
                bool next = false;
                if (index == this.smsThreadListView.Items.Count)
                {
                    index = 0;
                }
                do
                {
                    next = MoveSearch(index);
                    index++;
                }
                while (!next && index < this.smsThreadListView.Items.Count);

                if (next)
                {
                    this.sendSMSPage.ScrollSMSItemsToTop();
                }
            }
        }

        /// <summary>
        /// Runs SearchLoad on the row. On a hit it selects the row with the selection handler
        /// detached, so selecting it does not start a second detail refresh or search step, and
        /// then updates the contact picture directly.
        /// </summary>
        private bool MoveSearch(int index, bool navigateUp = false)
        {
            bool result = false;
            isRereshed = false;
            SMSThreadListItem item = this.smsThreadListView.Items[index] as SMSThreadListItem;
            if (item != null)
            {
                if (SearchLoad(item, navigateUp))
                {
                    result = true;
                }

                if (result)
                {
                    this.smsThreadListView.SelectedIndexChanged -= lvSmsThread_SelectedIndexChanged;
                    this.smsThreadListView.SelectedIndex = index;
                    SMSThreadListItem newItem = this.smsThreadListView.Items[index] as SMSThreadListItem;
                    UpdateDetailContactImage(newItem);
                    this.smsThreadListView.SelectedIndexChanged += lvSmsThread_SelectedIndexChanged;
                }
            }
            return result;
        }

        /// <summary>
        /// Same as Next in the other direction: BubbleUp goes to the previous thread, and otherwise
        /// the pane pages up before moving to an earlier thread.
        /// </summary>
        public void Preview(object sender, NavigateType type)
        {
            if (type == NavigateType.BubbleUp)
            {
                SearchLastThread(sender, type);
                return;
            }

            bool result = this.sendSMSPage.ListSMSLoadSMS(new SearchPageLoadParam(PageLoadType.PageUp, true), sender as ISmsItem);
            if (!result)
            {
                SearchLastThread(this.smsThreadListView.SelectedItem, type);
            }
        }

        /// <summary>
        /// Works like SearchNextThread going up: it starts at the row before the current one, goes
        /// from 0 to the last row when needed, and stops at row 0. On a hit, a BubbleUp step
        /// scrolls the current search entry into view, and other steps scroll the detail messages
        /// to the top.
        /// </summary>
        private void SearchLastThread(object sender, NavigateType type)
        {
            SMSThreadListItem currentItem = sender as SMSThreadListItem;
            if (currentItem != null)
            {
                int index = currentItem.Index - 1;
                if (index < 0)
                {
                    index = this.smsThreadListView.Items.Count - 1;
                }
                bool last = false;
                do
                {
                    last = MoveSearch(index, true);
                    index--;
                }
                while (!last && index >= 0);

                if (last)
                {
                    if (type == NavigateType.BubbleUp)
                    {
                        if (this.searchMgr.CurrentRun != null)
                        {
                            this.searchMgr.CurrentRun.ScrollToContainerView(null);
                        }
                    }
                    else
                    {
                        this.sendSMSPage.ScrollSMSItemsToTop();
                    }
                }
            }
        }

        /// <summary>
        /// Finds a match in one row's thread and shows it; a null or hidden row, or empty search
        /// text, returns false. It first looks for a match among the messages and loads the pane at
        /// that message. Failing that, it checks the thread's numbers and contact names against
        /// each search string; a hit there opens the thread without a message position.
        /// </summary>
        private bool SearchLoad(SMSThreadListItem item, bool navigateUp)
        {
            bool result = false;
            
            if (item == null || !item.Visible)
            {
                return result;
            }

            this.searchMgr.SetNavigateMode(true, navigateUp);
            searchListItem = null;
            if (!string.IsNullOrEmpty(this.searchMgr.SearchText))
            {
                //1.load sms items
                if (item.Thread.Items.Count == 0)
                {
                    // A thread with no items is loaded synchronously: WaitDone blocks until the
                    // load ends, so the messages exist before the detail pane searches them.
                    item.Thread.Items.Load(null, null).WaitDone();
                    RefreshRightDetail(item);
                    sendSMSPage.Update();
                }
                //2.find search item match
                searchListItem = sendSMSPage.LoadSmsInno(this.searchMgr, item);
                SearchItem find = this.searchMgr.FindSearchItem(searchListItem);
                if (find != null)//load this item
                {
                    sendSMSPage.LoadSms(item, searchListItem, new SearchPageLoadParam(find.CompareObj, true), this.device);
                    result = true;
                }
                else
                {
                    bool find2 = false;
                    foreach (string key in this.searchMgr.SearchStrings)
                    {
                        if (find2)
                        {
                            break;
                        }
                        foreach (string num in item.Thread.Numbers)
                        {
                            if (num.ToLower().Contains(key))
                            {
                                find2 = true;
                                break;
                            }
                        }
                        if (!find2)
                        {
                            foreach (var name1 in item.Thread.Names)
                            {
                                if (!string.IsNullOrEmpty(name1.ContactName) && name1.ContactName.ToLower().Contains(key))
                                {
                                    find2 = true;
                                    break;
                                }
                            }
                        }
                    }
                    // No match anywhere clears the detail thread and moves the selection to row 0.
                    if (!find2)
                    {
                        this.sendSMSPage.SmsThread = null;
                        if (this.smsThreadListView.Items.Count > 0)
                        {
                            this.smsThreadListView.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        RefreshRightDetail(item);
                        result = true;
                    }
                }
            }
            return result;
        }

        private void btnSearchUp_Click(object sender, EventArgs e)
        {
            this.searchMgr.Preview(this, NavigateType.TunnelIn);
        }

        private void btnSearchDown_Click(object sender, EventArgs e)
        {
            this.searchMgr.Next(this, NavigateType.TunnelIn);
        }
        /// <summary>
        /// Starts a search run from the trimmed box text. The result lists are cleared so that
        /// OnSearch can add one per row.
        /// </summary>
        private void InitialSearch()
        {
            this.searchMgr.SearchText = this.searchBar.Text.Trim();
            this.searchMgr.SetNavigateMode(true, true);
            this.searchMgr.ListItems.Clear();
        }

        /// <summary>
        /// Applies the filter with the selection handler detached and drawing suspended; with no
        /// search strings, every row is shown.
        /// </summary>
        private void FilterThread()
        {
            smsThreadListView.SelectedIndexChanged -= lvSmsThread_SelectedIndexChanged;
            smsThreadListView.BeginUpdate();
            List<string> searchList = new List<string>();
            if (this.searchMgr.SearchStrings != null)
            {
                searchList = new List<string>(this.searchMgr.SearchStrings);
            }
            var assetSmsWrite = AssetSMSWrite(this.device);
            FilterThreadEx(searchList.Count != 0);
            smsThreadListView.EndUpdate();
            smsThreadListView.SelectedIndexChanged += lvSmsThread_SelectedIndexChanged;
        }

        /// <summary>
        /// Shows a row when one of the search strings matches it. Each string is tried first
        /// against the thread snippet, then against participant numbers and contact names, then
        /// against each message's body and number, all ignoring case. The first string that matches
        /// ends the loop with find still true.
        /// </summary>
        private void FilterThreadEx(bool search = true)
        {
            bool find = false;
            int ctrlSelectedCount = 0;
            int showCount = 0;
            foreach (SMSThreadListItem thread in smsThreadListView.GControls)
            {
                if (search)
                {
                    ISmsThread threadOne = thread.Thread;
                    foreach (string key in this.searchMgr.SearchStrings)
                    {
                        find = true;
                        if (string.IsNullOrEmpty(key))
                        {
                            continue;
                        }

                        //search Numbers and DisplayNames,Msg count too slow and high memory,so first search Snippet
                        if (!string.IsNullOrEmpty(threadOne.Snippet))
                        {
                            if (threadOne.Snippet.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) != -1)
                            {
                                break;
                            }
                        }

                        bool findInNumAndName = false;
                        if (threadOne.Names != null)
                        {
                            foreach (SmsContactName name in threadOne.Names)
                            {
                                if (!string.IsNullOrEmpty(name.Number))
                                {
                                    if (name.Number.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) != -1)
                                    {
                                        findInNumAndName = true;
                                        break;
                                    }
                                }
                                if (!string.IsNullOrEmpty(name.ContactName))
                                {
                                    if (name.ContactName.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) != -1)
                                    {
                                        findInNumAndName = true;
                                        break;
                                    }
                                }
                            }
                            if (findInNumAndName)
                            {
                                break;
                            }
                        }

                        foreach (ISmsItem smsItem in threadOne.Items)
                        {
                            if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android && smsItem.SmsType != SmsType.All)
                            { // android mms body bytes, we don't support search it.
                                continue;
                            }
                            if (!string.IsNullOrEmpty(smsItem.Body))
                            {
                                if (smsItem.Body.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) != -1)
                                {
                                    findInNumAndName = true;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(smsItem.Number))
                            {
                                if (smsItem.Number.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) != -1)
                                {
                                    findInNumAndName = true;
                                    break;
                                }
                            }
                        }
                        if (findInNumAndName)
                        {
                            break;
                        }
                        find = false;
                    }
                }
                else
                {
                    find = true;
                }
                thread.Visible = find;
                if (find)
                {
                    showCount++;
                    if (find && thread.IsSelected)
                    {
                        ctrlSelectedCount++;
                    }
                }
                find = false;
            }
            // The select-all box reflects the selected rows among those shown: 4 shown with 4
            // selected gives Checked, and 4 shown with 1 selected gives Indeterminate.
            chkAll.CheckState = ctrlSelectedCount > 0 ? ctrlSelectedCount == showCount ? CheckState.Checked : CheckState.Indeterminate : CheckState.Unchecked;
            // Only when the filter is lifted does this also switch between the detail pane and the
            // empty panel.
            if (!search)
            {
                pnlEmpty.Visible = (sendSMSPage.Visible = ctrlSelectedCount > 0) ? false : true;
            }
        }

        private void btnNewSMS_Click(object sender, EventArgs e)
        {
            SendSms(null, string.Empty, string.Empty, string.Empty);
        }

        private void searchBar_KeyDown(object sender, KeyEventArgs e)
        {
            if(!string.IsNullOrEmpty(this.searchBar.Text))
            {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
                {
                    btnSearchUp_Click(null, null);
                }
                else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
                {
                    btnSearchDown_Click(null, null);
                }
            }
        }

        private void smsThreadListView_Scrolling(object sender, ScrollEventArgs e)
        {
        }

        private void HCheck_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every text change. The first non-empty text after an empty box captures the
        /// shown thread and the checked rows, unless a capture is already stored. The selection is
        /// cleared unless a view switch asked to keep it, and the timer is started so that OnSearch
        /// runs 500 ms after that.
        /// </summary>
        private void searchBar_SearchTextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.searchBar.Text) && canAddSelected)
            {
                canAddSelected = false;
                if (this.selectedThreadIds.Count == 0)
                {
                    lastSeletedThreadBeforeSearch = currentSmsThread;
                    foreach (SMSThreadListItem threadItem in this.smsThreadListView.Items)
                    {
                        if (threadItem.Checked)
                        {
                            this.selectedThreadIds.Add(threadItem.Thread.Id);
                        }
                    }
                }
            }
            smsThreadListView.SelectedIndexChanged -= lvSmsThread_SelectedIndexChanged;
            if (!this.searchFromChangeShowType)
            {
                this.smsThreadListView.ClearSelected();
            }
            smsThreadListView.SelectedIndexChanged += lvSmsThread_SelectedIndexChanged;

            // Becomes true again only when the box is emptied, so typing more characters does not
            // capture again.
            this.canAddSelected = string.IsNullOrEmpty(this.searchBar.Text);

            if (searchTimer == null)
            {
                searchTimer = new System.Timers.Timer(500);
                searchTimer.Elapsed += new System.Timers.ElapsedEventHandler(searchTimer_Elapsed);
            }

            searchTimer.Start();
        }

        /// <summary>
        /// No synchronizing object is set, so Elapsed arrives on a pool thread and the search is
        /// posted to the UI thread. Stopping the timer first means each start fires once.
        /// </summary>
        void searchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            searchTimer.Stop();
            SafeBeginInvoke(new MethodInvoker(OnSearch));
        }

        /// <summary>
        /// Runs a search on the UI thread: it filters the rows, builds one result list per row,
        /// then chooses what to show. After a view switch, the current thread's row is selected
        /// again through the selection handler and the flag is cleared; otherwise row 0 is
        /// selected.
        /// </summary>
        private void OnSearch()
        {
            InitialSearch();
            FilterThread();

            if (smsThreadListView.Items.Count > 0)
            {
                foreach (SMSThreadListItem smsThread in smsThreadListView.Items)
                {
                    this.searchMgr.ListItems.Add(new SearchListItem(this.searchMgr, smsThread));
                }

                if (this.searchFromChangeShowType)
                {
                    if (this.sendSMSPage.SmsThread != null)
                    {
                        SMSThreadListItem smsThreadListItem = null;
                        foreach (SMSThreadListItem item in smsThreadListView.Items)
                        {
                            if (item.Thread == currentSmsThread)
                            {
                                smsThreadListItem = item;
                                break;
                            }
                        }
                        if (smsThreadListItem != null)
                        {
                            lvSmsThread_SelectedIndexChanged(this.smsThreadListView, new GCustomListSelectItemEventArgs(smsThreadListItem.Index, smsThreadListItem, true));
                        }
                    }
                    this.searchFromChangeShowType = false;
                }
                else
                {
                    smsThreadListView.SelectedIndex = 0;
                }
            }

            // When the box has been emptied, the selection is cleared and the rows that were
            // checked before the search are checked again. The thread shown before the search is
            // marked selected rather than checked.
            if (string.IsNullOrEmpty(this.searchBar.Text))
            {
                smsThreadListView.ClearSelected();
                if (this.selectedThreadIds.Count > 0)
                {
                    SMSThreadListItem pri = null;

                    foreach (SMSThreadListItem threadItem in smsThreadListView.Items)
                    {
                        if (this.selectedThreadIds.Contains(threadItem.Thread.Id)
                            && threadItem.Thread != this.lastSeletedThreadBeforeSearch)
                        {
                            threadItem.Checked = true;
                        }
                        if (threadItem.Thread == this.lastSeletedThreadBeforeSearch)
                        {
                            pri = threadItem;
                        }
                    }
                    if (pri != null)
                    {
                        pri.IsSelected = true;
                    }
                    lastSeletedThreadBeforeSearch = null;
                    this.selectedThreadIds.Clear();
                }
            }
            SetButtonStatus();
        }

        /// <summary>
        /// Opens the export menu just below the button's left edge.
        /// </summary>
        private void btnExportSMS_Click(object sender, EventArgs e)
        {
            exportMenu.Show(this.btnExport.PointToScreen(new Point(0, this.btnExport.Height)), ToolStripDropDownDirection.BelowRight);
        }

        #region Enum

        /// <summary>
        /// The export choice used by SmsExport: Html writes one folder per thread, and each of the
        /// other three writes one file of the matching ExportSMSType.
        /// </summary>
        [Obfuscation]
        private enum SMSExportType
        {
            XML,
            Text,
            Html,
            CSV
        }

        #endregion


        /// <summary>
        /// Delete removes the selection only on non-iOS devices where rows may edit; Ctrl+A selects
        /// every row.
        /// </summary>
        private void smsThreadListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!MainForm.CurrentIsIOS && e.KeyCode == Keys.Delete
                && smsThreadListView.SelectedItems.Count > 0 && AssetSMSWrite(device))
            {
                DeleteConversationSMS();
            }
            if (e.Control && e.KeyCode == Keys.A)
            {
                smsThreadListView.SelectAll();
                SetButtonStatus();
            }
        }

        /// <summary>
        /// The default SMS app found on the device before SetMGAsDefaultSMS switched it. It is
        /// static, so every SMSPage shares it.
        /// </summary>
        private static string saveDefaultSmsApp = string.Empty;
        /// <summary>
        /// Set from the restore dialog's do-not-show-again box. Once it is true,
        /// RestoreDefaultSmsApp neither writes back the saved app nor asks.
        /// </summary>
        private static bool donotAskSetDefaultSMS = false;
        /// <summary>
        /// Set after the user confirms a switch in SetMGAsDefaultSMS; RestoreDefaultSmsApp acts
        /// only when it is true.
        /// </summary>
        private static bool isDefaultSmsAppChanged = false;

        /// <summary>
        /// Shows the empty-list control when there are no rows. It also shows the detail pane when
        /// rows are selected, and the empty panel when none are.
        /// </summary>
        private void RefreshNotItemVisible()
        {
            emptyControl.Visible = smsThreadListView.Items.Count == 0;
            pnlEmpty.Visible = (sendSMSPage.Visible = smsThreadListView.SelectedItems.Count > 0) ? false : true;
        }

        /// <summary>
        /// Non-null while the restore dialog is open, so RestoreDefaultSmsApp does not open a
        /// second one.
        /// </summary>
        private static SetDefaultSMSForm restoreSMSForm = null;
        /// <summary>
        /// Makes this app the device's default SMS app when the device supports switching; devices
        /// without support return true at once. Each pass waits 50 ms, saves the current default,
        /// requests the switch and asks the user to confirm on the phone. Cancel returns false; OK
        /// marks the switch as made and loops until the device reports this app as default.
        /// </summary>
        public static bool SetMGAsDefaultSMS(IMobileDevice device, IWin32Window owner = null)
        {
            bool isSucceed = true;
            IDefaultSMSAppManager smsWriteFrame = device.SmsManager as IDefaultSMSAppManager;
            if (smsWriteFrame != null && smsWriteFrame.SupportDefaultSmsApp)
            {
                while (!smsWriteFrame.IsDefaultSmsApp)
                {
                    Thread.Sleep(50);
                    // The saved app is read again on every pass, so it holds the app that was
                    // default just before the last request.
                    saveDefaultSmsApp = smsWriteFrame.DefaultSmsApp;
                    smsWriteFrame.IsDefaultSmsApp = true;
                    if (ShowSetDefaultSMSMessageBox(owner) != DialogResult.OK)
                    {
                        isSucceed = false;
                        break;
                    }
                    isDefaultSmsAppChanged = true;
                }
            }
            return isSucceed;
        }

        /// <summary>
        /// Shows the restore dialog; only an OK answer updates the do-not-ask setting. The static
        /// field is cleared once the dialog is disposed.
        /// </summary>
        private static DialogResult RestoreSMSDefault(IWin32Window owner)
        {
            DialogResult dr = DialogResult.OK;
            using (restoreSMSForm = new SetDefaultSMSForm())
            {
                dr = restoreSMSForm.ShowDialog(owner);
                if (dr == DialogResult.OK)
                {
                    donotAskSetDefaultSMS = restoreSMSForm.DonotShowAgain;
                }
            }
            restoreSMSForm = null;
            return dr;
        }

        /// <summary>
        /// Puts back the default SMS app saved by SetMGAsDefaultSMS. This happens only when a
        /// switch was made, the user has not opted out and the device supports switching. The saved
        /// app is written before the dialog shows, and the dialog is skipped while one is already
        /// open.
        /// </summary>
        public static void RestoreDefaultSmsApp(IMobileDevice device, IWin32Window owner = null)
        {
            IDefaultSMSAppManager smsWriteFrame = device.SmsManager as IDefaultSMSAppManager;
            if (isDefaultSmsAppChanged && !donotAskSetDefaultSMS && smsWriteFrame != null && smsWriteFrame.SupportDefaultSmsApp)
            {
                smsWriteFrame.DefaultSmsApp = saveDefaultSmsApp;
                if (restoreSMSForm == null)
                {
                    RestoreSMSDefault(owner);
                }
            }
        }

        /// <summary>
        /// The localized text may contain a backslash followed by n; each such pair becomes a real
        /// line break before display.
        /// </summary>
        private static DialogResult ShowSetDefaultSMSMessageBox(IWin32Window parent)
        {
            return MsgBox.Show(
                 ML.GetText("INF_NeedSetSmsAppMG", @"Please confirm the pop-up window on your phone by clicking ""Yes"".")
                 .Replace("\\n", "\n")
                 , MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Also refreshes the search placeholder and the Export to Text caption in both the context
        /// menu and the export menu.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            searchBar.PlaceHolderText = ML.GetText("INF_Search", "Search");

            this.miExportText.Text = ML.GetText("INF_ExportText", "Export to Text");
            this.miExportText1.Text = ML.GetText("INF_ExportText", "Export to Text");
        }

        /// <summary>
        /// True unless the SMS manager implements the default-app interface and reports that this
        /// app is not the default. Unlike AssetSMSWrite, it ignores SupportDefaultSmsApp.
        /// </summary>
        public bool IsMGDefaultSMS
        {
            get
            {
                bool result = true;
                if (this.device != null && this.device.SmsManager is IDefaultSMSAppManager)
                {
                    result = (this.device.SmsManager as IDefaultSMSAppManager).IsDefaultSmsApp;
                }
                return result;
            }
        }

        /// <summary>
        /// Orders rows by column: column 1 compares snippets, column 2 compares thread times, and
        /// other columns compare the column text ignoring case. Equal keys fall back to the rows'
        /// current Index in both directions, so ties keep their on-screen order; Descending negates
        /// only the key comparison.
        /// </summary>
        private class SmsListViewComparer : IComparer
        {

            private int sortColumIndex;

            private SortOrder sortOrder;



            public SmsListViewComparer(int sortColumIndex, SortOrder sortOrder)
            {

                this.sortColumIndex = sortColumIndex;

                this.sortOrder = sortOrder;

            }



            public int Compare(object x, object y)

            {

                int compareResult;

                SMSThreadListItem compareObject1;

                SMSThreadListItem compareObject2;



                compareObject1 = (SMSThreadListItem)x;

                compareObject2 = (SMSThreadListItem)y;

                if (sortColumIndex == 1)
                {
                    // A missing snippet compares as empty text, so such rows come first in
                    // Ascending order.
                    string text1 = string.IsNullOrEmpty(compareObject1.Thread.Snippet) ? "" : compareObject1.Thread.Snippet;
                    string text2 = string.IsNullOrEmpty(compareObject2.Thread.Snippet) ? "" : compareObject2.Thread.Snippet;
                    compareResult = text1.CompareTo(text2);
                }
                else if (sortColumIndex == 2)
                {
                    DateTime text1 = compareObject1.Thread.Time;
                    DateTime text2 = compareObject2.Thread.Time;
                    compareResult = text1.CompareTo(text2);
                }
                else
                {
                    compareResult = string.Compare(compareObject1.SubItems[sortColumIndex].Text, compareObject2.SubItems[sortColumIndex].Text, true);
                }

                if (sortOrder == SortOrder.Ascending)
                {
                    if (compareResult == 0)
                    {
                        return compareObject1.Index.CompareTo(compareObject2.Index);
                    }
                    return compareResult;
                }
                else if (sortOrder == SortOrder.Descending)
                {
                    if (compareResult == 0)
                    {
                        return compareObject1.Index.CompareTo(compareObject2.Index);
                    }
                    return -compareResult;
                }
                else
                {
                    return compareObject1.Index.CompareTo(compareObject2.Index);
                }

            }

        }

        /// <summary>
        /// Generic wrapper so that List&lt;T&gt;.Sort can apply the same column rule to the cache.
        /// </summary>
        private class SMSListComparee : SmsListViewComparer, IComparer<SMSThreadListItem>
        {
            public SMSListComparee(int sortColumIndex, SortOrder sortOrder) : base(sortColumIndex, sortOrder) { }
            public int Compare(SMSThreadListItem x, SMSThreadListItem y)
            {
                return this.Compare((object)x, (object)y);
            }

        }

        #region Generated Code

        /// <summary>
        /// Designer layout: a toolbar with New, Import, Export, Delete, Refresh and the search box,
        /// and the thread list with checkbox selection, multi-select and the context menu. A
        /// right-docked detail panel, resized by the splitter, holds the send page and the empty
        /// panel. The Export button opens exportMenu, and Export and Delete start disabled until
        /// SetButtonStatus enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlTop = new DORLAVIO.Ctrls.GPanel();
            this.btnNew = new DORLAVIO.Ctrls.GButton();
            this.btnImport = new DORLAVIO.Ctrls.GButton();
            this.btnExport = new DORLAVIO.Ctrls.GButton();
            this.btnDelete = new DORLAVIO.Ctrls.GButton();
            this.searchBar = new TunesGo.Controls.SearchControl();
            this.btnRefresh = new DORLAVIO.Ctrls.GButton();
            this.exportMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miExportHtml1 = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportCSV1 = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportText1 = new System.Windows.Forms.ToolStripMenuItem();
            this.chkAll = new DORLAVIO.Ctrls.GCheckBox();
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miContatcter = new System.Windows.Forms.ToolStripMenuItem();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miExportHtml = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportCsv = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportText = new System.Windows.Forms.ToolStripMenuItem();
            this.separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miNewSMS = new System.Windows.Forms.ToolStripMenuItem();
            this.splSend = new DORLAVIO.Ctrls.GSplitter();
            this.pnlBottom = new DORLAVIO.Ctrls.GPanel();
            this.lblStatus = new DORLAVIO.Ctrls.GLabel();
            this.pnlEmpty = new DORLAVIO.Ctrls.GPanel();
            this.imgEmpty = new DORLAVIO.Ctrls.GImage();
            this.btnNewSMS = new DORLAVIO.Ctrls.GButton();
            this.pnlSendSms = new DORLAVIO.Ctrls.GPanel();
            this.sendSMSPage = new TunesGo.DeviceRes.Information.SMS.SendSMSPage();
            this.gImage1 = new DORLAVIO.Ctrls.GImage();
            this.pnlSms = new DORLAVIO.Ctrls.GPanel();
            this.smsThreadListView = new DORLAVIO.Ctrls.GPhotoView();
            this.hdrCheck = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hdrSms = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hdrDate = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.emptyControl = new TunesGo.Controls.EmptyControl();
            this.pnlTop.SuspendLayout();
            this.exportMenu.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).BeginInit();
            this.pnlSendSms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pnlSms.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.White;
            this.pnlTop.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(235)))), ((int)(((byte)(229)))));
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.btnNew);
            this.pnlTop.GControls.Add(this.btnImport);
            this.pnlTop.GControls.Add(this.btnExport);
            this.pnlTop.GControls.Add(this.btnDelete);
            this.pnlTop.GControls.Add(this.searchBar);
            this.pnlTop.GControls.Add(this.btnRefresh);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(900, 45);
            // 
            // btnNew
            // 
            this.btnNew.AutoSize = true;
            this.btnNew.BackgroundSkin = "ToolBtnFrom";
            this.btnNew.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnNew.GlyphSkin = "btnAddIcon";
            this.btnNew.Location = new System.Drawing.Point(0, 10);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(66, 26);
            this.btnNew.Text = "New";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnImport
            // 
            this.btnImport.AutoSize = true;
            this.btnImport.BackgroundSkin = "ToolBtnFrom";
            this.btnImport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnImport.GlyphSkin = "BtnImportIcon";
            this.btnImport.Location = new System.Drawing.Point(87, 10);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(64, 26);
            this.btnImport.TabIndex = 9;
            this.btnImport.Text = "Imp";
            this.btnImport.Click += new System.EventHandler(this.miImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.BackgroundSkin = "ToolBtnFrom";
            this.btnExport.Enabled = false;
            this.btnExport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnExport.GlyphSkin = "BtnExportIcon";
            this.btnExport.Location = new System.Drawing.Point(174, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.ShadowColor = System.Drawing.Color.Empty;
            this.btnExport.Size = new System.Drawing.Size(64, 26);
            this.btnExport.TabIndex = 11;
            this.btnExport.Text = "Exp";
            this.btnExport.Click += new System.EventHandler(this.btnExportSMS_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AutoSize = true;
            this.btnDelete.BackgroundSkin = "ToolBtnFrom";
            this.btnDelete.Enabled = false;
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnDelete.GlyphSkin = "BtnDeleteIcon";
            this.btnDelete.Location = new System.Drawing.Point(261, 10);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(59, 26);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Del";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // searchBar
            // 
            this.searchBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBar.BackgroundSkin = "PnlSearchNormal";
            this.searchBar.Device = null;
            this.searchBar.Font = new System.Drawing.Font("Tahoma", 9F);
            this.searchBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.searchBar.Location = new System.Drawing.Point(696, 8);
            this.searchBar.Name = "searchBar";
            this.searchBar.PlaceHolderText = "Search";
            this.searchBar.Size = new System.Drawing.Size(201, 29);
            this.searchBar.SyncVersion = 0;
            this.searchBar.TabIndex = 10;
            this.searchBar.TabStop = true;
            this.searchBar.SearchTextChanged += new System.EventHandler(this.searchBar_SearchTextChanged);
            this.searchBar.KeyDownEventHandler += new System.EventHandler<System.Windows.Forms.KeyEventArgs>(this.searchBar_KeyDown);
            this.searchBar.SearchUp += new System.EventHandler(this.btnSearchUp_Click);
            this.searchBar.SearchDown += new System.EventHandler(this.btnSearchDown_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.BackgroundSkin = "ToolBtnFrom";
            this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnRefresh.GlyphSkin = "btnRefreshIcon";
            this.btnRefresh.Location = new System.Drawing.Point(348, 10);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(60, 26);
            this.btnRefresh.TabIndex = 12;
            this.btnRefresh.Text = "Ref";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // exportMenu
            // 
            this.exportMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExportHtml1,
            this.miExportCSV1,
            this.miExportText1});
            this.exportMenu.Name = "miExportText1";
            this.exportMenu.ShowImageMargin = false;
            this.exportMenu.Size = new System.Drawing.Size(137, 70);
            // 
            // miExportHtml1
            // 
            this.miExportHtml1.Name = "miExportHtml1";
            this.miExportHtml1.Size = new System.Drawing.Size(136, 22);
            this.miExportHtml1.Text = "Export to Html";
            this.miExportHtml1.Click += new System.EventHandler(this.miExportHtml_Click);
            // 
            // miExportCSV1
            // 
            this.miExportCSV1.Name = "miExportCSV1";
            this.miExportCSV1.Size = new System.Drawing.Size(136, 22);
            this.miExportCSV1.Text = "Export to CSV";
            this.miExportCSV1.Click += new System.EventHandler(this.miExportCsv_Click);
            // 
            // miExportText1
            // 
            this.miExportText1.Name = "miExportText1";
            this.miExportText1.Size = new System.Drawing.Size(136, 22);
            this.miExportText1.Text = "Export to Text";
            this.miExportText1.Click += new System.EventHandler(this.miExportText_Click);
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.ForeColor = System.Drawing.Color.Black;
            this.chkAll.Location = new System.Drawing.Point(3, 4);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(21, 21);
            this.chkAll.TabIndex = 2;
            this.chkAll.TabStop = true;
            this.chkAll.ToolTip = "Select all";
            this.chkAll.Click += new System.EventHandler(this.chkAll_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miContatcter,
            this.separator1,
            this.miDelete,
            this.separator2,
            this.miExportHtml,
            this.miExportCsv,
            this.miExportText,
            this.separator3,
            this.miNewSMS});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.ShowImageMargin = false;
            this.mainMenu.Size = new System.Drawing.Size(140, 154);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // miContatcter
            // 
            this.miContatcter.Name = "miContatcter";
            this.miContatcter.Size = new System.Drawing.Size(139, 22);
            this.miContatcter.Text = "Add to Contact";
            this.miContatcter.Click += new System.EventHandler(this.miContatcter_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            this.separator1.Size = new System.Drawing.Size(136, 6);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(139, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(136, 6);
            // 
            // miExportHtml
            // 
            this.miExportHtml.Name = "miExportHtml";
            this.miExportHtml.Size = new System.Drawing.Size(139, 22);
            this.miExportHtml.Text = "Export to Html";
            this.miExportHtml.Click += new System.EventHandler(this.miExportHtml_Click);
            // 
            // miExportCsv
            // 
            this.miExportCsv.Name = "miExportCsv";
            this.miExportCsv.Size = new System.Drawing.Size(139, 22);
            this.miExportCsv.Text = "Export to CSV";
            this.miExportCsv.Click += new System.EventHandler(this.miExportCsv_Click);
            // 
            // miExportText
            // 
            this.miExportText.Name = "miExportText";
            this.miExportText.Size = new System.Drawing.Size(139, 22);
            this.miExportText.Text = "Export to Text";
            this.miExportText.Click += new System.EventHandler(this.miExportText_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            this.separator3.Size = new System.Drawing.Size(136, 6);
            // 
            // miNewSMS
            // 
            this.miNewSMS.Name = "miNewSMS";
            this.miNewSMS.Size = new System.Drawing.Size(139, 22);
            this.miNewSMS.Text = "New SMS";
            this.miNewSMS.Click += new System.EventHandler(this.miNewSMS_Click);
            // 
            // splSend
            // 
            this.splSend.BackgroundSkin = "";
            this.splSend.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.splSend.Dock = System.Windows.Forms.DockStyle.Right;
            this.splSend.Location = new System.Drawing.Point(899, 45);
            this.splSend.Name = "splSend";
            this.splSend.Size = new System.Drawing.Size(1, 542);
            this.splSend.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splSend_SplitterMoved);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackgroundSkin = "pnlStatusBk";
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.GControls.Add(this.lblStatus);
            this.pnlBottom.Location = new System.Drawing.Point(0, 587);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(900, 36);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(900, 36);
            this.lblStatus.Text = "No item selected";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlEmpty
            // 
            this.pnlEmpty.AllowDrop = true;
            this.pnlEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlEmpty.Font = new System.Drawing.Font("Tahoma", 10F);
            this.pnlEmpty.GControls.Add(this.imgEmpty);
            this.pnlEmpty.GControls.Add(this.btnNewSMS);
            this.pnlEmpty.Location = new System.Drawing.Point(4, 133);
            this.pnlEmpty.Name = "pnlEmpty";
            this.pnlEmpty.Size = new System.Drawing.Size(348, 295);
            this.pnlEmpty.TabIndex = 11;
            this.pnlEmpty.Visible = false;
            // 
            // imgEmpty
            // 
            this.imgEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.imgEmpty.Location = new System.Drawing.Point(121, 76);
            this.imgEmpty.MaximumSize = new System.Drawing.Size(106, 90);
            this.imgEmpty.MinimumSize = new System.Drawing.Size(106, 90);
            this.imgEmpty.Name = "imgEmpty";
            this.imgEmpty.Size = new System.Drawing.Size(106, 90);
            this.imgEmpty.SkinName = "ImgSmsEmpty";
            // 
            // btnNewSMS
            // 
            this.btnNewSMS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewSMS.Location = new System.Drawing.Point(117, 177);
            this.btnNewSMS.Name = "btnNewSMS";
            this.btnNewSMS.Size = new System.Drawing.Size(115, 31);
            this.btnNewSMS.TabIndex = 1;
            this.btnNewSMS.Text = "New SMS";
            this.btnNewSMS.Click += new System.EventHandler(this.btnNewSMS_Click);
            // 
            // pnlSendSms
            // 
            this.pnlSendSms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSendSms.BackColor = System.Drawing.Color.Transparent;
            this.pnlSendSms.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(235)))), ((int)(((byte)(229)))));
            this.pnlSendSms.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSendSms.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSendSms.GControls.Add(this.sendSMSPage);
            this.pnlSendSms.GControls.Add(this.pnlEmpty);
            this.pnlSendSms.GControls.Add(this.gImage1);
            this.pnlSendSms.Location = new System.Drawing.Point(543, 45);
            this.pnlSendSms.Name = "pnlSendSms";
            this.pnlSendSms.Size = new System.Drawing.Size(356, 542);
            // 
            // sendSMSPage
            // 
            this.sendSMSPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sendSMSPage.BackColor = System.Drawing.Color.Transparent;
            this.sendSMSPage.BackgroundSkin = "pnlBorder";
            this.sendSMSPage.ContactName = "";
            this.sendSMSPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sendSMSPage.IsStrange = false;
            this.sendSMSPage.Location = new System.Drawing.Point(1, 1);
            this.sendSMSPage.Name = "sendSMSPage";
            this.sendSMSPage.Size = new System.Drawing.Size(354, 540);
            this.sendSMSPage.SmsThread = null;
            this.sendSMSPage.TabStop = true;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(0, -1);
            this.gImage1.Margin = new System.Windows.Forms.Padding(0);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(354, 2);
            this.gImage1.SkinName = "imgHline";
            this.gImage1.TabIndex = 12;
            // 
            // pnlSms
            // 
            this.pnlSms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSms.GControls.Add(this.smsThreadListView);
            this.pnlSms.GControls.Add(this.chkAll);
            this.pnlSms.GControls.Add(this.emptyControl);
            this.pnlSms.Location = new System.Drawing.Point(0, 45);
            this.pnlSms.Name = "pnlSms";
            this.pnlSms.Size = new System.Drawing.Size(543, 542);
            // 
            // smsThreadListView
            // 
            this.smsThreadListView.BorderSelect = true;
            this.smsThreadListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.smsThreadListView.CheckBoxes = true;
            this.smsThreadListView.CheckBoxSelectMode = true;
            this.smsThreadListView.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[] {
            this.hdrCheck,
            this.hdrSms,
            this.hdrDate});
            this.smsThreadListView.ContextMenuStrip = this.mainMenu;
            this.smsThreadListView.CoverSkin = "DefaultMusicThumbnail";
            this.smsThreadListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.smsThreadListView.ErrorPhotoSkin = "ErrorMusicThumb";
            this.smsThreadListView.FixedItemSize = 49;
            this.smsThreadListView.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(194)))), ((int)(((byte)(45)))));
            this.smsThreadListView.FrameSelectionFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(125)))), ((int)(((byte)(194)))), ((int)(((byte)(45)))));
            this.smsThreadListView.FullLastColumnWidth = true;
            this.smsThreadListView.GridLines = DORLAVIO.Ctrls.ListViewGridLines.Horizontal;
            this.smsThreadListView.GridLinesColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(238)))), ((int)(((byte)(233)))));
            this.smsThreadListView.HeaderHeight = 30;
            this.smsThreadListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.smsThreadListView.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(216)))));
            this.smsThreadListView.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.smsThreadListView.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.smsThreadListView.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.smsThreadListView.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(250)))), ((int)(((byte)(238)))));
            this.smsThreadListView.HotlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.smsThreadListView.Location = new System.Drawing.Point(0, 0);
            this.smsThreadListView.Name = "smsThreadListView";
            this.smsThreadListView.OddLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            this.smsThreadListView.OutlineColor = System.Drawing.Color.Empty;
            this.smsThreadListView.ScrollBars = DORLAVIO.Ctrls.GScrollBars.None;
            this.smsThreadListView.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.smsThreadListView.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.smsThreadListView.ShowZebras = true;
            this.smsThreadListView.Size = new System.Drawing.Size(543, 542);
            this.smsThreadListView.TabStop = true;
            this.smsThreadListView.View = System.Windows.Forms.View.Details;
            this.smsThreadListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvSmsThread_ColumnClick);
            this.smsThreadListView.SelectedIndexChanged += new System.EventHandler(this.lvSmsThread_SelectedIndexChanged);
            this.smsThreadListView.Scrolling += new System.Windows.Forms.ScrollEventHandler(this.smsThreadListView_Scrolling);
            this.smsThreadListView.MouseEnter += new System.EventHandler(this.smsThreadListView_MouseEnter);
            this.smsThreadListView.MouseLeave += new System.EventHandler(this.smsThreadListView_MouseLeave);
            this.smsThreadListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.smsThreadListView_KeyDown);
            this.smsThreadListView.SizeChanged += new System.EventHandler(this.smsThreadListView_SizeChanged);
            this.smsThreadListView.DragStart += new DORLAVIO.Ctrls.GControlEventHandler(this.lvSmsThread_DragStart);
            // 
            // hdrCheck
            // 
            this.hdrCheck.AllowResize = false;
            this.hdrCheck.Name = "hdrCheck";
            this.hdrCheck.Width = 28;
            this.hdrCheck.LocationChanged += new System.EventHandler(this.HCheck_LocationChanged);
            // 
            // hdrSms
            // 
            this.hdrSms.MinimumSize = new System.Drawing.Size(100, 0);
            this.hdrSms.Name = "hdrSms";
            this.hdrSms.Text = "Content";
            this.hdrSms.Width = 400;
            // 
            // hdrDate
            // 
            this.hdrDate.MaximumSize = new System.Drawing.Size(110, 0);
            this.hdrDate.MinimumSize = new System.Drawing.Size(100, 0);
            this.hdrDate.Name = "hdrDate";
            this.hdrDate.Text = "Date";
            this.hdrDate.Width = 100;
            // 
            // emptyControl
            // 
            this.emptyControl.Description = "SD card is unavaliable.please install SD card firstly.";
            this.emptyControl.DescriptionVisible = false;
            this.emptyControl.Device = null;
            this.emptyControl.Font = new System.Drawing.Font("Tahoma", 9F);
            this.emptyControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.emptyControl.IconSkin = "ImgNoSMS";
            this.emptyControl.Location = new System.Drawing.Point(21, 121);
            this.emptyControl.Name = "emptyControl";
            this.emptyControl.Size = new System.Drawing.Size(500, 300);
            this.emptyControl.SyncVersion = 0;
            this.emptyControl.TabIndex = 3;
            this.emptyControl.TabStop = true;
            this.emptyControl.Title = "No Item Found";
            // 
            // SMSPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pnlBottom);
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.splSend);
            this.GControls.Add(this.pnlSendSms);
            this.GControls.Add(this.pnlSms);
            this.Name = "SMSPage";
            this.Size = new System.Drawing.Size(900, 623);
            this.LanguageChanged += new System.EventHandler(this.SMSPage_LanguageChanged);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.exportMenu.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.pnlEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).EndInit();
            this.pnlSendSms.ResumeLayout(false);
            this.pnlSendSms.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pnlSms.ResumeLayout(false);
            this.pnlSms.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem miExportCsv;
        private System.Windows.Forms.ToolStripMenuItem miNewSMS;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.ToolStripMenuItem miExportHtml;
        private DORLAVIO.Ctrls.GPanel pnlTop;
        private DORLAVIO.Ctrls.GCheckBox chkAll;
        private DORLAVIO.Ctrls.GSplitter splSend;
        private DORLAVIO.Ctrls.GPanel pnlBottom;
        private DORLAVIO.Ctrls.GPanel pnlEmpty;
        private DORLAVIO.Ctrls.GImage imgEmpty;
        private System.Windows.Forms.ToolStripSeparator separator1;
        private DORLAVIO.Ctrls.GLabel lblStatus;
        private System.Windows.Forms.ContextMenuStrip exportMenu;
        private System.Windows.Forms.ToolStripMenuItem miExportCSV1;
        private System.Windows.Forms.ToolStripMenuItem miExportHtml1;
        private DORLAVIO.Ctrls.GPanel pnlSendSms;
        /// <summary>
        /// Detail pane for one thread. It shares the right panel with pnlEmpty, and the code sets
        /// the two to opposite visibility.
        /// </summary>
        private SendSMSPage sendSMSPage;
        private DORLAVIO.Ctrls.GPanel pnlSms;
        /// <summary>
        /// Thread list; Items holds the rows of the current view, while the notification and
        /// search-filter paths walk GControls.
        /// </summary>
        private DORLAVIO.Ctrls.GPhotoView smsThreadListView;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdrCheck;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdrSms;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdrDate;
        private DORLAVIO.Ctrls.GButton btnNewSMS;
        private TunesGo.Controls.SearchControl searchBar;
        private DORLAVIO.Ctrls.GButton btnDelete;
        private DORLAVIO.Ctrls.GButton btnNew;
        private DORLAVIO.Ctrls.GButton btnImport;
        private DORLAVIO.Ctrls.GButton btnExport;
        private DORLAVIO.Ctrls.GButton btnRefresh;
        /// <summary>
        /// Shown in place of the list when it has no rows.
        /// </summary>
        private TunesGo.Controls.EmptyControl emptyControl;
        private System.Windows.Forms.ToolStripMenuItem miContatcter;
        private System.Windows.Forms.ToolStripSeparator separator2;
        private System.Windows.Forms.ToolStripSeparator separator3;
        private DORLAVIO.Ctrls.GImage gImage1;
        private System.Windows.Forms.ToolStripMenuItem miExportText1;
        private System.Windows.Forms.ToolStripMenuItem miExportText;

        #endregion


        /// <summary>
        /// Shows the same permission warning as the empty-thread branch of
        /// SmsManager_LoadCompleted: localized text, a help link from the bundle key with a
        /// formatted fallback, and a modal dialog owned by this page.
        /// </summary>
        private void io()
        {
            string msg = ML.GetText("INF_BackupAuthorizeRootMessage", "TunesGo can't read your data, the possibility is that your phone system or security apps restricted permissions, please authorize TunesGo to read your Messages or Contacts on your phone first.");
            string url = Global.urlInBundleForKey("GetInformationRightPageURL");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=13", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
            }
            string howto = ML.GetText("INF_HowToSetRootPower", "How to authorize?");
            using (PhoneSettingCheckForm dlg = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), msg, howto, url))
            {
                dlg.ShowDialog(this);
            }
        }
    }
}
