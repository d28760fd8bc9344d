/*
 * Presents a connected device's storage as a folder tree (phone memory, SD cards, UDisk and a
 * Marks section) beside a list of the selected folder's contents. OnLoad calls LoadData, which
 * syncs storage info on a worker thread and then builds the root nodes on the UI thread. Each
 * folder is read from the device once and cached in its node's BufferData, which later visits and
 * the file operations update in place. Back and forward history is two stacks, and the top of
 * backWardStack is always the folder being worked on. Import, export, delete and paste each build
 * an IAsyncTask, attach progress and completion handlers and start it through
 * transferingMask_AsscionTask. Marks are stored in an XML file under one element per device
 * serial, and search streams matches from a timer-started device search into the list.
 */
namespace TunesGo.DeviceRes.Files
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using TunesGo.Controls;
    using ZALRELIN.Device;
    using ZALRELIN.UI.DataCollectUtil;
    using ZALRELIN.Common;
    using Syromex.CBS;
    using TunesGo.Util;
    using TunesGo.DeviceRes.MediaCommon;
    using System.Timers;
    using DORLAVIO.Ctrls;
    using DORLAVIO.Forms;
    using DORLAVIO.Localization;
    public class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// Name of the document element of the marks file; LoadMarksByDevice, SaveMarks and
        /// FindXmlNodeBySourcePath stop without reading or writing marks when the loaded file's
        /// root has any other name.
        /// </summary>
        private const string RootNodeName = "PhoneFolderMarks";
        /// <summary>
        /// Element name written for each saved mark under the device element, and the fallback text
        /// passed for the Marks root node's display text.
        /// </summary>
        private const string XmlNodeName = "Marks";
        /// <summary>
        /// Name assigned to the Marks root node; mark nodes are recognised elsewhere by testing
        /// whether their parent's Name equals this value.
        /// </summary>
        private const string markTreeNodeName = "MarkNode";
        /// <summary>
        /// Checked by LoadData and right after each overwrite prompt; when true the current load,
        /// import, export check or paste check stops without further work.
        /// </summary>
        private bool isFormClosing;
        /// <summary>
        /// Overlay shown during the storage sync and while search pages arrive; ShowShadowWindow
        /// creates it on first use and only hides it afterwards.
        /// </summary>
        private LoadingControl loadingMask;
        /// <summary>
        /// Folder tree nodes that a pending cut will move; the move and cut-to-PC completion
        /// handlers remove them from the tree and from history. Null after a copy.
        /// </summary>
        private List<FolderTreeNode> cutNodes;
        /// <summary>
        /// Pending copy or cut list built by CreateCopyList. PasteFiles and OnPasteToPC read it,
        /// and while it is non-null CheckOperationControl can grant Paste.
        /// </summary>
        private List<FileCopyData> copyFiles;
        /// <summary>
        /// Overwrite prompt; every use is wrapped in a using block, so between prompts this field
        /// refers to a disposed form.
        /// </summary>
        private CopyFileConfirmForm copyFileConfirmForm;
        /// <summary>
        /// Visit history; Peek gives the current folder used by free space, new folder, drag checks
        /// and history buttons.
        /// </summary>
        private Stack<FolderTreeNode> backWardStack = new Stack<FolderTreeNode>();
        /// <summary>
        /// Folders left by Back; Forward moves them back, and opening a folder from the list clears
        /// them.
        /// </summary>
        private Stack<FolderTreeNode> forWardStack = new Stack<FolderTreeNode>();
        /// <summary>
        /// Tree selection saved when a typed location is opened, so ShowInvalidMessageBox and Open
        /// can put the selection and location text back on failure.
        /// </summary>
        private FolderTreeNode curSelectedItem;
        /// <summary>
        /// Folder a cut was taken from; after the move its buffer drops the moved entries and its
        /// HasChildren is cleared once it has no child nodes.
        /// </summary>
        private FolderTreeNode needUpdateBufferNodeAfterCut;
        /// <summary>
        /// Running or last search task; CancelSearch cancels it and waits for it, and DoSearch
        /// replaces it.
        /// </summary>
        private IAsyncTask task;
        /// <summary>
        /// Kept so ImportFile_Completed can read ImportedFiles and FolderImported from the finished
        /// task.
        /// </summary>
        private ImportFileTask importFileTask;
        /// <summary>
        /// Kept so ExportFile_Completed can read CutItems after a cut to the PC.
        /// </summary>
        private ExportFileTask exportFileTask;
        /// <summary>
        /// Kept so MovingFile_Completed can read MovedFiles, MovedOriginFiles, FolderPasted and
        /// CutSucceedTreeNodes.
        /// </summary>
        private MoveFileTask moveFileTask;
        /// <summary>
        /// Kept so DeleteFile_Completed can read the deleted paths, list items and tree nodes.
        /// </summary>
        private DeleteFileTask deleteTask;
        /// <summary>
        /// Root of the Marks section; SaveMarks appends new mark nodes to it and
        /// FindXmlNodeBySourcePath removes them from it.
        /// </summary>
        private FolderTreeNode marksNode;
        /// <summary>
        /// Spacer root placed just above Marks; tvFolders_MouseEnter and tvFolders_MouseMove test
        /// its Hot state.
        /// </summary>
        private FolderTreeNode emptyNode;
        /// <summary>
        /// Phone or Memory root. It is pushed last onto the back stack so it becomes the starting
        /// folder, and btnMark_Click selects it when the last mark is removed.
        /// </summary>
        private FolderTreeNode phoneNode;
        /// <summary>
        /// Screen position captured when the file menu opens; RenameStart turns it into a list
        /// index so a menu rename targets the item under the cursor.
        /// </summary>
        private Point menuOpenPoint;
        /// <summary>
        /// Set by each constructor call, so it refers to the most recently created page.
        /// </summary>
        private static FilesMainPage instance;
        /// <summary>
        /// Set when a tree node starts to collapse and cleared when a listing or subfolder append
        /// finishes.
        /// </summary>
        private bool isTreeNodeCollapse;
        /// <summary>
        /// Set when a tree rename begins; while set, fileMenu_Opening cancels the menu for the
        /// tree. Cleared whenever a folder is shown.
        /// </summary>
        private bool isTreeNodeEditing;
        /// <summary>
        /// True from DoSearch until the search completes or is cancelled; buttons and menu items
        /// check it, and OnsyncPageRead drops pages once it is false.
        /// </summary>
        private bool isSearching;
        /// <summary>
        /// True while the list holds search results instead of a folder; it blocks import, paste,
        /// new folder and file drops.
        /// </summary>
        private bool isSearchView;
        /// <summary>
        /// While true, tvFolders_BeforeExpand reads subfolders on the calling thread so ExpandNode
        /// can walk them at once. Set by LoadShortCutTreeNode.
        /// </summary>
        private bool isShortCutExpanding;
        /// <summary>
        /// Decides whether SyncCompletedHandler shows the search title in the location box when the
        /// search finishes.
        /// </summary>
        private bool isShowSearchResult;
        /// <summary>
        /// True for copy, false for cut; MovingFile_Completed keeps copyFiles after a copy and
        /// clears it after a cut.
        /// </summary>
        private bool isFileCopy;
        /// <summary>
        /// Whether the current folder has a mark; it drives btnMark's skin and whether
        /// btnMark_Click adds or removes a mark.
        /// </summary>
        private bool isMarked;
        /// <summary>
        /// Remembered from DeleteFiles so DeleteFile_Completed knows whether to take the selected
        /// node's parent as the folder to update.
        /// </summary>
        private bool isTreeNodeDelete;
        /// <summary>
        /// Set from the whole-folder flag in ExportFiles; ExportFile_Completed clears copyFiles
        /// when it is true.
        /// </summary>
        private bool isMobileDeviceFileCut;
        /// <summary>
        /// True when keyboard actions apply to the selected tree folder; it becomes false as soon
        /// as list items are selected.
        /// </summary>
        private bool isTreeNodeFocused = true;
        /// <summary>
        /// Prefix GetFileCopyNameByListView puts in front of a name when pasting a copy into the
        /// folder it came from.
        /// </summary>
        private string copyOfstring = ML.GetText("INF_CopyOf", "Copy of");
        /// <summary>
        /// Local temp path of a file being opened. Normal exports set it to empty, and
        /// ExportFile_Completed launches the file only when it is set.
        /// </summary>
        private string openFileName;
        /// <summary>
        /// Set after the first tree build attempt; LoadData(false) then starts no further device
        /// load.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Forces BuildItems to reread the device for the next folder shown, even when its contents
        /// are already cached.
        /// </summary>
        private bool reLoad;
        /// <summary>
        /// Tick count taken at the start of BuildItems, compared with the double-click time to set
        /// waitCursor.
        /// </summary>
        private int starttick;
        /// <summary>
        /// Set once a listing takes longer than the system double-click time.
        /// </summary>
        private bool waitCursor;
        /// <summary>
        /// In-memory copies of this device's marks, cleared and refilled by LoadMarksByDevice and
        /// appended to by SaveMarks.
        /// </summary>
        private List<MarksInfoModel> markList = new List<MarksInfoModel>();
        /// <summary>
        /// Prefix of this device's element in the marks file; the constructor appends the serial
        /// number.
        /// </summary>
        private string deviceNodeName = "Device_";
        /// <summary>
        /// Tree node currently showing its selected image; it is shifted back to its unselected
        /// image when another node takes selection.
        /// </summary>
        private GTreeNode preSelectedNode;
        /// <summary>
        /// Polls the search box every 200 ms; disposed together with the designer components.
        /// </summary>
        private System.Timers.Timer runTimer = new System.Timers.Timer();
        /// <summary>
        /// Time of the last search box change, compared with the current time by runTimer_Elapsed.
        /// </summary>
        private DateTime lastChangeTime;
        /// <summary>
        /// Set by each text change and cleared when a search starts, so the same text is not
        /// searched twice by the timer.
        /// </summary>
        private bool searchValueChanged;
        private int count;
        /// <summary>
        /// Progress overlay shared by import, export, delete and move tasks; created on first use
        /// by ShowTransferProgressWindow.
        /// </summary>
        protected TransferProgressControl transferingMask;
        public static FilesMainPage Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Mark node under the last mouse press in the tree, or null; deleteMarkMenu_Opening
        /// cancels the menu when it is null.
        /// </summary>
        private GTreeNode mouseOverMarkNode;
        /// <summary>
        /// The device must already carry DeviceInfo with a serial number, which is read here to
        /// name this device's marks element.
        /// </summary>
        public FilesMainPage(IMobileDevice device)
            : base(device, TunesGo.PageType.Explorer)
        {
            // Controls are created first; InitLanguage and the property settings below write to
            // them.
            this.InitializeComponent();
            instance = this;
            this.InitLanguage();
            this.device = device;
            // Renames in the list are applied to the device by clvFiles_AfterLabelEdit.
            this.lvFiles.AfterLabelEdit += this.clvFiles_AfterLabelEdit;
            this.lvFiles.ThumbnailSize = DORLAVIO.Forms.ThumbnailSize.Microscopic;
            // Spacing and thumbnail sizes are given at 96 DPI and scaled by AutoScaleDimensions;
            // at 144 DPI a 12 px gap becomes 18 px and a 60 px thumbnail becomes 90 px.
            this.lvFiles.IconSpacing = new Size((int)(12 * AutoScaleDimensions.Width / 96), (int)(12 * AutoScaleDimensions.Height / 96));
            this.lvFiles.ThumbSize = new Size((int)(60 * AutoScaleDimensions.Width / 96), (int)(60 * AutoScaleDimensions.Height / 96));
            // The tree's Tag is given an int here; tvFolders_BeforeExpand reads a node's Tag as a
            // string, not the tree's.
            this.tvFolders.Tag = 1;
            // Kept hidden until a search reports progress through task_ProgressChanged.
            this.pbProgress.Visible = false;
            // Gives a per-device element name such as "Device_<serial>", so each phone keeps its
            // own list of marks in the shared marks file.
            this.deviceNodeName += device.DeviceInfo.SerialNumber;
            // The 200 ms timer polls the search box; runTimer_Elapsed starts a search only once
            // the text has stayed unchanged for more than one second.
            runTimer.Interval = 200;
            runTimer.Elapsed += runTimer_Elapsed;
            // Starts at construction; until a search term is typed, each tick returns at once on
            // the UI thread.
            runTimer.Start();
        }
        protected override void OnLoad(EventArgs e)
        {
            // The colours set below replace the designer colours with the shared values in Global,
            // for both the tree and the list.
            base.OnLoad(e);
            this.tvFolders.PlusMinusSkin = "TreeViewExpendIcon";
            this.tvFolders.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            this.tvFolders.HotlightBackColor = Global.HotlightBackColor;
            this.tvFolders.HighlightBackColor = Global.HighlightBackColor;
            this.tvFolders.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            this.tvFolders.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            this.lvFiles.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            this.lvFiles.HotlightBackColor = Global.HotlightBackColor;
            this.lvFiles.HighlightBackColor = Global.HighlightBackColor;
            this.lvFiles.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            this.lvFiles.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            this.lvFiles.HotlightForeColor = Global.HotlightForeColor;
            this.lvFiles.HighlightForeColor = Global.HighlightForeColor;
            this.lvFiles.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
            // First load: clears any pending copy or cut and starts the storage sync, which later
            // builds the tree.
            this.LoadData(false);
            // Each toolbar button is sized for a 48-unit width, then laid out left to right
            // starting 3 units in, each button's Left taken from the previous one's Right.
            int buttonWidth = 48;
            Global.AdjustPositionAndWidth(this.btnImport, HorizontalAlignment.Left, buttonWidth, false);
            Global.AdjustPositionAndWidth(this.btnExport, HorizontalAlignment.Left, buttonWidth, false);
            Global.AdjustPositionAndWidth(this.btnNewFolder, HorizontalAlignment.Left, buttonWidth, false);
            Global.AdjustPositionAndWidth(this.btnDelete, HorizontalAlignment.Left, buttonWidth, false);
            Global.AdjustPositionAndWidth(this.btnRefresh, HorizontalAlignment.Left, buttonWidth, false);
            this.btnImport.Left = Global.Adjust(3);
            this.btnExport.Left = this.btnImport.Right;
            this.btnNewFolder.Left = this.btnExport.Right;
            this.btnDelete.Left = this.btnNewFolder.Right;
            this.btnRefresh.Left = this.btnDelete.Right;
        }
        /// <summary>
        /// Called from the constructor once InitializeComponent has created the buttons, headers
        /// and menu items whose texts it sets; each call gives a key and the English text as second
        /// argument.
        /// </summary>
        private void InitLanguage()
        {
            this.btnImport.Text = ML.GetText("INF_Add", "Add");
            this.btnExport.Text = ML.GetText("INF_Export", "Export");
            this.btnNewFolder.Text = ML.GetText("INF_NewFolder", "New Folder");
            this.btnRefresh.Text = ML.GetText("INF_Refresh", "Refresh");
            this.btnDelete.Text = ML.GetText("INF_Delete", "Delete");
            this.searchText.PlaceHolderText = ML.GetText("INF_Search", "Search");
            this.hdName.Text = ML.GetText("INF_Name", "Name");
            this.hdSize.Text = ML.GetText("INF_Size", "Size");
            this.hdType.Text = ML.GetText("INF_Type", "Type");
            this.hdModifyTime.Text = ML.GetText("INF_ModifyTime", "Modify Time");
            this.tsmOpen.Text = ML.GetText("INF_Open", "Open");
            this.tsmAddFile.Text = ML.GetText("INF_AddFile", "Add File");
            this.tsmAddFolder.Text = ML.GetText("INF_AddFolder", "Add Folder");
            this.tsmCopy.Text = ML.GetText("INF_Copy", "Copy");
            this.tsmCut.Text = ML.GetText("INF_Cut", "Cut");
            this.tsmDelete.Text = ML.GetText("INF_Delete", "Delete");
            this.tsmExport.Text = ML.GetText("INF_Export", "Export");
            this.tsmRename.Text = ML.GetText("INF_Rename", "Rename");
            this.tsmRefresh.Text = ML.GetText("INF_Refresh", "Refresh");
            this.tsmMark.Text = ML.GetText("INF_Mark", "Mark");
            this.tsmUnMark.Text = ML.GetText("INF_UnMark", "UnMark");
            this.tsmNewFolder.Text = ML.GetText("INF_NewFolder", "NewFolder");
            this.tsmPaste.Text = ML.GetText("INF_Paste", "Paste");
            this.tsmDeleteMark.Text = ML.GetText("INF_Delete", "Delete");
            this.btnIconView.ToolTip = ML.GetText("INF_AlbumView", "Album view");
            this.btnDetailsView.ToolTip = ML.GetText("INF_ListView", "List view");
        }
        /// <summary>
        /// forereload true reloads the storage data and keeps a pending copy or cut; false clears
        /// the clipboard lists and loads only on the first call.
        /// </summary>
        public void LoadData(bool forereload)
        {
            // Nothing is loaded once the page is closing.
            if (this.isFormClosing)
            {
                return;
            }
            // Makes the next BuildItems reread the folder shown, even if its listing was cached.
            this.reLoad = true;
            // A non-forced load forgets any pending copy or cut; a forced reload keeps them so
            // Paste still works afterwards.
            if (!forereload)
            {
                this.copyFiles = null;
                this.cutNodes = null;
            }
            this.UseWaitCursor = false;
            // The mask is shown before the load starts; OnsyncCompleted or the failure branch of
            // SyncCompleted hides it.
            ShowShadowWindow(true);
            // A forced reload always goes to the device; a plain call does so only before the
            // first tree build.
            if (forereload || !loaded)
            {
                // The helper raises SyncCompleted and progress events off the UI thread; both
                // handlers marshal back through SafeInvoke or SafeBeginInvoke.
                IMobileReadSyncHelper.Load(this.device.StorageInfos, SyncLoadKind.Time, new SyncCompletedHandler(this.SyncCompleted), forereload).ProgressChanged += this.Loading_ProgressChanged;
            }
            this.UseWaitCursor = false;
        }
        private void Loading_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Passes the progress event to the UI thread before the mask is updated.
            this.SafeInvoke(new ProgressChangedEventHandler(OnLoadProgressChanged), sender, e);
        }
        private void OnLoadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The mask already exists here, because LoadData shows it before the load is started.
            this.loadingMask.ProgressPercentage = e.ProgressPercentage;
        }
        /// <summary>
        /// Runs on a worker thread. Only a successful sync goes on to build the tree; on failure
        /// only the loading mask is hidden.
        /// </summary>
        private void SyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The user state carried to OnsyncCompleted is the forereload flag.
            if (e.Result == SyncResult.Successful)
            {
                this.SafeBeginInvoke(new WaitCallback(this.OnsyncCompleted), e.UserState);
            }
            else
            {
                this.SafeBeginInvoke(new MethodInvoker(() => { this.ShowShadowWindow(false); }));
            }
            // Posted whatever the result, so the cursor is reset after both success and failure.
            this.SafeBeginInvoke(new MethodInvoker(() => { this.UseWaitCursor = false; }));
        }
        /// <summary>
        /// userSate is the forereload flag passed to the loader. On a forced reload the current
        /// selection is left unchanged; on the first load the top of the back stack is selected.
        /// </summary>
        private void OnsyncCompleted(object userSate)
        {
            try
            {
                // Adds the root nodes when the tree is still empty; on a reload the existing nodes
                // and their caches stay.
                this.BuildFolderTreeRoot();
                // Peek throws if InitTreeNodes pushed no root node; the catch below logs this and
                // loaded is still set, so the page does not try to load again.
                this.ShowDirectoriesAndFiles(this.backWardStack.Peek(), false);
                // Only the first load moves tree selection; a refresh keeps the user where they
                // were.
                if (!(bool)userSate)
                {
                    this.backWardStack.Peek().IsSelected = true;
                }
                // Hidden only after the first folder has been listed, so the mask covers the whole
                // first load.
                this.ShowShadowWindow(false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<FileMainPage> OnsyncCompleted error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
            // Set even when building failed, so that LoadData(false) does not start another load.
            this.loaded = true;
        }
        private void BuildFolderTreeRoot()
        {
            // Without a device there is nothing to build.
            if (this.device == null)
            {
                return;
            }
            // Storage roots are needed to build the root nodes; when they are not loaded yet they
            // are loaded first and the tree is built in the callback.
            if (this.device.StorageInfos.SyncState == SyncState.NotLoaded)
            {
                // The tree is then built from StorageInfosLoadCompleted once the storage roots are
                // known.
                this.device.StorageInfos.Load(this.StorageInfosLoadCompleted, null);
                return;
            }
            // Storage info is already loaded, so the roots can be built at once.
            this.InitTreeNodes();
        }
        private void StorageInfosLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Only a successful load builds the tree; InitTreeNodes reads the storage root paths.
            if (e.Result == SyncResult.Successful)
            {
                SafeInvoke(new MethodInvoker(() =>
                {
                    InitTreeNodes();
                }));
                return;
            }
            // On failure the tree stays empty; the failure is only logged.
            Loger.WriteLine("FileMainPage StorageInfosLoadCompleted failed");
        }
        /// <summary>
        /// Builds the root nodes only when the tree is empty, so repeated syncs keep the existing
        /// nodes and their cached contents.
        /// </summary>
        private void InitTreeNodes()
        {
            try
            {
                // Roots are added in this order: Phone or Memory, SD cards (Android), UDisk (other
                // platforms), an empty spacer, then Marks. tvFolders.Nodes[0] is taken as the root
                // by path lookups.
                if (this.tvFolders.Nodes.Count == 0)
                {
                    // Each storage area counts as present only when its root path is non-empty;
                    // these flags choose which roots and card suffixes appear.
                    bool isMemoryRootPathEmpty = string.IsNullOrEmpty(device.StorageInfos.Memory.RootPath);
                    bool isCardRootPathEmpty = string.IsNullOrEmpty(device.StorageInfos.Card.RootPath);
                    bool isExCardRootPathEmpty = string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath);
                    if (!isMemoryRootPathEmpty)
                    {
                        // The phone root gets no attribute bits, so actions on it depend on
                        // IsSDCardFiles finding its path under a card root.
                        FileAttribute fa = 0;
                        string phoneRootText = ML.GetText("ContactInfo.PhoneTitle", "Phone");
                        // With Russian as the client language, the Memory root uses a different
                        // text than the one DevicePathToFolderPath puts in front of phone paths.
                        if (CustomizeClient.LanguageCode == LanguageCode.RUS)
                        {
                            phoneRootText = ML.GetText("INF_PhoneLocal", "Phone local");
                        }
                        // A root has no device timestamp of its own, so the current time is used.
                        phoneNode = new FolderTreeNode(phoneRootText, device.StorageInfos.Memory.RootPath, DateTime.Now, fa, "", "");
                        phoneNode.HasChildren = true;
                        // Image 5 is the unselected look of the Memory root; selecting it shifts
                        // it to image 0.
                        phoneNode.ImageIndex = 5;

                        // The node kind of a root is what GetCurNodeKind returns for every folder
                        // below it and what ShowFreeSpace switches on.
                        phoneNode.NodeTag = FolderTreeNode.NodeKind.Memory;
                        this.tvFolders.Nodes.Add(phoneNode);
                    }
                    // Only Android devices show SD card roots; other platforms show a Phone root
                    // on the Card path instead.
                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        if (!isCardRootPathEmpty)
                        {
                            // Two cards are shown as "SD Card(1)" and "SD Card(2)"; a single card
                            // gets no suffix. DevicePathToFolderPath must produce the same names.
                            string suffix = isExCardRootPathEmpty ? string.Empty : "(1)";
                            // Card roots carry only the Readable bit, so write actions under them
                            // come from IsSDCardFiles rather than from the attribute.
                            FolderTreeNode node = new FolderTreeNode(ML.GetText("INF_SD_Place", "SD Card") + suffix, device.StorageInfos.Card.RootPath, DateTime.Now, FileAttribute.Readable, "", "");
                            node.HasChildren = true;
                            // Image 6 is the unselected look of a card root.
                            node.ImageIndex = 6;

                            node.NodeTag = FolderTreeNode.NodeKind.FirstSDCard;
                            this.tvFolders.Nodes.Add(node);
                            // The back stack is seeded with the first card; the phone node pushed
                            // at the end, when present, ends up on top and becomes the starting
                            // folder.
                            this.backWardStack.Push(node);
                        }
                        if (!isExCardRootPathEmpty)
                        {
                            // Mirrors the first card: "(2)" is added only when the first card also
                            // exists.
                            string suffix = isCardRootPathEmpty ? string.Empty : "(2)";
                            FolderTreeNode node = new FolderTreeNode(ML.GetText("INF_SD_Place", "SD Card") + suffix, device.StorageInfos.ExternalCard.RootPath, DateTime.Now, FileAttribute.Readable, "", "");
                            node.HasChildren = true;
                            node.ImageIndex = 6;

                            node.NodeTag = FolderTreeNode.NodeKind.SecondSDCard;
                            this.tvFolders.Nodes.Add(node);
                            // The second card becomes a starting candidate only when there is no
                            // first card.
                            if (isCardRootPathEmpty)
                            {
                                this.backWardStack.Push(node);
                            }
                        }
                    }
                    else
                    {
                        FileAttribute fa = 0;
                        // On platforms other than Android, the "Phone" node points at the Card
                        // root path, not at Memory.
                        this.phoneNode = new FolderTreeNode(ML.GetText("ContactInfo.PhoneTitle", "Phone"), device.StorageInfos.Card.RootPath, DateTime.Now, fa, "", "");
                        this.phoneNode.HasChildren = true;
                        this.phoneNode.ImageIndex = 5;

                        // Phone kind makes ShowFreeSpace report the Card's free space for this
                        // root and everything under it.
                        this.phoneNode.NodeTag = FolderTreeNode.NodeKind.Phone;
                        this.tvFolders.Nodes.Add(this.phoneNode);
                    }
                    if (this.device.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                    {
                        // On platforms other than Android, a UDisk folder is created under the
                        // card root if missing and shown as its own root. BuildItems hides it from
                        // the Phone listing so it does not appear twice.
                        string dir = Device.FileManager.Path.Combine(this.device.StorageInfos.Card.RootPath, "UDisk");
                        if (!this.device.FileManager.Exists(dir))
                        {
                            // The result is only logged; the GetFileInfo call below decides
                            // whether the root appears.
                            bool createDirStatus = this.device.FileManager.CreateDirectory(dir);
                            Loger.WriteLine(string.Format("FileManager.CreateDirectory {0} status = {1}", dir, createDirStatus));
                        }
                        // No file info means no UDisk root, for example when creating the folder
                        // failed.
                        IDeviceFileInfo udiskInfo = this.device.FileManager.GetFileInfo(dir);
                        if (udiskInfo != null)
                        {
                            FolderTreeNode node = new FolderTreeNode(ML.GetText("INF_UDisk", "UDISK"), dir, udiskInfo.LastWriteTime, FileAttribute.Readable, "", "");
                            node.HasChildren = true;
                            // Image 8 is the unselected look of the UDisk root.
                            node.ImageIndex = 8;

                            node.NodeTag = FolderTreeNode.NodeKind.UDisk;
                            this.tvFolders.Nodes.Add(node);
                            // Lists UDisk right away without selecting it; OnsyncCompleted then
                            // lists the starting folder in its place.
                            this.ShowDirectoriesAndFiles(node, false);
                        }
                    }
                    //add Marks 
                    string marksFilePath = TGConfig.AppConfig.FileManager.MarksFilePath;
                    if (!File.Exists(marksFilePath))
                    {
                        // The new file holds only the root element; this device's element is added
                        // the first time a mark is saved.
                        this.CreateMarksConfigFile(marksFilePath);
                    }
                    // A disabled node with no text or image that serves as a visual gap above
                    // Marks; the mouse handlers suppress its hot highlight.
                    emptyNode = new FolderTreeNode(string.Empty, string.Empty, DateTime.Now, FileAttribute.None, "", "");
                    emptyNode.ImageIndex = -1;
                    emptyNode.Enabled = false;
                    this.tvFolders.Nodes.Add(emptyNode);
                    // The marks file is created just above if missing, so its write time is always
                    // readable here; the marks root node carries that time.
                    FileInfo fileInfo = new FileInfo(marksFilePath);
                    // The folder path "None" keeps the marks root from matching any device path
                    // during path lookups.
                    marksNode = new FolderTreeNode(ML.GetText("INF_Marks", XmlNodeName), "None", fileInfo.LastWriteTime, FileAttribute.Readable, "", "");
                    // Code elsewhere recognises the marks root and its children by this Name, not
                    // by the localized Text, so the Name must stay fixed.
                    marksNode.Name = markTreeNodeName;
                    // Marks are added as child nodes below; the subfolder loader returns early for
                    // this node, so nothing replaces them.
                    marksNode.HasChildren = false;
                    // Image 9 is the Marks root image.
                    marksNode.ImageIndex = 9;

                    // Marks are loaded before the node joins the tree, so the whole section
                    // appears at once.
                    LoadMarksByDevice(marksNode);
                    this.tvFolders.Nodes.Add(marksNode);

                    // Pushed last so it lies above any card pushed earlier and becomes the
                    // starting folder.
                    if (phoneNode != null)
                    {
                        this.backWardStack.Push(phoneNode);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<FileMainPage> InitTreeNodes error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes a marks file containing only the root element; device sections are added by
        /// SaveMarks.
        /// </summary>
        private void CreateMarksConfigFile(string marksFilePath)
        {
            // Guarded again here, so an existing file is never overwritten with an empty one.
            if (!File.Exists(marksFilePath))
            {
                XmlDocument doc = new XmlDocument();
                XmlElement rootele = doc.CreateElement(FilesMainPage.RootNodeName);
                doc.AppendChild(rootele);
                doc.Save(marksFilePath);
            }
        }
        /// <summary>
        /// SelectedTreeNode false fills the list without moving tree selection, for example when
        /// reaching a folder through a mark.
        /// </summary>
        private void ShowDirectoriesAndFiles(FolderTreeNode treeNode, bool SelectedTreeNode = true)
        {
            // A null node leaves the list and the tree unchanged.
            if (treeNode == null)
            {
                return;
            }
            try
            {
                // An SD card root that also appears deeper than level 1 (for example, reached
                // through a parent folder) is not browsed: the list is cleared and the write
                // buttons are disabled.
                if (this.IsSDCardRootPath(treeNode.FolderPath) && treeNode.Level > 1)
                {
                    this.btnNewFolder.Enabled = this.btnImport.Enabled = this.btnDelete.Enabled = false;
                    this.lvFiles.Items.Clear();
                    SetSelectLabelText();
                    // The handler is detached while SelectedNode is set from code, so the
                    // assignment does not re-enter tvFolders_SelectedNodeChanged and push the node
                    // onto the back stack a second time.
                    this.tvFolders.SelectedNodeChanged -= this.tvFolders_SelectedNodeChanged;
                    if (SelectedTreeNode)
                    {
                        // Tree images come in pairs five apart: index N+5 is the unselected look
                        // of image N. The node losing selection is shifted up by 5 and the newly
                        // selected one down by 5, so a selected Memory node (5) shows image 0 and
                        // goes back to 5 when left.
                        if (preSelectedNode != null && preSelectedNode.ImageIndex < 5)
                        {
                            preSelectedNode.ImageIndex += 5;
                        }
                        this.tvFolders.SelectedNode = treeNode;
                        this.preSelectedNode = treeNode;
                        if (this.tvFolders.SelectedNode.ImageIndex >= 5)
                        {
                            this.tvFolders.SelectedNode.ImageIndex -= 5;
                        }
                    }
                    this.tvFolders.SelectedNodeChanged += this.tvFolders_SelectedNodeChanged;
                    this.isTreeNodeEditing = this.isTreeNodeCollapse = this.reLoad = false;
                    this.UseWaitCursor = false;
                    return;
                }
                // Lists the folder, from the device or from its cache, and updates the tree and
                // buttons.
                this.BuildItems(treeNode, SelectedTreeNode);
                // The location box shows the node's display path, the same form
                // FindTreeNode(string, ...) walks when a path is typed.
                this.edtLocation.Text = treeNode.FullPath;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ShowDirectoriesAndFiles", ex);
            }
        }
        /// <summary>
        /// With nothing selected the label shows the total item count; otherwise it shows the
        /// selected count. ShowFreeSpace then appends free space for the current storage.
        /// selectedSize is summed over files but not shown.
        /// </summary>
        private void SetSelectLabelText()
        {
            Trace.WriteLine("<TG_FileSystem> SetSelectLabelText....");
            // Stays empty when nothing is selected, because that branch sets the label directly.
            string itemStr = string.Empty;
            int selectedCount = this.lvFiles.SelectedItems.Count;
            long selectedSize = 0;
            // Sums the bytes of selected files; folders and shortcuts add nothing.
            foreach (DirOrFileItem f in this.lvFiles.SelectedItems)
            {
                if (f.ItemType == FileItemType.File)
                {
                    selectedSize += f.FileSize;
                }
            }

            if (selectedCount == 0)
            {
                // The format receives the whole list count, whether it shows a folder or search
                // results.
                this.labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), this.lvFiles.Items.Count);
            }
            else if (selectedCount > 1)
            {
                // The plural key is used for two or more selected items, the singular key for
                // exactly one.
                itemStr = ML.GetText("INF_ItemsSelect", "{0} items selected");
            }
            else
            {
                itemStr = ML.GetText("INF_ItemSelect", "{0} items selected");
            }
            if (selectedCount != 0)
            {
                // For example, three selected items give "3 items selected" with the fallback
                // text.
                this.labSelectedCount.Text = string.Format(itemStr, selectedCount.ToString());
            }
            // Free space is appended after the counts, so it must run after the label text is set.
            this.ShowFreeSpace();
        }
        /// <summary>
        /// Defaults to the current folder (top of the back stack). Free space is taken from the
        /// storage area that owns the node's root, as found by GetCurNodeKind.
        /// </summary>
        private void ShowFreeSpace(FolderTreeNode node = null)
        {
            // With no node given and an empty back stack, nothing is appended.
            if (node == null && this.backWardStack != null && this.backWardStack.Count > 0)
            {
                node = this.backWardStack.Peek();
            }
            if (node != null)
            {
                try
                {
                    Trace.WriteLine("<TG_FileSystem> SetSelectLabelText1 ....");
                    // The kind is taken from the root at the top of the node's branch, so every
                    // folder under a card reports that card's space.
                    FolderTreeNode.NodeKind kind = GetCurNodeKind(node);
                    Trace.WriteLine(string.Format("<TG_FileSystem> {0}:{1}", node.Text, kind));
                    string text = string.Empty;
                    // Kinds not listed here leave the text empty, and the label then gets no
                    // free-space part.
                    switch (kind)
                    {
                        case FolderTreeNode.NodeKind.Memory:
                            // Memory root: the space reported for the Memory area.
                            text = Global.GetFileSizeStr(device.StorageInfos.Memory.Available);
                            break;
                        case FolderTreeNode.NodeKind.Phone:
                        case FolderTreeNode.NodeKind.FirstSDCard:
                        case FolderTreeNode.NodeKind.UDisk:
                            // Phone, first SD card and UDisk all report the Card area, because on
                            // non-Android devices Phone and UDisk lie on the Card path.
                            text = Global.GetFileSizeStr(device.StorageInfos.Card.Available);
                            break;
                        case FolderTreeNode.NodeKind.SecondSDCard:
                            text = Global.GetFileSizeStr(device.StorageInfos.ExternalCard.Available);
                            break;
                    }

                    // For example, a label "12 items" with 1.5 GB available becomes "12 items, 1.5
                    // GB " followed by the free text.
                    if (!string.IsNullOrEmpty(text))
                    {
                        this.labSelectedCount.Text += string.Format(", {0} {1}", text, MultiLanUtils.FreeText);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("<TG_FileSystem> SetSelectLabelText Error:" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Walks up to the root node and returns its kind. A null node counts as Phone.
        /// </summary>
        private FolderTreeNode.NodeKind GetCurNodeKind(FolderTreeNode node)
        {
            if (node == null)
            {
                return FolderTreeNode.NodeKind.Phone;
            }
            if (node.ParentNode == null)
            {
                return node.NodeTag;
            }
            // Recurses once per level: a folder two levels below "SD Card(1)" reaches the root in
            // two calls and returns FirstSDCard.
            return GetCurNodeKind(node.ParentNode as FolderTreeNode);
        }
        /// <summary>
        /// Runs on a thread-pool thread (or inline while a shortcut is being expanded). Reads the
        /// device and passes the result to the UI thread.
        /// </summary>
        private void AppendSubDirectories(object objExpandNode)
        {
            try
            {
                // Received as object because the method also serves as a thread-pool callback.
                FolderTreeNode expandNode = objExpandNode as FolderTreeNode;
                // One device call lists only the immediate subfolders of the node.
                IDeviceFileInfo[] subDirs = this.device.FileManager.GetDirectories(expandNode.FolderPath);
                // The tree is touched only on the UI thread, inside OnAppendSubDirectories.
                this.SafeInvoke(new AppendSubDir(OnAppendSubDirectories), expandNode, subDirs);
            }
            catch (Exception er)
            {
                Trace.WriteLine("AppendSubDirectories:" + er);
            }
        }
        /// <summary>
        /// Signature used to hand a subfolder listing from the worker thread to the UI thread.
        /// </summary>
        private delegate void AppendSubDir(FolderTreeNode expandNode, IDeviceFileInfo[] subDirs);
        private void OnAppendSubDirectories(FolderTreeNode expandNode, IDeviceFileInfo[] subDirs)
        {
            // Paired with EndUpdate in the finally block, so the early return for Marks still ends
            // the update.
            this.tvFolders.BeginUpdate();
            try
            {
                // The marks root has no device folder behind it, so its child mark nodes are never
                // replaced.
                if (expandNode.Name == markTreeNodeName)
                {
                    return;
                }
                // Clears any children added before, for example by BuildItems, before adding the
                // fresh listing.
                expandNode.Nodes.Clear();
                List<FileInfoBufferData> bufferData = new List<FileInfoBufferData>();
                foreach (IDeviceFileInfo subDir in subDirs)
                {
                    // Entries whose Path differs from ShortCutPath are shortcuts and get no child
                    // node in the tree.
                    if (subDir.Path == subDir.ShortCutPath)
                    {
                        FolderTreeNode subNode = new FolderTreeNode(subDir.Name, subDir.Path, subDir.LastWriteTime, subDir.FileAttributes, "", "");
                        // Image 7 is the unselected look of an ordinary folder.
                        subNode.ImageIndex = 7;

                        // Decides whether the new node can be expanded before its own subfolders
                        // are read.
                        subNode.HasChildren = subDir.HasChildFolder;
                        expandNode.Nodes.Add(subNode);
                        bufferData.Add(new FileInfoBufferData(subDir, subNode));
                    }
                }
                // The node's child list is replaced; BufferData holds only folders, while
                // BuildItems later fills it with the full list of files and folders.
                expandNode.BufferData = bufferData;
                // Sorts the child nodes after all are added rather than one by one.
                expandNode.Nodes.Sort();
            }
            finally
            {
                this.tvFolders.EndUpdate();
            }
            // Set after the tree update so BeforeExpand does not read the same node again on the
            // next expand.
            expandNode.SubDirsLoaded = true;
            this.isTreeNodeCollapse = false;
        }
        /// <summary>
        /// Reads the listing from the device on the first visit or on reload; otherwise rebuilds
        /// list items from the node's BufferData without contacting the device.
        /// </summary>
        private void BuildItems(object obj, bool SelectedNode)
        {
            // Start time for the waitCursor check made while the listing is built.
            starttick = Environment.TickCount;
            waitCursor = false;
            // Received as object so the same method can take a node from any caller.
            FolderTreeNode treeNode = obj as FolderTreeNode;
            if (treeNode == null)
            {
                return;
            }
            // List items to display; built from the device on a fresh read or from the cache
            // otherwise.
            List<DirOrFileItem> items = new List<DirOrFileItem>();
            // New cache for the folder; every entry read is recorded here, including files.
            List<FileInfoBufferData> bufferData = new List<FileInfoBufferData>();
            // reLoad is set by LoadData and cleared in ShowItems, so one forced reload refreshes
            // only the folder being shown.
            if (this.reLoad || !treeNode.FilesDirectoriesLoaded)
            {
                // Child folder nodes for the tree; ShowItems swaps them in for the node's current
                // children.
                List<FolderTreeNode> newNodes = new List<FolderTreeNode>();
                IDeviceFileInfo[] files = null;
                try
                {
                    // The Marks root has no device folder behind it, so its list is simply
                    // emptied.
                    if (treeNode.Name == markTreeNodeName)
                    {
                        this.lvFiles.Items.Clear();
                        return;
                    }
                    // One device call returns both the files and the folders of the folder.
                    files = this.device.FileManager.GetFileAndDirectories(treeNode.FolderPath);
                }
                catch (MobileIOException)
                {
                    // An unreadable folder is still selected and shown with its selected image,
                    // but with an empty list and all write and export buttons off.
                    this.btnNewFolder.Enabled = this.btnImport.Enabled = this.btnDelete.Enabled = this.btnExport.Enabled = false;
                    // Detached so setting SelectedNode from code does not push the node onto the
                    // back stack.
                    this.tvFolders.SelectedNodeChanged -= this.tvFolders_SelectedNodeChanged;
                    if (preSelectedNode != null && preSelectedNode.ImageIndex < 5)
                    {
                        preSelectedNode.ImageIndex += 5;
                    }
                    this.tvFolders.SelectedNode = treeNode;
                    this.preSelectedNode = treeNode;
                    if (this.tvFolders.SelectedNode.ImageIndex >= 5)
                    {
                        this.tvFolders.SelectedNode.ImageIndex -= 5;
                    }
                    this.tvFolders.SelectedNodeChanged += this.tvFolders_SelectedNodeChanged;
                    this.lvFiles.Items.Clear();
                    return;
                }
                // Each entry becomes a list item; folders and unresolved shortcuts also become
                // tree nodes.
                foreach (IDeviceFileInfo file in files)
                {
                    // Matched by localized display text: on non-Android devices UDisk is hidden
                    // under the Phone root because it is shown as its own root.
                    if (treeNode.Text == ML.GetText("ContactInfo.PhoneTitle", "Phone") && this.device.DeviceInfo.OSPlatform != MobilePlatformID.Android && file.Name == "UDisk")
                    {
                        continue;
                    }
                    // Marks loads slower than the system double-click time; waitCursor is set but
                    // never used to change the cursor.
                    if (!this.waitCursor && Environment.TickCount - this.starttick >= SystemInformation.DoubleClickTime)
                    {
                        this.waitCursor = true;
                    }
                    // List item built straight from the device info.
                    DirOrFileItem fileItem = new DirOrFileItem(this.device, file);
                    items.Add(fileItem);

                    FolderTreeNode node = null;
                    // Folders get a tree node using the same folder image as nodes added by the
                    // subfolder loader.
                    if (fileItem.ItemType == FileItemType.Folder)
                    {
                        node = new FolderTreeNode(file.Name, file.Path, file.LastWriteTime, file.FileAttributes, "", "");
                        node.HasChildren = file.HasChildFolder;
                        node.ImageIndex = 7;

                        newNodes.Add(node);
                        // The list item keeps its tree node so Open, rename, cut and delete can
                        // reach the folder in the tree.
                        fileItem.TreeNode = node;
                    }
                    else if (fileItem.ItemType == FileItemType.ShortCut)
                    {
                        // A shortcut gets its own child node only when its target cannot be found
                        // in the tree.
                        if (this.LoadShortCutTreeNode(fileItem.ShortCutPath) == null)
                        {
                            node = new FolderTreeNode(file.Name, file.Path, file.LastWriteTime, file.FileAttributes, "", "");
                            node.HasChildren = file.HasChildFolder;
                            node.ImageIndex = 7;

                            newNodes.Add(node);
                            fileItem.TreeNode = node;
                        }
                    }
                    // Every entry is buffered, even with a null node, so cached redisplay shows
                    // exactly the same items.
                    bufferData.Add(new FileInfoBufferData(file, node));
                }
                // Replaces the folder's cache with the full listing of files and folders.
                treeNode.BufferData = bufferData;
                // Later visits use the cache until a reload clears it or reLoad is set.
                treeNode.FilesDirectoriesLoaded = true;
                // Fresh listing: newNodes is passed, so ShowItems replaces the folder's child
                // nodes.
                this.SafeInvoke(new ShowItemsDelegate(this.ShowItems), treeNode, items, newNodes, SelectedNode);
            }
            else
            {
                // Cached path: list items are rebuilt from buffered infos without touching the
                // device.
                foreach (FileInfoBufferData buffer in treeNode.BufferData)
                {
                    DirOrFileItem fi = new DirOrFileItem(device, buffer);
                    // The buffered tree node is reattached so cached folder items stay linked to
                    // the tree.
                    fi.TreeNode = buffer.TreeNode;
                    items.Add(fi);
                }
                // Null newNodes leaves the folder's existing child nodes in the tree untouched.
                this.SafeInvoke(new ShowItemsDelegate(this.ShowItems), treeNode, items, null, SelectedNode);
            }
        }
        /// <summary>
        /// Signature used to show a listing on the UI thread.
        /// </summary>
        private delegate void ShowItemsDelegate(FolderTreeNode treeNode, List<DirOrFileItem> items, List<FolderTreeNode> newNodes, bool SelectedTreeNode);
        /// <summary>
        /// The folder's children in the tree are replaced only when a fresh listing (newNodes)
        /// exists. Listing events are detached around the bulk update so they do not fire once per
        /// item.
        /// </summary>
        private void ShowItems(FolderTreeNode treeNode, List<DirOrFileItem> items, List<FolderTreeNode> newNodes, bool SelecteTreeNode)
        {
            try
            {
                if (!this.waitCursor && Environment.TickCount - this.starttick >= SystemInformation.DoubleClickTime)
                {
                    this.waitCursor = true;
                }
                // A freshly shown folder has no list selection, so actions target the tree folder.
                this.isTreeNodeFocused = true;
                if (newNodes != null)
                {
                    // Child nodes are replaced inside one tree update.
                    this.tvFolders.BeginUpdate();
                    treeNode.Nodes.Clear();
                    // Reset first, so a folder whose children are not added cannot be expanded.
                    treeNode.HasChildren = false;
                    // Children of the marks root and the UDisk root are not given subfolders from
                    // the listing; the comparison is against localized text.
                    if (treeNode.Parent == null || (treeNode.Parent.Text != ML.GetText("INF_Marks", XmlNodeName) && treeNode.Text != ML.GetText("INF_UDisk", "UDISK")))
                    {
                        treeNode.Nodes.AddRange(newNodes.ToArray());
                        treeNode.HasChildren = newNodes.Count > 0;
                    }
                    // Sorted after the swap so the tree order does not depend on device order.
                    treeNode.Nodes.Sort();
                    this.tvFolders.EndUpdate();
                }
                // Detached so adding items does not run the selection handler for each one.
                this.lvFiles.SelectedIndexChanged -= this.clvFiles_SelectedIndexChanged;
                this.lvFiles.BeginUpdate();
                this.lvFiles.Items.Clear();
                // All items are added in one call inside the list update.
                this.lvFiles.Items.AddRange(items.ToArray());
                this.lvFiles.EndUpdate();
                // Items are sorted by name, ascending, after insertion. Column header sort state
                // is not reset.
                this.lvFiles.Items.Sort(new SortFiles(false, SortColumn.Name));
                // Reattached after sorting, so later user clicks update the buttons again.
                this.lvFiles.SelectedIndexChanged += this.clvFiles_SelectedIndexChanged;
                // Detached while SelectedNode is set from code, so the back stack is not pushed a
                // second time.
                this.tvFolders.SelectedNodeChanged -= this.tvFolders_SelectedNodeChanged;
                if (SelecteTreeNode)
                {
                    if (preSelectedNode != null && preSelectedNode.ImageIndex < 5)
                    {
                        preSelectedNode.ImageIndex += 5;
                    }
                    this.tvFolders.SelectedNode = treeNode;
                    this.preSelectedNode = treeNode;
                    if (this.tvFolders.SelectedNode.ImageIndex >= 5)
                    {
                        this.tvFolders.SelectedNode.ImageIndex -= 5;
                    }
                }
                this.tvFolders.SelectedNodeChanged += this.tvFolders_SelectedNodeChanged;
                // Anything under an SD card is treated as writable whatever its attributes.
                if (this.IsSDCardFiles())
                {
                    this.btnNewFolder.Enabled = this.btnImport.Enabled = true;
                }
                else
                {
                    // Outside cards, New Folder and Add depend only on the folder's Writable bit.
                    this.btnNewFolder.Enabled = this.btnImport.Enabled = (treeNode.FileAttribute & FileAttribute.Writable) == FileAttribute.Writable;
                }
                // Nothing is selected right after a folder is shown, so Export and Delete start
                // disabled.
                this.btnExport.Enabled = this.btnDelete.Enabled = false;
                // Shows the item count and free space for the new folder.
                SetSelectLabelText();
                this.UseWaitCursor = false;
                this.isTreeNodeCollapse = false;
                // Clears the forced reload after one folder, so later folders use their caches.
                this.reLoad = false;
                this.isTreeNodeEditing = false;
            }
            catch (Exception ex)
            {
                Trace.Write("[FilesManinPage] - ShowItems Exception: " + ex.Message);
            }
        }
        /// <summary>
        /// Creates the loading overlay once and reuses it after that. Nothing happens after
        /// disposal.
        /// </summary>
        private void ShowShadowWindow(bool visible)
        {
            // A disposed page creates and shows nothing.
            if (this.IsDisposed)
            {
                return;
            }
            if (visible)
            {
                if (this.loadingMask == null)
                {
                    // Created once, covering the whole client area at that time; the later calls
                    // only show, hide and raise it.
                    this.loadingMask = new LoadingControl();
                    this.loadingMask.Parent = this;
                    this.loadingMask.Bounds = FullClientRectangle;
                }
                // Raised above the other controls each time it is shown.
                this.loadingMask.BringToFront();
                this.loadingMask.SetProgressBarSkin();
                this.loadingMask.Show();
            }
            else
            {
                if (this.loadingMask != null)
                {
                    this.loadingMask.Hide();
                }
            }
        }
        /// <summary>
        /// Drops all history except the current folder and clears the search state stored on the
        /// dropped nodes.
        /// </summary>
        private void ClearStack()
        {
            // Throws if the back stack is empty; callers need at least one entry.
            FolderTreeNode temp = this.backWardStack.Peek();
            // Search state is cleared on every dropped node so later Back or Forward visits do not
            // run an old search again.
            foreach (FolderTreeNode node in this.backWardStack)
            {
                node.Searched = false;
                node.SearchKey = string.Empty;
            }
            this.backWardStack.Clear();
            foreach (FolderTreeNode node in this.forWardStack)
            {
                node.Searched = false;
                node.SearchKey = string.Empty;
            }
            this.forWardStack.Clear();
            // The saved current folder becomes the only history entry.
            this.backWardStack.Push(temp);
            this.btnBack.Enabled = this.btnForward.Enabled = false;
        }
        /// <summary>
        /// Runs on user selection; code paths that set SelectedNode detach it first so the back
        /// stack does not get duplicate entries.
        /// </summary>
        private void tvFolders_SelectedNodeChanged(object sender, EventArgs e)
        {
            // On the first selection there is no previous node, so only the new node's image is
            // adjusted.
            if (preSelectedNode != null)
            {
                // This restores the unselected image of the old node. Unlike ShowItems, there is
                // no check that it is below 5 first.
                preSelectedNode.ImageIndex += 5;
                // Overwritten on the next line, so the new selection is recorded either way.
                preSelectedNode = tvFolders.SelectedNode;
            }
            preSelectedNode = tvFolders.SelectedNode;
            if (preSelectedNode.ImageIndex >= 5)
            {
                preSelectedNode.ImageIndex -= 5;
            }
            // The Marks root lists nothing and allows no actions; it only shows its own text in
            // the location box.
            if (tvFolders.SelectedNode == this.marksNode)
            {
                this.edtLocation.Text = marksNode.Text;
                this.lvFiles.Items.Clear();
                this.btnNewFolder.Enabled = this.btnImport.Enabled = this.btnDelete.Enabled = this.btnExport.Enabled = false;
                return;
            }
            if (this.isSearching)
            {
                // A running search is stopped before another folder is shown, so late pages do not
                // mix into its list.
                this.CancelSearch(false);
            }
            // The list goes back to folder view, which lets import, paste and drops work again.
            this.isSearchView = false;
            this.isTreeNodeFocused = true;
            // Only FolderTreeNode selections are handled; any other node stops here.
            FolderTreeNode folderNode = this.tvFolders.SelectedNode as FolderTreeNode;
            if (folderNode == null)
            {
                return;
            }
            // A mark node is resolved to the real tree node through its saved display path
            // (RealPath) before it is shown. A null result means the folder is gone.
            if (folderNode.Parent != null && folderNode.Parent.Name == markTreeNodeName)
            {
                // Walks the stored display path, listing only empty levels and the last one,
                // without moving the tree selection.
                folderNode = this.FindTreeNode(folderNode.RealPath, false, false, true);
            }
            if (folderNode == null)
            {
                MsgBox.ShowError(ML.GetText("INF_FolderNotExists", "Folder or File Not Exists."));
                return;
            }
            // Mark state is looked up for the real folder, so a mark node shows the same Mark
            // button state as its folder.
            this.isMarked = this.FindXmlNodeBySourcePath(folderNode.FolderPath, false, FileItemType.Folder);
            if (this.isMarked)
            {
                // The skin signals that a click will remove the mark.
                this.btnMark.BackgroundSkin = "btnUnMark";
            }
            else
            {
                this.btnMark.BackgroundSkin = "btnMark";
            }
            // Pushed only when it differs from the top, so reselecting the same folder does not
            // add a history entry.
            if (folderNode != this.backWardStack.Peek())
            {
                this.backWardStack.Push(folderNode);
            }
            if (folderNode != null)
            {
                // For a mark, the real folder is listed without moving the tree selection away
                // from the mark, and the file that was marked (RealName) is selected in the list.
                if (tvFolders.SelectedNode.Parent != null && tvFolders.SelectedNode.Parent.Name == markTreeNodeName)
                {
                    this.ShowDirectoriesAndFiles(folderNode, false);
                    FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
                    // For a file mark, RealName is the file's own name; for a folder mark it is
                    // the folder's name, which then normally matches no list item.
                    this.SelectedCurrentFile(node.RealName);
                }
                else
                {
                    // Ordinary folders are listed and selected the usual way.
                    this.ShowDirectoriesAndFiles(folderNode);
                }
            }
            // The no-permission panel is checked for every non-root node; roots always hide it.
            if (this.tvFolders.SelectedNode.Level > 0)
            {
                this.ShowNoRightPanel(true);
            }
            else
            {
                this.pnlNoRight.Visible = false;
            }
            // Back needs at least one entry below the current folder.
            this.btnBack.Enabled = this.backWardStack.Count > 1;
            this.btnForward.Enabled = this.forWardStack.Count > 0;
            // The search box is emptied for the newly shown folder.
            this.searchText.Text = "";
        }

        private void SelectedCurrentFile(string fileName)
        {
            // Nothing to select in an empty list.
            if (this.lvFiles.Items.Count <= 0)
            {
                return;
            }
            foreach (DirOrFileItem file in this.lvFiles.Items)
            {
                // Exact, case-sensitive match on the item text; the first match wins.
                if (file.Text == fileName)
                {
                    // Focus is moved to the list so the selection is highlighted as focused.
                    this.lvFiles.Focus();
                    this.lvFiles.SelectedItem = file;
                    return;
                }
            }
        }
        private void tvFolders_BeforeCollapse(object sender, GTreeViewCancelEventArgs e)
        {
            // Set before the collapse so later handlers can tell a collapse from a selection
            // change.
            this.isTreeNodeCollapse = true;
        }
        /// <summary>
        /// Subfolders are loaded lazily on the first expand. During shortcut expansion they load
        /// synchronously because ExpandNode reads node.Nodes right after Expand().
        /// </summary>
        private void tvFolders_BeforeExpand(object sender, GTreeViewCancelEventArgs e)
        {
            FolderTreeNode expandNode = e.Node as FolderTreeNode;
            // The `as` cast can give null, and the next check then dereferences expandNode anyway.
            if (expandNode != null && expandNode.Tag != null && ((string)expandNode.Tag).Equals("All"))
            {
                return;
            }
            // A card root that also appears deeper than level 1 is never expanded, matching the
            // listing rule in ShowDirectoriesAndFiles.
            if (this.IsSDCardRootPath(expandNode.FolderPath) && expandNode.Level > 1)
            {
                return;
            }
            // Each node's subfolders are read only once; refreshing them goes through BuildItems
            // instead.
            if (!expandNode.SubDirsLoaded)
            {
                if (this.isShortCutExpanding)
                {
                    AppendSubDirectories(expandNode);
                }
                else
                {
                    // Normal expands read on a pool thread so the UI does not wait for the device.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AppendSubDirectories), expandNode);
                }
            }
        }
        private void clvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selection makes later keyboard and menu actions apply to the tree node
            // instead of the list.
            this.isTreeNodeFocused = this.lvFiles.SelectedItems.Count == 0;
            // Permissions are taken from the list selection, not from the tree folder.
            OperationControl operationCtrl = this.CheckOperationControl(false);
            // Add is also blocked while search results are shown, since a search result has no
            // single target folder.
            this.btnImport.Enabled = (!this.isSearching && !this.isSearchView && (operationCtrl & OperationControl.CanImport) == OperationControl.CanImport);
            // Export and Delete are only blocked while a search is running; finished search
            // results can still be exported or deleted.
            this.btnExport.Enabled = (!this.isSearching && (operationCtrl & OperationControl.CanExport) == OperationControl.CanExport);
            this.btnDelete.Enabled = (!this.isSearching && (operationCtrl & OperationControl.CanDelete) == OperationControl.CanDelete);
            // The label is rebuilt for the new selection count.
            this.SetSelectLabelText();
        }
        /// <summary>
        /// Only renames that change the name, ignoring case, reach the device. The new path is the
        /// old parent directory plus the trimmed label, using '\\' on Windows Phone and '/' on
        /// other platforms.
        /// </summary>
        private void clvFiles_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // An empty label leaves the item and the device unchanged.
            if (string.IsNullOrEmpty(e.Label))
            {
                return;
            }
            // Leading and trailing spaces are not sent to the device.
            string label = e.Label.Trim();
            DirOrFileItem fileItem = lvFiles.Items[e.Item] as DirOrFileItem;
            // A rename that only changes letter case is dropped and never reaches the device.
            if (string.Equals(label, fileItem.Text, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            // Built before validation; it is the path the renamed item will have.
            string fullPath = string.Empty;
            if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone)
            {
                // Keeps the parent part up to and including the last backslash, then appends the
                // new name.
                fullPath = fileItem.FullPath.Substring(0, fileItem.FullPath.LastIndexOf('\\') + 1) + label;
            }
            else
            {
                // For example, "/sdcard/DCIM/old.jpg" renamed to "new.jpg" gives
                // "/sdcard/DCIM/new.jpg".
                fullPath = fileItem.FullPath.Substring(0, fileItem.FullPath.LastIndexOf('/') + 1) + label;
            }
            // The raw label, not the trimmed one, is checked for invalid characters and extension
            // changes.
            if (Global.IsInvalidFileName(e.Label))
            {
                MsgBox.ShowWarn(ML.GetText("INF_InvalidFileName", "Invalid file name!"));
                e.CancelEdit = true;
                return;
            }
            else if (fileItem.ItemType == FileItemType.File && Global.GetExtension(e.Label) != Global.GetExtension(fileItem.Text))
            {
                if (MsgBox.ShowQuestion(ML.GetText("INF_ChangeExtension", "If you change a file name extension, the file may become unusable.Are you sure you want to change it?")) != DialogResult.Yes)
                {
                    e.CancelEdit = true;
                    return;
                }
            }
            // A folder renamed in the list has its tree node found so the tree node's buffered
            // path is updated along with it.
            if (this.device.FileManager.Rename(fileItem.FullPath, label))
            {
                // A folder item without a tree link is looked up under the selected folder first.
                if (fileItem.TreeNode == null && fileItem.ItemType == FileItemType.Folder)
                {
                    FolderTreeNode searchNode = this.FindTreeNode(fileItem.FullPath, this.tvFolders.SelectedNode as FolderTreeNode);
                    if (searchNode != null)
                    {
                        fileItem.TreeNode = searchNode;
                    }
                }
                if (fileItem.TreeNode != null)
                {
                    // The folder's own node takes the new path into its buffer.
                    fileItem.TreeNode.UpdateBufferData(fullPath);
                }
                else
                {
                    FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
                    if (node != null)
                    {
                        // Files and unlinked items are renamed inside the selected folder's cache,
                        // from the old path to the new one.
                        node.UpdateBufferData(fileItem.FullPath, fullPath);
                    }
                }
                // The list item itself shows the new name and path.
                fileItem.UpdateInfo(fullPath);
            }
            else
            {
                // A failed rename while the device is online is taken to mean the name is already
                // used; offline failures cancel nothing and show nothing.
                if (this.device.Connection.IsOnline)
                {
                    MsgBox.ShowWarn(ML.GetText("INF_FileNameDuplicate", "This name already exists!"));
                    e.CancelEdit = true;
                }
            }
        }
        private void lvFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // An empty list is not sorted, and header arrows stay as they were.
            if (this.lvFiles.Items.Count < 1)
            {
                return;
            }
            // The clicked column's header item carries the sort direction and index.
            GHeader.GHeaderItem column = this.lvFiles.Columns[e.Column];
            if (column == null)
            {
                return;
            }
            this.SortItem(column);
        }
        /// <summary>
        /// Clicking a column toggles its direction (starting with Ascending from None) and clears
        /// the other columns' sort arrows.
        /// </summary>
        private void SortItem(GHeader.GHeaderItem gItem)
        {
            if (gItem.SortDirection == SortOrder.Ascending)
            {
                gItem.SortDirection = SortOrder.Descending;
            }
            else
            {
                gItem.SortDirection = SortOrder.Ascending;
            }
            // Only the clicked column keeps a direction, so just one header shows an arrow.
            foreach (GHeader.GHeaderItem header in this.lvFiles.Header.Items)
            {
                if (header != gItem)
                {
                    header.SortDirection = SortOrder.None;
                }
            }
            // Sorts by the column's index with the direction just set, using ListViewComparer.
            this.lvFiles.Items.Sort(new FilesMainPage.ListViewComparer(gItem.Index, gItem.SortDirection));
        }
        private void btnImport_Click(object sender, EventArgs e)
        {
            // Usage is recorded before the import starts.
            SimpleDataCollectHelper.NullValueCollect("Explorer_Add");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Add", null, this.device);
            // No file list is given, so ImportFiles opens a file dialog.
            this.ImportFiles(null, false);
        }
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Empty means a normal export, so the completion handler launches nothing.
            this.openFileName = string.Empty;
            SimpleDataCollectHelper.NullValueCollect("Explorer_Export");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Export", null, this.device);
            // With nothing selected in the list, the whole current folder is exported.
            this.ExportFiles(string.Empty, lvFiles.SelectedItems.Count == 0, ExportType.Normal);
        }
        private void btnNewFolder_Click(object sender, EventArgs e)
        {
            // Same action as the New Folder menu item.
            this.CreateNewFolder();
        }
        /// <summary>
        /// Creates a folder with a unique name in the current folder, adds it to the list, the tree
        /// and the buffer, then opens the name editor so the user can rename it at once.
        /// </summary>
        private void CreateNewFolder()
        {
            // Usage is recorded before the folder is made.
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "ExplorerNewFolder", "", this.device);
            // The target folder is the current folder on the back stack, which is the real folder
            // even when a mark is selected in the tree.
            FolderTreeNode treeNode = this.backWardStack.Peek();
            List<string> filesName = new List<string>();
            // Files are left out of the name check.
            foreach (DirOrFileItem item in this.lvFiles.Items)
            {
                if (item.ItemType != FileItemType.File)
                {
                    filesName.Add(item.Text);
                }
            }
            // The unique name is checked only against non-file entries, so a file named like "New
            // folder" does not force a numbered name.
            string folderName = Global.GenerateNewName(ML.GetText("INF_NewFolder", "New folder"), filesName, "{0}{1}");
            // A root of "/" becomes empty, so the new path is "/New folder" and not "//New
            // folder".
            string folderPath = treeNode.FolderPath == "/" ? string.Empty : treeNode.FolderPath;
            string newFolderPath = string.Empty;
            if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone)
            {
                newFolderPath = folderPath + "\\" + folderName;
            }
            else
            {
                newFolderPath = folderPath + "/" + folderName;
            }
            // Only a successful create on the device changes the list, tree and cache.
            if (this.device.FileManager.CreateDirectory(newFolderPath))
            {
                // The new list item is built from the name and path; nothing is read back from the
                // device.
                DirOrFileItem newItem = new DirOrFileItem(this.device, folderName, newFolderPath);
                this.lvFiles.Items.Add(newItem);// add to list.
                // Selected so the editor opened below belongs to this item.
                this.lvFiles.SelectedItem = newItem;
                // The item is appended at the end of the list, so the view scrolls there.
                this.lvFiles.ScrollToBottom();
                // The new folder is treated as readable and writable with the current time,
                // without reading its real attributes.
                FolderTreeNode node = new FolderTreeNode(folderName, newFolderPath, DateTime.Now, FileAttribute.Readable | FileAttribute.Writable, "", "");
                node.ImageIndex = 7;

                // Added to the tree without re-sorting the current folder's children.
                treeNode.Nodes.Add(node);
                newItem.TreeNode = node;
                // The folder's cache gets the new entry so a later cached visit shows it.
                treeNode.AddNewFolderBuffer(folderName, newFolderPath, node);
                // The user can type a name at once; that rename goes through
                // clvFiles_AfterLabelEdit.
                newItem.ShowEditor();
            }
            else
            {
                MsgBox.ShowError(ML.GetText("TransferErrorReason.FailCreateFolder", "Fail to create folder"));
            }
        }
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Usage is recorded even when the delete is then refused.
            SimpleDataCollectHelper.NullValueCollect("Explorer_Delete");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Delete", null, this.device);
            // Delete is ignored while the button is disabled; the key handler calls this method
            // and relies on this check.
            if (!this.btnDelete.Enabled)
            {
                return;
            }
            // Deletes the list selection, not the tree folder.
            this.DeleteFiles(false);
        }
        /// <summary>
        /// During a search this cancels by clearing the box; with a finished search it runs it
        /// again; otherwise the device data is reloaded.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.isSearching)
            {
                // Clearing the box first makes the handler below take its empty-text path, which
                // shows the folder again.
                searchText.Text = string.Empty;
                searchText_SearchTextChanged(null, null);
                return;
            }

            // A finished search with text still in the box is run again rather than reloading the
            // device.
            if (isSearchView && !string.IsNullOrEmpty(searchText.Text.Trim()))
            {
                this.searchText_SearchTextChanged(null, null);
                return;
            }
            // A forced reload rereads storage info and the folder shown.
            this.LoadData(true);
        }
        /// <summary>
        /// The back stack top is always the current folder: popping it moves it to forward and
        /// shows the new top. A folder that was left with search results has its search run again.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (this.isSearching)
            {
                // A running search is stopped before moving in history.
                CancelSearch(false);
            }

            if (this.backWardStack.Count > 1)
            {
                // The current folder moves from the back stack to the forward stack.
                FolderTreeNode node = this.backWardStack.Pop();
                this.forWardStack.Push(node);
                if (this.backWardStack.Count == 1)
                {
                    // Only the starting folder is left, so there is nowhere further back.
                    this.btnBack.Enabled = false;
                }
                // The no-permission panel is hidden before the earlier folder is shown.
                this.pnlNoRight.Visible = false;
                node = this.backWardStack.Peek();

                // This assignment raises SelectedNodeChanged. Since the node already equals the
                // stack top, the handler does not push it again.
                this.tvFolders.SelectedNode = node;
                if (node != null)
                {
                    // A folder left while showing search results gets the same search again.
                    if (node.Searched && !string.IsNullOrEmpty(node.SearchKey))
                    {
                        this.searchText.Text = node.SearchKey;
                        // Calling the handler only records the change; the timer starts the search
                        // a second later.
                        this.searchText_SearchTextChanged(null, null);
                    }
                    else
                    {
                        this.searchText.Text = "";
                        // Without a saved search the box is emptied and the overlay hidden.
                        this.ShowShadowWindow(false);
                    }
                }
                // The folder just left can now be reached with Forward.
                this.btnForward.Enabled = true;
            }
        }
        private void btnForward_Click(object sender, EventArgs e)
        {
            if (this.isSearching)
            {
                // A running search is stopped before moving in history.
                CancelSearch(false);
            }
            if (this.forWardStack.Count > 0)
            {
                FolderTreeNode node = this.forWardStack.Pop();
                // Pushed before selection, so the selection handler finds the node on top and does
                // not push it again.
                this.backWardStack.Push(node);
                if (this.forWardStack.Count == 0)
                {
                    // The last forward entry has been used.
                    this.btnForward.Enabled = false;
                }
                this.pnlNoRight.Visible = false;
                // Selecting the node raises the selection handler, which lists the folder.
                this.tvFolders.SelectedNode = node;
                if (node != null)
                {
                    if (node.Searched && !string.IsNullOrEmpty(node.SearchKey))
                    {
                        // A search saved on that folder is placed in the box and run again.
                        this.searchText.Text = node.SearchKey;
                        this.searchText_SearchTextChanged(null, null);
                    }
                    else
                    {
                        this.searchText.Text = "";
                        this.ShowShadowWindow(false);
                    }
                }

                // The folder just left can now be reached with Back.
                this.btnBack.Enabled = true;
            }
        }
        /// <summary>
        /// Only records the time of the change. runTimer_Elapsed starts the search after one second
        /// of no typing. Clearing the box cancels and shows the folder at once.
        /// </summary>
        private void searchText_SearchTextChanged(object sender, EventArgs e)
        {
            this.lastChangeTime = DateTime.Now;
            this.searchValueChanged = true;
            // A running search is cancelled at once, so the next one starts from a clean state.
            if (this.isSearching)
            {
                CancelSearch(false);
            }
            if (string.IsNullOrEmpty(searchText.Text))
            {
                // The search key is dropped from the selected folder so Back and Forward do not
                // run it again.
                FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
                // Throws if no folder node is selected when the box is cleared.
                node.SearchKey = string.Empty;
                // Calling the selection handler directly lists the selected folder again.
                tvFolders_SelectedNodeChanged(null, null);
            }
        }
        /// <summary>
        /// Runs on a timer thread every 200 ms and hands off to the UI thread. For example, text
        /// last changed at t=0 is searched on the first tick after t=1000 ms.
        /// </summary>
        private void runTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
           {
               // An empty box never starts a search; clearing is handled by
               // searchText_SearchTextChanged.
               if (string.IsNullOrEmpty(searchText.Text))
               {
                   return;
               }
               // All three conditions must hold: more than one second without typing, no search
               // running and text not yet searched.
               if ((DateTime.Now - this.lastChangeTime).TotalMilliseconds > 1000 && !this.isSearching && this.searchValueChanged)
               {
                   // Cleared first, so the next tick does not start the same search again.
                   this.searchValueChanged = false;
                   this.isSearching = true;
                   // The search key is trimmed, lowercased and turned from full-width to
                   // half-width characters, so "ＡＢＣ" and "abc" give the same search.
                   this.DoSearch(Global.SBCToDBC(this.searchText.Text.Trim().ToLower()));
                   if (string.IsNullOrEmpty(this.searchText.Text))
                   {
                       // DoSearch can end with the box empty, and then the list is treated as a
                       // folder again.
                       this.isSearchView = false;
                   }
               }
           }));
        }
        private void edtLocation_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter with non-blank text opens the typed location.
            if (e.KeyCode == Keys.Enter && !string.IsNullOrEmpty(this.edtLocation.Text.Trim()))
            {
                this.OpenFileorDirLocation();
            }
        }
        private void clvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // Permissions are computed once from the tree or the list depending on the current
            // focus. Paste below recomputes them for the tree, since pasting goes into the current
            // folder.
            OperationControl operationCtrl = CheckOperationControl(this.isTreeNodeFocused);
            // Select All
            if ((e.KeyCode == Keys.A && e.Control) || (e.KeyCode == Keys.Apps))
            {
                // Select All only applies when the key came from the list.
                if (sender == lvFiles)
                {
                    this.lvFiles.SelectAll();
                }
            }
            // GoBackPath
            if (e.KeyCode == Keys.Back && this.tvFolders.SelectedNode.ParentNode != null && sender == lvFiles)
            {
                // Setting SelectedNode raises the selection handler, which lists the parent folder
                // and pushes it onto the back stack.
                this.tvFolders.SelectedNode = tvFolders.SelectedNode.ParentNode;
            }
            // Copy
            if (e.KeyCode == Keys.C && e.Control)
            {
                if ((operationCtrl & OperationControl.CanCopy) == OperationControl.CanCopy)
                {
                    // Registers PasteToPC, which runs if the copy is later pasted onto the PC.
                    DragDropHelper.Instance.StartCopy(new PasteCallBack(this.PasteToPC));
                    // Copies the tree folder when the tree has focus, otherwise the readable list
                    // items.
                    CreateCopyList(true, this.isTreeNodeFocused);
                }
                else
                {
                    // A disallowed copy or cut still overwrites the system clipboard with a single
                    // space, so an older file list on it cannot be pasted.
                    Global.ClipboardSetText(" ");
                }
            }
            // Delete
            if (e.KeyCode == Keys.Delete)
            {
                // Goes through the button handler so the Delete key obeys the button's enabled
                // state.
                this.btnDelete_Click(null, null);
            }
            // Open File
            if (e.KeyCode == Keys.Enter && sender == lvFiles)
            {
                // Enter opens the selected item in the same way as a double-click.
                this.tsmOpen_Click(null, null);
            }
            // Paste
            if (e.KeyCode == Keys.V && e.Control && !this.isSearching && !this.isSearchView)
            {
                if ((this.CheckOperationControl(true) & OperationControl.CanPaste) == OperationControl.CanPaste)
                {
                    // Pastes PC files from the clipboard if present, otherwise the pending device
                    // copy or cut.
                    this.PasteFiles();
                }
            }
            // Cut
            if (e.KeyCode == Keys.X && e.Control)
            {
                if ((operationCtrl & OperationControl.CanCut) == OperationControl.CanCut)
                {
                    // Registers PasteToPC so a cut pasted on the PC is exported and removed from
                    // the device.
                    DragDropHelper.Instance.StartCut(new PasteCallBack(this.PasteToPC));
                    // Also records the folders to remove and the source folder whose cache must be
                    // updated.
                    CreateCopyList(false, this.isTreeNodeFocused);
                }
                else
                {
                    Global.ClipboardSetText(" ");
                }
            }
            // Rename
            if (e.KeyCode == Keys.F2)
            {
                if ((operationCtrl & OperationControl.CanRename) == OperationControl.CanRename)
                {
                    // F2 renames the focused side, using the current selection rather than the
                    // mouse position.
                    this.RenameStart(this.isTreeNodeFocused, true);
                }
            }
        }
        private void btnDetailsView_Click(object sender, EventArgs e)
        {
            // Switches the list to the details layout.
            this.ViewChange(false);
        }
        private void btnIconView_Click(object sender, EventArgs e)
        {
            // Switches the list to the large-icon layout.
            this.ViewChange(true);
        }
        private void tsmOpen_Click(object sender, EventArgs e)
        {
            // Nothing happens without a list selection; only the permission panel is updated at
            // the end.
            if (this.lvFiles.SelectedItem != null)
            {
                DirOrFileItem fileItem = this.lvFiles.SelectedItem as DirOrFileItem;
                if (fileItem == null)
                {
                    return;
                }
                // Files are opened on the PC, folders are navigated to, and shortcuts go to their
                // target.
                if (fileItem.ItemType == FileItemType.File)
                {
                    try
                    {
                        // The temp folder is created on first use.
                        if (!Directory.Exists(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath))
                        {
                            Directory.CreateDirectory(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath);
                        }

                        // The file is exported to a temp folder under its own name, and
                        // ExportFile_Completed starts the default application on that path.
                        this.openFileName = Path.Combine(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, fileItem.Text);
                        // OpenFile export skips the overwrite check, so an earlier copy in the
                        // temp folder gets no prompt.
                        this.ExportFiles(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, false, ExportType.OpenFile);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                        MsgBox.ShowWarn(ML.GetText("INF_FileOpenNoProgram", "Windows can't open this file."));
                    }
                }
                else
                {
                    if (fileItem.ItemType == FileItemType.Folder)
                    {
                        // Stops a running search before navigating into the folder.
                        if (this.isSearching)
                        {
                            this.CancelSearch(false);
                        }
                        // Search results have no tree node; the folder is found by its display
                        // path and the search box is cleared without raising a new search.
                        if (fileItem.TreeNode == null)
                        {
                            string folderPath;
                            // Never true inside the Folder branch, so folderPath is always the
                            // item's own path.
                            if (fileItem.ItemType == FileItemType.File)
                            {
                                folderPath = Global.GetDirectoryName(fileItem.FullPath);
                            }
                            else
                            {
                                folderPath = fileItem.FullPath;
                            }
                            // The device path is turned into a display path, which FindTreeNode
                            // walks from the roots, listing each level as it goes.
                            FolderTreeNode searchNode = FindTreeNode(DevicePathToFolderPath(folderPath));
                            fileItem.TreeNode = searchNode;
                            // Detached while the box is cleared, so clearing does not list the
                            // selected folder again.
                            this.searchText.SearchTextChanged -= this.searchText_SearchTextChanged;
                            this.searchText.Text = "";
                            searchText.SearchTextChanged += this.searchText_SearchTextChanged;
                            // The list is about to show a folder, not search results.
                            isSearchView = false;
                        }
                        // A folder that cannot be found in the tree cannot be opened.
                        if (fileItem.TreeNode == null)
                        {
                            return;
                        }
                        // Listed and selected, then pushed onto the history.
                        this.ShowDirectoriesAndFiles(fileItem.TreeNode);
                        this.backWardStack.Push(fileItem.TreeNode);
                        // Mark state is taken from the opened folder so the Mark button matches
                        // it.
                        this.isMarked = this.FindXmlNodeBySourcePath(fileItem.TreeNode.FolderPath, false, FileItemType.Folder);
                        if (this.isMarked)
                        {
                            this.btnMark.BackgroundSkin = "btnUnMark";
                        }
                        else
                        {
                            this.btnMark.BackgroundSkin = "btnMark";
                        }
                    }
                    else
                    {
                        // For a shortcut, the target is expanded in the tree. If it is not found,
                        // the shortcut's own folder is shown and its path is tried as a target.
                        FolderTreeNode node = this.LoadShortCutTreeNode(fileItem.ShortCutPath);
                        // Cleared after the expansion, so later expands read on a worker thread
                        // again.
                        this.isShortCutExpanding = false;
                        if (node == null)
                        {
                            // Nothing to show when the shortcut has no node of its own either.
                            if (fileItem.TreeNode == null)
                            {
                                return;
                            }
                            // Falls back to showing the shortcut's own node.
                            this.ShowDirectoriesAndFiles(fileItem.TreeNode);
                            this.backWardStack.Push(fileItem.TreeNode);
                            this.isMarked = this.FindXmlNodeBySourcePath(fileItem.TreeNode.FolderPath, false, FileItemType.Folder);
                            if (this.isMarked)
                            {
                                this.btnMark.BackgroundSkin = "btnUnMark";
                            }
                            else
                            {
                                this.btnMark.BackgroundSkin = "btnMark";
                            }
                            // The shortcut's own path is then tried as the target.
                            node = this.LoadShortCutTreeNode(fileItem.FullPath);
                        }
                        if (node == null)
                        {
                            return;
                        }
                        // The resolved target is listed and selected, then pushed onto the
                        // history.
                        this.ShowDirectoriesAndFiles(node);
                        this.backWardStack.Push(node);
                    }
                    // Opening a folder starts a new branch of history, so the forward history is
                    // dropped.
                    this.btnBack.Enabled = true;
                    this.btnForward.Enabled = false;
                    this.forWardStack.Clear();
                }
            }
            // Runs after every Open, so the panel reflects the folder now selected.
            ShowNoRightPanel(false);
        }

        /// <summary>
        /// The parameter is ignored; the panel and the Mark button depend only on whether the
        /// selected tree folder can be opened.
        /// </summary>
        private void ShowNoRightPanel(bool isSelectedTreeNode)
        {
            // Open permission is taken from the tree folder, so the panel tracks the selected
            // folder rather than the list.
            if ((CheckOperationControl(true) & OperationControl.CanOpen) == OperationControl.CanOpen)
            {
                pnlNoRight.Visible = false;

                // The Mark button works only when the folder can be opened.
                btnMark.Enabled = true;
                btnMark.Cursor = Cursors.Hand;
            }
            else
            {
                pnlNoRight.Visible = true;

                // With no permission the Mark button is off and shows the default cursor.
                btnMark.Enabled = false;
                btnMark.Cursor = Cursors.Default;
            }
        }

        private void tsmExport_Click(object sender, EventArgs e)
        {
            // Empty means a normal export, so nothing is launched when it ends.
            this.openFileName = string.Empty;
            // With nothing selected in the list, the whole current folder is exported.
            this.ExportFiles(string.Empty, lvFiles.SelectedItems.Count == 0, ExportType.Normal);
        }
        private void tsmRefresh_Click(object sender, EventArgs e)
        {
            if (this.isSearching)
            {
                // Stops the search but keeps the partial results, so the search title is still
                // applied.
                this.CancelSearch(true);
                return;
            }

            if (this.isSearchView && !string.IsNullOrEmpty(searchText.Text.Trim()))
            {
                // A finished search is run again rather than reloading the device.
                this.searchText_SearchTextChanged(null, null);
                return;
            }
            // Otherwise the device data is reloaded.
            this.LoadData(true);
        }
        private void tsmNewFolder_Click(object sender, EventArgs e)
        {
            // Same action as the New Folder toolbar button.
            this.CreateNewFolder();
        }
        private void tsmMark_Click(object sender, EventArgs e)
        {
            // The mark applies to the single selected list item; the menu enables Mark only for
            // one item.
            DirOrFileItem pItem = this.lvFiles.SelectedItem as DirOrFileItem;
            // The menu item toggles: an existing mark is removed, otherwise one is added.
            if (!this.FindXmlNodeBySourcePath(pItem.FullPath, false, pItem.ItemType))
            {
                if (pItem.TreeNode != null)
                {
                    // A folder item's own tree node gives the display path to store.
                    this.SaveMarks(pItem.FullPath, pItem.TreeNode.FullPath, true);
                }
                else
                {
                    if (pItem.viewType == FileViewType.Search)
                    {
                        // A search result has no tree node, so the display path is rebuilt from
                        // its device path.
                        SaveMarks(pItem.FullPath, GetSearchResuldRealPath(pItem), true);
                    }
                    else
                    {
                        // Otherwise the location box text is stored, which is the display path of
                        // the current folder.
                        SaveMarks(pItem.FullPath, edtLocation.Text.Trim(), true);
                    }
                }
            }
            else
            {
                // Removes the mark matching the item's path and type.
                DeleteMarks(pItem.FullPath, pItem.ItemType);
            }
        }

        /// <summary>
        /// Turns a search hit into the display path that a mark stores. The first segment of the
        /// current node's display path (the root name) is joined with the device path with '/'
        /// changed to '\\'. On Android, "\\storage\\emulated\\0" is removed. For files, the last
        /// segment is dropped.
        /// </summary>
        private string GetSearchResuldRealPath(DirOrFileItem item)
        {
            // The root name used below comes from the selected folder's display path.
            FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
            string path = node.FullPath;

            // For example, "/storage/emulated/0/DCIM/a.jpg" becomes
            // "\\storage\\emulated\\0\\DCIM\\a.jpg".
            path = item.FullPath.Replace("/", "\\");
            if (device.DeviceInfo.OSPlatform != MobilePlatformID.WindowsPhone)
            {
                if (!string.IsNullOrEmpty(node.FullPath))
                {
                    // For example, root "SD Card" with hit "/storage/emulated/0/DCIM/a.jpg"
                    // becomes "SD Card\\DCIM\\a.jpg" and then "SD Card\\DCIM" for a file.
                    path = node.FullPath.Split('\\')[0] + path;
                }
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    // Android's internal storage prefix is dropped, so the path starts below the
                    // root name.
                    if (path.Contains("\\storage\\emulated\\0"))
                    {
                        path = path.Replace("\\storage\\emulated\\0", "");
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(node.FullPath))
                {
                    // On Windows Phone the device's own first segment is replaced by the root
                    // name.
                    path = node.FullPath.Split('\\')[0] + path.Substring(path.IndexOf("\\"));
                }
            }

            // Files are resolved to their folder, since a mark opens the folder and then selects
            // the file.
            if (item.ItemType != FileItemType.Folder)
            {
                // For example, "SD Card\\DCIM\\a.jpg" becomes "SD Card\\DCIM".
                path = path.Substring(0, path.LastIndexOf('\\'));
            }

            return path;
        }

        private void tsmDeleteMark_Click(object sender, EventArgs e)
        {
            if (this.mouseOverMarkNode != null)
            {
                // The node was recorded by tvFolders_MouseDown from the last press on a mark.
                FolderTreeNode node = (FolderTreeNode)mouseOverMarkNode;
                // Removes the mark with the node's folder path, treated as a folder mark.
                this.DeleteMarks(node.FolderPath, FileItemType.Folder);
            }
        }

        private void tvFolders_MouseEnter(object sender, EventArgs e)
        {
            if (emptyNode != null && emptyNode.Hot)
            {
                // When the pointer enters over the spacer, its own background is given the hot
                // colour.
                emptyNode.BackColor = Global.HotlightBackColor;
            }
        }

        private void tvFolders_MouseLeave(object sender, EventArgs e)
        {
        }

        private void tvFolders_MouseMove(object sender, MouseEventArgs e)
        {
            if (emptyNode != null && emptyNode.Hot)
            {
                // While the spacer is hot, the whole tree's hot colour becomes white so the spacer
                // does not look highlighted.
                emptyNode.TreeView.HotlightBackColor = Color.White;
            }
            else if (emptyNode != null && emptyNode.TreeView != null)
            {
                // Away from the spacer, the normal hot colour is restored.
                emptyNode.TreeView.HotlightBackColor = Global.HotlightBackColor;
            }
        }

        private void tsmCut_Click(object sender, EventArgs e)
        {
            // Registers PasteToPC so the cut can also be pasted onto the PC.
            DragDropHelper.Instance.StartCut(new PasteCallBack(this.PasteToPC));
            // The menu's Tag holds the control that opened it; cutting from the tree takes the
            // selected folder, otherwise the list selection.
            this.CreateCopyList(false, this.fileMenu.Tag == this.tvFolders);

        }
        private void tsmCopy_Click(object sender, EventArgs e)
        {
            // Registers PasteToPC so the copy can also be pasted onto the PC.
            DragDropHelper.Instance.StartCopy(new PasteCallBack(this.PasteToPC));
            // The tree folder is copied when the menu was opened from the tree.
            this.CreateCopyList(true, this.fileMenu.Tag == this.tvFolders);
        }
        private void tsmPaste_Click(object sender, EventArgs e)
        {
            // Pastes clipboard files from the PC, or the pending device copy or cut.
            this.PasteFiles();
        }
        private void tsmDelete_Click(object sender, EventArgs e)
        {
            // The menu item obeys the Delete button's enabled state.
            if (!this.btnDelete.Enabled)
            {
                return;
            }
            // Deletes the list selection.
            this.DeleteFiles(false);
        }
        private void tsmRename_Click(object sender, EventArgs e)
        {
            // Renames the tree folder when the menu came from the tree, otherwise the list item
            // under the cursor.
            this.RenameStart(fileMenu.Tag == this.tvFolders, false);
        }
        private void lvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicks outside the list's client area are ignored.
            if (lvFiles.ClientRectangle.Contains(e.Location))
            {
                tsmOpen_Click(null, null);
            }
        }
        private void lvFiles_MouseEnter(object sender, EventArgs e)
        {
            // Scrollbars are shown while the pointer is over the list.
            this.lvFiles.ScrollBars = DORLAVIO.Ctrls.GScrollBars.Both;
        }
        private void lvFiles_MouseLeave(object sender, EventArgs e)
        {
            // Scrollbars are hidden when the pointer leaves the list.
            this.lvFiles.ScrollBars = DORLAVIO.Ctrls.GScrollBars.None;
        }
        /// <summary>
        /// Root nodes (level 0) cannot be marked. Unmarking a node inside Marks removes it, so
        /// selection moves to a sibling or to the phone root.
        /// </summary>
        private void btnMark_Click(object sender, EventArgs e)
        {
            FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
            // Roots cannot be marked; the click is ignored for them.
            if (node.Level < 1)
            {
                return;
            }
            if (!this.isMarked)
            {
                // Stores the folder's device path with its display path; the skin changes only
                // when SaveMarks returns true.
                if (this.SaveMarks(node.FolderPath, node.FullPath))
                {
                    this.btnMark.BackgroundSkin = "btnUnMark";
                }
            }
            else
            {
                // Neighbours are captured before the delete, since deleting a mark removes this
                // node from the tree.
                GTreeNode previousNode = node.PrevNode;
                GTreeNode nextNode = node.NextNode;
                GTreeNode parentNode = node.ParentNode == null ? null : node.ParentNode;

                // Removed as a folder mark, matched by the node's folder path.
                this.DeleteMarks(node.FolderPath);
                // Only a node inside Marks disappears; for a real folder only the skin changes.
                if (parentNode != null && parentNode.Name == markTreeNodeName)
                {
                    if (previousNode != null)
                    {
                        // The previous sibling is preferred as the new selection, then the next,
                        // then the phone root.
                        tvFolders.SelectedNode = previousNode;
                    }
                    else if(nextNode!=null)
                    {
                        tvFolders.SelectedNode = nextNode;
                    }
                    else if (phoneNode != null)
                    {
                        phoneNode.IsSelected = true;
                    }
                }
                else
                {
                    // The folder stays in the tree and now shows the Mark look.
                    this.btnMark.BackgroundSkin = "btnMark";
                }

            }
        }
        /// <summary>
        /// Reads this device's section of the shared marks file and adds a tree node for each mark
        /// whose path still exists on the device. Marks for other devices are skipped.
        /// </summary>
        private void LoadMarksByDevice(FolderTreeNode parentNode)
        {
            // Cleared first, so a reload does not duplicate marks.
            markList.Clear();
            string marksPath = TGConfig.AppConfig.FileManager.MarksFilePath;
            try
            {
                if (File.Exists(marksPath))
                {
                    XmlDocument doc = new XmlDocument();
                    // A file that is not valid XML throws here and is logged by the catch; no
                    // marks are then shown.
                    doc.Load(marksPath);
                    XmlElement rootNode = doc.DocumentElement;
                    // A file whose root element is not PhoneFolderMarks is ignored, not replaced.
                    if (rootNode.Name != FilesMainPage.RootNodeName)
                    {
                        return;
                    }
                    // The device element is found by name ignoring case.
                    XmlNode thisDeviceNode = FindChildNode(rootNode, deviceNodeName);
                    if (thisDeviceNode == null)
                    {
                        return;
                    }
                    foreach (XmlNode node in thisDeviceNode.ChildNodes)
                    {
                        // Only element children count; comments and whitespace nodes are skipped.
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            XmlElement ele = (XmlElement)node;
                            markList.Add(this.LoadMarksModel(ele));
                        }
                    }
                }
                // Builds tree nodes from markList, which is empty when the file is missing.
                this.LoadMarksTreeView(parentNode);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }
        private XmlNode FindChildNode(XmlElement ParentNode, string childNodeName)
        {
            // Searches direct children only and returns the first match.
            foreach (XmlNode childNode in ParentNode.ChildNodes)
            {
                // Element names are compared without regard to case.
                if (string.Compare(childNode.Name, childNodeName, true) == 0)
                {
                    return childNode;
                }
            }
            return null;
        }
        private MarksInfoModel LoadMarksModel(XmlElement element)
        {
            MarksInfoModel markInfo = new MarksInfoModel();
            try
            {
                // GetAttribute returns an empty string for a missing attribute, so older or
                // partial entries still load.
                markInfo.MarkName = element.GetAttribute("Name");
                markInfo.SourcePath = element.GetAttribute("SourcePath");
                // Any Type other than "Folder", including a missing one, is treated as a file
                // mark.
                if (element.GetAttribute("Type") == "Folder")
                {
                    markInfo.Type = MarkType.Folder;
                }
                else
                {
                    markInfo.Type = MarkType.File;
                }
                markInfo.FullPath = element.GetAttribute("FullPath");
                markInfo.RealName = element.GetAttribute("RealName");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return markInfo;
        }
        private void LoadMarksTreeView(FolderTreeNode parentNode)
        {
            // Marks are added in file order.
            foreach (MarksInfoModel item in markList)
            {
                if (device.DeviceInfo.OSPlatform != MobilePlatformID.WindowsPhone)
                {
                    // Mark paths are normalised to '/' on every platform but Windows Phone before
                    // the device is asked for them.
                    item.SourcePath = item.SourcePath.Replace('\\', '/');
                }
                // Marks whose path is gone are not shown but stay in the file.
                if (device.FileManager.Exists(item.SourcePath))
                {
                    IDeviceFileInfo itemFileInfo = device.FileManager.GetFileInfo(item.SourcePath);
                    // The node's folder path is the mark's SourcePath, and its display path and
                    // real name are kept so selecting it can find the real folder.
                    FolderTreeNode node = new FolderTreeNode(item.MarkName, item.SourcePath, itemFileInfo.LastWriteTime, FileAttribute.Readable, item.FullPath, item.RealName);
                    node.HasChildren = false;
                    node.ImageIndex = 7;

                    parentNode.Nodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Adds a mark for the given device path, storing fullPath as the display path that is used
        /// to find the real tree node later. For a file mark the stored SourcePath is its parent
        /// folder.
        /// </summary>
        private bool SaveMarks(string marksPath, string fullPath, bool isMenuMark = false)
        {
            // An empty path or one missing on the device is not marked.
            if (string.IsNullOrEmpty(marksPath) || !device.FileManager.Exists(marksPath))
            {
                return false;
            }
            IDeviceFileInfo deviceMarkFileInfo = device.FileManager.GetFileInfo(marksPath);
            // A device entry without a name is not marked.
            if (string.IsNullOrEmpty(deviceMarkFileInfo.Name))
            {
                return false;
            }
            MarksInfoModel markModel = new MarksInfoModel();
            // The mark's display name is the item's own name.
            markModel.MarkName = deviceMarkFileInfo.Name;
            // markModel.SourcePath for files is the name without its extension, while the XML gets
            // the parent folder from SaveXmlNode; the two do not match.
            markModel.SourcePath = deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Name.Contains(".") ? deviceMarkFileInfo.Name.Substring(0, deviceMarkFileInfo.Name.LastIndexOf('.')) : deviceMarkFileInfo.Name;
            // The device info decides between a folder and a file mark.
            markModel.Type = deviceMarkFileInfo.IsFolder ? MarkType.Folder : MarkType.File;
            markModel.FullPath = fullPath;
            markModel.RealName = deviceMarkFileInfo.Name;
            // Path of the marks file on the PC.
            string marksPath1 = TGConfig.AppConfig.FileManager.MarksFilePath;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no file, a new document is built holding the root, this device's element
                // and the new mark.
                if (!File.Exists(marksPath1))
                {
                    XmlElement rootele = doc.CreateElement(FilesMainPage.RootNodeName);
                    doc.AppendChild(rootele);
                    XmlElement deviceel = doc.CreateElement(deviceNodeName);
                    rootele.AppendChild(deviceel);
                    XmlElement s1 = doc.CreateElement(FilesMainPage.XmlNodeName);
                    s1 = SaveXmlNode(s1, deviceMarkFileInfo, fullPath);
                    deviceel.AppendChild(s1);
                }
                else
                {
                    doc.Load(marksPath1);
                    XmlElement rootNode = doc.DocumentElement;
                    // A file with another root element is left untouched.
                    if (rootNode.Name != FilesMainPage.RootNodeName)
                    {
                        return false;
                    }
                    XmlNode thisDeviceNode = FindChildNode(rootNode, deviceNodeName);
                    // The new mark is appended after this device's existing marks.
                    if (thisDeviceNode != null)
                    {
                        XmlElement s1 = doc.CreateElement(FilesMainPage.XmlNodeName);
                        s1 = SaveXmlNode(s1, deviceMarkFileInfo, fullPath);
                        thisDeviceNode.AppendChild(s1);
                    }
                    else
                    {
                        // The first mark for this device creates its element at the end of the
                        // root.
                        thisDeviceNode = doc.CreateElement(deviceNodeName);
                        rootNode.AppendChild(thisDeviceNode);
                        XmlElement s1 = doc.CreateElement(FilesMainPage.XmlNodeName);
                        s1 = SaveXmlNode(s1, deviceMarkFileInfo, fullPath);
                        thisDeviceNode.AppendChild(s1);
                    }
                }
                // Locks only the write; reading and changing the document above are not
                // synchronised.
                lock (this)
                {
                    doc.Save(marksPath1);
                }
                // Folder marks use their own path; file marks use the parent folder. For example,
                // "/sdcard/DCIM/a.jpg" gives "/sdcard/DCIM".
                string nodeFolderPath = deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Path.Substring(0, deviceMarkFileInfo.Path.LastIndexOf(this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone ? '\\' : '/'));
                FolderTreeNode node = new FolderTreeNode(markModel.MarkName, nodeFolderPath, deviceMarkFileInfo.LastWriteTime, FileAttribute.Readable, fullPath, markModel.RealName);
                node.HasChildren = false;
                node.ImageIndex = 7;

                // The new node is appended to Marks at once, without rereading the file.
                this.marksNode.Nodes.Add(node);
                markList.Add(markModel);
                // A menu mark marks a list item, not the current folder, so the current folder's
                // mark state stays as it is.
                if (!isMenuMark)
                {
                    this.isMarked = true;
                }

            }
            catch (Exception e)
            {
                // A failed save leaves the current folder counted as unmarked.
                this.isMarked = false;
                Trace.WriteLine(">>>>>>>>Save Marks Failed." + e.ToString());
            }

            // Returns true even when saving threw, so callers may show the unmark state after a
            // failed save.
            return true;
        }
        private void DeleteMarks(string marksPath, FileItemType itemType = FileItemType.Folder)
        {
            // The returned found flag is ignored; only the removal matters here.
            this.FindXmlNodeBySourcePath(marksPath, true, itemType);
        }
        /// <summary>
        /// Checks whether this device has a mark for sourcePath and, when remove is set, deletes it
        /// from the file, from markList and from the Marks tree. A file mark also matches as
        /// SourcePath plus separator plus MarkName.
        /// </summary>
        private bool FindXmlNodeBySourcePath(string sourcePath, bool remove = false, FileItemType fileItemType = FileItemType.Folder)
        {
            MarksInfoModel markInfo = null;
            string marksPath = TGConfig.AppConfig.FileManager.MarksFilePath;
            try
            {
                // With no marks file, nothing is marked.
                if (File.Exists(marksPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(marksPath);
                    XmlElement rootNode = doc.DocumentElement;
                    if (rootNode.Name != FilesMainPage.RootNodeName)
                    {
                        return false;
                    }
                    XmlNode thisDeviceNode = FindChildNode(rootNode, deviceNodeName);
                    if (thisDeviceNode == null)
                    {
                        return false;
                    }
                    // Marks are checked in file order and the first match ends the search.
                    foreach (XmlNode node in thisDeviceNode.ChildNodes)
                    {
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            XmlElement ele = (XmlElement)node;
                            markInfo = this.LoadMarksModel(ele);
                            if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone)
                            {
                                // A file mark also matches as folder plus name: SourcePath
                                // "\\Data" with MarkName "a.txt" matches "\\Data\\a.txt".
                                if (markInfo != null && (markInfo.SourcePath.Equals(sourcePath) || (fileItemType == FileItemType.File && (markInfo.SourcePath + "\\" + markInfo.MarkName == sourcePath))))
                                {
                                    if (remove)
                                    {
                                        // The element is removed from the in-memory document,
                                        // which is saved a few lines further on.
                                        thisDeviceNode.RemoveChild(node);
                                        // markInfo is a fresh object from LoadMarksModel, so
                                        // reference-based Remove does not find an entry in
                                        // markList unless MarksInfoModel overrides Equals.
                                        this.markList.Remove(markInfo);
                                        // Throws if the matching mark node is missing from the
                                        // tree; the catch then leaves the XML node unsaved.
                                        this.FindTreeNode(markInfo.SourcePath, this.marksNode, markInfo.RealName).Remove();
                                        // Saved only after the tree node is removed.
                                        doc.Save(marksPath);
                                        this.isMarked = false;
                                    }
                                    return true;
                                }
                            }
                            else
                            {
                                if (markInfo != null)
                                {
                                    // For example, SourcePath "/sdcard/DCIM" with MarkName "a.jpg"
                                    // matches "/sdcard/DCIM/a.jpg" when a file is asked for.
                                    if (markInfo.SourcePath.Equals(sourcePath) || (fileItemType == FileItemType.File && (markInfo.SourcePath + "/" + markInfo.MarkName == sourcePath)))
                                    {
                                        if (remove)
                                        {
                                            thisDeviceNode.RemoveChild(node);
                                            this.markList.Remove(markInfo);
                                            this.FindTreeNode(markInfo.SourcePath, this.marksNode, markInfo.RealName).Remove();
                                            doc.Save(marksPath);
                                            // The current folder now shows the Mark look.
                                            this.isMarked = false;
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(">>>>>>>>>Marks File Has Error." + e.ToString());
            }
            // Missing file, wrong root, no device element, no match or a read error all give
            // false.
            return false;
        }
        private XmlElement SaveXmlNode(XmlElement MarksEle, IDeviceFileInfo deviceMarkFileInfo, string fullPath)
        {
            // The name is stored twice, as Name and RealName; loading reads them into MarkName and
            // RealName.
            MarksEle.SetAttribute("Name", deviceMarkFileInfo.Name);
            // The text written here is what LoadMarksModel compares with "Folder".
            MarksEle.SetAttribute("Type", deviceMarkFileInfo.IsFolder ? "Folder" : "File");
            // Folders store their own path; files store the parent folder, cut at the platform's
            // separator.
            MarksEle.SetAttribute("SourcePath", deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Path.Substring(0, deviceMarkFileInfo.Path.LastIndexOf(this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone ? '\\' : '/')));
            // The display path used later to find the real tree node.
            MarksEle.SetAttribute("FullPath", fullPath);
            MarksEle.SetAttribute("RealName", deviceMarkFileInfo.Name);
            return MarksEle;
        }
        private void lvFiles_DragDrop(object sender, DragEventArgs e)
        {
            // A drop from Windows Explorer gives local file and folder paths.
            string[] data = e.Data.GetData(DataFormats.FileDrop) as string[];
            OperationControl operationCtrl = this.CheckOperationControl(true);
            // Add permission comes from the tree folder, since drops go into the current folder.
            if (data != null && (operationCtrl & OperationControl.CanImport) == OperationControl.CanImport && !isSearchView)
            {
                this.ImportFiles(data, false);
            }
        }
        /// <summary>
        /// Only Explorer file drops are accepted (no DragData from this app), into a writable or
        /// SD-card folder, and not while search results are shown.
        /// </summary>
        private void lvFiles_DragEnter(object sender, DragEventArgs e)
        {
            // DragData is present only for drags started from this list by lvFiles_DragStart.
            DragData d = e.Data.GetData(typeof(DragData)) as DragData;

            if (e.Data.GetDataPresent(DataFormats.FileDrop) && d == null)
            {
                // The current folder must be writable, unless it lies under an SD card.
                if ((this.backWardStack.Peek().FileAttribute & FileAttribute.Writable) == FileAttribute.Writable || this.IsSDCardFiles())
                {
                    if (!isSearchView)
                    {
                        e.Effect = DragDropEffects.Copy; //允许拖放复制
                        return;
                    }
                }
            }
            //设置拖放效果，避免拖放出现可执行文件禁用符
            e.Effect = DragDropEffects.None;
        }
        private void lvFiles_DragStart(object sender, DORLAVIO.Ctrls.GControlEventArgs e)
        {
            if (this.lvFiles.SelectedItems.Count > 0)
            {
                // The drag carries only a callback; the selection is read again when the drop
                // happens.
                DragData d = new DragData();
                // A drop onto a PC folder exports the selected items there.
                d.DropCallBack = ExportFiles;
                DragDropHelper.Instance.DoDragDrop(d);
            }
        }
        /// <summary>
        /// Drop callback from DragDropHelper; marshals to the UI thread before the export dialogs
        /// and tasks run.
        /// </summary>
        private void ExportFiles(string destLocation)
        {
            // The callback may arrive off the UI thread, so the export runs through SafeInvoke.
            SafeInvoke(new WaitCallback(ExportWoker), destLocation);
        }
        private void ExportWoker(object destLocation)
        {
            // Empty means a normal export, so nothing is launched when it ends.
            this.openFileName = string.Empty;
            // A drag export always exports the list selection, never the whole folder.
            this.ExportFiles(destLocation.ToString(), false, ExportType.Normal);
        }
        /// <summary>
        /// With files null an open dialog asks for files. Each name already in the current listing
        /// asks once whether to overwrite, unless the confirm form's "apply to all" choice is set.
        /// </summary>
        private void ImportFiles(string[] files, bool isClipboardPaste)
        {
            try
            {
                GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Add0", "", this.device);
                // A clipboard import replaces any pending device copy or cut.
                if (isClipboardPaste)
                {
                    this.copyFiles = null;
                }
                if (files == null)
                {
                    using (OpenFileDialog dlg = new OpenFileDialog())
                    {
                        // The dialog opens where the last import came from.
                        dlg.InitialDirectory = TGConfig.AppConfig.FileManager.ImportFolderPath;
                        dlg.Multiselect = true;
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            // The folder of the first chosen file is remembered for next time.
                            TGConfig.AppConfig.FileManager.ImportFolderPath = Global.GetDirectoryName(dlg.FileName);

                            files = dlg.FileNames;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                // This local hides the copyFiles field; only the path list built here is imported.
                List<string> copyFiles = new List<string>(files.Length);
                bool overwrite = true;
                // Each local path is checked against the names in the current listing.
                foreach (string file in files)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // Reset for each file, so a file with no clash is always imported.
                    overwrite = true;
                    foreach (DirOrFileItem item in this.lvFiles.Items)
                    {
                        // Names are compared ignoring case, by file name only.
                        if (string.Compare(item.Text, Global.GetFileName(file), true) == 0)
                        {
                            // After "apply to all" was chosen, the stored choice is used without
                            // asking.
                            if (CopyFileConfirmForm.ShouldShow)
                            {
                                if (item.ItemType == FileItemType.Folder)
                                {
                                    // The folder prompt always gets true as its second argument.
                                    using (copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), item.Text), true))
                                    {
                                        overwrite = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                        if (this.isFormClosing)
                                        {
                                            return;
                                        }
                                    }
                                }
                                else if (item.ItemType == FileItemType.File)
                                {
                                    // The file prompt gets true as its second argument only when
                                    // more than one path is imported.
                                    using (copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), item.Text), files.Length > 1))
                                    {
                                        overwrite = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                        if (this.isFormClosing)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The choice stored by the confirm form is reused.
                                overwrite = CopyFileConfirmForm.ShouldOverwrite;
                            }
                            // Only the first clash in the list is considered.
                            break;
                        }
                    }
                    if (overwrite)
                    {
                        copyFiles.Add(file);
                    }
                }

                // The destination is the selected tree folder.
                string folderPath = (this.tvFolders.SelectedNode as FolderTreeNode).FolderPath;
                long size = 0;
                foreach (string filePath in copyFiles)
                {
                    // Sums local sizes, walking folders recursively.
                    size += FileSize(filePath);
                }
                // Free space is checked against the card before import on platforms other than
                // Android only.
                if (this.device.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                {
                    // For example, 3 GB of files with 2 GB available on the card stops the import
                    // before anything is sent.
                    if (size > this.device.StorageInfos.Card.Available)
                    {
                        MsgBox.ShowError(ML.GetText("INF_DiskSpace", "No enough disk space"));
                        return;
                    }
                }

                if (copyFiles.Count > 0)
                {
                    if (string.IsNullOrEmpty(folderPath))
                    {
                        // An empty folder path means the root and becomes "/".
                        folderPath = "/";
                    }
                    if (!string.IsNullOrEmpty(folderPath))
                    {
                        // On iOS the root is sent as an empty path, not "/".
                        if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.IOS && folderPath == "/")
                        {
                            folderPath = string.Empty;
                        }
                        this.ShowTransferProgressWindow(true);
                        // The task copies the chosen local paths into the folder.
                        this.importFileTask = new ImportFileTask(copyFiles.ToArray(), folderPath, this.device, isClipboardPaste);
                        this.importFileTask.ProgressChanged += this.transferingMask_TransferProgressChanged;
                        this.importFileTask.StatusTextChangedEvent += this.transferingMask_TransferContentChanged;
                        this.importFileTask.Completed += this.ImportFile_Completed;
                        // Attaches the task to the overlay and starts it.
                        this.transferingMask_AsscionTask(this.importFileTask);
                    }
                }
                // Resets the "apply to all" choice so the next operation asks again.
                CopyFileConfirmForm.ShouldShow = true;
            }
            catch (Exception er)
            {
                Loger.WriteLine("ImportFiles", er);
            }
        }
        /// <summary>
        /// Local size in bytes: a file's length, or the recursive sum for a folder. A path that is
        /// neither throws from GetFileSystemEntries.
        /// </summary>
        public long FileSize(string filePath)
        {
            long sumLen = 0;
            // A path that is not a file is listed as a folder.
            if (!File.Exists(filePath))
            {
                string[] strSubDir = Directory.GetFileSystemEntries(filePath);
                foreach (string subDir in strSubDir)
                {
                    // For example, a folder holding files of 100 and 50 bytes gives 150.
                    sumLen += FileSize(subDir);
                }
            }
            else
            {
                FileInfo fileInfo = new FileInfo(filePath);
                return fileInfo.Length;
            }
            return sumLen;
        }
        /// <summary>
        /// Called when the import task ends. After storage info is refreshed so free space is
        /// correct, new entries are added to the buffer and list.
        /// </summary>
        private void ImportFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            // The folder the import went into is the selected tree folder.
            FolderTreeNode treeNode = this.tvFolders.SelectedNode as FolderTreeNode;
            // Throws if no folder is selected; the null check below comes too late to prevent it.
            treeNode.FilesDirectoriesLoaded = true;
            // An import that added nothing changes nothing but the overlay.
            if (this.importFileTask.ImportedFiles.Count > 0)
            {
                // Waits for storage info to reload so the free space shown afterwards matches.
                this.device.StorageInfos.Load(null, true).WaitDone();
                List<FileInfoBufferData> newAddedData = null;
                if (treeNode != null)
                {
                    // Adds the imported entries to the folder cache and returns the new ones for
                    // the list.
                    newAddedData = treeNode.ImportedUpdateBuffer(this.importFileTask.ImportedFiles);
                    if (this.importFileTask.FolderImported)
                    {
                        // A folder import makes the folder expandable.
                        treeNode.HasChildren = true;
                    }
                }
                if (newAddedData != null)
                {
                    // List items are added on the UI thread.
                    this.SafeBeginInvoke(new MethodInvoker(() => { updateFiles(newAddedData); }));
                }
                // The count and free space are refreshed only when nothing is selected.
                if (this.lvFiles.SelectedItems.Count == 0)
                {
                    this.labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), this.lvFiles.Items.Count);
                    this.ShowFreeSpace(treeNode);
                }
            }
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                // The overlay is hidden whatever the result.
                this.ShowTransferProgressWindow(false);
                this.UseWaitCursor = false;
            }));
        }
        public void updateFiles(List<FileInfoBufferData> newAddedData)
        {
            // Appends the new items in one list update.
            this.lvFiles.BeginUpdate();
            foreach (FileInfoBufferData data in newAddedData)
            {
                this.lvFiles.Items.Add(new DirOrFileItem(this.device, data));
            }
            this.lvFiles.EndUpdate();
        }
        /// <summary>
        /// Always returns false, including when an export starts. An empty destLocation opens a
        /// folder picker. Size is summed from the device before the local disk is checked.
        /// </summary>
        private bool ExportFiles(string destLocation, bool isTreeNodeExport, ExportType exportType)
        {
            // Usage is recorded before the export starts.
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Export0", "", device);
            // isTreeNodeExport (export the whole folder) is stored in the cut flag, so
            // ExportFile_Completed clears copyFiles after a whole-folder export.
            this.isMobileDeviceFileCut = isTreeNodeExport;
            if (string.IsNullOrEmpty(destLocation))//导出按钮
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    // The picker opens at the last export folder.
                    dlg.SelectedPath = TGConfig.AppConfig.FileManager.ExportFolderPath;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        destLocation = dlg.SelectedPath;
                        // The chosen folder is remembered for next time.
                        TGConfig.AppConfig.FileManager.ExportFolderPath = dlg.SelectedPath;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // The destination must allow writing.
            if (!Global.IsDicAccessControl(destLocation))
            {
                MsgBox.ShowError(ML.GetText("INF_NoRight", "Has no right write to the directory."));
                return false;
            }
            List<DirOrFile> exportItems = null;
            // Copy or cut to the PC exports the pending list; other types export the selection or
            // the folder.
            if (exportType == ExportType.CopyToPC || exportType == ExportType.CutToPC)
            {
                exportItems = this.BuildExportItems(destLocation);
            }
            else
            {
                exportItems = this.BuildExportItems(isTreeNodeExport, destLocation, exportType == ExportType.OpenFile);
            }
            long size = 0;
            // Throws if exportItems is null, which CheckFilesOnPC returns for a missing
            // destination or when the form is closing.
            foreach (DirOrFile dirOrFile in exportItems)
            {
                // Folder sizes come from walking the device, one listing per subfolder.
                if (dirOrFile.IsFolder)
                {
                    size += CountFolderSize(dirOrFile.Path);
                }
                else
                {
                    // File sizes are read one by one from the device.
                    IDeviceFileInfo info = device.FileManager.GetFileInfo(dirOrFile.Path);
                    if (info != null)
                    {
                        size += info.Length;
                    }
                }
            }
            // The summed size must fit on the destination drive.
            if (!Global.IsDriveAvailable(destLocation, size))
            {
                MsgBox.ShowError(ML.GetText("INF_DiskSpace", "No enough disk space"));
                return false;
            }
            // Nothing starts when every item was dropped by the overwrite check.
            if (exportItems != null && exportItems.Count > 0)
            {
                this.ShowTransferProgressWindow(true);
                // The task copies the items from the device to the destination.
                this.exportFileTask = new ExportFileTask(this.device, destLocation, exportItems, exportType);
                this.exportFileTask.ProgressChanged += this.transferingMask_TransferProgressChanged;
                this.exportFileTask.StatusTextChangedEvent += this.transferingMask_TransferContentChanged;
                this.exportFileTask.Completed += this.ExportFile_Completed;
                this.transferingMask_AsscionTask(this.exportFileTask);
            }
            return false;
        }
        /// <summary>
        /// Recursive device folder size in bytes. Entries that fail are logged and skipped; a
        /// failed listing counts as 0.
        /// </summary>
        private long CountFolderSize(string folder)
        {
            long size = 0;
            try
            {
                IDeviceFileInfo[] infos = this.device.FileManager.GetFileAndDirectories(folder);
                // An empty folder counts as 0 bytes.
                if (infos.Length == 0)
                {
                    return 0;
                }
                foreach (IDeviceFileInfo info in infos)
                {
                    try
                    {
                        if (info.IsFolder)
                        {
                            // Subfolders are summed recursively.
                            size += this.CountFolderSize(info.Path);
                        }
                        else
                        {
                            size += info.Length;
                        }
                    }
                    catch (Exception er)
                    {
                        Loger.WriteLine("CountFolderSize", er);
                    }
                }
            }
            catch { }
            return size;
        }
        /// <summary>
        /// After a cut to the PC, the moved items are removed from the source node's buffer, the
        /// tree, history and the list. A file opened by Open is launched last.
        /// </summary>
        private void ExportFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            // A cut to the PC reports its moved items here.
            if (this.exportFileTask != null && this.exportFileTask.CutItems.Count > 0)
            {
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    if (this.needUpdateBufferNodeAfterCut != null)
                    {
                        // The source folder's cache drops the moved items.
                        this.needUpdateBufferNodeAfterCut.DeleteBuffer(this.exportFileTask.CutItems);
                        tvFolders.BeginUpdate();
                        // Folders that were cut are removed from the tree.
                        foreach (FolderTreeNode node in this.cutNodes)
                        {
                            node.Remove();
                        }
                        // The source folder cannot be expanded once it has no child nodes.
                        if (this.needUpdateBufferNodeAfterCut.Nodes.Count == 0)
                        {
                            this.needUpdateBufferNodeAfterCut.HasChildren = false;
                        }
                        // The source folder is selected again.
                        this.tvFolders.SelectedNode = this.needUpdateBufferNodeAfterCut;
                        tvFolders.EndUpdate();
                        // Removed and detached nodes are dropped from both history stacks.
                        this.DeleteTreeNodeInStack(this.cutNodes);
                    }
                    try
                    {
                        this.lvFiles.BeginUpdate();
                        // Index i is stepped back after RemoveAt so the item that moves into slot i is
                        // also checked.
                        for (int i = 0; i < this.lvFiles.Items.Count; i++)
                        {
                            foreach (DirOrFile removeDirOrfile in this.exportFileTask.CutItems)
                            {
                                DirOrFileItem dirOrFile = this.lvFiles.Items[i] as DirOrFileItem;
                                // Paths are compared ignoring case.
                                if (string.Compare(removeDirOrfile.Path, dirOrFile.FullPath, true) == 0)
                                {
                                    this.lvFiles.Items.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        this.lvFiles.EndUpdate();
                    }
                }));
            }
            if (this.isMobileDeviceFileCut)
            {
                // A whole-folder export clears the pending copy list.
                this.copyFiles = null;
            }
            // A non-empty temp path means this export was started by Open.
            if (!string.IsNullOrEmpty(this.openFileName))
            {
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    this.UseWaitCursor = false;
                    this.ShowTransferProgressWindow(false);
                }));
                // Runs on the task's completion thread; the temp file, once exported, is opened
                // with its default Windows application.
                if (e.Result == SyncResult.Successful)
                    Process.Start(this.openFileName);
            }
            else
            {
                // A normal export only resets the cursor.
                SafeBeginInvoke(new MethodInvoker(() => { this.UseWaitCursor = false; }));
            }
        }
        /// <summary>
        /// isTreeNodeDelete deletes the selected tree folder; otherwise only the writable selected
        /// list items, or all of them under an SD card.
        /// </summary>
        private void DeleteFiles(bool isTreeNodeDelete)
        {
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Delete0", "", device);
            bool hasItems = false;
            this.isTreeNodeDelete = isTreeNodeDelete;
            // Under an SD card every item counts as deletable, whatever its attributes.
            bool isSDCardFiles = this.IsSDCardFiles();
            FolderTreeNode deleteNode = null;
            if (isTreeNodeDelete)
            {
                // A tree delete targets the selected folder.
                deleteNode = this.tvFolders.SelectedNode as FolderTreeNode;
                // The folder must be writable or under a card.
                hasItems = deleteNode != null && (isSDCardFiles || (deleteNode.FileAttribute & FileAttribute.Writable) == FileAttribute.Writable);
            }
            else
            {
                // A list delete needs at least one selected item.
                hasItems = this.lvFiles.SelectedItems.Count > 0;
            }
            if (hasItems)
            {
                // Nothing is deleted unless the user answers Yes.
                if (MsgBox.ShowQuestion(ML.GetText("INF_DeleteFiles", "Are you sure to delete these files?")) == DialogResult.Yes)
                {
                    if (isTreeNodeDelete)
                    {
                        // The task deletes the folder node's path.
                        this.deleteTask = new DeleteFileTask(deleteNode, this.device);
                    }
                    else
                    {
                        List<DirOrFileItem> fileItems = new List<DirOrFileItem>();
                        foreach (DirOrFileItem item in this.lvFiles.SelectedItems)
                        {
                            // Items that are not writable outside a card are left out without a
                            // message.
                            if (isSDCardFiles || (item.FileAttribute & FileAttribute.Writable) == FileAttribute.Writable)
                            {
                                fileItems.Add(item);
                                if (item.ItemType != FileItemType.File)
                                {
                                    // Folder items get their tree node so it can be removed from
                                    // the tree after the delete.
                                    FolderTreeNode searchNode = FindTreeNode(item.FullPath, this.tvFolders.SelectedNode as FolderTreeNode);
                                    if (searchNode != null)
                                    {
                                        item.TreeNode = searchNode;
                                    }
                                }
                            }
                        }
                        // The task deletes the collected items.
                        this.deleteTask = new DeleteFileTask(fileItems.ToArray(), this.device);
                    }
                    this.ShowTransferProgressWindow(true);
                    this.deleteTask.ProgressChanged += this.transferingMask_TransferProgressChanged;
                    this.deleteTask.StatusTextChangedEvent += this.transferingMask_TransferContentChanged;
                    this.deleteTask.Completed += this.DeleteFile_Completed;
                    // Attaches the task to the overlay and starts it.
                    this.transferingMask_AsscionTask(this.deleteTask);
                }
                if (isTreeNodeDelete)
                {
                    // Selection returns to the folder that was to be deleted.
                    this.tvFolders.SelectedNode = deleteNode;
                }
            }
        }
        /// <summary>
        /// Runs when the delete task ends; storage info is reloaded so free space is correct.
        /// </summary>
        private void DeleteFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            FolderTreeNode selectNode = null;
            // A delete that removed nothing only hides the overlay.
            if (this.deleteTask.DeletedFiles.Count > 0)
            {
                // Waits for storage info to reload so free space is current.
                this.device.StorageInfos.Load(null, true).WaitDone();
                if (this.isTreeNodeDelete)
                {
                    // After a tree delete the parent folder holds the removed entry.
                    selectNode = this.tvFolders.SelectedNode.ParentNode as FolderTreeNode;
                }
                else
                {
                    selectNode = this.tvFolders.SelectedNode as FolderTreeNode;
                }
                if (selectNode != null)
                {
                    // The removed entries are dropped from that folder's cache.
                    selectNode.DeleteBuffer(this.deleteTask.DeletedFiles);
                }

                this.lvFiles.BeginUpdate();
                // Only the list items the task reports as deleted are removed.
                foreach (DirOrFileItem item in this.deleteTask.DeletedListViewItems)
                {
                    this.lvFiles.Items.Remove(item);
                }
                this.lvFiles.EndUpdate();

                this.tvFolders.BeginUpdate();
                foreach (FolderTreeNode node in this.deleteTask.DeletedTreeNodes)
                {
                    // The parent's cache of each removed folder is updated too.
                    if (node.ParentNode != null && node.BufferData != null)
                    {
                        FolderTreeNode parentNode = node.ParentNode as FolderTreeNode;
                        if (parentNode != null)
                        {
                            parentNode.DeleteBuffer(this.deleteTask.DeletedFiles);
                        }
                    }
                    // The deleted folder leaves the tree.
                    node.Remove();
                }
                // Throws if selectNode is null, for example when a root folder was deleted through
                // the tree.
                if (selectNode.Nodes != null && selectNode.Nodes.Count == 0)
                {
                    selectNode.HasChildren = false;
                }
                this.tvFolders.EndUpdate();
                // Deleted nodes are dropped from both history stacks.
                this.DeleteTreeNodeInStack(this.deleteTask.DeletedTreeNodes);
            }
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.UseWaitCursor = false;
                // The overlay is hidden whatever the result.
                this.ShowTransferProgressWindow(false);
            }));
        }
        /// <summary>
        /// An empty key reloads instead of searching. Only names containing the key are kept by
        /// SyncPageRead, and the key is stored on the node so Back and Forward can run it again.
        /// </summary>
        private void DoSearch(string strSearch)
        {
            FolderTreeNode folderNode = this.tvFolders.SelectedNode as FolderTreeNode;
            // A search needs a selected folder.
            if (folderNode != null)
            {
                if (string.IsNullOrEmpty(strSearch))
                {
                    // An empty key reloads the folder and cancels any running search.
                    this.LoadData(true);
                    if (this.task != null)
                    {
                        this.task.Cancel();
                    }
                    return;
                }
                Loger.WriteLine(">>>" + strSearch, LogLevel.Debug);
                // SyncPageRead, on the search's thread, reads the key and the flag from the first page on.
                folderNode.SearchKey = strSearch;
                this.isSearching = true;
                // Searches the folder on the device, with SyncPageRead as the page handler and
                // SyncCompletedHandler as the completion handler.
                this.task = this.device.FileManager.Search(folderNode.FolderPath, strSearch, SyncCompletedHandler, SyncPageRead, strSearch);
                // If the search could not start, the page is not marked as searching.
                this.isSearching = this.task != null;
                if (this.task != null)
                {
                    this.isSearchView = true;
                    this.isShowSearchResult = true;
                    FolderTreeNode searchNode = this.tvFolders.SelectedNode as FolderTreeNode;
                    // Marks the folder so Back and Forward run the search again.
                    searchNode.Searched = true;
                    // Refresh now stops the search.
                    this.btnRefresh.ToolTip = ML.GetText("INF_StopSearch");
                    this.task.ProgressChanged += this.task_ProgressChanged;
                    this.UpdateButtonState(this.isSearching);
                    // The list is emptied before results arrive.
                    this.lvFiles.Items.Clear();
                    // Shows "0 items" and free space until the first page arrives.
                    SetSelectLabelText();
                }
            }
        }
        /// <summary>
        /// Blocks until the search task has really stopped, so no more page results are read after
        /// isSearching is cleared; pages it posted before that find the flag cleared and are dropped.
        /// </summary>
        public void CancelSearch(bool showSearchResult)
        {
            if (this.task != null)
            {
                // A completed task is not cancelled, only detached and waited on.
                if (!this.task.IsCompleted)
                {
                    this.task.Cancel();
                }
                // No more progress updates after cancellation.
                this.task.ProgressChanged -= this.task_ProgressChanged;
                this.task.WaitDone();// wait task canceled
            }
            this.isSearching = false;
            // Decides whether the search title is shown when the completion handler runs.
            this.isShowSearchResult = showSearchResult;
            // Buttons return to their folder-view state.
            this.UpdateButtonState(this.isSearching);
            ShowShadowWindow(false);
        }
        /// <summary>
        /// A cancelled search changes nothing, since CancelSearch already reset the UI.
        /// </summary>
        public void SyncCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new SyncCompletedHandler((object obj, SyncCompletedEventArgs args) =>
            {
                // A cancelled search leaves the UI as CancelSearch set it.
                if (e.Result == SyncResult.Canceled)
                {
                    return;
                }
                if (this.IsDisposed)
                {
                    return;
                }
                // The progress bar is hidden when the search ends.
                this.pbProgress.Visible = false;
                this.isSearching = false;
                this.btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
                this.UpdateButtonState(this.isSearching);
                FolderTreeNode folderNode = tvFolders.SelectedNode as FolderTreeNode;
                if (folderNode != null && this.isShowSearchResult)
                {
                    // The location box shows a title naming the searched folder.
                    this.edtLocation.Text = string.Format(ML.GetText("INF_SearchResult", "Search \"{0}\" Result"), folderNode.Text);
                }
                if (this.lvFiles.Items.Count == 0 && this.isShowSearchResult)
                {
                    base.DockControls();
                }
            }), sender, e);
        }
        /// <summary>
        /// Runs on the search thread. Paths are filtered by whether their file name contains the
        /// node's SearchKey, ignoring case, and each match is read from the device before it is
        /// handed to the UI.
        /// </summary>
        public void SyncPageRead(object sender, SyncPageReadEventArgs e)
        {
            if (this.isSearching && !this.IsDisposed)
            {
                List<IDeviceFileInfo> fileList = new List<IDeviceFileInfo>();
                // The page's items are copied into a list so they can be indexed.
                ArrayList allFiles = new ArrayList();
                allFiles.AddRange(e.Items);
                for (int i = 0; i < allFiles.Count; i++)
                {
                    // The selected folder's SearchKey is read again for each item, on the search
                    // thread.
                    FolderTreeNode folderNode = this.tvFolders.SelectedNode as FolderTreeNode;
                    if (folderNode != null)
                    {
                        string path = (string)allFiles[i];
                        // Both name and key are lowercased, so key "img" matches
                        // "/DCIM/IMG_01.jpg".
                        if (Global.GetFileName(path.ToLower()).Contains(folderNode.SearchKey.ToLower()))
                        {
                            // Each match costs one more device call for its info.
                            IDeviceFileInfo fileInfo = this.device.FileManager.GetFileInfo(path);
                            fileList.Add(fileInfo);
                        }
                    }
                }
                // The matches for the page are handed to the UI thread in one call.
                this.SafeBeginInvoke(new SafePageRead(OnsyncPageRead), sender, fileList);
            }
        }
        /// <summary>
        /// Signature used to hand one page of search results to the UI thread.
        /// </summary>
        private delegate void SafePageRead(object sender, List<IDeviceFileInfo> items);
        public void OnsyncPageRead(object sender, List<IDeviceFileInfo> fileList)
        {
            this.lvFiles.BeginUpdate();
            try
            {
                foreach (IDeviceFileInfo fileInfo in fileList)
                {
                    // Results that arrive after a cancel or disposal are dropped.
                    if (this.IsDisposed || !this.isSearching)
                    {
                        return;
                    }
                    // Entries without info or name are skipped.
                    if (fileInfo != null && !string.IsNullOrEmpty(fileInfo.Name))
                    {
                        DirOrFileItem fileItem = new DirOrFileItem(this.device, fileInfo);
                        // The tooltip shows where the result lives, as a display path.
                        fileItem.ToolTip = this.DevicePathToFolderPath(fileItem.FullPath);
                        // Marks the item as a search result, so Mark builds its display path with
                        // GetSearchResuldRealPath.
                        fileItem.viewType = FileViewType.Search;
                        this.lvFiles.Items.Add(fileItem);
                        // The count is updated only while nothing is selected.
                        if (this.lvFiles.SelectedItems.Count < 1)
                        {
                            this.labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), this.lvFiles.Items.Count);
                            this.ShowFreeSpace();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
            }
            finally
            {
                // The overlay is hidden after each page.
                this.ShowShadowWindow(false);
                this.lvFiles.EndUpdate();
            }
        }
        /// <summary>
        /// Turns a device path into the tree's display path used by FindTreeNode. For example, card
        /// "/storage/sdcard0" with path "/storage/sdcard0/DCIM" gives "SD Card/DCIM", and "SD
        /// Card(1)/DCIM" when two cards exist.
        /// </summary>
        private string DevicePathToFolderPath(string devicePath)
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.IOS)
            {
                // For example, "/Documents" becomes "Phone/Documents".
                return ML.GetText("ContactInfo.PhoneTitle", "Phone") + devicePath;
            }
            if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone)
            {
                // Splits on both slash kinds.
                string[] paths = SplitPath(devicePath);
                string text = string.Empty;
                // The first segment on Windows Phone is the device's own root and is replaced by
                // "Phone".
                for (int i = 1; i < paths.Length; i++)
                {
                    text += ("/" + paths[i]);
                }
                return ML.GetText("ContactInfo.PhoneTitle", "Phone") + text;
            }
            else
            {
                // An empty path has no display path.
                if (string.IsNullOrEmpty(devicePath))
                {
                    return null;
                }
                string cardPath = this.device.StorageInfos.Card.RootPath;
                string exCardPath = this.device.StorageInfos.ExternalCard.RootPath;

                bool isCardPathEmpty = string.IsNullOrEmpty(cardPath);
                bool isExCardPathEmpty = string.IsNullOrEmpty(exCardPath);

                // desSDCard: the first Sd Card display name
                string desSDCard = string.Empty;
                string desExSDCard = string.Empty;
                if (!isCardPathEmpty)
                {
                    // The suffix rule matches the one used for card root names in InitTreeNodes.
                    string suffix1 = isExCardPathEmpty ? string.Empty : "(1)";
                    desSDCard = ML.GetText("INF_SD_Place", "SD Card") + suffix1;
                }
                if (!isExCardPathEmpty)
                {
                    string suffix2 = isCardPathEmpty ? string.Empty : "(2)";
                    desExSDCard = ML.GetText("INF_SD_Place", "SD Card") + suffix2;
                }
                // The card root may appear anywhere in the path, not only at its start.
                if (!string.IsNullOrEmpty(cardPath) && devicePath.IndexOf(cardPath) >= 0)
                {
                    return desSDCard + devicePath.Substring(cardPath.Length);
                }
                if (!string.IsNullOrEmpty(exCardPath) && devicePath.IndexOf(exCardPath) >= 0)
                {
                    return desExSDCard + devicePath.Substring(exCardPath.Length);
                }
                // Paths on no card are placed under the phone root.
                return ML.GetText("ContactInfo.PhoneTitle", "Phone") + devicePath;
            }
        }
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            base.SafeInvoke(new ProgressChangedEventHandler((object obj, ProgressChangedEventArgs args) =>
            {
                // The bar appears with the first progress report.
                if (!this.pbProgress.Visible)
                {
                    this.pbProgress.Visible = true;
                }
                // Shows the search progress percentage.
                this.pbProgress.Value = e.ProgressPercentage;
            }), sender, e);
        }
        /// <summary>
        /// Depth-first search under selectedNode, going only into loaded folders. A match needs a
        /// non-empty realName equal to the node's RealName, so calls without realName never find a
        /// node.
        /// </summary>
        private FolderTreeNode FindTreeNode(string fullPath, FolderTreeNode selectedNode, string realName = "")
        {
            FolderTreeNode rearchTreeNode = null;
            foreach (FolderTreeNode node in selectedNode.Nodes)
            {
                // Folder paths are compared ignoring case.
                if (node.FolderPath.Equals(fullPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (string.IsNullOrEmpty(realName) || !node.RealName.Equals(realName))
                    {
                        continue;
                    }
                    rearchTreeNode = node;
                    return rearchTreeNode;
                }
                else if (node.HasChildren && node.BufferData != null && node.BufferData.Count > 0)
                {
                    rearchTreeNode = this.FindTreeNode(fullPath, node, "");
                    if (rearchTreeNode != null)
                    {
                        return rearchTreeNode;
                    }
                }
            }
            // No match gives null.
            return rearchTreeNode;
        }
        /// <summary>
        /// Removes deleted nodes and nodes detached from the tree from both history stacks, keeping
        /// the order. Each stack goes through a temporary stack twice, so the top stays on top.
        /// </summary>
        private void DeleteTreeNodeInStack(List<FolderTreeNode> deletedTreeNodes)
        {
            Stack<FolderTreeNode> tempStack = new Stack<FolderTreeNode>(backWardStack.Count);
            while (backWardStack.Count > 0)
            {
                FolderTreeNode node = backWardStack.Pop();
                // A node whose TreeView is null has been removed from the tree.
                if (!deletedTreeNodes.Contains(node) && node.TreeView != null)
                {
                    tempStack.Push(node);
                }
            }
            while (tempStack.Count > 0)
            {//Sort Order
                FolderTreeNode node = tempStack.Pop();
                backWardStack.Push(node);
            }
            tempStack.Clear();
            while (forWardStack.Count > 0)
            {
                FolderTreeNode node = forWardStack.Pop();
                if (!deletedTreeNodes.Contains(node) && node.TreeView != null)
                {
                    tempStack.Push(node);
                }
            }
            while (tempStack.Count > 0)
            {//Sort Order
                FolderTreeNode node = tempStack.Pop();
                // Stops at a null node.
                if (node == null)
                {
                    break;
                }
                forWardStack.Push(node);
            }
            // Button states follow the new stack sizes.
            this.btnBack.Enabled = backWardStack.Count > 1;
            this.btnForward.Enabled = forWardStack.Count > 0;
        }

        private List<DirOrFile> BuildExportItems(string destLocation)
        {
            List<DirOrFile> exportItems = new List<DirOrFile>();
            // Uses the pending copy or cut list.
            if (this.copyFiles != null && this.copyFiles.Count > 0)
            {
                foreach (FileCopyData data in this.copyFiles)
                {
                    exportItems.Add(new DirOrFile(data.Path, data.IsDirectory));
                }
            }
            // Drops sources that already exist at the destination unless the user agrees.
            return this.CheckFilesOnPC(destLocation, exportItems);
        }

        private List<DirOrFile> BuildExportItems(bool isTreeNodeExport, string destLocation, bool isOpenFileExport)
        {
            List<DirOrFile> exportItems = new List<DirOrFile>();
            if (isTreeNodeExport)
            {
                // The whole selected folder is exported as one folder item.
                FolderTreeNode selectedNode = this.tvFolders.SelectedNode as FolderTreeNode;
                if (selectedNode != null)
                {
                    exportItems.Add(new DirOrFile(selectedNode.FolderPath, true));
                }
            }
            else
            {
                foreach (DirOrFileItem item in this.lvFiles.SelectedItems)
                {
                    // Shortcuts and unreadable items are left out.
                    if (item.ItemType != FileItemType.ShortCut && (item.FileAttribute & FileAttribute.Readable) == FileAttribute.Readable)
                    {
                        exportItems.Add(new DirOrFile(item.FullPath, item.ItemType == FileItemType.Folder));
                    }
                }
            }
            // No overwrite check for opening a file.
            if (isOpenFileExport)
            {
                return exportItems;
            }
            return this.CheckFilesOnPC(destLocation, exportItems);
        }
        /// <summary>
        /// True only for an exact match with either card root, ignoring case.
        /// </summary>
        private bool IsSDCardRootPath(string path)
        {
            bool sdCard = false;
            if (!string.IsNullOrEmpty(this.device.StorageInfos.Card.RootPath))
            {
                // Exact match ignoring case; a folder below the card root does not count.
                sdCard = string.Compare(this.device.StorageInfos.Card.RootPath, path, true) == 0;
            }
            if (!sdCard && !string.IsNullOrEmpty(this.device.StorageInfos.ExternalCard.RootPath))
            {
                sdCard = string.Compare(this.device.StorageInfos.ExternalCard.RootPath, path, true) == 0;
            }
            return sdCard;
        }
        /// <summary>
        /// Turns the attributes of the tree node or list selection into allowed actions. SD-card
        /// content allows everything; deeper than level 1 adds cut, delete and rename; paste needs
        /// a writable target and a pending copy or files on the clipboard.
        /// </summary>
        private OperationControl CheckOperationControl(bool isTreeViewSelected)
        {
            FileAttribute fileAttribute = 0;
            OperationControl selectedFileState = OperationControl.None;
            FolderTreeNode treeNode = this.tvFolders.SelectedNode as FolderTreeNode;
            if (treeNode == null)
            {
                return selectedFileState;
            }
            bool isSDCard = this.IsSDCardFiles();
            bool writable = false;
            if (isTreeViewSelected)
            {
                // A nested card root only allows export.
                if (this.IsSDCardRootPath(treeNode.FolderPath) && treeNode.Level > 1)
                {
                    selectedFileState |= OperationControl.CanExport;
                    return selectedFileState;
                }
                fileAttribute = treeNode.FileAttribute;
                bool readable = ((fileAttribute & FileAttribute.Readable) == FileAttribute.Readable);
                writable = ((fileAttribute & FileAttribute.Writable) == FileAttribute.Writable);
                // Roots and first-level folders get no cut, delete or rename from the tree.
                if (treeNode.Level > 1)
                {
                    if (isSDCard || (treeNode.FileAttribute & (FileAttribute.Writable | FileAttribute.Readable)) == (FileAttribute.Writable | FileAttribute.Readable))
                    {
                        selectedFileState |= OperationControl.CanCut;
                    }
                    if (writable || isSDCard)
                    {
                        selectedFileState |= (OperationControl.CanDelete | OperationControl.CanRename);
                    }
                }
                // Add needs a writable folder or a card.
                if (writable || isSDCard)
                {
                    selectedFileState |= OperationControl.CanImport;
                }
                // Open, copy and export need a readable folder or a card.
                if (readable || isSDCard)
                {
                    selectedFileState |= (OperationControl.CanOpen | OperationControl.CanCopy | OperationControl.CanExport);
                }
            }
            else
            {
                int selectedCount = this.lvFiles.SelectedItems.Count;
                // With no list selection only Add is possible.
                if (selectedCount == 0)
                {
                    writable = ((treeNode.FileAttribute & FileAttribute.Writable) == FileAttribute.Writable);
                    if (writable || isSDCard)
                    {
                        selectedFileState |= OperationControl.CanImport;
                    }
                }
                else
                {
                    foreach (DirOrFileItem item in this.lvFiles.SelectedItems)
                    {
                        // Readable and writable bits are combined across the selection with OR. An
                        // item with no attributes wipes everything collected so far, so one such
                        // item disables those actions.
                        if (item.ItemType != FileItemType.ShortCut && !Equals(item.FileAttribute, FileAttribute.None))
                        {
                            fileAttribute |= item.FileAttribute;
                        }
                        else if (Equals(item.FileAttribute, FileAttribute.None))
                        {
                            fileAttribute &= item.FileAttribute;
                        }
                    }
                    // Taken from the combined bits of all selected items.
                    bool readable = (fileAttribute & FileAttribute.Readable) == FileAttribute.Readable;
                    writable = (fileAttribute & FileAttribute.Writable) == FileAttribute.Writable;
                    // Cut needs both bits combined, or a card.
                    if (isSDCard || (fileAttribute & (FileAttribute.Writable | FileAttribute.Readable)) == (FileAttribute.Writable | FileAttribute.Readable))
                    {
                        selectedFileState |= OperationControl.CanCut;
                    }
                    // Delete and rename need the write bit, or a card.
                    if (writable || isSDCard)
                    {
                        selectedFileState |= (OperationControl.CanDelete | OperationControl.CanRename);
                    }
                    if (selectedCount > 0)
                    {
                        // Add is decided by the folder's own bits, not the selection's.
                        fileAttribute = treeNode.FileAttribute;
                        writable = ((fileAttribute & FileAttribute.Writable) == FileAttribute.Writable);
                        if (writable || isSDCard)
                        {
                            selectedFileState |= OperationControl.CanImport;
                        }
                    }
                    if (readable || isSDCard)
                    {
                        selectedFileState |= (OperationControl.CanCopy | OperationControl.CanExport);
                        // Open needs exactly one selected item.
                        if (selectedCount == 1)
                        {
                            selectedFileState |= OperationControl.CanOpen;
                        }
                    }

                }
            }
            // Paste needs a pending device copy or files on the clipboard.
            if ((this.copyFiles != null) || (DragDropHelper.Instance.GetClipboardFiles() != null))
            {
                // The bits last checked above decide whether the target can be written.
                if (writable || isSDCard)
                {
                    selectedFileState |= OperationControl.CanPaste;
                }
            }
            return selectedFileState;
        }
        /// <summary>
        /// Flags are tested with (value &amp; flag) == flag, so each must stay a distinct bit.
        /// </summary>
        [Flags]
        private enum OperationControl
        {
            None = 0,
            CanOpen = 0x01,
            CanDelete = 0x02,
            CanRename = 0x04,
            CanCopy = 0x08,
            CanCut = 0x10,
            CanPaste = 0x20,
            CanImport = 0x40,
            CanExport = 0x80
        }
        /// <summary>
        /// Prefix match with the card root paths, so any folder under a card counts.
        /// </summary>
        private bool IsSDCardFiles()
        {
            bool isSDCard = false;
            FolderTreeNode treeNode = this.tvFolders.SelectedNode as FolderTreeNode;
            if (treeNode != null)
            {
                if (!string.IsNullOrEmpty(this.device.StorageInfos.Card.RootPath))
                {
                    // For example, "/storage/sdcard0/DCIM" with card root "/storage/sdcard0"
                    // counts as card content; the comparison is case-sensitive.
                    isSDCard = treeNode.FolderPath.StartsWith(this.device.StorageInfos.Card.RootPath);
                }
                if (!isSDCard && !string.IsNullOrEmpty(this.device.StorageInfos.ExternalCard.RootPath))
                {
                    // The external card is checked only when the first card did not match.
                    isSDCard = treeNode.FolderPath.StartsWith(this.device.StorageInfos.ExternalCard.RootPath);
                }
            }
            return isSDCard;
        }
        /// <summary>
        /// Drops sources whose name already exists at the PC destination unless the user agrees to
        /// overwrite. Returns null for a missing destination or if the form closes while asking.
        /// </summary>
        private List<DirOrFile> CheckFilesOnPC(string destPath, List<DirOrFile> sourceDirOrFiles)
        {
            // A missing destination gives null.
            if (string.IsNullOrEmpty(destPath) || !Directory.Exists(destPath))
            {
                return null;
            }
            try
            {
                // The destination is listed once for all checks.
                string[] paths = Directory.GetFileSystemEntries(destPath);
                List<DirOrFile> temp = new List<DirOrFile>(paths.Length);
                bool overwrite = true;
                foreach (DirOrFile item in sourceDirOrFiles)
                {
                    overwrite = true;
                    // The check compares names only.
                    if (this.CheckFileName(item.Path, paths))
                    {
                        if (CopyFileConfirmForm.ShouldShow)
                        {
                            string text = string.Empty;
                            if (item.IsFolder)
                            {
                                text = string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), Global.GetFileName(item.Path));
                            }
                            else
                            {
                                text = string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), Global.GetFileName(item.Path));
                            }
                            using (copyFileConfirmForm = new CopyFileConfirmForm(text, true))
                            {
                                // The "apply to all" box shows only for several sources.
                                copyFileConfirmForm.ShowCheckBox = sourceDirOrFiles.Count > 1;
                                overwrite = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                if (this.isFormClosing)
                                {
                                    // The choice is reset before returning.
                                    CopyFileConfirmForm.ShouldShow = true;
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            // The choice stored by the confirm form is reused.
                            overwrite = CopyFileConfirmForm.ShouldOverwrite;
                        }
                    }
                    if (overwrite)
                    {
                        temp.Add(item);
                    }
                }
                // Resets "apply to all" for the next operation.
                CopyFileConfirmForm.ShouldShow = true;
                return temp;
            }
            catch (Exception er)
            {
                Trace.WriteLine("<FileMainPage> CheckFilesOnPC error: " + er.Message);
                Trace.WriteLine(er.StackTrace);
            }
            // An error gives an empty list, so nothing is exported.
            return new List<DirOrFile>();
        }
        private bool CheckFileName(string path, string[] paths)
        {
            // Names are compared ignoring case, so a folder clashes with a file of the same name
            // too.
            string fileName = Global.GetFileName(path);
            foreach (string item in paths)
            {
                if (string.Compare(Global.GetFileName(item), fileName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        private void RenameStart(bool treeNodeRename, bool fromF2)
        {
            if (treeNodeRename)
            {
                FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
                if (node != null)
                {
                    // Marks the tree as editing so the tree menu does not open during the edit.
                    this.isTreeNodeEditing = true;
                    node.BeginEdit();
                }
            }
            else
            {
                int curSelItem = -1;
                if (!fromF2)
                {
                    // A menu rename targets the item under the spot where the menu opened.
                    curSelItem = this.lvFiles.IndexFromPoint(this.lvFiles.PointToClient(this.menuOpenPoint));
                }
                DirOrFileItem item = null;
                if (curSelItem > -1)
                {
                    item = this.lvFiles.Items[curSelItem] as DirOrFileItem;
                }
                else
                {
                    // F2, or no item under the cursor, uses the selected item.
                    item = this.lvFiles.SelectedItem as DirOrFileItem;
                }
                if (item != null)
                {
                    // Opens the name editor; the result goes through clvFiles_AfterLabelEdit.
                    item.ShowEditor();
                }
            }
        }
        private void UpdateButtonState(bool searching)
        {
            // Permissions are taken from the tree folder.
            OperationControl operationCtrl = this.CheckOperationControl(true);
            this.edtLocation.Enabled = !searching;
            // New Folder is off during a search and while results are shown.
            this.btnNewFolder.Enabled = !this.isSearchView && !searching;
            this.pbProgress.Visible = searching;
            this.btnImport.Enabled = !this.isSearchView && !searching && (operationCtrl & OperationControl.CanImport) == OperationControl.CanImport;
            // Export and Delete also need a list selection.
            this.btnExport.Enabled = !searching && (operationCtrl & OperationControl.CanExport) == OperationControl.CanExport && this.lvFiles.SelectedItems.Count > 0;
            this.btnDelete.Enabled = !searching && (operationCtrl & OperationControl.CanDelete) == OperationControl.CanDelete && this.lvFiles.SelectedItems.Count > 0;
        }
        /// <summary>
        /// Handles a path typed into the location box: "\\" goes to the first root; a path with a
        /// name goes to its parent folder and opens the named item; failure restores the previous
        /// selection.
        /// </summary>
        public void OpenFileorDirLocation()
        {
            this.curSelectedItem = this.tvFolders.SelectedNode as FolderTreeNode;
            string filePath = this.edtLocation.Text.Trim();
            // Characters invalid in a path show a message and stop.
            if (this.IsInvalidFilePath(filePath))
            {
                this.ShowInvalidMessageBox(filePath);
                return;
            }
            // Last segment of the typed path; a trailing separator leaves it empty.
            string Text = Global.GetFileName(filePath);
            FolderTreeNode node = null;
            string folderpath = string.Empty;
            // Only the platform separator alone counts as the root input.
            bool isRootPathInput = string.Compare(Path.DirectorySeparatorChar.ToString(),filePath,true) == 0;
            if (isRootPathInput)
            {
                // The first root in the tree is used.
                node = this.tvFolders.Nodes[0] as FolderTreeNode;
                if (node != null)
                {
                    this.ShowDirectoriesAndFiles(node);
                    return;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    // A path with a name goes to its parent folder first.
                    folderpath = Global.GetDirectoryName(filePath);
                }
                else
                {
                    folderpath = filePath;
                }
                // Walks and lists each level, selecting as it goes.
                node = FindTreeNode(folderpath);
            }
            if (node == null)
            {
                this.ShowInvalidMessageBox(filePath);
            }
            else
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    // Opens the named item in the listed folder.
                    this.Open(filePath);
                }
                // Mark state follows the found folder.
                isMarked = FindXmlNodeBySourcePath(node.FolderPath, false, FileItemType.Folder);
                if (isMarked)
                {
                    this.btnMark.BackgroundSkin = "btnUnMark";
                }
                else
                {
                    this.btnMark.BackgroundSkin = "btnMark";
                }
            }
        }
        private void Open(string filePath)
        {
            bool isOpened = false;
            foreach (DirOrFileItem item in this.lvFiles.Items)
            {
                // Names are compared ignoring case.
                if (!string.IsNullOrEmpty(filePath) && item != null && string.Compare(item.Text, Global.GetFileName(filePath), true) == 0)
                {
                    isOpened = true;
                    item.Selected = true;
                    // Opens it as a double-click would.
                    this.tsmOpen_Click(null, null);
                    break;
                }
            }
            if (!isOpened)
            {
                this.ShowInvalidMessageBox(filePath);
                // The location box goes back to the previous folder's path, preferring its stored
                // real path.
                edtLocation.Text = (this.curSelectedItem != null) ? (string.IsNullOrEmpty(curSelectedItem.RealPath) ? this.curSelectedItem.FullPath : curSelectedItem.RealPath) : filePath;
            }
        }
        /// <summary>
        /// Walks a display path such as "SD Card\\DCIM" from the root nodes by Text, ignoring case,
        /// listing folders on the way so their children exist. isFromMarked lists only empty levels
        /// and the last one.
        /// </summary>
        private FolderTreeNode FindTreeNode(string filePath, bool SelectedTreeNode = true, bool ShowDirectoryAndFiles = true, bool isFromMarked = false)
        {
            bool isFirst = false;
            FolderTreeNode rearchTreeNode = null;
            StringBuilder locationPath = new StringBuilder();
            // No segments means the root.
            if (this.SplitPath(filePath).Length < 1)
            {//just root
                // For example, "\\" lists the first root.
                this.ShowDirectoriesAndFiles(this.tvFolders.Nodes[0] as FolderTreeNode, true);
                return this.tvFolders.Nodes[0] as FolderTreeNode;
            }
            else
            {
                string[] curPaths = SplitPath(filePath);
                for (int i = 0; i < curPaths.Length; i++)
                {
                    string curPath = curPaths[i];
                    locationPath.Append(curPath);
                    if (!isFirst)
                    {
                        // for root.
                        isFirst = true;
                        // The first segment is matched against the root node texts.
                        rearchTreeNode = this.GetFolderTreeNode(tvFolders.Nodes, curPath);
                    }
                    else
                    {
                        if (rearchTreeNode == null)
                        {
                            return null;
                        }
                        // A level with no children is listed first so its children exist.
                        if (rearchTreeNode.Nodes.Count <= 0 && isFromMarked)
                        {
                            this.ShowDirectoriesAndFiles(rearchTreeNode, SelectedTreeNode);
                        }
                        // Each later segment is matched among the child nodes.
                        rearchTreeNode = GetFolderTreeNode(rearchTreeNode.Nodes, curPath);
                    }
                    if (!isFromMarked)
                    {
                        if (rearchTreeNode != null && ShowDirectoryAndFiles)
                        {
                            // Each level found is listed on the way.
                            this.ShowDirectoriesAndFiles(rearchTreeNode, SelectedTreeNode);
                        }
                    }
                    else if (rearchTreeNode != null && i == curPaths.Length - 1)
                    {
                        // From a mark, the last level is always listed.
                        this.ShowDirectoriesAndFiles(rearchTreeNode, SelectedTreeNode);
                    }
                    locationPath.Append(Path.DirectorySeparatorChar);
                }
            }
            return rearchTreeNode;
        }

        public string[] SplitPath(string fileOrDirName)
        {
            // For example, "SD Card\\DCIM/" gives "SD Card" and "DCIM"; empty parts are dropped.
            return fileOrDirName.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        }
        private FolderTreeNode GetFolderTreeNode(GTreeNodeCollection nodes, string PathCaption)
        {
            FolderTreeNode retNode = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                retNode = nodes[i] as FolderTreeNode;
                // The first node whose text matches ignoring case wins.
                if (retNode != null && string.Compare(retNode.Text, PathCaption, true) == 0)
                {
                    return retNode;
                }
            }
            return null;
        }
        private void ShowInvalidMessageBox(string filePath)
        {
            if (this.curSelectedItem != null)
            {
                // The saved selection is restored.
                this.tvFolders.SelectedNode = this.curSelectedItem;
            }
            MsgBox.ShowInfo(string.Format(ML.GetText("INF_InvalidPath", "TunesGO can't find '{0}'. Please check the spelling and try again."), filePath));
            // The typed text stays in the box for correction.
            edtLocation.Text = filePath;
        }
        private bool IsInvalidFilePath(string fileName)
        {
            // Null counts as invalid.
            return fileName == null || fileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }
        public void ViewChange(bool iconView)
        {
            // Layout, colours and the stored view type change together.
            ShowViewMode(iconView);
            SetViewItemColor(iconView);
            SaveNodeViewType(iconView);
        }
        private void SetViewItemColor(bool isIcon)
        {
            if (isIcon)
            {
                this.lvFiles.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
                this.lvFiles.FrameSelectionFillColor = Global.FrameSelectionFillColor;
                // Icon view uses the icon highlight colours for every state.
                this.lvFiles.HighlightBackColor = this.lvFiles.HighlightNoFocusBackColor =
                    this.lvFiles.HotlightBackColor = Global.IconHotlightBackColor;
                this.lvFiles.HighlightNoFocusForeColor = this.lvFiles.HotlightForeColor =
                    this.lvFiles.HighlightForeColor = Global.IconHighlightForeColor;
            }
            else
            {
                // Details view gets grid lines and the normal colours.
                lvFiles.GridLines = ListViewGridLines.Both;
                lvFiles.GridLinesColor = Global.GridLinesColor;
                lvFiles.HighlightBackColor = Global.HighlightBackColor;
                lvFiles.HotlightBackColor = Global.HotlightBackColor;
                lvFiles.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
                lvFiles.HighlightForeColor = Global.HighlightForeColor;
                lvFiles.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
                lvFiles.HotlightForeColor = Global.HotlightForeColor;
            }
        }
        private void ShowViewMode(bool isIconView)
        {
            if (isIconView)
            {
                this.lvFiles.View = View.LargeIcon;
                // Icon view hides the header.
                this.lvFiles.HeaderStyle = ColumnHeaderStyle.None;
            }
            else
            {
                this.lvFiles.View = View.Details;
                // Details view shows clickable headers for sorting.
                this.lvFiles.HeaderStyle = ColumnHeaderStyle.Clickable;
            }
        }
        public void SaveNodeViewType(bool isIconView)
        {
            FolderTreeNode currentNode = this.tvFolders.SelectedNode as FolderTreeNode;
            if (currentNode != null)
            {
                // The choice is stored on the selected folder node.
                currentNode.IconlView = isIconView;
            }
        }
        /// <summary>
        /// Expands the tree along a device path. The path is split into ancestors up to a root, and
        /// each level is expanded synchronously.
        /// </summary>
        private FolderTreeNode LoadShortCutTreeNode(string shortCutPath)
        {
            if (string.IsNullOrEmpty(shortCutPath))
            {
                return null;
            }
            // Expands below load subfolders synchronously.
            this.isShortCutExpanding = true;
            Stack<string> pathStack = new Stack<string>();
            this.BuildPathStack(shortCutPath, pathStack);
            // The root is found by its folder path.
            foreach (FolderTreeNode node in this.tvFolders.Nodes)
            {
                if (string.Compare(node.FolderPath, pathStack.Peek(), true) == 0)
                {
                    // Expands down from that root.
                    return this.ExpandNode(node, pathStack);
                }
            }
            return null;
        }
        /// <summary>
        /// Pushes the path and each parent, stopping at "/" or at the card root. "/a/b" pushes
        /// "/a/b", "/a", "/" so that Peek gives the root.
        /// </summary>
        private void BuildPathStack(string path, Stack<string> pathStack)
        {
            pathStack.Push(path);
            // Stops at "/" or at the card root.
            if (path.Length <= 1 || string.Compare(path, this.device.StorageInfos.Card.RootPath, true) == 0)
            {
                return;
            }
            int pos = path.LastIndexOf('/');
            // For example, "/a" gives "/".
            if (pos == 0)
            {
                path = path.Substring(0, 1);
            }
            else
            {
                // For example, "/a/b" gives "/a".
                path = path.Substring(0, pos);
            }
            this.BuildPathStack(path, pathStack);
        }
        private FolderTreeNode ExpandNode(FolderTreeNode node, Stack<string> pathStack)
        {
            // Only the root was left, so it is the target.
            if (pathStack.Count == 1)
            {
                return node;
            }
            // Expanding reads subfolders at once because isShortCutExpanding is set.
            node.Expand();
            // The current level is removed so Peek gives the next one.
            pathStack.Pop();
            foreach (FolderTreeNode subNode in node.Nodes)
            {
                // Compared ignoring case.
                if (string.Compare(subNode.FolderPath, pathStack.Peek(), true) == 0)
                {
                    if (pathStack.Count == 1)
                    {
                        return subNode;
                    }
                    return this.ExpandNode(subNode, pathStack);
                }
            }
            // No child matched the path.
            return null;
        }
        /// <summary>
        /// Records where the menu opened, for rename at the cursor. Items are enabled from
        /// permissions. Open, Rename and Mark need exactly one selected list item; files directly
        /// at a storage root cannot be marked.
        /// </summary>
        private void fileMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The tree menu does not open while a node is being renamed.
            if (this.fileMenu.Tag == this.tvFolders && this.isTreeNodeEditing)
            {
                e.Cancel = true;
                return;
            }
            // Saved for the rename at the cursor.
            this.menuOpenPoint = Control.MousePosition;
            bool isFomeTreeView = this.fileMenu.Tag == this.tvFolders;
            OperationControl operationCtrl = this.CheckOperationControl(isFomeTreeView);
            if (isFomeTreeView)
            {
                this.tsmOpen.Enabled = false;
                this.tsmMark.Enabled = false;
            }
            else
            {
                tsmOpen.Visible = toolStripSeparator1.Visible = true;
                // From the list, Mark follows Open permission.
                this.tsmMark.Enabled =
                this.tsmOpen.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanOpen) == OperationControl.CanOpen;
            }
            tsmCopy.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanCopy) == OperationControl.CanCopy;
            tsmCut.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanCut) == OperationControl.CanCut;
            tsmPaste.Enabled = !this.isSearching && !this.isSearchView && (operationCtrl & OperationControl.CanPaste) == OperationControl.CanPaste;
            tsmRename.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanRename) == OperationControl.CanRename;
            tsmDelete.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanDelete) == OperationControl.CanDelete;
            tsmExport.Enabled = !this.isSearching && (operationCtrl & OperationControl.CanExport) == OperationControl.CanExport;
            // Open, Rename and Mark need exactly one selected item.
            if (this.lvFiles.SelectedItems.Count > 1 || this.lvFiles.SelectedItems.Count <= 0)
            {
                tsmOpen.Enabled = false;
                tsmRename.Enabled = false;
                tsmMark.Enabled = false;
            }
            else
            {
                var selectItem = this.lvFiles.SelectedItem as DirOrFileItem;
                // Folders can be marked at any level.
                if (selectItem.ItemType != FileItemType.Folder)
                {
                    // Files placed directly at a storage root or in UDisk cannot be marked.
                    if (selectItem.FullPath == Device.FileManager.Path.Combine(this.device.StorageInfos.Memory.RootPath, selectItem.Text) ||
                        selectItem.FullPath == Device.FileManager.Path.Combine(this.device.StorageInfos.Card.RootPath, selectItem.Text) ||
                        selectItem.FullPath == Device.FileManager.Path.Combine(this.device.StorageInfos.ExternalCard.RootPath, selectItem.Text) ||
                        selectItem.FullPath == Device.FileManager.Path.Combine(Device.FileManager.Path.Combine(this.device.StorageInfos.Card.RootPath, "UDisk"), selectItem.Text))
                    {
                        this.tsmMark.Enabled = false;
                    }
                }
                // Shows UnMark when the item already has a mark.
                if (FindXmlNodeBySourcePath(selectItem.FullPath, false, selectItem.ItemType))
                {
                    this.tsmMark.Text = ML.GetText("INF_UnMark", "UnMark");
                }
                else
                {
                    this.tsmMark.Text = ML.GetText("INF_Mark", "Mark");
                }
            }
        }
        private void PasteToPC(string destLocation, bool isMobileDeviceFileCut)
        {
            // The callback may arrive off the UI thread.
            this.SafeInvoke(new DPasteToPC(this.OnPasteToPC), destLocation, isMobileDeviceFileCut);
        }
        /// <summary>
        /// Signature used to run a paste to the PC on the UI thread.
        /// </summary>
        private delegate void DPasteToPC(string destLocation, bool isMobileDeviceFileCut);
        private void OnPasteToPC(string destLocation, bool isMobileDeviceFileCut)
        {
            // Nothing to export without a pending list.
            if (this.copyFiles != null && this.copyFiles.Count > 0)
            {
                this.openFileName = string.Empty;
                // The export type follows whether the pending list is a cut.
                this.ExportFiles(destLocation, false, isMobileDeviceFileCut ? ExportType.CutToPC : ExportType.CopyToPC);
            }
        }
        /// <summary>
        /// Fills copyFiles from the tree node or the readable non-shortcut list items. For a cut it
        /// also records the folder nodes to remove and the folder whose buffer must be updated
        /// after the move.
        /// </summary>
        private void CreateCopyList(bool isFileCopy, bool isFromTreeView)
        {
            this.isFileCopy = isFileCopy;
            bool isSDCard = this.IsSDCardFiles();
            // Replaces any earlier pending list.
            this.copyFiles = new List<FileCopyData>();
            // Cut data is reset first.
            this.cutNodes = null;
            this.needUpdateBufferNodeAfterCut = null;
            if (!isFileCopy)
            {
                this.cutNodes = new List<FolderTreeNode>();
            }
            if (isFromTreeView)
            {
                FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
                if (!isFileCopy)
                {
                    // Read before the null check below; for a null node this line throws first.
                    this.needUpdateBufferNodeAfterCut = node.Parent as FolderTreeNode;
                }
                if (node != null)
                {
                    // A folder from the tree is recorded with size 0.
                    this.copyFiles.Add(new FileCopyData(node.Text, node.FolderPath, 0, node.ModifyTime, true));
                    if (!isFileCopy)
                    {
                        this.cutNodes.Add(node);
                    }
                }
            }
            else
            {
                if (!isFileCopy)
                {
                    // A list cut's source folder is the selected folder.
                    this.needUpdateBufferNodeAfterCut = this.tvFolders.SelectedNode as FolderTreeNode;
                }
                foreach (DirOrFileItem item in this.lvFiles.SelectedItems)
                {
                    if (item.ItemType != FileItemType.ShortCut && (item.FileAttribute & FileAttribute.Readable) == FileAttribute.Readable)
                    {
                        this.copyFiles.Add(new FileCopyData(item.Text, item.FullPath, item.FileSize, item.ModifyTime, item.ItemType == FileItemType.Folder));
                        // Cut folders with tree nodes are recorded for removal.
                        if (!isFileCopy && item.ItemType == FileItemType.Folder && item.TreeNode != null)
                        {
                            this.cutNodes.Add(item.TreeNode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Files on the system clipboard are imported from the PC. Otherwise the internal copy or
        /// cut list is moved or copied on the device into the current folder.
        /// </summary>
        private void PasteFiles()
        {
            // Files on the system clipboard take priority over the device list.
            string[] filePaths = DragDropHelper.Instance.GetClipboardFiles();
            if (filePaths != null)
            {
                // Imported from the PC as a clipboard paste.
                this.ImportFiles(filePaths, true);
            }
            else
            {
                if (this.copyFiles != null && this.copyFiles.Count > 0)
                {
                    string destPath = string.Empty;
                    Dictionary<FileCopyData, string> copyFilesDic = new Dictionary<FileCopyData, string>();
                    // Pairs each source with its target and returns false when the paste must
                    // stop.
                    if (CheckCopySource(copyFilesDic, out destPath))
                    {
                        if (copyFilesDic.Count > 0)
                        {
                            this.ShowTransferProgressWindow(true);
                            // Copies or moves on the device into the destination.
                            this.moveFileTask = new MoveFileTask(copyFilesDic, destPath, this.device, this.cutNodes, this.isFileCopy);
                            this.moveFileTask.ProgressChanged += this.transferingMask_TransferProgressChanged;
                            this.moveFileTask.StatusTextChangedEvent += this.transferingMask_TransferContentChanged;
                            this.moveFileTask.Completed += this.MovingFile_Completed;
                            // Attaches the task to the overlay and starts it.
                            this.transferingMask_AsscionTask(this.moveFileTask);
                        }
                    }
                }
            }
            // Resets "apply to all" for the next operation.
            CopyFileConfirmForm.ShouldShow = true;
        }
        private void MovingFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            // After a cut the pending list is used up.
            if (!this.isFileCopy)
            {
                this.copyFiles = null;
            }
            // A paste that moved nothing only hides the overlay.
            if (this.moveFileTask.MovedFiles.Count > 0)
            {
                FolderTreeNode node = null;
                // When a mark is selected, the real folder is found by its display path.
                if (tvFolders.SelectedNode.Parent != null && this.tvFolders.SelectedNode.ParentNode.Name == markTreeNodeName)
                {
                    node = this.FindTreeNode(((FolderTreeNode)tvFolders.SelectedNode).RealPath, false, false, false);
                }
                else
                {
                    node = this.tvFolders.SelectedNode as FolderTreeNode;
                }
                if (node != null)
                {
                    // Adds the pasted entries to the folder cache and returns the new ones for the
                    // list.
                    List<FileInfoBufferData> newAddedData = node.ImportedUpdateBuffer(this.moveFileTask.MovedFiles);
                    if (newAddedData != null)
                    {
                        this.lvFiles.BeginUpdate();
                        foreach (FileInfoBufferData data in newAddedData)
                        {
                            this.lvFiles.Items.Add(new DirOrFileItem(this.device, data));
                        }
                        this.lvFiles.EndUpdate();
                    }
                    // A pasted folder makes the target expandable, unless it is a mark node.
                    if (this.moveFileTask.FolderPasted)
                    {
                        if (tvFolders.SelectedNode.Parent == null || tvFolders.SelectedNode.ParentNode.Name != markTreeNodeName)
                        {
                            node.HasChildren = true;
                        }
                    }
                }
                // Folders cut successfully leave the tree and history.
                if (!this.isFileCopy && this.moveFileTask.CutSucceedTreeNodes != null && this.moveFileTask.CutSucceedTreeNodes.Count > 0)
                {
                    this.tvFolders.BeginUpdate();
                    foreach (FolderTreeNode cutNode in this.moveFileTask.CutSucceedTreeNodes)
                    {
                        cutNode.Remove();
                    }
                    // The source folder cannot be expanded once empty.
                    if (this.needUpdateBufferNodeAfterCut != null && this.needUpdateBufferNodeAfterCut.Nodes.Count == 0)
                    {
                        this.needUpdateBufferNodeAfterCut.HasChildren = false;
                    }
                    this.tvFolders.EndUpdate();
                    this.DeleteTreeNodeInStack(this.moveFileTask.CutSucceedTreeNodes);
                }
                if (this.needUpdateBufferNodeAfterCut != null)
                {
                    // The source folder's cache drops the moved entries.
                    this.needUpdateBufferNodeAfterCut.DeleteBufferAfterCut(this.moveFileTask.MovedOriginFiles);
                }
            }
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                // The overlay is hidden whatever the result.
                this.ShowTransferProgressWindow(false);
                this.UseWaitCursor = false;
            }));
        }
        /// <summary>
        /// Pairs each source with a target path in copyFilesDic. Moving into the same folder does
        /// nothing and clears the list. Pasting a folder into itself or its child is refused.
        /// Copying into the same folder renames to "Copy of …".
        /// </summary>
        private bool CheckCopySource(Dictionary<FileCopyData, string> copyFilesDic, out string destPath)
        {
            // The destination is the selected tree folder.
            destPath = (this.tvFolders.SelectedNode as FolderTreeNode).FolderPath;
            if (this.copyFiles == null)
            {
                return false;
            }
            // The trailing slash lets the child check below compare whole path parts.
            string destPath2 = destPath + "/";
            bool sameFolder = false;
            if (this.copyFiles.Count > 0)
            {
                if (this.device.DeviceInfo.OSPlatform != MobilePlatformID.WindowsPhone)
                {
                    // Only the first source is checked; for example "/sdcard/DCIM/a.jpg" into
                    // "/sdcard/DCIM" counts as the same folder.
                    sameFolder = Global.GetDirectoryName(this.copyFiles[0].Path).Replace('\\', '/') == destPath;
                }
                else
                {
                    sameFolder = Global.GetDirectoryName(this.copyFiles[0].Path) == destPath;
                }
            }
            // Moving into the same folder does nothing.
            if (sameFolder && !this.isFileCopy)
            {
                this.copyFiles = null;
                return false;
            }
            bool overwrite = true;
            foreach (FileCopyData item in this.copyFiles)
            {
                string fileCopyName = Global.GetFileName(item.Path);
                // A slash is added to both sides so "/a/b" refuses "/a/b/c" but not "/a/bc".
                if (destPath2.Contains(item.Path + "/"))
                {
                    string errText = string.Empty;
                    if (this.isFileCopy)
                    {
                        errText = ML.GetText("INF_CannotCopy", "Can not copy to child directory!");
                    }
                    else
                    {
                        errText = ML.GetText("INF_CannotMove", "Can not move to child directory!");
                    }
                    MsgBox.ShowError(errText);
                    return false;
                }
                overwrite = true;
                // By default the target is the source path.
                string destFilePath = item.Path;
                foreach (DirOrFileItem dirItem in this.lvFiles.Items)
                {
                    if (string.Compare(dirItem.Text, fileCopyName, true) == 0)
                    {
                        string text = string.Empty;
                        if (dirItem.ItemType == FileItemType.File)
                        {
                            text = string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), dirItem.Text);                            
                        }
                        else if(dirItem.ItemType == FileItemType.Folder)
                        {
                            text = string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), dirItem.Text);
                        }
                        // Copies into the same folder are renamed rather than asked about.
                        if (sameFolder)
                        {
                            // The name is turned into "Copy of …" until it no longer clashes.
                            destFilePath = this.GetFileCopyNameByListView(destFilePath);
                            break;
                        }
                        else if (CopyFileConfirmForm.ShouldShow)
                        {
                            // File prompts show "apply to all" only for several sources; folder
                            // prompts always get true.
                            using (copyFileConfirmForm = new CopyFileConfirmForm(text, dirItem.ItemType == FileItemType.File ? this.copyFiles.Count > 1 : true))
                            {
                                overwrite = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                if (this.isFormClosing)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The choice stored by the confirm form is reused.
                            overwrite = CopyFileConfirmForm.ShouldOverwrite;
                        }
                        break;
                    }
                }
                // Only sources the user agreed to are pasted.
                if (overwrite)
                {
                    copyFilesDic.Add(item, destFilePath);
                }
            }
            return true;
        }
        /// <summary>
        /// Adds "Copy of " again while the name is taken: "x" gives "Copy of x", then "Copy of Copy
        /// of x".
        /// </summary>
        private string GetFileCopyNameByListView(string dirOrFile)
        {
            // Returns the bare name, without its folder.
            dirOrFile = this.copyOfstring + " " + Global.GetFileName(dirOrFile);
            bool issame = false;
            foreach (DirOrFileItem item in this.lvFiles.Items)
            {
                // Names are compared ignoring case.
                if (string.Compare(item.Text, dirOrFile, true) == 0)
                {
                    issame = true;
                    break;
                }
            }
            if (issame)
            {
                return this.GetFileCopyNameByListView(dirOrFile);
            }
            else
            {
                return dirOrFile;
            }
        }
        /// <summary>
        /// Overlay shown during transfers. It is created once at the page's size and reset to 0%
        /// each time it is shown. Calls are ignored while the page is hidden or disposed.
        /// </summary>
        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            // Ignored while hidden or disposed.
            if (!this.Visible || this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (!visible)
            {
                // Hiding resets the cursor.
                this.UseWaitCursor = false;
            }
            if (visible)
            {
                if (this.transferingMask == null)
                {
                    // Created once, with the buttons choice of the first call.
                    this.transferingMask = new TransferProgressControl(hideButtons);
                    this.transferingMask.CancelEventHandler += this.transferingMask_CancelEventHandler;
                    this.transferingMask.Parent = this;
                    // Sized to the page when created.
                    this.transferingMask.SetBounds(0, 0, this.Width, this.Height);
                }
                // Each show starts at 0%.
                this.transferingMask.ProgressPercentage = 0;
                this.transferingMask.Show();
                this.transferingMask.BringToFront();
                this.UseWaitCursor = false;
            }
            else
            {
                if (this.transferingMask != null)
                {
                    this.transferingMask.Hide();
                    this.UseWaitCursor = false;
                }
            }
        }
        private void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // Hides the overlay only after a cancel was really made.
            if (transferingMask.IsCanceled)
            {
                this.ShowTransferProgressWindow(false);
            }
        }
        public void transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is applied on the UI thread.
            base.SafeInvoke(new ProgressChangedEventHandler(this.OnTransferProgressChanged), sender, e);
        }
        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.transferingMask != null)
            {
                this.transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }
        public void transferingMask_TransferContentChanged(string content)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                if (this.transferingMask != null)
                {
                    // Shows the task's status text.
                    this.transferingMask.ProgressInfo = content;
                }
            }));
        }
        public void transferingMask_AsscionTask(IAsyncTask task)
        {
            if (this.transferingMask != null)
            {
                // The overlay is told which task it shows.
                this.transferingMask.Task = task;
            }
            // The page's file tasks start here, once their handlers are attached.
            task.Start();
        }

        private void deleteMarkMenu_Opening(object sender, CancelEventArgs e)
        {
            // The tree menu opens only over a mark node.
            if(this.mouseOverMarkNode == null)
            {
                e.Cancel = true;
                return;
            }
        }

        private void tvFolders_MouseDown(object sender, MouseEventArgs e)
        {
            // The node under the mouse press is looked up.
            FolderTreeNode node = tvFolders.GetNodeAt(new Point(e.X, e.Y)) as FolderTreeNode;
            // Only a child of the Marks root counts.
            if (node != null && node.Parent != null && node.ParentNode.Name == markTreeNodeName)
            {
                mouseOverMarkNode = node;
            }
            else
            {
                mouseOverMarkNode = null;
            }
        }
        private delegate void ShowMaskDelegate(bool visiable);
        /// <summary>
        /// Sorts list items by one column in the clicked direction.
        /// </summary>
        private class ListViewComparer : IComparer
        {
            int sortColumIndex;
            SortOrder sortOrder;
            public ListViewComparer(int sortColumIndex, SortOrder sortOrder)
            {
                this.sortColumIndex = sortColumIndex;
                this.sortOrder = sortOrder;
            }
            /// <summary>
            /// Column indexes follow the designer order of Name, Size, Type, Modify time.
            /// </summary>
            public int Compare(object x, object y)
            {
                int result;
                DirOrFileItem itemXD = (DirOrFileItem)x;
                DirOrFileItem itemYD = (DirOrFileItem)y;
                switch (sortColumIndex)
                {
                    case 0:
                        // Names are compared ignoring case.
                        result = string.Compare(itemXD.Text, itemYD.Text, true);
                        break;
                    case 1:
                        // Sizes are compared as numbers.
                        result = (itemXD.FileSize).CompareTo(itemYD.FileSize);
                        break;
                    case 2:
                        // Type texts are compared with case.
                        result = string.Compare(itemXD.TypeText, itemYD.TypeText);
                        break;
                    case 3:
                        // Times are compared in order.
                        result = (itemXD.ModifyTime).CompareTo(itemYD.ModifyTime);
                        break;
                    default:
                        result = 0;
                        break;
                }
                // Any direction other than Ascending reverses the result.
                if (this.sortOrder != SortOrder.Ascending)
                    result = -result;
                return result;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is disposed only when the designer components exist.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                this.runTimer.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Components Definition
        private System.ComponentModel.IContainer components;
        private DORLAVIO.Ctrls.GPhotoView lvFiles;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdName;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdType;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdModifyTime;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem hdSize;
        private GTreeView tvFolders;
        private GSplitter splLeft;
        private ContextMenuStrip fileMenu;
        private ToolStripMenuItem tsmRename;
        private ToolStripMenuItem tsmCopy;
        private ToolStripMenuItem tsmCut;
        private ToolStripMenuItem tsmPaste;
        private DORLAVIO.Ctrls.GPanel pBottom;
        private DORLAVIO.Ctrls.GLabel labSelectedCount;
        private ToolStripMenuItem tsmExport;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmDelete;
        private ContextMenuStrip importMenu;
        private ToolStripMenuItem tsmAddFile;
        private ToolStripMenuItem tsmAddFolder;
        private ToolStripMenuItem tsmOpen;
        private ContextMenuStrip viewMenu;
        private ToolStripMenuItem tsmIconView;
        private ToolStripMenuItem tsmDetailView;
        private ImageList smallThumbs;
        private DORLAVIO.Ctrls.GPanel pButtons;
        private DORLAVIO.Ctrls.GPanel pnlTools;
        private DORLAVIO.Ctrls.GPanel plTreeView;
        private DORLAVIO.Ctrls.GButton btnIconView;
        private DORLAVIO.Ctrls.GButton btnDetailsView;
        private DORLAVIO.Ctrls.GButton btnRefresh;
        private DORLAVIO.Ctrls.GButton btnDelete;
        private DORLAVIO.Ctrls.GButton btnNewFolder;
        private DORLAVIO.Ctrls.GButton btnExport;
        private DORLAVIO.Ctrls.GButton btnImport;
        private DORLAVIO.Ctrls.GProgressBar pbProgress;
        private DORLAVIO.Ctrls.GButton btnForward;
        private DORLAVIO.Ctrls.GButton btnBack;
        private DORLAVIO.Ctrls.GButton btnMark;
        private DORLAVIO.Ctrls.GEdit edtLocation;
        protected SearchControl searchText;
        private ToolStripMenuItem tsmRefresh;
        private ToolStripMenuItem tsmMark;
        private ToolStripMenuItem tsmNewFolder;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem tsmUnMark;
        private DORLAVIO.Forms.WSSkinImageList wsTreeImageList;
        private ImageList treeImageList;
        private DORLAVIO.Ctrls.GPanel pnlNoRight;
        private DORLAVIO.Ctrls.GLabel gLabel1;
        private ContextMenuStrip deleteMarkMenu;
        private ToolStripMenuItem tsmDeleteMark;
        private DORLAVIO.Ctrls.GImage imghLine;
        /// <summary>
        /// Builds the controls and layout; OnLoad later replaces the list and tree colours, and the
        /// tree's context menu is the mark delete menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvFiles = new DORLAVIO.Ctrls.GPhotoView();
            this.hdName = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hdSize = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hdType = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.hdModifyTime = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.fileMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmMark = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUnMark = new System.Windows.Forms.ToolStripMenuItem();
            this.smallThumbs = new System.Windows.Forms.ImageList(this.components);
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.deleteMarkMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmDeleteMark = new System.Windows.Forms.ToolStripMenuItem();
            this.importMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmAddFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmIconView = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDetailView = new System.Windows.Forms.ToolStripMenuItem();
            this.tvFolders = new DORLAVIO.Ctrls.GTreeView();
            this.splLeft = new DORLAVIO.Ctrls.GSplitter();
            this.pBottom = new DORLAVIO.Ctrls.GPanel();
            this.labSelectedCount = new DORLAVIO.Ctrls.GLabel();
            this.pButtons = new DORLAVIO.Ctrls.GPanel();
            this.btnIconView = new DORLAVIO.Ctrls.GButton();
            this.btnDetailsView = new DORLAVIO.Ctrls.GButton();
            this.btnRefresh = new DORLAVIO.Ctrls.GButton();
            this.btnDelete = new DORLAVIO.Ctrls.GButton();
            this.btnNewFolder = new DORLAVIO.Ctrls.GButton();
            this.btnExport = new DORLAVIO.Ctrls.GButton();
            this.btnImport = new DORLAVIO.Ctrls.GButton();
            this.searchText = new TunesGo.Controls.SearchControl();
            this.imghLine = new DORLAVIO.Ctrls.GImage();
            this.pnlTools = new DORLAVIO.Ctrls.GPanel();
            this.btnForward = new DORLAVIO.Ctrls.GButton();
            this.btnBack = new DORLAVIO.Ctrls.GButton();
            this.edtLocation = new DORLAVIO.Ctrls.GEdit();
            this.pbProgress = new DORLAVIO.Ctrls.GProgressBar();
            this.btnMark = new DORLAVIO.Ctrls.GButton();
            this.plTreeView = new DORLAVIO.Ctrls.GPanel();
            this.pnlNoRight = new DORLAVIO.Ctrls.GPanel();
            this.gLabel1 = new DORLAVIO.Ctrls.GLabel();
            this.wsTreeImageList = new DORLAVIO.Forms.WSSkinImageList();
            this.fileMenu.SuspendLayout();
            this.deleteMarkMenu.SuspendLayout();
            this.importMenu.SuspendLayout();
            this.viewMenu.SuspendLayout();
            this.pBottom.SuspendLayout();
            this.pButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
            this.pnlTools.SuspendLayout();
            this.plTreeView.SuspendLayout();
            this.pnlNoRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvFiles
            // 
            this.lvFiles.AllowDrop = true;
            this.lvFiles.Anchor = AnchorStyles.Left;
            this.lvFiles.BorderSelect = true;
            this.lvFiles.BorderStyle = BorderStyle.None;
            this.lvFiles.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[] {
            this.hdName,this.hdSize,
            this.hdType,
            this.hdModifyTime});
            this.lvFiles.ContextMenuStrip = this.fileMenu;
            this.lvFiles.Dock = DockStyle.Fill;
            this.lvFiles.ErrorPhotoSkin = "ErrorFileThumb";
            this.lvFiles.EvenLineColor = Color.White;
            this.lvFiles.FixedItemSize = 20;
            this.lvFiles.FloatScrollBar = true;
            this.lvFiles.FrameSelectionBorderColor = System.Drawing.Color.WhiteSmoke;
            this.lvFiles.FrameSelectionFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(125)))), ((int)(((byte)(194)))), ((int)(((byte)(45)))));
            this.lvFiles.GridLines = DORLAVIO.Ctrls.ListViewGridLines.Both;
            this.lvFiles.GridLinesColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(238)))), ((int)(((byte)(233)))));
            this.lvFiles.HeaderHeight = 30;
            this.lvFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.lvFiles.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(216)))));
            this.lvFiles.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.lvFiles.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.lvFiles.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.lvFiles.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(250)))), ((int)(((byte)(238)))));
            this.lvFiles.HotlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.lvFiles.Location = new System.Drawing.Point(0, 0);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.OddLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            this.lvFiles.OutlineColor = System.Drawing.Color.Empty;
            this.lvFiles.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvFiles.ShowZebras = true;
            this.lvFiles.Size = new System.Drawing.Size(803, 492);
            this.lvFiles.SizeMode = DORLAVIO.Ctrls.GPhotoSizeMode.ZoomToFit;
            this.lvFiles.SmallImageList = this.smallThumbs;
            this.lvFiles.TabStop = false;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            this.lvFiles.ColumnClick += this.lvFiles_ColumnClick;
            this.lvFiles.MouseDoubleClick += this.lvFiles_MouseDoubleClick;
            this.lvFiles.MouseEnter += this.lvFiles_MouseEnter;
            this.lvFiles.MouseLeave += this.lvFiles_MouseLeave;
            this.lvFiles.KeyDown += this.clvFiles_KeyDown;
            this.lvFiles.DragStart += this.lvFiles_DragStart;
            this.lvFiles.DragDrop += this.lvFiles_DragDrop;
            this.lvFiles.DragEnter += this.lvFiles_DragEnter;
            // 
            // hdName
            // 
            this.hdName.AllowResize = false;
            this.hdName.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hdName.Name = "hdName";
            this.hdName.Padding = new System.Windows.Forms.Padding(300, 0, 0, 0);
            this.hdName.Text = "Name";
            this.hdName.Width = 280;
            // 
            // hdSize
            // 
            this.hdSize.AllowResize = false;
            this.hdSize.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hdSize.Name = "hdSize";
            this.hdSize.Text = "Size";
            this.hdSize.Width = 100;
            // 
            // hdType
            // 
            this.hdType.AllowResize = false;
            this.hdType.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hdType.Name = "hdType";
            this.hdType.Text = "Type";
            this.hdType.Width = 120;
            // 
            // hdModifyTime
            // 
            this.hdModifyTime.AllowResize = false;
            this.hdModifyTime.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hdModifyTime.Name = "hdModifyTime";
            this.hdModifyTime.Text = "Modify time";
            this.hdModifyTime.Width = 140;
            // 
            // fileMenu
            // 
            this.fileMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmOpen,
            this.tsmCopy,
            this.tsmPaste,
            this.tsmRefresh,
            this.toolStripSeparator1,
            this.tsmExport,
            this.tsmCut,
            this.tsmDelete,
            this.tsmRename,
            this.toolStripSeparator5,
            this.tsmMark,
            this.tsmNewFolder,
            this.tsmUnMark});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.ShowImageMargin = false;
            this.fileMenu.Size = new System.Drawing.Size(119, 258);
            this.fileMenu.Opening += new System.ComponentModel.CancelEventHandler(this.fileMenu_Opening);
            // 
            // tsmOpen
            // 
            this.tsmOpen.Name = "tsmOpen";
            this.tsmOpen.Size = new System.Drawing.Size(118, 22);
            this.tsmOpen.Text = "Open";
            this.tsmOpen.Click += new System.EventHandler(this.tsmOpen_Click);
            // 
            // tsmCopy
            // 
            this.tsmCopy.Name = "tsmCopy";
            this.tsmCopy.Size = new System.Drawing.Size(118, 22);
            this.tsmCopy.Text = "Copy";
            this.tsmCopy.Click += new System.EventHandler(this.tsmCopy_Click);
            // 
            // tsmPaste
            // 
            this.tsmPaste.Name = "tsmPaste";
            this.tsmPaste.Size = new System.Drawing.Size(118, 22);
            this.tsmPaste.Text = "Paste";
            this.tsmPaste.Click += new System.EventHandler(this.tsmPaste_Click);
            // 
            // tsmRefresh
            // 
            this.tsmRefresh.Name = "tsmRefresh";
            this.tsmRefresh.Size = new System.Drawing.Size(118, 22);
            this.tsmRefresh.Text = "Refresh";
            this.tsmRefresh.Visible = false;
            this.tsmRefresh.Click += new System.EventHandler(this.tsmRefresh_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(115, 6);
            // 
            // tsmExport
            // 
            this.tsmExport.Name = "tsmExport";
            this.tsmExport.Size = new System.Drawing.Size(118, 22);
            this.tsmExport.Text = "Export";
            this.tsmExport.Click += new System.EventHandler(this.tsmExport_Click);
            // 
            // tsmCut
            // 
            this.tsmCut.Name = "tsmCut";
            this.tsmCut.Size = new System.Drawing.Size(118, 22);
            this.tsmCut.Text = "Cut";
            this.tsmCut.Visible = false;
            this.tsmCut.Click += new System.EventHandler(this.tsmCut_Click);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Size = new System.Drawing.Size(118, 22);
            this.tsmDelete.Text = "Delete";
            this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
            // 
            // tsmRename
            // 
            this.tsmRename.Name = "tsmRename";
            this.tsmRename.Size = new System.Drawing.Size(118, 22);
            this.tsmRename.Text = "Rename";
            this.tsmRename.Click += new System.EventHandler(this.tsmRename_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(115, 6);
            // 
            // tsmMark
            // 
            this.tsmMark.Name = "tsmMark";
            this.tsmMark.Size = new System.Drawing.Size(118, 22);
            this.tsmMark.Text = "Mark";
            this.tsmMark.Click += new System.EventHandler(this.tsmMark_Click);
            // 
            // tsmNewFolder
            // 
            this.tsmNewFolder.Name = "tsmNewFolder";
            this.tsmNewFolder.Size = new System.Drawing.Size(118, 22);
            this.tsmNewFolder.Text = "New Folder";
            this.tsmNewFolder.Visible = false;
            this.tsmNewFolder.Click += new System.EventHandler(this.tsmNewFolder_Click);
            // 
            // tsmUnMark
            // 
            this.tsmUnMark.Name = "tsmUnMark";
            this.tsmUnMark.Size = new System.Drawing.Size(118, 22);
            this.tsmUnMark.Text = "UnMark";
            this.tsmUnMark.Visible = false;
            // 
            // smallThumbs
            // 
            this.smallThumbs.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.smallThumbs.ImageSize = new System.Drawing.Size(16, 16);
            this.smallThumbs.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // treeImageList
            // 
            this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.treeImageList.ImageSize = new System.Drawing.Size(32, 32);
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // deleteMarkMenu
            // 
            this.deleteMarkMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmDeleteMark});
            this.deleteMarkMenu.Name = "UnMark";
            this.deleteMarkMenu.ShowImageMargin = false;
            this.deleteMarkMenu.Size = new System.Drawing.Size(89, 26);
            this.deleteMarkMenu.Opening += new System.ComponentModel.CancelEventHandler(this.deleteMarkMenu_Opening);
            // 
            // tsmDeleteMark
            // 
            this.tsmDeleteMark.Name = "tsmDeleteMark";
            this.tsmDeleteMark.Size = new System.Drawing.Size(88, 22);
            this.tsmDeleteMark.Text = "Delete";
            this.tsmDeleteMark.Click += new System.EventHandler(this.tsmDeleteMark_Click);
            // 
            // importMenu
            // 
            this.importMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAddFile,
            this.tsmAddFolder});
            this.importMenu.Name = "importMenu";
            this.importMenu.ShowImageMargin = false;
            this.importMenu.Size = new System.Drawing.Size(117, 48);
            // 
            // tsmAddFile
            // 
            this.tsmAddFile.Name = "tsmAddFile";
            this.tsmAddFile.Size = new System.Drawing.Size(116, 22);
            this.tsmAddFile.Text = "Add Files";
            // 
            // tsmAddFolder
            // 
            this.tsmAddFolder.Name = "tsmAddFolder";
            this.tsmAddFolder.Size = new System.Drawing.Size(116, 22);
            this.tsmAddFolder.Text = "Add Folder";
            // 
            // viewMenu
            // 
            this.viewMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIconView,
            this.tsmDetailView});
            this.viewMenu.Name = "importMenu";
            this.viewMenu.ShowImageMargin = false;
            this.viewMenu.Size = new System.Drawing.Size(141, 48);
            // 
            // tsmIconView
            // 
            this.tsmIconView.Name = "tsmIconView";
            this.tsmIconView.Size = new System.Drawing.Size(140, 22);
            this.tsmIconView.Text = "Icon view";
            // 
            // tsmDetailView
            // 
            this.tsmDetailView.Checked = true;
            this.tsmDetailView.Name = "tsmDetailView";
            this.tsmDetailView.Size = new System.Drawing.Size(140, 22);
            this.tsmDetailView.Text = "Detail View";
            // 
            // tvFolders
            // 
            this.tvFolders.BackColor = System.Drawing.Color.White;
            this.tvFolders.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvFolders.ContextMenuStrip = this.deleteMarkMenu;
            this.tvFolders.Dock = DockStyle.Left;
            this.tvFolders.Font = new System.Drawing.Font("Tahoma", 10F);
            this.tvFolders.FullRowSelect = true;
            this.tvFolders.HideSelection = false;
            this.tvFolders.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(216)))));
            this.tvFolders.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tvFolders.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(250)))), ((int)(((byte)(238)))));
            this.tvFolders.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tvFolders.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(250)))), ((int)(((byte)(238)))));
            this.tvFolders.HotlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tvFolders.ImageList = this.treeImageList;
            this.tvFolders.Indent = 20;
            this.tvFolders.ItemHeight = 32;
            this.tvFolders.Location = new System.Drawing.Point(0, 0);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.tvFolders.ShowLines = false;
            this.tvFolders.Size = new System.Drawing.Size(197, 623);
            this.tvFolders.TabStop = true;
            this.tvFolders.BeforeCollapse += new DORLAVIO.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeCollapse);
            this.tvFolders.BeforeExpand += new DORLAVIO.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeExpand);
            this.tvFolders.MouseDown += tvFolders_MouseDown;
            this.tvFolders.MouseEnter += this.tvFolders_MouseEnter;
            this.tvFolders.MouseLeave += this.tvFolders_MouseLeave;
            this.tvFolders.MouseMove += this.tvFolders_MouseMove;
            // 
            // splLeft
            // 
            this.splLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(238)))), ((int)(((byte)(231)))));
            this.splLeft.Cursor = System.Windows.Forms.Cursors.Default;
            this.splLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.splLeft.Enabled = false;
            this.splLeft.Location = new System.Drawing.Point(197, 0);
            this.splLeft.Name = "splLeft";
            this.splLeft.Size = new System.Drawing.Size(2, 623);
            // 
            // pBottom
            // 
            this.pBottom.BackColor = System.Drawing.Color.White;
            this.pBottom.BackgroundSkin = "pnlStatusBk";
            this.pBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pBottom.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] { this.labSelectedCount });
            this.pBottom.Location = new System.Drawing.Point(0, 492);
            this.pBottom.Name = "pBottom";
            this.pBottom.Size = new System.Drawing.Size(803, 36);
            // 
            // labSelectedCount
            // 
            this.labSelectedCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labSelectedCount.Location = new System.Drawing.Point(0, 0);
            this.labSelectedCount.Name = "labSelectedCount";
            this.labSelectedCount.Size = new System.Drawing.Size(803, 36);
            this.labSelectedCount.Text = " 0 items Selected";
            this.labSelectedCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pButtons
            // 
            this.pButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.pButtons.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] {
            this.btnIconView,
            this.btnDetailsView,
            this.btnRefresh,
            this.btnDelete,
            this.btnNewFolder,
            this.btnExport,
            this.btnImport,
            this.searchText,
            this.imghLine});
            this.pButtons.Location = new System.Drawing.Point(199, 0);
            this.pButtons.Name = "pButtons";
            this.pButtons.Size = new System.Drawing.Size(803, 45);
            // 
            // btnIconView
            // 
            this.btnIconView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconView.AutoCheck = true;
            this.btnIconView.BackgroundSkin = "btnVideIcon";
            this.btnIconView.GlyphSkin = "ToolBoxViewIcon";
            this.btnIconView.GroupIndex = 1;
            this.btnIconView.Location = new System.Drawing.Point(713, 11);
            this.btnIconView.Name = "btnIconView";
            this.btnIconView.Size = new System.Drawing.Size(34, 23);
            this.btnIconView.TabIndex = 9;
            this.btnIconView.TabStop = false;
            this.btnIconView.Click += new System.EventHandler(this.btnIconView_Click);
            // 
            // btnDetailsView
            // 
            this.btnDetailsView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDetailsView.AutoCheck = true;
            this.btnDetailsView.BackgroundSkin = "BtnViewDetailFile";
            this.btnDetailsView.Checked = true;
            this.btnDetailsView.GlyphSkin = "ToolBoxDetail";
            this.btnDetailsView.GroupIndex = 1;
            this.btnDetailsView.Location = new System.Drawing.Point(747, 11);
            this.btnDetailsView.Name = "btnDetailsView";
            this.btnDetailsView.Size = new System.Drawing.Size(34, 23);
            this.btnDetailsView.TabIndex = 10;
            this.btnDetailsView.Click += new System.EventHandler(this.btnDetailsView_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.BackgroundSkin = "ToolBtnFrom";
            this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnRefresh.GlyphSkin = "btnRefreshFile";
            this.btnRefresh.Location = new System.Drawing.Point(346, 9);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(60, 21);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseSysBackground = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AutoSize = true;
            this.btnDelete.BackgroundSkin = "ToolBtnFrom";
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnDelete.GlyphSkin = "btnFileDelete";
            this.btnDelete.Location = new System.Drawing.Point(265, 9);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(52, 21);
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseSysBackground = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnNewFolder
            // 
            this.btnNewFolder.AutoSize = true;
            this.btnNewFolder.BackgroundSkin = "ToolBtnFrom";
            this.btnNewFolder.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnNewFolder.GlyphSkin = "imgCreateNewFolder";
            this.btnNewFolder.Location = new System.Drawing.Point(165, 9);
            this.btnNewFolder.Name = "btnNewFolder";
            this.btnNewFolder.Size = new System.Drawing.Size(81, 21);
            this.btnNewFolder.Text = "New Folder";
            this.btnNewFolder.UseSysBackground = false;
            this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.BackgroundSkin = "ToolBtnFrom";
            this.btnExport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnExport.GlyphSkin = "btnExportFile";
            this.btnExport.Location = new System.Drawing.Point(86, 9);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(56, 21);
            this.btnExport.Text = "Export";
            this.btnExport.UseSysBackground = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.AutoSize = true;
            this.btnImport.BackgroundSkin = "ToolBtnFrom";
            this.btnImport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnImport.GlyphSkin = "btnAddFile";
            this.btnImport.Location = new System.Drawing.Point(3, 9);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(38, 21);
            this.btnImport.Text = "Add";
            this.btnImport.UseSysBackground = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // searchText
            // 
            this.searchText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchText.BackgroundSkin = "PnlSearchNormal";
            this.searchText.Device = null;
            this.searchText.Font = new System.Drawing.Font("Tahoma", 9F);
            this.searchText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.searchText.Location = new System.Drawing.Point(563, 8);
            this.searchText.Name = "searchText";
            this.searchText.PlaceHolderText = "Search";
            this.searchText.ShowUpAndDownArrow = false;
            this.searchText.Size = new System.Drawing.Size(145, 29);
            this.searchText.SyncVersion = 0;
            this.searchText.TabStop = true;
            this.searchText.SearchTextChanged += new System.EventHandler(this.searchText_SearchTextChanged);
            // 
            // imghLine
            // 
            this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imghLine.Location = new System.Drawing.Point(0, 43);
            this.imghLine.Name = "imghLine";
            this.imghLine.Size = new System.Drawing.Size(803, 2);
            this.imghLine.SkinName = "imgHline";
            this.imghLine.TabIndex = 11;
            // 
            // pnlTools
            // 
            this.pnlTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTools.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] { this.btnForward, this.btnBack, this.edtLocation, this.pbProgress, this.btnMark });
            this.pnlTools.Location = new System.Drawing.Point(199, 45);
            this.pnlTools.Name = "pnlTools";
            this.pnlTools.Size = new System.Drawing.Size(803, 50);
            // 
            // btnForward
            // 
            this.btnForward.BackgroundSkin = "ButtonBG";
            this.btnForward.Enabled = false;
            this.btnForward.GlyphSkin = "btnForward";
            this.btnForward.Location = new System.Drawing.Point(62, 8);
            this.btnForward.Name = "btnForward";
            this.btnForward.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnForward.Size = new System.Drawing.Size(33, 33);
            this.btnForward.Spacing = 0;
            this.btnForward.TabIndex = 2;
            this.btnForward.TextGlyphRelation = ((DORLAVIO.Forms.TextGlyphRelation)(((DORLAVIO.Forms.TextGlyphRelation.CENTER | DORLAVIO.Forms.TextGlyphRelation.CENTER) 
            | DORLAVIO.Forms.TextGlyphRelation.TEXT_BEFORE_GLYPH)));
            this.btnForward.UseSysBackground = false;
            this.btnForward.WordWrap = true;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "ButtonBG";
            this.btnBack.Enabled = false;
            this.btnBack.GlyphSkin = "btnBack";
            this.btnBack.Location = new System.Drawing.Point(15, 8);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnBack.Size = new System.Drawing.Size(33, 33);
            this.btnBack.Spacing = 0;
            this.btnBack.TabIndex = 3;
            this.btnBack.TextGlyphRelation = ((DORLAVIO.Forms.TextGlyphRelation)(((DORLAVIO.Forms.TextGlyphRelation.CENTER | DORLAVIO.Forms.TextGlyphRelation.CENTER) 
            | DORLAVIO.Forms.TextGlyphRelation.TEXT_BEFORE_GLYPH)));
            this.btnBack.UseSysBackground = false;
            this.btnBack.WordWrap = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // edtLocation
            // 
            this.edtLocation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.edtLocation.Location = new System.Drawing.Point(109, 14);
            this.edtLocation.Name = "edtLocation";
            this.edtLocation.Size = new System.Drawing.Size(674, 26);
            this.edtLocation.TabIndex = 5;
            this.edtLocation.TabStop = true;
            this.edtLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edtLocation_KeyDown);
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pbProgress.Location = new System.Drawing.Point(108, 14);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Opacity = 0.4D;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(674, 24);
            this.pbProgress.TabIndex = 1;
            this.pbProgress.TabStop = false;
            // 
            // btnMark
            // 
            this.btnMark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMark.BackgroundSkin = "btnMark";
            this.btnMark.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMark.GlyphSkin = "btnFileRefresh";
            this.btnMark.Location = new System.Drawing.Point(760, 15);
            this.btnMark.Name = "btnMark";
            this.btnMark.Size = new System.Drawing.Size(23, 23);
            this.btnMark.Spacing = 0;
            this.btnMark.TabIndex = 4;
            this.btnMark.TextGlyphRelation = ((DORLAVIO.Forms.TextGlyphRelation)(((DORLAVIO.Forms.TextGlyphRelation.CENTER | DORLAVIO.Forms.TextGlyphRelation.CENTER) 
            | DORLAVIO.Forms.TextGlyphRelation.TEXT_BEFORE_GLYPH)));
            this.btnMark.UseSysBackground = false;
            this.btnMark.WordWrap = true;
            this.btnMark.Click += new System.EventHandler(this.btnMark_Click);
            // 
            // plTreeView
            // 
            this.plTreeView.BackColor = System.Drawing.Color.White;
            this.plTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plTreeView.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] { this.pBottom, this.lvFiles, this.pnlNoRight });
            this.plTreeView.Location = new System.Drawing.Point(199, 95);
            this.plTreeView.Name = "plTreeView";
            this.plTreeView.Size = new System.Drawing.Size(803, 528);
            // 
            // pnlNoRight
            // 
            this.pnlNoRight.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlNoRight.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] { this.gLabel1 });
            this.pnlNoRight.Location = new System.Drawing.Point(133, 110);
            this.pnlNoRight.Name = "pnlNoRight";
            this.pnlNoRight.Size = new System.Drawing.Size(530, 255);
            this.pnlNoRight.Visible = false;
            // 
            // gLabel1
            // 
            this.gLabel1.Location = new System.Drawing.Point(70, 69);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(392, 96);
            this.gLabel1.Text = "No Right to Control This Folder.";
            this.gLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // wsTreeImageList
            // 
            this.wsTreeImageList.ImageList = this.treeImageList;
            this.wsTreeImageList.SkinName = "TreeNodeImages";
            // 
            // FilesMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.AddRange(new DORLAVIO.Ctrls.GControl[] { this.tvFolders, this.splLeft, this.pButtons, this.pnlTools, this.plTreeView });
            this.Name = "FilesMainPage";
            this.Size = new System.Drawing.Size(1002, 623);
            this.fileMenu.ResumeLayout(false);
            this.deleteMarkMenu.ResumeLayout(false);
            this.importMenu.ResumeLayout(false);
            this.viewMenu.ResumeLayout(false);
            this.pBottom.ResumeLayout(false);
            this.pButtons.ResumeLayout(false);
            this.pButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
            this.pnlTools.ResumeLayout(false);
            this.pnlTools.PerformLayout();
            this.plTreeView.ResumeLayout(false);
            this.plTreeView.PerformLayout();
            this.pnlNoRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
