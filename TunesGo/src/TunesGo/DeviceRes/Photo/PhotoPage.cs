/*
 * Shows the photos of one photo tree node, grouped by date, and runs import, export to PC or
 * another device, delete, add-to-album and GIF making on them. LoadData finds the node's folder
 * and queues LoadCategory or LoadAlbum on a pool thread. Those gather and sort the photos, then
 * post the grouping and list-item creation to the UI thread. Each long action builds a task,
 * subscribes handlers here to its progress, status, step and completion events, and passes it to
 * transferingMask_AsscionTask while a progress mask covers the page. Counters such as
 * successCount, isCancelDelete and the transferAlbum fields are page-wide state that each action
 * resets and the handlers read. Completion handlers remove deleted items and then reload this
 * page, the root node or sibling pages in the same GPageControl.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Drawing;
using System.ComponentModel;

using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.UI.MediaPlay;
using ZALRELIN.UI.Main;

using TunesGo.Connection;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.MediaPlay;
using TunesGo.Util;
using TunesGo.Controls;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Page for one photo tree node: lists the node's photos in date groups and drives import,
    /// export, delete, add-to-album and GIF making. The constructor stores itself in a static
    /// field, so Instance points to the last page built.
    /// </summary>
    public class PhotoPage : MediaPage
    {
        /// <summary>
        /// Semicolon-separated patterns in the same form an OpenFileDialog filter takes.
        /// GetDeviceSupportPhotoExts picks one of the three lists, and IsSupportFile searches the
        /// chosen one for a file's extension.
        /// </summary>
        public const string PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;";
        /// <summary>
        /// Base list plus *.heic.
        /// </summary>
        public const string IOS11PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.heic;";
        /// <summary>
        /// HEIC list plus three more extensions. This list has no trailing semicolon, which does
        /// not matter for the substring search in IsSupportFile.
        /// </summary>
        public const string IOS12PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.heic;*.cr2;*.nef;*.arw";
        /// <summary>
        /// Folder shown by this page, cached by the constructor and again by LoadData. It is null
        /// when device is null or the category node is neither Device, Library nor Root. Most
        /// actions read this cached value rather than CurrentFolder.
        /// </summary>
        private IPhotoAlbum currentFolder = null;
        /// <summary>
        /// Created by InitPhotoPreview only when the page sits inside a PhotoMainPage. Otherwise it
        /// stays null, which the delete callbacks check before using it.
        /// </summary>
        PhotoPreviewPage previewPage = null;
        /// <summary>
        /// True from the start of a delete until its completion handler runs. OnDeleteStepChanged
        /// reads it to choose between delete and import guide pages and event labels. The import
        /// and add-to-album paths set it false before they start.
        /// </summary>
        private bool photoDeleting = false;
        /// <summary>
        /// Unlock dialog opened by OnSafeConnectStepChanged while the device waits to be trusted.
        /// Any other connection step closes it and resets the field to null.
        /// </summary>
        iOSNeedUnlockForm unlockForm = null;
        private static PhotoPage instance = null;

        /// <summary>
        /// Number of album tasks a transfer expects. addToAlbumTask_TransferProgressChanged divides
        /// by it, and addToAlbumTask_Completed compares transferAlbumIndex against it.
        /// </summary>
        private int transferAlbumCount = 0;
        /// <summary>
        /// Albums finished so far in the current transfer. Each one adds a full 100 to the progress
        /// numerator.
        /// </summary>
        private int transferAlbumIndex = 0;
        /// <summary>
        /// Failed photos summed over finished AddToAlbumTask objects by RefreshDestAlbumData. The
        /// warning shows this running total.
        /// </summary>
        private int transferFailedCount = 0;

        /// <summary>
        /// Items passed to the current delete after unchangeable ones are dropped. It is the
        /// divisor for split-delete progress.
        /// </summary>
        private int totalDeletingCount = 0;
        /// <summary>
        /// Failures gathered from sub-tasks of a split delete that failed entirely. It is shown
        /// once, when the whole delete completes.
        /// </summary>
        private int totalFailedCount = 0;
        /// <summary>
        /// Per-photo callbacks received in a split delete, clamped to totalDeletingCount.
        /// </summary>
        private int totalDeletedCount = 0;
        /// <summary>
        /// Name of the last step handled by OnDeleteStepChanged, used to ignore a repeated step. It
        /// is reset to empty at the start of every add or delete.
        /// </summary>
        private string curStepValue = string.Empty;
        /// <summary>
        /// successCount and failedCount are parsed from a DeleteCameraByWpd step name and passed to
        /// the guide forms so their pages can show the counts.
        /// </summary>
        private int successCount = 0;
        private int failedCount = 0;
        /// <summary>
        /// Set when a guide dialog returns Cancel or Retry. After that, later steps are ignored and
        /// the failure messages and post-add refresh are skipped.
        /// </summary>
        private bool isCancelDelete = false;

        private System.ComponentModel.IContainer components = null;
        private GButton btnToGif;
        /// <summary>
        /// Date-grouped view that holds every PhotoListItem. Selection, counts, status text and
        /// every action read their items from it.
        /// </summary>
        private CategoryView pvCategory;
        /// <summary>
        /// Context menu of pvCategory. mnuPhoto_Opening rebuilds its visibility each time it opens.
        /// </summary>
        private ContextMenuStrip mnuPhoto;
        private ToolStripMenuItem miDelete;
        private ToolStripSeparator Separator1;
        private ToolStripMenuItem miExportToPC;
        private ToolStripMenuItem miExportToDevice;
        private ToolStripMenuItem miConvertToGif;
        private ToolStripSeparator Separator2;
        private ToolStripMenuItem miToAlbum;
        private ToolStripMenuItem miNewAlbum;
        private ToolStripMenuItem miProperty;
        private ToolStripMenuItem miSelectAll;
        private GImage imghLine;

        /// <summary>
        /// Album tasks of a node export that have not finished yet. multiTask_itemCompleted removes
        /// each finished one, and multiTask_AllCompleted shows the failure hint only when this list
        /// is empty.
        /// </summary>
        private List<AsyncTask> transferTasks = new List<AsyncTask>();
        /// <summary>
        /// List items whose delete succeeded, added on the UI thread by the per-photo callbacks.
        /// They are removed from the view together when the delete completes.
        /// </summary>
        private List<GPhotoItem> deletedPhotoItems = new List<GPhotoItem>();

        public static PhotoPage Instance
        {
            get
            {
                return instance;
            }
        }

        #region "Init"

        /// <summary>
        /// Order matters here. InitializeComponent creates the controls before anything reads them,
        /// and GetCurrentFolder returns null if device is still null at this point. LoadData reads
        /// the folder again.
        /// </summary>
        public PhotoPage(IResNode resNode)
            : base(resNode)
        {
            InitializeComponent();
            this.currentFolder = GetCurrentFolder();
            instance = this;
            InitListViewStye();
        }

        /// <summary>
        /// False for album nodes and for every other category, so only the single root category
        /// node takes the root-specific paths.
        /// </summary>
        public bool IsRootNode
        {
            get
            {
                return resNode is ICategoryNode
                    && (resNode as ICategoryNode).Category == MediaFolderCategory.Category_Root;
            }
        }

        /// <summary>
        /// Copies the shared colors from Global onto pvMedia. The highlight colors with and without
        /// focus are set to the same values, so a selection looks the same whether or not the view
        /// has focus.
        /// </summary>
        private void InitListViewStye()
        {
            pvMedia.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            pvMedia.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            pvMedia.HighlightNoFocusBackColor = pvMedia.HighlightBackColor = Global.IconHotlightBackColor;
            pvMedia.HotlightBackColor = Global.IconHotlightBackColor;
            pvMedia.HighlightNoFocusForeColor = pvMedia.HighlightForeColor = Global.IconHighlightForeColor;
            pvMedia.HotlightForeColor = Global.IconHighlightForeColor;
        }

        /// <summary>
        /// Counts the entries of pvCategory.Items, not the number of date groups.
        /// </summary>
        public int PhotoCount
        {
            get
            {
                return pvCategory.Items.Count;
            }
        }

        /// <summary>
        /// Resolves the folder again on every read. The currentFolder field keeps the value from
        /// construction or the last LoadData.
        /// </summary>
        public IPhotoAlbum CurrentFolder
        {
            get
            {
                return this.GetCurrentFolder();
            }
        }

        public bool PhotoDeleting
        {
            get
            {
                return this.photoDeleting;
            }
        }

        /// <summary>
        /// Creates the preview overlay and wires selection handling before the base load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.InitPhotoPreview();
            this.InitPhotoView();
            base.OnLoad(e);
        }

        /// <summary>
        /// 显示遮罩
        /// </summary>
        /// <param name="visible"></param>
        public void ShowShadowWindow(bool visible, string showText = "")
        {
            // Marshals to the UI thread and does nothing once the page is disposing.
            SafeInvoke(new MethodInvoker(() =>
            {
                if (Disposing || IsDisposed)
                {
                    return;
                }
                if (visible)
                {
                    // The mask is created once, sized to the page as it is at that moment, and
                    // reused. Later calls only reset its progress and, if given, its text.
                    if (loadingMask == null)
                    {
                        loadingMask = new LoadingControl();
                        loadingMask.Parent = this;
                        loadingMask.SetBounds(0, 0, this.Width, this.Height);
                    }
                    loadingMask.ProgressPercentage = 0;
                    // An empty showText keeps whatever text the mask already shows.
                    if (!string.IsNullOrEmpty(showText))
                    {
                        loadingMask.SavelabLoadingText = showText;
                    }
                    loadingMask.SetProgressBarSkin();
                    loadingMask.Show();
                }
                else
                {
                    if (loadingMask != null)
                    {
                        loadingMask.Hide();
                    }
                }
            }));
        }

        private IPhotoAlbum GetCurrentFolder()
        {
            return this.GetResNodeFolder(this.resNode);
        }

        public IPhotoAlbum GetResNodeFolder(IResNode resNode)
        {
            if (this.device == null)
            {
                return null;
            }

            if (resNode is ICategoryNode)
            {
                if ((resNode as ICategoryNode).Category == MediaFolderCategory.Category_Device)
                {
                    // Device category maps to the camera folder, and library or root maps to the
                    // library folder. Other categories give null, as does a missing device. Any
                    // node that is not a category node is assumed to be an album node.
                    return device.PhotoManager.Folders.CameraFolder;
                }
                else if ((resNode as ICategoryNode).Category == MediaFolderCategory.Category_Library ||
                    (resNode as ICategoryNode).Category == MediaFolderCategory.Category_Root)
                {
                    return device.PhotoManager.Folders.GetLibraryFolder();
                }
                return null;
            }
            else
            {
                return (resNode as IAlbumNode).Album;
            }
        }

        /// <summary>
        /// Shows or hides and re-positions the toolbar buttons for the current folder. It returns
        /// early when there is no device or the page is hidden, so the layout only updates when
        /// LoadData runs on a visible page.
        /// </summary>
        private void InitUIState()
        {
            if (this.device == null || !this.Visible)
                return;

            // The root node always shows Add and Delete, and only moves the GIF button next to
            // Refresh. It skips the per-folder rules below and SetConvertGifControlVisible.
            if (this.IsRootNode)
            {
                this.btnAdd.Visible = this.btnDelete.Visible = miDelete.Visible = Separator1.Visible = true;
                this.btnToGif.Left = this.btnRefresh.Right;
                return;
            }

            // A folder with the Normal attribute counts as a camera folder and allows adding.
            // Delete is allowed for the library, device folders, and non-favorite children of a
            // device node. On Android delete is always allowed.
            bool isCameraFolder = this.currentFolder != null
                && (this.currentFolder.Attributes & MediaAttributes.Normal) == MediaAttributes.Normal;
            bool isLibraryFolder = this.currentFolder != null
                && (this.currentFolder.Attributes & MediaAttributes.Library) == MediaAttributes.Library;
            if (!isLibraryFolder && this.currentFolder != null)
            {
                if (currentFolder.Category == MediaFolderCategory.Category_Device)
                {
                    isLibraryFolder = true;
                }
                else if ((resNode as ResNode).ParentNode != null)
                {
                    IPhotoAlbum parent = this.GetResNodeFolder((resNode as ResNode).ParentNode as IResNode);
                    isLibraryFolder = currentFolder.Category != MediaFolderCategory.Category_Favorite
                        && parent != null && parent.Category == MediaFolderCategory.Category_Device;
                }
            }
            if (!MainForm.CurrentIsIOS)
            {
                isLibraryFolder = true;
            }
            btnAdd.Visible = isCameraFolder;
            btnDelete.Visible = isLibraryFolder;
            miDelete.Visible = isLibraryFolder;
            Separator1.Visible = isLibraryFolder;

            // With Add hidden, Export moves into Add's slot and Delete follows right after Export.
            if (!isCameraFolder)
            {
                btnExport.Left = btnAdd.Left;
                btnDelete.Left = btnExport.Left + btnExport.Width;
            }
            // Buttons are laid out left to right, and each one's position depends on whether the
            // button before it is visible. Keep this order when adding buttons.
            btnRefresh.Left = btnDelete.Visible ? btnDelete.Left + btnDelete.Width : btnDelete.Left;
            btnToGif.Left = btnRefresh.Left + btnRefresh.Width;

            // Runs after the button layout so the GIF button's visibility reflects the current
            // folder.
            SetConvertGifControlVisible();
        }


        /// <summary>
        /// Export, Delete and GIF stay disabled until a selection exists. Removing the handler
        /// before adding it leaves exactly one subscription, however often this runs.
        /// </summary>
        private void InitPhotoView()
        {
            this.btnDelete.Enabled = false;
            this.btnExport.Enabled = false;
            this.btnToGif.Enabled = false;
            this.pvCategory.SelectedIndexChanged -= new EventHandler(this.pvCategory_SelectedIndexChanged);
            this.pvCategory.SelectedIndexChanged += new EventHandler(this.pvCategory_SelectedIndexChanged);
        }

        /// <summary>
        /// Delete needs at least one deletable item in the selection. Export and GIF only need a
        /// non-empty selection. The status line is refreshed each time.
        /// </summary>
        private void pvCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iSelectCount = this.pvCategory.SelectedItemsCount;

            this.btnDelete.Enabled = this.SelectedPhotosCanDelete();
            this.btnExport.Enabled = iSelectCount != 0;
            this.btnToGif.Enabled = iSelectCount != 0;
            this.UpdateStatusText();
        }

        /// <summary>
        /// An empty selection returns false, which keeps Delete disabled.
        /// </summary>
        private bool SelectedPhotosCanDelete()
        {
            foreach (PhotoListItem item in this.pvCategory.SelectedItems)
            {
                // Delete is enabled if at least one selected item is changeable and not from a
                // camera stream category.
                if ((item.Photo.Attributes & MediaAttributes.Changeable) == MediaAttributes.Changeable &&
                    item.Category != MediaFolderCategory.Category_CamStream &&
                    item.Category != MediaFolderCategory.Category_CamShortStream)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a PhotoMainPage two parents up. Without one, no preview page is made and
        /// previewPage stays null.
        /// </summary>
        private void InitPhotoPreview()
        {
            if (this.Parent == null)
            {
                return;
            }

            this.owner = this.Parent.Parent as PhotoMainPage;
            if (owner == null)
                return;

            // The preview is added to the main page, not to this page. It covers the whole main
            // page, stretched 4 pixels upward, and stays hidden until Preview is called.
            previewPage = new PhotoPreviewPage();
            previewPage.OnExportPhoto += previewPage_OnExportPhoto;
            previewPage.OnDeletePhoto += previewPage_OnDeletePhoto;
            owner.GControls.Add(previewPage);
            previewPage.SetBounds(0, -4, owner.Width, owner.Height + 4);
            previewPage.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            previewPage.Visible = false;
            previewPage.BringToFront();
        }

        /// <summary>
        /// Deletes the photo shown in the preview after the usual confirmation. DeletePhotos passes
        /// true on to DoDeletePhotos, so the progress window is shown in this path too.
        /// </summary>
        private void previewPage_OnDeletePhoto(GPhotoItem photoItem)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0", "", device);
            DeletePhotos(new List<GPhotoItem> 
            { 
                photoItem
            }, false);
        }

        /// <summary>
        /// Exports only the previewed photo, through the same allowance check and folder dialog as
        /// the menu export.
        /// </summary>
        private void previewPage_OnExportPhoto(GPhotoItem photoItem)
        {
            ExportToPC(new List<GPhotoItem> 
            { 
                photoItem
            }, false);
        }

        /// <summary>
        /// Fills the Add and Export drop-downs. The device entry gets no click handler because
        /// mnuExport_Opening fills it with one sub-item per device each time the menu opens.
        /// </summary>
        protected override void InitMenuItem()
        {
            ToolStripMenuItem fileItem = new ToolStripMenuItem(ML.GetText("INF_AddFile", "Add File"), null,
                new EventHandler(this.miAddFile_Click));
            this.mnuAdd.Items.Add(fileItem);

            ToolStripMenuItem folderItem = new ToolStripMenuItem(ML.GetText("INF_AddFolder", "Add Folder"), null,
                new EventHandler(this.miAddFolder_Click));
            mnuAdd.Items.Add(folderItem);

            ToolStripMenuItem pcItem = new ToolStripMenuItem(ML.GetText("INF_ExportToPC", "My Computer"), null,
                new EventHandler(this.miExportToPC_Click));
            mnuExport.Items.Add(pcItem);

            ToolStripMenuItem deviceItem = new ToolStripMenuItem(ML.GetText("INF_ExportToDevice", "Export to Device"));
            mnuExport.Items.Add(deviceItem);
            this.mnuExport.Opening += mnuExport_Opening;
        }

        /// <summary>
        /// Updates currentFolder and the toolbar before clearing the view, then fills the view
        /// asynchronously. A null resNode returns before the clear, so the old items stay.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            this.currentFolder = GetCurrentFolder();
            this.InitUIState();
            if (this.resNode == null)
                return;

            // Clears on the UI thread before the worker is queued, so groups from the previous
            // node are gone before new ones arrive.
            pvCategory.Clear();
            if (resNode is ICategoryNode)
            {
                // Loading runs on a pool thread. LoadFromFolder posts the UI work back to the UI
                // thread.
                ThreadPool.QueueUserWorkItem(LoadCategory);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(LoadAlbum);
            }
        }

        /// <summary>
        /// Runs on a pool thread. Exceptions are logged here, because an exception escaping a
        /// ThreadPool callback would end the process.
        /// </summary>
        private void LoadCategory(object obj)
        {
            try
            {
                if (!(resNode is ICategoryNode))
                {
                    return;
                }

                ICategoryNode cNode = resNode as ICategoryNode;

                IPhotoManager pm = device.PhotoManager;
                // No photo manager, or one with no folders, leaves the already-cleared view empty.
                if (null == pm || pm.Folders.Count == 0)
                    return;

                // The root node merges the camera and library folders in one pass. Other category
                // nodes load folder by folder.
                if (this.IsRootNode)
                {
                    this.LoadFromFolders();
                }
                else
                {
                    // Each LoadFromFolder call posts its own group-building pass and none of them
                    // clears the view. When several folders match, all of their groups end up in
                    // the same view.
                    foreach (IPhotoFolder folder in pm.Folders)
                    {
                        // On Android every folder is loaded for any category node. On iOS only
                        // folders with the matching category are loaded.
                        if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                        {
                            this.LoadFromFolder(folder);
                        }
                        else if (folder.Category == cNode.Category)
                        {
                            this.LoadFromFolder(folder);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loger.Write(e);
            }
        }

        /// <summary>
        /// Album nodes load exactly one folder. A null album leaves the view empty.
        /// </summary>
        private void LoadAlbum(object obj)
        {
            try
            {
                if (!(this.resNode is IAlbumNode))
                {
                    return;
                }

                IPhotoAlbum album = (this.resNode as IAlbumNode).Album;
                if (album == null)
                {
                    return;
                }
                this.LoadFromFolder(album);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Overload that does not collect the photo-to-favorite-item map.
        /// </summary>
        public List<IPhoto> GetPhotoFromFolder(IPhotoAlbum album)
        {
            Dictionary<IPhoto, IFavoriteItem> pfDics = null;
            return GetPhotoFromFolder(album, ref pfDics);
        }

        /// <summary>
        /// Real folders give their items directly. Favorite folders are resolved item by item
        /// through their source folders. The result keeps the folder's order, and sorting is left
        /// to the callers.
        /// </summary>
        public List<IPhoto> GetPhotoFromFolder(IPhotoAlbum album, ref Dictionary<IPhoto, IFavoriteItem> pfDics)
        {
            List<IPhoto> photos = new List<IPhoto>();
            if (album is IPhotoFolder)
            {
                foreach (IPhoto photo in (album as IPhotoFolder).Items)
                {
                    photos.Add(photo);
                }
            }
            else
            {
                IFavoriteFolder fav = album as IFavoriteFolder;
                foreach (IFavoriteItem item in fav.Items)
                {
                    // Favorite items are resolved to their folder lazily by id and the result is
                    // cached on the item. Media missing from the folder is skipped and logged.
                    if (item.Folder == null)
                    {
                        item.Folder = FindFolderById(item.FolderId);
                    }
                    if (item.Folder != null)
                    {
                        object mediaId = item.MediaId;
                        IPhoto photo = (item.Folder as IPhotoFolder).Items.Find(mediaId);
                        if (photo != null)
                        {
                            photos.Add(photo);

                            // pfDics is filled only when the caller passes a non-null dictionary.
                            // Duplicate photos keep the first favorite item found.
                            if (pfDics != null && !pfDics.ContainsKey(photo))
                            {
                                pfDics.Add(photo, item);
                            }
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine(string.Format("[PhotoPage] find favorite item {0} fail, media does not exists.", item.MediaId));
                        }
                    }

                }
            }
            return photos;
        }

        private List<IPhoto> GetPhotoFromFolders()
        {
            IPhotoAlbum camAlbum = device.PhotoManager.Folders.CameraFolder;
            IPhotoAlbum libAlbum = device.PhotoManager.Folders.GetLibraryFolder();

            Dictionary<IPhoto, IFavoriteItem> pfDics = null;

            List<IPhoto> camPhotos = GetPhotoFromFolder(camAlbum, ref pfDics);
            List<IPhoto> libPhotos = GetPhotoFromFolder(libAlbum, ref pfDics);
            camPhotos.AddRange(libPhotos);
            return camPhotos;
        }

        /// <summary>
        /// Root-node load. It gathers camera photos and then library photos, records which of the
        /// two albums each photo came from, sorts the list, and posts the grouping to the UI
        /// thread.
        /// </summary>
        private void LoadFromFolders()
        {
            List<IPhoto> photos = null;
            Dictionary<IPhoto, IPhotoAlbum> pfDics = null;
            try
            {
                IPhotoAlbum camAlbum = device.PhotoManager.Folders.CameraFolder;
                IPhotoAlbum libAlbum = device.PhotoManager.Folders.GetLibraryFolder();
                // Records the photo manager's SyncVersion before the photos are read.
                this.syncVersion = device.PhotoManager.SyncVersion;

                // Maps each photo to its source album so every list item knows its folder.
                // Dictionary.Add throws ArgumentException if the same photo appears twice; the
                // catch below then only traces, and no UI work is posted.
                pfDics = new Dictionary<IPhoto, IPhotoAlbum>();
                // Stays null, so GetPhotoFromFolder does not build the favorite map on this path.
                Dictionary<IPhoto, IFavoriteItem> dicTmp = null;
                photos = GetPhotoFromFolder(camAlbum, ref dicTmp);
                foreach (IPhoto p in photos)
                {
                    pfDics.Add(p, camAlbum);
                }
                List<IPhoto> libPhotos = GetPhotoFromFolder(libAlbum, ref dicTmp);
                foreach (IPhoto p in libPhotos)
                {
                    pfDics.Add(p, libAlbum);
                }
                photos.AddRange(libPhotos);

                //SortByCategory
                photos.Sort(new PhotoComparer());

                // Grouping and control creation run on the UI thread. The photo list was already
                // built and sorted on the pool thread.
                SafeBeginInvoke(new MethodInvoker(delegate
                {
                    int count = 0;
                    // Clears again on the UI thread right before rebuilding, so only the groups
                    // built by this pass remain.
                    pvCategory.Clear();

                    //SortByCategory

                    Dictionary<string, List<PhotoItemInfo>> dicPhotos = new Dictionary<string, List<PhotoItemInfo>>();

                    // Groups are added to the view in this dictionary's enumeration order.
                    // pvCategory.SortGroup puts them in the final order at the end.
                    foreach (IPhoto photo in photos)
                    {
                        IFavoriteItem fav = null;

                        DateTime dateTime = photo.AddedTime.Date;
                        string key = dateTime.ToString("yyyy-MM-dd");
                        // Keys are made from AddedTime.Date after sorting with PhotoComparer, so
                        // the 30-group cutoff depends on that sort order. Changing the comparer
                        // changes which dates get day groups and which get merged into months.
                        if (!dicPhotos.ContainsKey(key))
                        {
                            // Only the first 30 distinct day keys get day groups. After that, a
                            // photo whose day has no group goes into a month group ("yyyy-MM"). A
                            // day that already has a group keeps using it.
                            if (dicPhotos.Count >= 30)
                            {
                                key = dateTime.ToString("yyyy-MM");
                            }

                            if (!dicPhotos.ContainsKey(key))
                            {
                                dicPhotos.Add(key, new List<PhotoItemInfo>());
                            }
                        }
                        // pfDics[photo] gives the camera or library album recorded above for this
                        // photo.
                        PhotoItemInfo photoItem = new PhotoItemInfo(photo, pfDics[photo], fav, false);
                        dicPhotos[key].Add(photoItem);
                    }

                    foreach (KeyValuePair<string, List<PhotoItemInfo>> item in dicPhotos)
                    {
                        // One view group per key, created with the number of items it will hold.
                        CategoryItem experCategoryItem = pvCategory.AddGroup(item.Key, item.Value.Count, 0);

                        // BeginUpdate is paired with EndUpdate in the finally block, so view
                        // updates resume even if building an item throws.
                        experCategoryItem.PhotoView.BeginUpdate();

                        try
                        {
                            foreach (PhotoItemInfo photo in item.Value)
                            {
                                // Each item gets OnPhotoDeleted as its completion callback, and
                                // the group size is passed as its last argument.
                                PhotoListItem photoItem = new PhotoListItem(device, photo.Album, photo.Photo, new SyncItemCompletedHandler(OnPhotoDeleted), item.Value.Count);
                                photoItem.FavoriteItem = photo.FavoriteItem;
                                photoItem.PreviewButtonClick += photoItem_PreviewButtonClick;
                                photoItem.ExportButtonClick += photoItem_ExportButtonClick;
                                experCategoryItem.Add(photoItem);
                                // Every PhotoItemInfo on this path is built with Selected false,
                                // so new items start unselected.
                                photoItem.Selected = photo.Selected;

                                count++;
                                // Pumps messages every 300 items so a large library does not
                                // freeze the window while loading.
                                if (count % 300 == 0)
                                {
                                    Application.DoEvents();
                                }
                            }
                        }
                        finally
                        {
                            // Count and height are updated once the whole group is filled, not per
                            // item.
                            experCategoryItem.UpdateCount();
                            experCategoryItem.AdjustHeight();
                            // 恢复前端更新
                            experCategoryItem.PhotoView.EndUpdate();
                        }

                        // CheckEmpty runs after each group. It also refreshes the status text, so
                        // the totals grow while a large library loads.
                        this.CheckEmpty();
                    }
                    // Sorting once all groups exist puts the groups in their final order. The
                    // status line then shows the final totals.
                    pvCategory.SortGroup();
                    this.UpdateStatusText();
                }));
            }
            catch (Exception e)
            {
                // A failure before the post is only traced, and the view stays as LoadData cleared
                // it.
                Trace.WriteLine(string.Format("LoadAlbum Exception: {0}", e.Message));
            }
        }

        /// <summary>
        /// Loads one real or favorite folder; any other album type is ignored. Unlike
        /// LoadFromFolders, it never clears the view, so repeated calls add to it.
        /// </summary>
        private void LoadFromFolder(IPhotoAlbum album)
        {
            if (!(album is IPhotoFolder) && !(album is IFavoriteFolder))
            {
                return;
            }

            List<IPhoto> photos = null;
            Dictionary<IPhoto, IFavoriteItem> pfDics = null;
            try
            {
                // Records the photo manager's SyncVersion before the folder is read.
                this.syncVersion = device.PhotoManager.SyncVersion;

                // Here the favorite map is collected, so items built from a favorite folder keep a
                // link to their IFavoriteItem.
                pfDics = new Dictionary<IPhoto, IFavoriteItem>();
                photos = GetPhotoFromFolder(album, ref pfDics);

                //SortByCategory
                photos.Sort(new PhotoComparer());

                SafeBeginInvoke(new MethodInvoker(delegate
                {
                    int count = 0;

                    //SortByCategory

                    Dictionary<string, List<PhotoItemInfo>> dicPhotos = new Dictionary<string, List<PhotoItemInfo>>();
                    foreach (IPhoto photo in photos)
                    {
                        IFavoriteItem fav = null;
                        // Only favorite folders fill the map. For a real folder, fav stays null.
                        if (album is IFavoriteFolder && pfDics.Count != 0)
                        {
                            pfDics.TryGetValue(photo, out fav);
                        }

                        DateTime dateTime = photo.AddedTime.Date;
                        string key = dateTime.ToString("yyyy-MM-dd");
                        if (!dicPhotos.ContainsKey(key))
                        {
                            if (dicPhotos.Count >= 30)
                            {
                                key = dateTime.ToString("yyyy-MM");
                            }

                            if (!dicPhotos.ContainsKey(key))
                            {
                                dicPhotos.Add(key, new List<PhotoItemInfo>());
                            }
                        }
                        // Every item of this pass is tied to the album being loaded, where the
                        // root pass looks up the album per photo.
                        PhotoItemInfo photoItem = new PhotoItemInfo(photo, album, fav, false);
                        dicPhotos[key].Add(photoItem);
                    }

                    foreach (KeyValuePair<string, List<PhotoItemInfo>> item in dicPhotos)
                    {
                        CategoryItem experCategoryItem = pvCategory.AddGroup(item.Key, item.Value.Count, 0);

                        // Same update bracketing and 300-item message pump as the root load.
                        experCategoryItem.PhotoView.BeginUpdate();

                        try
                        {
                            foreach (PhotoItemInfo photo in item.Value)
                            {
                               

                                PhotoListItem photoItem = new PhotoListItem(device, photo.Album, photo.Photo, new SyncItemCompletedHandler(OnPhotoDeleted), item.Value.Count);
                                photoItem.FavoriteItem = photo.FavoriteItem;
                                photoItem.PreviewButtonClick += photoItem_PreviewButtonClick;
                                photoItem.ExportButtonClick += photoItem_ExportButtonClick;
                                experCategoryItem.Add(photoItem);
                                photoItem.Selected = photo.Selected;

                                count++;
                                if (count % 300 == 0)
                                {
                                    Application.DoEvents();
                                }
                            }
                        }
                        finally
                        {
                            experCategoryItem.UpdateCount();
                            experCategoryItem.AdjustHeight();
                            // 恢复前端更新
                            experCategoryItem.PhotoView.EndUpdate();
                        }

                        // CheckEmpty runs per group here as well, refreshing the status text while
                        // loading.
                        this.CheckEmpty();
                    }
                    pvCategory.SortGroup();
                    this.UpdateStatusText();
                }));
            }
            catch (Exception e)
            {
                // album.Title is only used in the trace text.
                Trace.WriteLine(string.Format("LoadAlbum {0} Exception: {1}", album.Title, e.Message));
            }
        }

        /// <summary>
        /// Holds a photo, its album, its favorite item and its starting selection from the grouping
        /// step until the list item is created. The setters are private, so values are fixed at
        /// construction.
        /// </summary>
        private class PhotoItemInfo
        {
            public PhotoItemInfo(IPhoto photo, IPhotoAlbum album, IFavoriteItem favorite, bool selected)
            {
                Photo = photo;
                Album = album;
                FavoriteItem = favorite;
                Selected = selected;
            }

            public IPhoto Photo
            {
                get;
                private set;
            }

            public IPhotoAlbum Album
            {
                get;
                private set;
            }

            public IFavoriteItem FavoriteItem
            {
                get;
                private set;
            }

            public
                bool Selected
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Adds a single list item without rebuilding the view. The import task calls this for each
        /// uploaded photo.
        /// </summary>
        private void AddPhotoItem(IPhoto photo, IPhotoAlbum album, bool select = false, IFavoriteItem favoriteItem = null)
        {
            try
            {
                DateTime dateTime = photo.AddedTime.Date;
                // A single imported photo goes into the group for its day, which may differ from
                // the day or month group chosen during bulk load.
                CategoryItem item = this.pvCategory.AddGroup(dateTime, 0, 0);

                // index is the group's current item count plus one. Example: a group with 4 items
                // passes 5, where the bulk load passes the total group size.
                int index = item.PhotoView.Items.Count + 1;
                PhotoListItem listPhotoItem = new PhotoListItem(device, album, photo, new SyncItemCompletedHandler(OnPhotoDeleted), index);
                listPhotoItem.FavoriteItem = favoriteItem;
                listPhotoItem.PreviewButtonClick += photoItem_PreviewButtonClick;
                listPhotoItem.ExportButtonClick += photoItem_ExportButtonClick;
                item.Add(listPhotoItem);

                item.UpdateCount();
                item.AdjustHeight();

                // Selection is applied last, after the item has joined its group.
                listPhotoItem.Selected = select;
            }
            catch (Exception ex)
            {
                // Errors are traced and swallowed, so one bad photo does not stop the upload
                // callbacks that follow.
                System.Diagnostics.Trace.WriteLine("<TG_Photo> AddPhotoItem error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
        }

        #region "Find Folder"

        /// <summary>
        /// Linear search using object.Equals, so boxed ids with equal values match. Returns null
        /// when nothing matches; the favorite item's Folder then stays null and the item is
        /// skipped.
        /// </summary>
        private IPhotoFolder FindFolderById(object folderId)
        {
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                if (object.Equals(folder.Id, folderId))
                {
                    return folder;
                }
            }
            return null;
        }
        #endregion

        #endregion "Init"

        #region "Add From PC"

        /// <summary>
        /// The file and folder entries record the same GACollectHelper event and differ only in how
        /// paths are picked.
        /// </summary>
        private void miAddFile_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0", "", device);
            this.AddFileToAlbum();
        }

        private void miAddFolder_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0", "", device);
            this.AddFolderToAlbum();
        }

        /// <summary>
        /// Does nothing when the page has no folder. The dialog lists only the extensions this
        /// device accepts.
        /// </summary>
        private void AddFileToAlbum()
        {
            if (this.currentFolder == null)
                return;

            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {

                    string ext = this.GetDeviceSupportPhotoExts();
                    // The filter has the form label (patterns)|patterns, so the same list is both
                    // shown and applied.
                    dlg.Filter = ML.GetText("INF_PhotoFiles", "Picture Files") + " (" + ext + ")|" + ext;
                    dlg.Multiselect = true;
                    dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // dlg.FileName is the first selected file. Its directory becomes the
                        // starting folder for the next dialog.
                        TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = Path.GetDirectoryName(dlg.FileName);
                        AddPhotoFiles(dlg.FileNames);
                    }
                }
            }
            catch (Exception ex)
            {
                // Dialog and import errors are logged, not shown.
                Loger.WriteLine(ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Reads the connection's DeviceInfo on every call, so the list follows the device
        /// connected now. Example: an iOS device with major version 12 gets the widest list, 11
        /// gets the HEIC list, and 10 gets the base list.
        /// </summary>
        private string GetDeviceSupportPhotoExts()
        {
            string ext = PhotoFileExtensions;

            // Major version above 11 (not Android) gets the widest list, above 10 adds HEIC, and
            // everything else, including all Android devices, gets the base list.
            if ((device.Connection.DeviceInfo.OSVersion.Major > 11) && (device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android))
            {
                ext = IOS12PhotoFileExtensions;
            }
            else if ((device.Connection.DeviceInfo.OSVersion.Major > 10 && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android))
            {
                ext = IOS11PhotoFileExtensions;
            }
            else
            {
                ext = PhotoFileExtensions;
            }

            return ext;
        }

        private bool IsSupportFile(string file)
        {
            // Both sides are lower-cased, so .JPG matches *.jpg.
            string ext = this.GetDeviceSupportPhotoExts();

            string fileExt = Path.GetExtension(file).ToLower();
            // The extension test is a substring search in the ";"-joined list. For example, ".tif"
            // matches inside "*.tiff", and ".jp" would match "*.jpg".
            return File.Exists(file) && !string.IsNullOrEmpty(fileExt)
                && ext.ToLower().Contains(fileExt);
        }

        /// <summary>
        /// Shared by Add File, Add Folder and drag-drop. It filters to supported files, trims to
        /// the registration allowance, checks free space, resets the shared step state and starts
        /// an AddPhotoTask under the progress mask. folderName goes to the task unchanged.
        /// </summary>
        public void AddPhotoFiles(string[] files, string folderName = "")
        {
            // Filtering again does nothing to a list that is already filtered, because each entry
            // is then an existing supported file.
            List<string> photoFiles = new List<string>(GetPhotoFiles(files));
            if (photoFiles.Count == 0)
            {
                return;
            }

            int canAddCount = 0;

            List<string> filterPhotoList = new List<string>();

            // The registration check may allow fewer items than requested. Only the first
            // canAddCount files are kept. If the check fails, nothing is kept and the import
            // stops.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), photoFiles.Count, out canAddCount, this, "ImportPhotos"))
            {
                int addedCount = 0;

                foreach (string file in photoFiles)
                {
                    if (addedCount >= canAddCount)
                    {
                        break;
                    }

                    filterPhotoList.Add(file);
                    addedCount++;
                }
            }

            // The trimmed list replaces photoFiles. Example: 50 files with an allowance of 20 keep
            // the first 20, in GetPhotoFiles order.
            photoFiles.Clear();
            photoFiles.AddRange(filterPhotoList);
            if (photoFiles.Count == 0)
            {
                return;
            }

            // Cancel from the capacity check stops the import before any page state changes.
            if (DeviceManagerUtil.IsExceedMemoryCapacity(this.device, photoFiles) == DialogResult.Cancel)
            {
                return;
            }

            // Resets the step and cancel state shared with the delete path. photoDeleting false
            // makes the guide dialogs show their import pages.
            this.photoDeleting = false;
            this.curStepValue = string.Empty;
            this.successCount = 0;
            this.failedCount = 0;
            this.isCancelDelete = false;

            // Clearing first means that only photos added by this import end up selected, because
            // AddPhotoItem adds each uploaded item as selected.
            pvCategory.ClearSelected();

            this.ShowTransferProgressWindow(true, false);
            this.transferingMask.NeedVirtualProgress = false;

            // The root node imports into the library folder. Other nodes import into the folder
            // the page shows.
            IPhotoAlbum destAlbum = IsRootNode ? device.PhotoManager.Folders.GetLibraryFolder() : currentFolder;

            // On the root node the task gets the library folder, but each uploaded item is still
            // added to the view with currentFolder.
            AddPhotoTask addTask = new AddPhotoTask(this.device, destAlbum, photoFiles, folderName);

            addTask.PhotoUploadCompleted += addPhotoTask_PhotoUploadCompleted;
            // The camera step event goes to the same handler as delete steps. photoDeleting tells
            // that handler which flow is running.
            addTask.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
            addTask.ProgressChanged += transferingMask_TransferProgressChanged;
            addTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            addTask.Completed += addPhotoTask_Completed;

            this.transferingMask_AsscionTask(addTask);
        }

        /// <summary>
        /// Runs for each uploaded photo. It commits one unit of the photo allowance, then adds the
        /// item, selected, on the UI thread and refreshes the empty state.
        /// </summary>
        private void addPhotoTask_PhotoUploadCompleted(IPhoto photo, IFavoriteItem favoriteItem)
        {
            // Committing per success means only photos that actually uploaded count against the
            // allowance.
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
            SafeInvoke(new MethodInvoker(() =>
            {
                this.AddPhotoItem(photo, currentFolder, true, favoriteItem);
                this.CheckEmpty();
            }));
        }

        /// <summary>
        /// Final step of an import. It closes the progress mask, reports failures, and then
        /// refreshes either the whole navigation page or only the pages that depend on the target
        /// folder.
        /// </summary>
        private void addPhotoTask_Completed(object sender, SyncCompletedEventArgs e)
        {

            // The sender is read as AddPhotoTask. Its NeedRefresh, FailedCount and SuccessCount
            // decide what follows.
            AddPhotoTask task = sender as AddPhotoTask;
            if (task.NeedRefresh)
            {
                // Gives the device a short pause before the full refresh when the task asks for
                // one.
                System.Threading.Thread.Sleep(400);
            }
            // The pause above runs on the thread that raised Completed, before this post, so it
            // does not block the UI thread.
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                // Groups are sorted again because single uploads may have created new date groups.
                this.pvCategory.SortGroup();
                this.ShowTransferProgressWindow(false);
                // If any file failed, a message is shown. If none succeeded, no refresh happens at
                // all.
                if (task.FailedCount != 0 && !this.isCancelDelete)
                {
                    MsgBox.ShowInfo(string.Format(MultiLanUtils.AddPhotoFailedStr + " " + MultiLanUtils.PleaseRetryStr, task.FailedCount));
                    if (task.SuccessCount == 0)
                    {
                        return;
                    }
                }

                bool isRootNode = this.IsRootNode;
                // NeedRefresh reloads the whole navigation page through btnRefresh_Click. Without
                // it, a non-root page refreshes the root node and, for favorite albums, the
                // matching favorite pages. The root page needs nothing more because its items were
                // added one by one.
                if (task.NeedRefresh && !this.isCancelDelete)
                {
                    try
                    {
                        this.btnRefresh_Click(sender, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("<TG_Photo> addPhotoTask_Completed Error:" + ex.Message);
                        System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                    }
                }
                else if (!isRootNode)
                {
                    this.RefreshRootPhotoNode();

                    //Refresh favoritePage
                    if (this.CurrentFolder is IFavoriteFolder)
                    {
                        // Library favorites reload only the pages on real library folders
                        // (onlyLibFolder true). Any other favorite reloads only the pages on real
                        // device folders.
                        if ((this.resNode as AlbumNode).Album.Category == MediaFolderCategory.Category_Library)
                        {
                            this.RefreshLibFavoritePages(true);
                        }
                        else
                        {
                            this.RefreshCameraFavoritePages(true);
                        }
                    }
                }
            }));
        }
        #endregion "Add From PC"

        #region "Add Folder"
        /// <summary>
        /// Imports the top-level files of one chosen folder; subfolders are not searched. An empty
        /// folder returns before the allowance check.
        /// </summary>
        private void AddFolderToAlbum()
        {
            try
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        //如果这个文件夹没有读写权限，就返回
                        if (!Global.IsDicAccessControl(dlg.SelectedPath))
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return;
                        }

                        TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = dlg.SelectedPath;
                        DirectoryInfo dir = new DirectoryInfo(dlg.SelectedPath);
                        FileInfo[] files = dir.GetFiles("*", SearchOption.TopDirectoryOnly);
                        List<string> all_files = new List<string>();
                        // A folder with no files at all returns here. A folder with only
                        // unsupported files returns later, once filtering leaves nothing.
                        if (files.Length == 0)
                        {
                            return;
                        }
                        foreach (FileInfo f in files)
                        {
                            all_files.Add(f.FullName);
                        }
                        // Only the root node passes the folder's name as folderName. Example:
                        // picking ...\Trip passes Trip. Other nodes pass an empty name.
                        this.AddPhotoFiles(all_files.ToArray(), IsRootNode ? Path.GetFileName(dlg.SelectedPath) : "");
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("miAddFolder_Click:" + e.ToString());
            }
        }

        /// <summary>
        /// Files from listed directories come first, then plain files, each in input order, and
        /// duplicates are kept. Example: input {dir, a.jpg}, where dir holds b.png and c.txt, gives
        /// {b.png, a.jpg}.
        /// </summary>
        public string[] GetPhotoFiles(string[] files)
        {
            List<string> list = new List<string>();

            foreach (string file in files)
            {
                // Directory entries add only their top-level files. Every collected path is then
                // filtered by the device's supported extensions.
                if (Directory.Exists(file))
                {
                    list.AddRange(Directory.GetFiles(file));
                }
            }

            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    list.Add(file);
                }
            }

            //video maybe not validate
            for (int i = list.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt does not shift entries that have not been
                // checked yet.
                if (!this.IsSupportFile(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
            return list.ToArray();
        }
        #endregion


        #region "PhotoPreview"
        /// <summary>
        /// Every item's preview button, picture or video, goes to the player through PreviewVideo.
        /// </summary>
        private void photoItem_PreviewButtonClick(object sender, EventArgs e)
        {
            PhotoListItem item = sender as PhotoListItem;
            if (item == null || item.Photo == null)
            {
                return;
            }

            this.PreviewVideo(item.Photo);
        }


        /// <summary>
        /// Wraps the single item in a CamVideoPlayList and starts it at index 0 on the shared
        /// AVPlayForm instance.
        /// </summary>
        private void PreviewVideo(IPhoto photo)
        {
            List<IPhoto> photos = new List<IPhoto>()
            {
                photo
            };
            AVPlayForm.GetInstance().Play(new CamVideoPlayList(photos), 0, device);
        }

        private void photoItem_ExportButtonClick(object sender, EventArgs e)
        {
        }
        #endregion 

        private void OnPhotoDeleted(object sender, SyncItemCompletedEventArgs e)
        {
            if (e.Result == SyncResult.OK)
            {
                SafeInvoke(new MethodInvoker(UpdatePhotoCount));
            }
        }

        private void UpdatePhotoCount()
        {
        }

        /// <summary>
        /// Also called from import and add-to-album completion with a sender that is not a button;
        /// the sender and args are not read. If the grandparent is not an INavigatePage, nothing
        /// reloads.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refreshing reloads the whole parent navigation page, not just this page.
            if (this.Parent.Parent is INavigatePage)
            {
                (this.Parent.Parent as INavigatePage).LoadData();
            }
        }

        /// <summary>
        /// The toolbar button goes through the menu handler, so both record the same event.
        /// </summary>
        private void btnToGif_Click(object sender, EventArgs e)
        {
            this.miConvertToGif_Click(this.miConvertToGif, e);
        }

        /// <summary>
        /// Builds the GIF maker input from the selection. An all-video selection uses VideoToGif,
        /// and any still picture switches to ImagesToGif. Android sources open as MyComputer and
        /// other platforms as MyDevice. The form is modal and is disposed when it closes.
        /// </summary>
        private void GifMakerExportPhoto()
        {
            bool isAllVideo;
            List<PhotoItem> items = this.CheckSelectedItemsIsAllVideo(out isAllVideo);

            GifMaker.GifMakeType type = GifMaker.GifMakeType.ImagesToGif;
            if (isAllVideo)
            {
                type = GifMaker.GifMakeType.VideoToGif;
            }
            GifMaker.LoadDeviceResTask task = new GifMaker.LoadDeviceResTask(this.device, items, type);
            GifMaker.GifMakerFromPosition fromPosition = this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? GifMaker.GifMakerFromPosition.MyComputer : GifMaker.GifMakerFromPosition.MyDevice;

            using (GifMaker.GifMakerForm form = new GifMaker.GifMakerForm(task, type, fromPosition))
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Items keep their selection order. Each PhotoItem gets empty folder names and the list
        /// item's category.
        /// </summary>
        private List<PhotoItem> CheckSelectedItemsIsAllVideo(out bool isAllVideo)
        {
            List<PhotoItem> items = new List<PhotoItem>();
            isAllVideo = true;
            foreach (PhotoListItem item in this.pvCategory.SelectedItems)
            {
                // Only items in the Normal state are passed to the GIF maker. A still picture that
                // is not a Live Photo makes the source count as images, and an empty selection
                // counts as all video.
                if (item.Photo.ItemState == DataItemState.Normal)
                {
                    PhotoPage.PhotoItem photoItem = new PhotoItem(item.Photo, string.Empty, string.Empty, item.Category);
                    if (item.Photo.MediaType == MediaType.Picture && !photoItem.IsLivePhoto)
                    {
                        isAllVideo = false;
                    }
                    items.Add(photoItem);
                }
            }
            return items;
        }

        /// <summary>
        /// Carries a photo, its category and two folder names to the GIF maker task. This page
        /// always passes empty names.
        /// </summary>
        public class PhotoItem
        {
            private IPhoto photo = null;
            private string folderName = null;
            private string newFolderName = null;
            private MediaFolderCategory category = MediaFolderCategory.Category_Root;

            public PhotoItem(IPhoto photo, string folderName, string newFolderName, MediaFolderCategory category)
            {
                this.photo = photo;
                this.folderName = folderName;
                this.newFolderName = newFolderName;
                this.category = category;
            }

            public IPhoto Photo
            {
                get
                {
                    return this.photo;
                }
            }

            public MediaFolderCategory Category
            {
                get
                {
                    return this.category;
                }
            }

            public string FolderName
            {
                get
                {
                    return this.folderName;
                }
            }

            public string NewFolderName
            {
                get
                {
                    return this.newFolderName;
                }
            }

            /// <summary>
            /// True whenever a new folder name is set, despite the property name.
            /// </summary>
            public bool IsInvalidName
            {
                get
                {
                    return !string.IsNullOrEmpty(this.newFolderName);
                }
            }

            /// <summary>
            /// Only photos that implement IIOSPhoto can be Live Photos; all others report false.
            /// </summary>
            public bool IsLivePhoto
            {
                get
                {
                    IIOSPhoto iosPhoto = this.photo as IIOSPhoto;
                    if (iosPhoto == null)
                    {
                        return false;
                    }
                    return iosPhoto.IsLivePhoto;
                }
            }
        }

        #region drag to device

        /// <summary>
        /// Accepts a drop only where the Add button is shown, which is the root node or a camera
        /// folder. At least one dragged path must also be a supported file, or a folder holding
        /// one.
        /// </summary>
        public void DoDragEnter(object sender, DragEventArgs e)
        {
            if (!this.btnAdd.Visible)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            string[] files = GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop));
            e.Effect = files.Length > 0 ? DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll : DragDropEffects.None;
        }

        /// <summary>
        /// The drop does not repeat the btnAdd check. The DragDropEffects.None set in DoDragEnter
        /// keeps WinForms from raising the drop on other folders.
        /// </summary>
        public void DoDragDrop(object sender, DragEventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0", "", device);
            string[] files = GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop));
            AddPhotoFiles(files);
        }
        #endregion

        #region "DargToWindow"
        /// <summary>
        /// Starts a drag toward a PC window only when something is selected. OnExportToPc receives
        /// the directory where the drop lands.
        /// </summary>
        public void DoDragStart(object sender, GControlEventArgs e)
        {
            if (this.pvCategory.SelectedItem != null)
            {
                DragData data = new DragData();

                data.UserData = null;
                data.DropCallBack = OnExportToPc;

                DragDropHelper.Instance.DoDragDrop(data);
            }
        }
        /// <summary>
        /// Reads the selection inside SafeInvoke, on the UI thread.
        /// </summary>
        private void OnExportToPc(string dir)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                int canAddCount = 0;
                List<GPhotoItem> photoItems = new List<GPhotoItem>();

                // Drag export is limited by the same photo allowance. If the check fails, nothing
                // is exported.
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), this.pvCategory.SelectedItems.Count, out canAddCount, this, "DeviceVideoExportToPC"))
                {
                    int addedCount = 0;

                    foreach (GPhotoItem videoItem in pvCategory.SelectedItems)
                    {
                        if (addedCount >= canAddCount)
                        {
                            break;
                        }

                        photoItems.Add(videoItem);
                        addedCount++;
                    }
                }

                if (photoItems.Count == 0)
                {
                    return;
                }
                // folderExport false makes this a plain photo export straight into dir, with no
                // subfolder.
                this.DoExportToPC(dir, photoItems, false);
            }));
        }
        #endregion "DargToWindow"

        #region Empty operator

        /// <summary>
        /// Shows the placeholder on top when no items are left and hides it otherwise. The status
        /// line is refreshed either way.
        /// </summary>
        private void CheckEmpty()
        {
            this.emptyControl.Visible = pvCategory.Items.Count == 0;
            if (this.emptyControl.Visible)
            {
                this.emptyControl.BringToFront();
            }

            this.UpdateStatusText();
        }

        /// <summary>
        /// Selected count and size come from item.Checked, not from the view's selection list.
        /// Example: 10 items with 3 checked, one of them bad, give 3 of 10 and the size of the 2
        /// good ones.
        /// </summary>
        private void UpdateStatusText()
        {
            long size = 0;
            long totalSize = 0;
            int selectedCount = 0;
            int totalCount = 0;

            foreach (PhotoListItem item in this.pvCategory.Items)
            {
                totalCount++;
                if (item.Checked)
                {
                    selectedCount++;
                }

                if (item.Photo != null
                    && item.Photo.ItemState != DataItemState.Bad
                    && item.Checked)
                {
                    size += item.Photo.Size;
                }

                // Total size counts every item, including bad ones. Selected size leaves bad items
                // out.
                totalSize += item.Photo.Size;
            }

            string text = string.Empty;
            if (selectedCount > 0)
            {
                text = string.Format(ML.GetText("INF_SelectItemsCount", "{0} of {1} item(s),{2}"), selectedCount, totalCount, Global.GetFileSizeStr(size));
            }
            else
            {
                text = string.Format(ML.GetText("INF_AllCount", "{0} items, {1}"), totalCount, Global.GetFileSizeStr(totalSize));
            }

            lblStatus.Text = text;
        }
        #endregion

        #region "Export"

        /// <summary>
        /// 导出菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mnuExport_Opening(object sender, CancelEventArgs e)
        {
            // Index 1 is the "Export to Device" item added second in InitMenuItem. Its sub-items
            // are rebuilt from the currently usable devices each time the menu opens.
            this.AddOtherDevices(this.mnuExport.Items[1] as ToolStripMenuItem);
        }

        /// <summary>
        /// Hidden for favorite folders. Otherwise it shows one sub-item per other usable device,
        /// each holding its device in Tag for miAddToDevice_Click. With no devices, only the parent
        /// entry is hidden.
        /// </summary>
        private void AddOtherDevices(ToolStripMenuItem deviceMenuItem)
        {
            if (this.CurrentFolder != null && this.currentFolder.Category == MediaFolderCategory.Category_Favorite)
            {
                deviceMenuItem.Visible = false;
                return;
            }

            List<IMobileDevice> devices = this.OtherUsablePhotoDevices();

            deviceMenuItem.Visible = devices.Count != 0;

            if (devices.Count != 0)
            {
                // Clearing before refilling keeps entries from earlier openings from piling up.
                deviceMenuItem.DropDownItems.Clear();
                foreach (IMobileDevice device in devices)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(device.DeviceInfo.DisplayName);
                    item.Tag = device;
                    item.Click += miAddToDevice_Click;
                    deviceMenuItem.DropDownItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Category nodes use the same folder choice as LoadCategory, without the root special
        /// case: every folder on Android, and on iOS only folders whose category equals the node's.
        /// Album nodes give their album's photos. Any other node, or a null album, gives an empty
        /// list.
        /// </summary>
        public List<IPhoto> GetExportPhotos(ResNode resNode)
        {
            List<IPhoto> exportPhotos = new List<IPhoto>();
            if (resNode is ICategoryNode)
            {
                ICategoryNode n = resNode as ICategoryNode;
                IPhotoManager pm = device.PhotoManager;

                if (null == pm || pm.Folders.Count == 0)
                    return exportPhotos;

                foreach (IPhotoFolder folder in pm.Folders)
                {
                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        exportPhotos.AddRange(GetPhotoFromFolder(folder));
                    }
                    else if (folder.Category == n.Category)
                    {
                        exportPhotos.AddRange(GetPhotoFromFolder(folder));
                    }
                }
            }
            else if (resNode is IAlbumNode)
            {
                IPhotoAlbum album = (resNode as IAlbumNode).Album;
                if (album == null)
                {
                    return exportPhotos;
                }
                exportPhotos.AddRange(GetPhotoFromFolder(album));
            }

            return exportPhotos;
        }

        /// <summary>
        /// Sends photos to another device. It reconnects the device if it is offline, checks free
        /// space, waits for its photo list, then either adds the selection to a matching album or
        /// exports a whole node. Any false return makes miAddToDevice_Click show an error box.
        /// </summary>
        public bool AddPhotoToDevice(IMobileDevice destDevice, ResNode exportNode = null)
        {
            if (destDevice == null)
            {
                return false;
            }

            if (destDevice.Connection.IsOnline == false)
            {
                // ConnectForm may replace destDevice through ref, so the checks after it use the
                // new value.
                if (!ConnectForm.ShowConnect(this, ref destDevice)
                    || destDevice == null || !destDevice.Connection.IsOnline)
                {
                    return false;
                }
            }

            //检查可用空间
            if (!CheckDeviceAvailableSpace(destDevice, exportNode))
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                return false;
            }

            // Waits up to 20 seconds for the destination phone's photo list to load. On timeout
            // the export reports failure.
            if (!destDevice.PhotoManager.Load(null, null).WaitDone(20 * 1000))
            {
                return false;
            }

            // Without a node, the current selection goes to the folder GetExportFolder picks for
            // this page's node, with the allowance trim turned on.
            if (exportNode == null)
            {
                IPhotoAlbum exportAlbum = this.GetExportFolder(destDevice, this.resNode as ResNode);
                if (exportAlbum == null)
                {
                    return false;
                }

                return this.AddPhotoToAlbum(destDevice, exportAlbum, true);
            }
            else
            {
                // Node export starts background tasks and returns at once, so true here means
                // started, not finished.
                ExportAlbumToDestDevice(destDevice, exportNode);
                return true;
            }
        }

        /// <summary>
        /// 检查目标设备是否有足够的空间上传图片
        /// </summary>
        /// <param name="device"></param>
        /// <param name="exportNode"></param>
        /// <returns></returns>
        private bool CheckDeviceAvailableSpace(IMobileDevice device, ResNode exportNode)
        {
            // Sums the sizes of the selected photos, or of the photos directly under exportNode
            // (not its children). The free space must be strictly larger than that sum, so 1,000
            // bytes needed with exactly 1,000 free fails.
            List<IPhoto> photos = new List<IPhoto>();
            if (exportNode == null)
            {
                foreach (PhotoListItem videoItem in pvCategory.SelectedItems)
                {
                    photos.Add(videoItem.Photo);
                }
            }
            else
            {
                photos.AddRange(GetExportPhotos(exportNode));
            }

            long needSpaceSize = 0;
            foreach (IPhoto vd in photos)
            {
                needSpaceSize += vd.Size;
            }
            return Global.GetDeviceAvailableSpace(device) > needSpaceSize;
        }

        /// <summary>
        /// 导出相册或专辑到其他设备
        /// </summary>
        /// <param name="destDevice"></param>
        /// <param name="exportNode"></param>
        private void ExportAlbumToDestDevice(IMobileDevice destDevice, ResNode exportNode)
        {
            // Builds one AddToAlbumTask per album that has photos and runs them together in a
            // MultiAsyncTask. Overall progress is tracked in the transferAlbum fields reset below.
            if (exportNode == null)
            {
                return;
            }

            transferAlbumIndex = 0;
            transferFailedCount = 0;
            transferAlbumCount = 1;
            transferTasks.Clear();

            // copyLeft is shared by reference across every task built below, so the first albums
            // use up the allowance first.
            int copyLeft = 0;
            // Asks for int.MaxValue to learn the remaining allowance. copyLeft is then reduced by
            // each album task that gets built.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), int.MaxValue, out copyLeft, this, "PhotosToDevice"))
            {
                return;
            }

            // A node without children gets one task for itself, and transferAlbumCount stays 1.
            if (exportNode.Nodes.Count == 0)
            {
                if (this.GetExportPhotos(exportNode).Count != 0)
                {
                    this.ShowTransferProgressWindow(true, false);

                    transferingMask.NeedVirtualProgress = false;
                    transferingMask.ProgressInfo = ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)") + "...";


                    AsyncTask task = this.TransferPhotoToOtherDeviceTask(destDevice, exportNode, ref copyLeft);

                    if (task != null)
                    {
                        transferTasks.Add(task);
                    }
                }
            }
            else
            {
                //范围导出
                int count = GetExportPhotos(exportNode).Count;
                // For a library category, transferAlbumCount counts only the child albums that
                // have photos, because the category itself gets no task of its own. Otherwise the
                // category's own task takes one slot.
                bool needCheckIsLibrary = (exportNode as ICategoryNode).Category == MediaFolderCategory.Category_Library;
                if (needCheckIsLibrary)
                {
                    transferAlbumCount = 0;
                }
                // Example: a non-library category with three child albums, two of them holding
                // photos, gives transferAlbumCount 1 + 2 = 3. For a library category the same case
                // gives 2.
                foreach (ResNode node in exportNode.Nodes)
                {
                    List<IPhoto> photos = GetPhotoFromFolder(GetResNodeFolder(node));
                    count += photos.Count;
                    if (photos.Count != 0)
                    {
                        transferAlbumCount++;
                    }
                }

                // When there is nothing to send at all, the method returns before the progress
                // window opens.
                if (count == 0)
                {
                    return;
                }

                this.ShowTransferProgressWindow(true, false);
                transferingMask.NeedVirtualProgress = false;
                transferingMask.ProgressInfo = ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)") + "...";

                AsyncTask transferTask = null;
                if (!needCheckIsLibrary)
                {
                    transferTask = this.TransferPhotoToOtherDeviceTask(destDevice, exportNode, ref copyLeft);
                    if (transferTask != null)
                    {
                        transferTasks.Add(transferTask);
                    }
                }



                foreach (ResNode node in exportNode.Nodes)
                {
                    // Stops making album tasks once the allowance is used up. Albums after that
                    // point are not transferred.
                    if (copyLeft == 0)
                    {
                        break;
                    }

                    transferTask = this.TransferPhotoToOtherDeviceTask(destDevice, node, ref copyLeft);
                    if (transferTask != null)
                    {
                        transferTasks.Add(transferTask);
                    }
                }
            }

            if (transferTasks.Count != 0)
            {
                // Per-task completion goes to multiTask_itemCompleted and the overall completion
                // to multiTask_AllCompleted.
                MultiAsyncTask mtask = new MultiAsyncTask(new SyncCompletedHandler(multiTask_AllCompleted),
                    new IAsyncTaskCompletedEventHandler(multiTask_itemCompleted), null);

                foreach (AsyncTask task in transferTasks)
                {
                    mtask.Add(task);
                }
                mtask.Start();
            }
        }

        /// <summary>
        /// Final refresh of a node export, then the progress window closes. The failure hint
        /// appears only if multiTask_itemCompleted removed every task.
        /// </summary>
        private void
            multiTask_AllCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                this.RefreshDestAlbumData(sender, this.transferTasks.Count == 0);
                this.ShowTransferProgressWindow(false);
            }));
        }

        /// <summary>
        /// Removing a finished task and increasing transferAlbumIndex makes later progress reports
        /// start from the next album's share. Each album also refreshes its destination without the
        /// hint.
        /// </summary>
        private void multiTask_itemCompleted(object sender, IAsyncTaskCompletedEventArgs e)
        {
            AddToAlbumTask task = e.Task as AddToAlbumTask;
            if (task != null)
            {
                if (transferTasks.Contains(task))
                {
                    transferTasks.Remove(task);
                    transferAlbumIndex++;
                    SafeInvoke(new MethodInvoker(delegate
                    {
                        this.RefreshDestAlbumData(sender, false);
                    }));
                }

            }
            else
            {
                Trace.WriteLine("<TG_Photo> multiTask_itemCompleted: " + e.Task.ToString());
            }
        }

        /// <summary>
        /// 导出图片到设备
        /// </summary>
        /// <param name="destDevice"></param>
        /// <param name="exportNode"></param>
        public AsyncTask TransferPhotoToOtherDeviceTask(IMobileDevice destDevice, ResNode exportNode, ref int leftCount)
        {
            // Favorite-category nodes give null. Otherwise the node's photos are cut to leftCount,
            // leftCount drops by the number taken, and an AddToAlbumTask reporting to
            // transferingMask is returned. Example: 12 photos with leftCount 10 send 10 and leave
            // 0.
            IPhotoAlbum exportFolder = this.GetResNodeFolder(exportNode);
            if (exportFolder != null && exportFolder.Category == MediaFolderCategory.Category_Favorite)
            {
                return null;
            }

            // When there are no photos or no destination album, the method returns null and leaves
            // leftCount unchanged.
            List<IPhoto> photos = this.GetExportPhotos(exportNode);

            if (photos.Count != 0)
            {
                IPhotoAlbum destAlbum = this.GetExportFolder(destDevice, exportNode);
                if (destAlbum == null)
                {
                    return null;
                }

                List<IPhoto> filterPhotoList = new List<IPhoto>();
                int addedCount = 0;

                foreach (IPhoto vd in photos)
                {
                    if (addedCount >= leftCount)
                    {
                        break;
                    }

                    filterPhotoList.Add(vd);
                    addedCount++;
                }

                leftCount = leftCount - filterPhotoList.Count;

                AddToAlbumTask addTask = new AddToAlbumTask(destDevice, filterPhotoList,
                    exportFolder, destAlbum, this.device) { ProgressOwner = this.transferingMask };

                addTask.ProgressChanged += this.addToAlbumTask_TransferProgressChanged;
                addTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                return addTask;
            }
            return null;
        }

        /// <summary>
        /// Handles progress from each album task of a node export. The sender's percent covers only
        /// its own album, so it is scaled into the overall value.
        /// </summary>
        public void addToAlbumTask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                if (transferingMask != null)
                {
                    // Overall progress across albums is (finished albums * 100 + current percent)
                    // / album count. For example, 1 finished album out of 4 with the current one
                    // at 50% gives (100 + 50) / 4 = 37. transferAlbumCount must be non-zero here,
                    // or the integer division throws.
                    int progressValue = (int)(((float)this.transferAlbumIndex * 100 + ((float)e.ProgressPercentage * 1)) / this.transferAlbumCount);
                    transferingMask.ProgressPercentage = progressValue;
                    // If the page is visible but the mask has been hidden, that is read as the
                    // user closing the progress window, so the reporting task is cancelled.
                    if (this.Visible && !this.transferingMask.Visible)
                    {
                        AsyncTask task = sender as AsyncTask;
                        if (task != null)
                        {
                            task.Cancel();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Picks the destination album on destDevice. For the current selection, Android gets a
        /// Pictures folder named after this page's node and iOS gets the library folder. For a
        /// node, Android uses the node's name, except for SubClass -3 favorites, and iOS goes
        /// through GetiOSAlbumFolder.
        /// </summary>
        private IPhotoAlbum GetExportFolder(IMobileDevice destDevice, ResNode exportNode = null)
        {
            if (exportNode == null)
            {
                string albumName = (this.resNode as ResNode).Text;

                if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    return GetAndroidAlbumFolder(destDevice, albumName);
                }
                IPhotoAlbum albumFolder = destDevice.PhotoManager.Folders.GetLibraryFolder();
                return albumFolder;
            }
            else
            {
                if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    if (exportNode is AlbumNode)
                    {
                        var tmpNode = (exportNode as AlbumNode);
                        if (tmpNode != null && tmpNode.Album is IFavoriteFolder && ((int)(tmpNode.Album as IFavoriteFolder).SubClass == -3))
                        {
                            // SubClass -3 on Android sends photos to the first folder on the
                            // destination. This returns null if the destination has no folders.
                            if (destDevice.PhotoManager.Folders.Count > 0)//防止文件夹为空
                                return destDevice.PhotoManager.Folders[0];
                            else
                                return null;
                        }
                    }
                    return GetAndroidAlbumFolder(destDevice, exportNode.Text);
                }
                else
                {
                    return GetiOSAlbumFolder(destDevice, exportNode);
                }
            }
        }

        /// <summary>
        /// Looks for a folder whose Path equals the largest storage root plus /Pictures/ plus the
        /// album name, using an exact, case-sensitive compare. If none matches, it creates a
        /// library album and returns it once Save has finished.
        /// </summary>
        private IPhotoAlbum GetAndroidAlbumFolder(IMobileDevice destDevice, string albumName)
        {
            //如果有导到相应文件夹，则使用该文件夹
            string absolutFolderPath = destDevice.StorageInfos.GetMaxAvailableStorageRootPath() + "/Pictures/" + albumName;

            foreach (IPhotoFolder folder in destDevice.PhotoManager.Folders)
            {
                if (folder.Path.Equals(absolutFolderPath))
                {
                    return folder;
                }
            }
            //创建一个相册
            IPhotoFolder newAlbum = destDevice.PhotoManager.Folders.Add(albumName, MediaFolderCategory.Category_Library);
            newAlbum.Save().WaitDone();
            return newAlbum;
        }

        /// <summary>
        /// Returns null only when no reusable album exists and the destination has no library
        /// folder.
        /// </summary>
        private IPhotoAlbum GetiOSAlbumFolder(IMobileDevice destDevice, ResNode exportNode)
        {
            if (exportNode is AlbumNode)
            {
                var tmpNode = (exportNode as AlbumNode);
                if (tmpNode != null && tmpNode.Album is IFavoriteFolder)
                {
                    var fav = (tmpNode.Album as IFavoriteFolder);
                    FavoriteSubClass sub = fav.SubClass;
                    // These favorite subclasses are not copied into a matching album on iOS. Their
                    // photos go into the library folder instead.
                    if ((FavoriteSubClass.Video == sub) || ((int)sub == -14)
                        || ((int)sub >= -3 && (int)sub <= -1) || ((int)sub == 3))
                    {
                        return destDevice.PhotoManager.Folders.GetLibraryFolder();
                    }
                }
            }

            // The node's display text is the album name, so a renamed node matches by its new
            // text.
            string albumName = exportNode.Text;
            // Reuses a library album with the same title, compared case-insensitively and never
            // the camera roll. Otherwise a new favorite album is created and saved under the
            // library folder before use.
            foreach (IFavoriteFolder favFolder in destDevice.PhotoManager.FavoriteFolders)
            {
                if (favFolder.Category == MediaFolderCategory.Category_Library
                    && favFolder.SubClass != FavoriteSubClass.CameraRoll
                    && favFolder.Title.Equals(albumName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return favFolder;
                }
            }
            IPhotoFolder folder = destDevice.PhotoManager.Folders.GetLibraryFolder();
            if (folder != null)
            {
                IFavoriteFolder newFolder = destDevice.PhotoManager.FavoriteFolders.Add(folder.Id, albumName);
                newFolder.Save().WaitDone();
                return newFolder;
            }
            return null;
        }

        /// <summary>
        /// The target device comes from the Tag that AddOtherDevices set on the menu item.
        /// </summary>
        private void miAddToDevice_Click(object sender, EventArgs e)
        {
            IMobileDevice destDevice = (sender as ToolStripMenuItem).Tag as IMobileDevice;
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToOtherDevice0", "", device);
            if (!this.AddPhotoToDevice(destDevice))
            {
                MsgBox.ShowError(string.Format(ML.GetText("INF_ExportPhotoFailed", "Failed to export photo {0}"), destDevice.DeviceInfo.DisplayName));
            }
        }

        /// <summary>
        /// Pictures open the photo detail view. Anything else is cast to IPlayableMedia for the
        /// media details dialog.
        /// </summary>
        private void miProperty_Click(object sender, EventArgs e)
        {
            PhotoListItem selPhotoItem = this.pvCategory.SelectedItem as PhotoListItem;
            if (selPhotoItem == null || selPhotoItem.Photo == null)
            {
                return;
            }

            if (selPhotoItem.Photo.MediaType == MediaType.Picture)
            {
                PhotoDetailsForm.ShowPhotoDetail(device, selPhotoItem.Photo);
            }
            else
            {
                using (MediaDetailsForm dlg = new MediaDetailsForm((IPlayableMedia)selPhotoItem.Photo, device))
                {
                    dlg.ShowDialog(this);
                }
            }
        }

        #endregion

        #region "Photo"

        /// <summary>
        /// All items are hidden first. With a selection they are all shown again, and then single
        /// entries are turned off or adjusted.
        /// </summary>
        private void mnuPhoto_Opening(object sender, CancelEventArgs e)
        {
            // An empty view cancels the menu. With no selection, only Select All is shown.
            if (this.pvCategory.GControls.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            foreach (ToolStripItem item in this.mnuPhoto.Items)
            {
                item.Visible = false;
            }

            if (this.pvCategory.SelectedItem == null)
            {
                this.miSelectAll.Visible = true;
                return;
            }

            foreach (ToolStripItem item in this.mnuPhoto.Items)
            {
                item.Visible = true;
            }

            // Runs after every item is made visible, so the GIF entry can be hidden again for
            // video favorites.
            this.SetConvertGifControlVisible();

            this.miDelete.Enabled = this.SelectedPhotosCanDelete();
            if (this.pvCategory.SelectedItem is PhotoListItem)
            {
                IPhoto photo = (this.pvCategory.SelectedItem as PhotoListItem).Photo;
                this.miProperty.Text = (photo.MediaType == MediaType.Picture) ? ML.GetText("INF_PhotoInfo", "Property") : ML.GetText("INF_VideoInfo", "Video info");
            }
            // Properties is enabled only for exactly one selected item.
            this.miProperty.Enabled = this.pvCategory.SelectedItemsCount == 1 && this.pvCategory.SelectedItem != null;
            this.AddOtherDevices(this.miExportToDevice);

            // On iOS the root node hides Add to Album and its separator. In every other case the
            // album list is rebuilt.
            if (MainForm.CurrentIsIOS)
            {
                if (this.IsRootNode)
                {
                    this.miToAlbum.Visible = false;
                    this.Separator2.Visible = false;
                    return;
                }
                else
                {
                    this.AddAlbumToMenu();
                }
            }
            else
            {
                AddAlbumToMenu();
            }
        }

        /// <summary>
        /// Only iOS favorite folders change GIF visibility: hidden for the video subclass and shown
        /// otherwise. In any other folder the GIF controls keep their current visibility.
        /// </summary>
        private void SetConvertGifControlVisible()
        {
            if (this.currentFolder is IFavoriteFolder && MainForm.CurrentIsIOS)
            {
                IFavoriteFolder fav = this.currentFolder as IFavoriteFolder;
                this.miConvertToGif.Visible = this.btnToGif.Visible = fav.SubClass != FavoriteSubClass.Video;
            }
        }

        /// <summary>
        /// 添加追加到相册菜单
        /// </summary>
        private void AddAlbumToMenu()
        {
            // Targets are real folders with the Normal attribute outside the library, then
            // favorite folders with the Normal attribute. The current folder is never listed. A
            // null device or photo manager leaves the earlier entries in place.
            this.miToAlbum.Visible = true;
            this.Separator2.Visible = true;
            if (device == null)
            {
                return;
            }

            IPhotoManager pm = device.PhotoManager;

            if (pm == null)
            {
                return;
            }
            bool hasAddedFolder = false;


            // Removes every drop-down entry except the last one, which is "New Album", so the
            // album list is rebuilt fresh each time the menu opens.
            for (int i = this.miToAlbum.DropDownItems.Count - 2; i >= 0; i--)
            {
                this.miToAlbum.DropDownItems.RemoveAt(i);
            }

            foreach (IPhotoFolder folder in pm.Folders)
            {
                if (folder != this.currentFolder
                    && (folder.Attributes & MediaAttributes.Normal) == MediaAttributes.Normal
                    && folder.Category != MediaFolderCategory.Category_Library)
                {
                    AddAlbumMenuItem(folder);
                    hasAddedFolder = true;
                }
            }

            // Favorite targets are checked against currentFolder.Category, so this loop expects a
            // non-null current folder.
            if (pm.FavoriteFolders != null)
            {
                foreach (IFavoriteFolder folder in pm.FavoriteFolders)
                {
                    if (folder != this.currentFolder && (folder.Attributes & MediaAttributes.Normal) == MediaAttributes.Normal)
                    {
                        // Within a device-category folder, other device-category favorites are not
                        // offered as targets.
                        if (!(currentFolder.Category == MediaFolderCategory.Category_Device
                            && folder.Category == MediaFolderCategory.Category_Device
                            && folder != null)                            
                            )
                        {
                            AddAlbumMenuItem(folder);
                            hasAddedFolder = true;
                        }
                    }
                }
            }

            if (hasAddedFolder)
            {
                // Album items and their separator are always inserted before the last entry,
                // keeping "New Album" at the bottom.
                this.miToAlbum.DropDownItems.Insert(this.miToAlbum.DropDownItems.Count - 1, new ToolStripSeparator());
            }
        }

        /// <summary>
        /// Each entry holds its album in Tag for miAddToAlbum_Click.
        /// </summary>
        private void AddAlbumMenuItem(IPhotoAlbum album)
        {
            ToolStripMenuItem albumItem = new ToolStripMenuItem(album.Title);
            albumItem.Tag = album;
            albumItem.Click += new EventHandler(this.miAddToAlbum_Click);
            this.miToAlbum.DropDownItems.Insert(this.miToAlbum.DropDownItems.Count - 1, albumItem);
        }

        /// <summary>
        /// 追加相册处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miAddToAlbum_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToAlbum", "", device);
            // Adding within the same device sends nothing to the allowance check, because
            // bShowTrailLimited keeps its default of false.
            IPhotoAlbum destAlbum = (sender as ToolStripMenuItem).Tag as IPhotoAlbum;

            this.AddPhotoToAlbum(device, destAlbum);
        }

        /// <summary>
        /// Copies the current selection from currentFolder to destAlbum on the given device with an
        /// AddToAlbumTask. With bShowTrailLimited, the selection is cut to the registration
        /// allowance, and a failed check returns false. True means the task was handed over, not
        /// that it finished.
        /// </summary>
        public bool AddPhotoToAlbum(IMobileDevice device, IPhotoAlbum destAlbum, bool bShowTrailLimited = false, IMobileDevice sourceDevice = null)
        {
            if (destAlbum == null)
            {
                return false;
            }

            List<GPhotoItem> selectedItems = this.pvCategory.SelectedItems;
            if (selectedItems.Count == 0)
            {
                return false;
            }

            List<GPhotoItem> addItems = new List<GPhotoItem>();
            if (bShowTrailLimited)
            {
                int leftCount = 0;
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), selectedItems.Count, out leftCount, this, "PhotosToDevice"))
                {
                    int addedCount = 0;

                    foreach (GPhotoItem item in selectedItems)
                    {
                        if (addedCount >= leftCount)
                        {
                            break;
                        }

                        addItems.Add(item);
                        addedCount++;
                    }
                }
            }
            else
            {
                addItems.AddRange(selectedItems);
            }

            if (addItems.Count == 0)
            {
                return false;
            }

            this.photoDeleting = false;
            this.curStepValue = string.Empty;
            this.successCount = 0;
            this.failedCount = 0;
            this.isCancelDelete = false;

            // A single album transfer, so progress divides by 1. The completion handler's index of
            // 1 then equals the count, which allows the failure hint.
            this.transferAlbumIndex = 0;
            this.transferFailedCount = 0;
            this.transferAlbumCount = 1;

            this.ShowTransferProgressWindow(true, false);
            this.transferingMask.NeedVirtualProgress = false;

            AddToAlbumTask addTask = new AddToAlbumTask(device, addItems, currentFolder, destAlbum, device == this.device, sourceDevice);
            addTask.ProgressOwner = this.transferingMask;
            addTask.ProgressChanged += transferingMask_TransferProgressChanged;
            addTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            // Camera steps go to the shared step handler. photoDeleting was set false above, so
            // the handler shows import pages.
            addTask.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
            addTask.Completed += addToAlbumTask_Completed;

            this.transferingMask_AsscionTask(addTask);
            return true;
        }

        /// <summary>
        /// For an AddToAlbumTask on this device, it reloads the root node and the sibling page
        /// showing the destination album. For another device, it asks the main form to refresh that
        /// device's photo page. Failures add to transferFailedCount.
        /// </summary>
        private void RefreshDestAlbumData(object sender, bool showHint)
        {
            if (sender is AddToAlbumTask)
            {
                AddToAlbumTask task = sender as AddToAlbumTask;
                IMobileDevice destDevice = task.Device;
                if (destDevice == this.device)
                {
                    this.RefreshRootPhotoNode();
                    this.RefreshlbumData(task.DestAlbum);
                }
                else
                {
                    Program.MainForm.RefreshData(destDevice, PageType.Photo);
                }

                if (task.FailedCount != 0)
                {
                    this.transferFailedCount += task.FailedCount;
                }
            }

            // The warning uses the running total, so with several albums it reports every failure
            // seen so far.
            if (showHint && this.transferFailedCount != 0)
            {
                MsgBox.ShowWarn(string.Format(ML.GetText("INF_FailedtoAddFile", "{0} photo(s) add fail!"), this.transferFailedCount));
            }
        }

        /// <summary>
        /// Reloads only the first sibling page whose cached currentFolder is the same object as
        /// album; == on interfaces compares references.
        /// </summary>
        private void RefreshlbumData(IPhotoAlbum album)
        {
            GPageControl pc = this.Parent as GPageControl;
            if (pc != null)
            {
                foreach (object page in pc.Pages)
                {
                    if (page is PhotoPage && (page as PhotoPage).currentFolder == album)
                    {
                        (page as IResPage).LoadData();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Completion of a single add-to-album task. The progress window is closed before any
        /// reload starts.
        /// </summary>
        private void addToAlbumTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                this.transferAlbumIndex++;
                // The final-failure hint appears only when the finished count reaches the expected
                // album count.
                this.RefreshDestAlbumData(sender, this.transferAlbumIndex == this.transferAlbumCount);
                this.ShowTransferProgressWindow(false);
                try
                {
                    AddToAlbumTask task = sender as AddToAlbumTask;
                    // Same-device moves between categories, or from a favorite into a real folder,
                    // change more than one list, so the whole navigation page is reloaded.
                    if (task != null
                        && (task.SrcAlbum.Category != task.DestAlbum.Category
                            || (task.SrcAlbum is IFavoriteFolder && task.DestAlbum is IPhotoFolder))
                        && task.IsSameDevice)
                    {
                        this.btnRefresh_Click(this, EventArgs.Empty);
                    }
                }
                catch
                { }
            }));
        }

        /// <summary>
        /// Exports an album or category node dragged to a PC window. It trims to the allowance,
        /// creates a folder named after the node under destPath, and starts an ExportToPcTask of
        /// type Category or Album.
        /// </summary>
        public void AlbumDragToPC(string destPath, List<IPhoto> photos, ResNode exportNode)
        {
            if (photos.Count == 0)
            {
                return;
            }

            int leftCount = 0;

            List<IPhoto> filterPhotoLst = new List<IPhoto>();

            // Like the other export paths, the list is cut down to the remaining registration
            // allowance. The caller's list is changed in place.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), photos.Count, out leftCount, this, "ExportPhotoAlbumToPC"))
            {
                int addedCount = 0;

                foreach (IPhoto item in photos)
                {
                    if (addedCount >= leftCount)
                    {
                        break;
                    }

                    filterPhotoLst.Add(item);
                    addedCount++;
                }
            }

            photos.Clear();
            photos.AddRange(filterPhotoLst);
            if (photos.Count == 0)
            {
                return;
            }

            // Album drag-to-PC always creates a subfolder named after the exported node under the
            // drop target.
            destPath = Path.Combine(destPath, exportNode.Text);
            // Directory.CreateDirectory also succeeds when the folder already exists, so a
            // repeated export writes into the same folder. Example: drop folder X and node Trip
            // give X\Trip.
            Directory.CreateDirectory(destPath);
            this.ShowTransferProgressWindow(true, false);
            // Unlike DoExportToPC, this task gets no TransferControl and no ProgressInfo text.
            transferingMask.NeedVirtualProgress = false;

            PhotoExportType exportType = (exportNode is ICategoryNode) ? PhotoExportType.Category : PhotoExportType.Album;
            ExportToPcTask task = new ExportToPcTask(this.device, photos, destPath, exportType);
            task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            this.transferingMask_AsscionTask(task);
        }
        /// <summary>
        /// A selection export uses the Photos type. A whole-page export maps a category node to
        /// Category and an album node to Album.
        /// </summary>
        private void DoExportToPC(string destPath, List<GPhotoItem> photos, bool folderExport = false)
        {
            if (photos.Count == 0)
            {
                return;
            }
            this.ShowTransferProgressWindow(true, false);
            transferingMask.NeedVirtualProgress = false;
            transferingMask.ProgressInfo = ML.GetText("INF_Exporting");
            PhotoExportType exportType = PhotoExportType.Photos;
            if (folderExport)
            {
                exportType = (this.resNode is ICategoryNode) ? PhotoExportType.Category : PhotoExportType.Album;
            }
            ExportToPcTask task = new ExportToPcTask(this.device, photos, destPath, exportType);

            task.TransferControl = transferingMask;
            task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            this.transferingMask_AsscionTask(task);
        }

        /// <summary>
        /// Exports several named photo lists in one task. The dictionary goes to ExportToPcTask
        /// unchanged.
        /// </summary>
        public void DoExportAlburmListOnPC(string destPath, Dictionary<string, List<IPhoto>> dicItems, bool folderExport = true)
        {
            if (dicItems.Count == 0)
            {
                return;
            }
            this.ShowTransferProgressWindow(true, false);
            transferingMask.NeedVirtualProgress = false;
            transferingMask.ProgressInfo = ML.GetText("INF_Exporting");

            ExportToPcTask task = new ExportToPcTask(this.device, dicItems, destPath);

            task.TransferControl = transferingMask;
            task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            this.transferingMask_AsscionTask(task);
        }

        #endregion "Photo"

        /// <summary>
        /// Videos go to the player. Pictures open the in-page preview over every picture in view
        /// order across all groups, starting at the selected one.
        /// </summary>
        private void PreviewSelectedItem()
        {
            PhotoListItem item = this.pvCategory.SelectedItem as PhotoListItem;
            if (item == null || item.Photo == null)
            {
                return;
            }

            if (item.Photo.MediaType == MediaType.Video)
            {
                this.PreviewVideo(item.Photo);
                return;
            }

            List<GPhotoItem> photoItems = new List<GPhotoItem>();
            foreach (GControl control in this.pvCategory.GControls)
            {
                if (control is CategoryItem)
                {
                    foreach (var listItem in (control as CategoryItem).PhotoView.Items)
                    {
                        if ((listItem as PhotoListItem).Photo.MediaType == MediaType.Picture)
                        {
                            photoItems.Add(listItem as GPhotoItem);
                        }
                    }
                }
            }
            // The index counts pictures only, so videos do not shift it. Example: video, picture
            // A, picture B with B selected gives 1.
            int nCurIndex = photoItems.IndexOf(item as GPhotoItem);
            if (nCurIndex != -1)
            {
                this.previewPage.Preview(photoItems, nCurIndex);
            }
        }

        #region EventHandler
        private void miDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedPhotos();
        }

        private void miSelectAll_Click(object sender, EventArgs e)
        {
            pvCategory.SelectAll();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedPhotos();
        }

        /// <summary>
        /// The menu export always uses the selection, never the whole page.
        /// </summary>
        private void miExportToPC_Click(object sender, EventArgs e)
        {
            ExportToPC(false);
        }

        private void miConvertToGif_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoConvertToGIF", "", this.device);
            this.GifMakerExportPhoto();
        }

        /// <summary>
        /// New Album is handled by the PhotoMainPage two levels up. Without one, the click does
        /// nothing.
        /// </summary>
        private void miNewAlbum_Click(object sender, EventArgs e)
        {
            PhotoMainPage mainPage = this.Parent.Parent as PhotoMainPage;
            if (mainPage != null)
            {
                mainPage.AddNewAlbum(this);
            }
        }

        /// <summary>
        /// Relabels the GIF button and the empty-state text, then refits the button with
        /// AdjustPositionAndWidth (passing 48) and places it again after Refresh, because a new
        /// label can change its width.
        /// </summary>
        private void PhotoPage_LanguageChanged(object sender, EventArgs e)
        {
            this.btnToGif.Text = ML.GetText("INF_GifMaker", "Gif Maker");
            this.emptyControl.Title = ML.GetText("INF_NoPhotoTip", "No Photo Found.");
            this.emptyControl.DescriptionVisible = false;

            int buttonWidth = 48;
            Global.AdjustPositionAndWidth(this.btnToGif, HorizontalAlignment.Left, buttonWidth, false);

            int buttonSpace = 0;
            // The GIF button is placed right after Refresh with no gap.
            Global.AdjustCtrlLeft(this.btnToGif, this.btnRefresh, buttonSpace);
        }

        private void pvCategory_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.PreviewSelectedItem();
        }

        /// <summary>
        /// A click in the photo area ends any rename in progress on this page's tree node, calling
        /// EndEdit with false.
        /// </summary>
        private void pvCategory_Click(object sender, EventArgs e)
        {
            ResNode node = this.resNode as ResNode;
            if (node.IsEditing)
            {
                node.EndEdit(false);
            }
        }
        #endregion EventHandler

        #region Delete prompts
        /// <summary>
        /// Shares the Delete button's visibility rule from InitUIState: a hidden button or an empty
        /// selection makes this do nothing. The GACollectHelper event is recorded before that
        /// check.
        /// </summary>
        public void DeleteSelectedPhotos()
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0", "", device);
            if (!btnDelete.Visible
                || this.pvCategory.SelectedItem == null)
            {
                return;
            }

            DeletePhotos(this.pvCategory.SelectedItems);
        }

        /// <summary>
        /// Skips the confirmation dialog and shows the progress window.
        /// </summary>
        public void DeleteAllPhotos()
        {
            DoDeletePhotos(this.pvCategory.Items);
        }

        /// <summary>
        /// Android and iOS get different confirmation texts. The count shown is items.Count before
        /// unchangeable items are dropped. Example: 5 selected with 2 unchangeable shows 5, and 3
        /// are deleted.
        /// </summary>
        public void DeletePhotos(List<GPhotoItem> items, bool showWindow = true)
        {
            string confirmStr = string.Empty;
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                confirmStr = string.Format(ML.GetText("INF_AndroidPhotosDeleteConfirm", "Are sure you want to delete the selected {0} photo(s)?"), items.Count);
            }
            else
            {
                confirmStr = string.Format(ML.GetText("INF_PhotosDeleteConfirm", "Are sure you want to delete the selected {0} photo(s)? (iCloud photos would not be deleted)"), items.Count);
            }
            // Only an explicit No stops here; any other result goes on with the delete.
            if (MsgBox.ShowQuestion(confirmStr) == DialogResult.No)
            {
                return;
            }

            DoDeletePhotos(items, true);
        }

        /// <summary>
        /// Splits deletable items into library and non-library lists, resets the shared counters,
        /// and runs either one DeletePhotoTask or two sub-tasks. Every item whose category is not
        /// Category_Library goes into cameraItems.
        /// </summary>
        private void DoDeletePhotos(List<GPhotoItem> items, bool showWindow = true)
        {
            List<GPhotoItem> libItems = new List<GPhotoItem>();
            List<GPhotoItem> cameraItems = new List<GPhotoItem>();

            photoDeleting = false;
            // Walks backwards because unchangeable items are removed from the caller's list in
            // place. Removing while going forward would skip elements. The caller's list gets
            // shorter as a result.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                PhotoListItem item = items[i] as PhotoListItem;
                if ((item.Photo.Attributes & MediaAttributes.Changeable) != MediaAttributes.Changeable)
                {
                    items.Remove(item);
                    continue;
                }
                if (item.Category == MediaFolderCategory.Category_Library)
                {
                    libItems.Add(items[i]);
                }
                else
                {
                    cameraItems.Add(items[i]);
                }
            }
            System.Diagnostics.Trace.WriteLine(string.Format("<TG_Photo> DoDeletePhotos: Lib_{0}-Camera_{1}", libItems.Count, cameraItems.Count));

            // When every item was unchangeable, nothing is started, and the step handler below is
            // never attached.
            if (items.Count == 0)
            {
                return;
            }

            // The step handler is added before the tasks start and removed when the first
            // photo-delete callback arrives. If no photo completes, the handler stays attached.
            this.device.Connection.ConnectStepChanged += device_ConnectStepChanged;


            // Cleared before the tasks start. The per-photo callbacks refill it.
            this.deletedPhotoItems.Clear();
            if (showWindow)
            {
                this.ShowTransferProgressWindow(true, false);
            }

            // Set only after the early returns, so a delete that starts nothing leaves
            // photoDeleting false.
            photoDeleting = true;
            curStepValue = string.Empty;
            successCount = 0;
            failedCount = 0;
            isCancelDelete = false;

            totalDeletingCount = items.Count;
            totalFailedCount = 0;
            totalDeletedCount = 0;
            transferingMask_TransferContentChanged(ML.GetText("INF_Deleting"));

            // When every item is in the library, or every item is in the camera, one task is
            // enough. A mixed selection is split into two sub-tasks run by a MultiAsyncTask, with
            // completion handled per sub-task and for the whole.
            if (libItems.Count == 0 || cameraItems.Count == 0)
            {
                // In the single-task path the task's own progress event drives the mask. The split
                // path instead computes progress in its per-photo callback.
                DeletePhotoTask task = new DeletePhotoTask(this.device, currentFolder, items);
                task.OnProgressChanged += transferingMask_TransferProgressChanged;
                task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                task.Completed += deletePhotoTask_Completed;
                task.PhotoDeleteCompleted += deletePhotoTask_PhotoDeleteCompleted;
                task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;

                this.transferingMask_AsscionTask(task);
            }
            else
            {
                // Only overall completion goes to the MultiAsyncTask. Each sub-task's Completed
                // handler gathers failure counts without touching the view.
                MultiAsyncTask mtask = new MultiAsyncTask(new SyncCompletedHandler(deletePhotoMultiTask_Completed));
                DeletePhotoTask task = new DeletePhotoTask(this.device, currentFolder, libItems);

                task.PhotoDeleteCompleted += deletePhotoMultiTask_PhotoDeleteCompleted;
                task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                task.Completed += deletePhotoSubTask_Completed;
                task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
                mtask.Add(task);

                task = new DeletePhotoTask(this.device, currentFolder, cameraItems);
                task.PhotoDeleteCompleted += deletePhotoMultiTask_PhotoDeleteCompleted;
                task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                task.Completed += deletePhotoSubTask_Completed;
                task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
                mtask.Add(task);

                this.transferingMask_AsscionTask(mtask);
            }
        }

        /// <summary>
        /// Per-photo callback of a split delete. It detaches the connection step handler, then on
        /// the UI thread advances the shared progress and, on success, records the item and removes
        /// it from an open preview.
        /// </summary>
        private void deletePhotoMultiTask_PhotoDeleteCompleted(PhotoListItem photoItem, bool success)
        {
            this.device.Connection.ConnectStepChanged -= device_ConnectStepChanged;
            // Without CanInvoke the callback only detaches, so the item is neither counted nor
            // recorded.
            if (this.CanInvoke)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    this.totalDeletedCount++;
                    if (this.totalDeletedCount > this.totalDeletingCount)
                    {
                        this.totalDeletedCount = this.totalDeletingCount;
                    }

                    // Deletion progress is done / total * 100 in integer math. For example, 3 of 8
                    // gives 37. Done is clamped to the total above so the value never passes 100.
                    // totalDeletingCount is set from items.Count, which is non-zero at this point.
                    this.transferingMask.ProgressPercentage = this.totalDeletedCount * 100 / this.totalDeletingCount;
                    if (success)
                    {
                        this.deletedPhotoItems.Add(photoItem);
                        if (previewPage != null && previewPage.Visible)
                        {
                            previewPage.RemovePhoto(photoItem.Photo);
                        }
                    }
                }));
            }
        }

        private void deletePhotoSubTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.OnSubSafeDeletePhotoCompleted), sender, e);
        }

        /// <summary>
        /// Runs on the UI thread for each sub-task. It only adds counts to totalFailedCount and
        /// traces the result.
        /// </summary>
        private void OnSubSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
        {
            DeletePhotoTask deleteTask = sender as DeletePhotoTask;
            // The failure count is added only when every deletion in the sub-task failed on an
            // online iOS device that was not cancelled. The combined message is shown when the
            // whole operation completes.
            if (deleteTask.DeleteAllFailed && MainForm.CurrentIsIOS
                && !this.isCancelDelete
                && this.device != null
                && this.device.Connection != null
                && this.device.Connection.IsOnline)
            {
                Loger.WriteLine(String.Format(">>>>>>{0} photos delete failed! errorcode={1},error={2}",
                    deleteTask.FailedCount, deleteTask.ErrorCode, deleteTask.ErrorText), LogLevel.Error);
                if (deleteTask.FailedCount > 0)
                {
                    totalFailedCount += deleteTask.FailedCount;
                }
            }
            Trace.WriteLine(String.Format("lib or camera...{0} photos delete failed!", deleteTask.FailedCount));
        }

        private void deletePhotoMultiTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.OnMultiSafeDeletePhotoCompleted), sender, e);
        }

        /// <summary>
        /// Closes any open guide dialogs, removes the recorded items, then refreshes the root node
        /// (child pages only) and both favorite page sets in default mode, before the combined
        /// failure message.
        /// </summary>
        private void OnMultiSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
        {
            CameraDeleteConfirmForm.CloseEx();
            CameraAppGuideForm.CloseEx();

            // Deleted items are removed by selecting exactly them and calling RemoveSelectedItems,
            // so any earlier selection is lost.
            if (deletedPhotoItems.Count != 0)
            {
                this.pvCategory.UnSelectAll();
                foreach (GPhotoItem item in this.deletedPhotoItems)
                {
                    item.Selected = true;
                }
                this.pvCategory.RemoveSelectedItems();
            }
            this.CheckEmpty();


            if (!this.IsRootNode)
            {
                this.RefreshRootPhotoNode();
            }
            // Default mode reloads the matching sibling pages but skips this page, which was
            // already updated by removing items.
            this.RefreshCameraFavoritePages(false);
            this.RefreshLibFavoritePages(false);

            this.ShowTransferProgressWindow(false, true);
            if (MainForm.CurrentIsIOS
                && !this.isCancelDelete
                && this.device != null
                && this.device.Connection != null
                && this.device.Connection.IsOnline
                && totalFailedCount > 0)
            {
                MsgBox.ShowInfo(string.Format(ML.GetText("INF_DeleteAllFailTipsEx",
                    "{0} photos deleted failed, because you do not have sufficient permissions to delete the selected photos."), totalFailedCount));
            }

            Trace.WriteLine(String.Format("...lib camera {0} photos delete failed!", totalFailedCount));
            // Cleared last, so step events that arrive during the refresh above still count as
            // part of the delete.
            photoDeleting = false;
        }

        private void deletePhotoTask_DeleteStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            string stepName = e.Name;
            // Guard-install and profile steps are handled with the blocking SafeInvoke, so the
            // task waits for the guide dialog. All other steps are posted without waiting.
            if (stepName == "InstalledTunesGoiOSGuard"
                || stepName == "NoInstallTunesGoiOSGuard"
                || stepName == "InstalledAppProfiles"
                || stepName == "NoInstalledAppProfiles")
            {
                this.SafeInvoke(new IAsyncTaskStepEventHandler(this.OnDeleteStepChanged), sender, e);
            }
            else
            {
                this.SafeBeginInvoke(new IAsyncTaskStepEventHandler(this.OnDeleteStepChanged), sender, e);
            }
        }

        /// <summary>
        /// Handles task steps for both delete and import. Steps with counts, guide states and
        /// device prompts each lead to a trace, a GACollectHelper event, or a guide dialog whose
        /// result can cancel the task.
        /// </summary>
        private void OnDeleteStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (this.isCancelDelete)
            {
                System.Diagnostics.Trace.WriteLine("<TG_Photo> deletePhotoTask_DeleteStepChanged: cancel " + (this.photoDeleting ? "Delete" : "Add"));
                return;
            }

            // Ignores a step whose name matches the last one handled, so a repeated step does not
            // open the same guide dialog twice. The "not installed" case clears curStepValue so
            // that step can prompt again.
            if (this.curStepValue != null && this.curStepValue.Equals(e.Name))
            {
                return;
            }

            Trace.WriteLine("<TG_DeletePhoto> transactionTask_StepChanged: " + e.Name);
            this.curStepValue = e.Name;
            DialogResult dr;
            if (e.Name.Contains("DeleteCameraByWpd"))
            {
                // Step names of the form "DeleteCameraByWpd_<success>_<failed>" carry counts. Only
                // the three-part form is parsed, and Convert.ToInt32 throws if a part is not
                // numeric.
                string[] subStrs = e.Name.Split('_');
                if (subStrs.Length == 3)
                {
                    this.successCount = Convert.ToInt32(subStrs[1]);
                    this.failedCount = Convert.ToInt32(subStrs[2]);

                    // The event label is Success when nothing failed, PartSuccess when both counts
                    // are non-zero, and Failed when nothing succeeded. Example: name parts 3 and 1
                    // give PartSuccess.
                    if (this.successCount > 0 || this.failedCount > 0)
                    {
                        string gaAction = string.Empty;
                        if (this.successCount > 0)
                        {
                            if (this.failedCount == 0)
                            {
                                gaAction = "Success";
                            }
                            else
                            {
                                gaAction = "PartSuccess";
                            }
                        }
                        else
                        {
                            gaAction = "Failed";
                        }
                        GACollectHelper.CollectData("iOSPhotoTo", "PhotoDelete_State", gaAction);

                        if (this.failedCount != 0)
                        {
                            GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteFailed", "");
                        }
                    }
                }
                return;
            }
            // dr starts as OK, so steps that show no dialog never cancel the task.
            dr = DialogResult.OK;
            switch (e.Name)
            {
                case "InstalledTunesGoiOSGuard":
                    Trace.WriteLine("<TG_APP_PHOTO> app has been installed...");
                    if (this.photoDeleting)
                    {
                        GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteInstall", "");
                    }
                    else
                    {
                        GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoInstall", "");
                    }
                    break;
                case "NoInstallTunesGoiOSGuard":
                    Trace.WriteLine("<TG_APP_PHOTO> app hasn't been installed...");
                    dr = CameraAppGuideForm.ShowGuideForm(this, this.photoDeleting, CameraAppGuideForm.PageType.Install, this.successCount, this.failedCount);
                    this.curStepValue = string.Empty;
                    break;
                case "ConnectedTunesGoiOSGuard":
                    Trace.WriteLine("<TG_APP_PHOTO> app has been started...");
                    if (this.photoDeleting)
                    {
                        GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteStart", "");
                    }
                    else
                    {
                        GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoStart", "");
                    }
                    break;
                // Unlike the not-installed case, curStepValue keeps this step's name, so a
                // repeated NoStartTunesGoiOSGuard step is ignored.
                case "NoStartTunesGoiOSGuard":
                    Trace.WriteLine("<TG_APP_PHOTO> app hasn't been started...");
                    dr = CameraAppGuideForm.ShowGuideForm(this, this.photoDeleting, CameraAppGuideForm.PageType.Open, this.successCount, this.failedCount);
                    break;
                case "PhotoSysAccessDenied":
                    Trace.WriteLine("<TG_APP_PHOTO> app need access photo...");
                    dr = CameraAppGuideForm.ShowGuideForm(this, this.photoDeleting, CameraAppGuideForm.PageType.RequestAccessPhoto, this.successCount, this.failedCount);

                    break;
                case "PhotoAccessDenied":
                    Trace.WriteLine("<TG_APP_PHOTO> access photo deny...");
                    dr = CameraAppGuideForm.ShowGuideForm(this, this.photoDeleting, CameraAppGuideForm.PageType.RequestDenied, this.successCount, this.failedCount);
                    break;
                // When photoDeleting is true this branch logs "adding" and reports a delete event.
                // The trace texts are swapped relative to the flag, but the analytics events match
                // it.
                case "GuardReadyComplete":
                    if (this.photoDeleting)
                    {
                        Trace.WriteLine("<TG_APP_PHOTO> start adding photo...");
                        GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteDelete", "");
                    }
                    else
                    {
                        Trace.WriteLine("<TG_APP_PHOTO> start deleting photo...");
                        GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoImport", "");
                    }
                    CameraAppGuideForm.CloseEx();
                    break;
                case "UploadCameraPhotos":
                    // This cast assumes the step args for this step are
                    // IAsyncTaskCompletedEventArgs. Any other type throws InvalidCastException.
                    Trace.WriteLine("<TG_APP_PHOTO> add photo completed..." + ((IAsyncTaskCompletedEventArgs)e).Result?.ToString());
                    break;
                // The device-side delete prompt opens a modal dialog, and its result is checked
                // below like the guide forms' results.
                case "PhotoDeleteDenied":
                    Trace.WriteLine("<TG_APP_PHOTO> app request delete photo...");
                    dr = CameraDeleteConfirmForm.ShowCameraDeletingDialog(this, string.Empty);
                    break;
                case "InstalledAppProfiles":
                    Trace.WriteLine("<TG_APP_PHOTO> An enterprise certificate has been installed...");
                    break;
                case "NoInstalledAppProfiles":
                    Trace.WriteLine("<TG_APP_PHOTO> No corporate certificate installed...");
                    break;
                // Both confirm and cancel on the device close the confirm dialog and the guide
                // form. dr stays OK, so neither cancels the task here.
                case "PhotoDeleteDeniedSuccess":
                    Trace.WriteLine("<TG_APP_PHOTO> user confirm delete photos when the dialog of idevice is shown...");
                    CameraDeleteConfirmForm.CloseEx();
                    CameraAppGuideForm.CloseEx();
                    break;
                case "PhotoDeleteDeniedFailed":
                    Trace.WriteLine("<TG_APP_PHOTO> user cancel delete photos when the dialog of idevice is shown...");
                    CameraDeleteConfirmForm.CloseEx();
                    CameraAppGuideForm.CloseEx();
                    break;
            }

            // Cancel or Retry from a guide dialog stops the whole operation. Retry also moves the
            // tree selection to the first root node.
            if (dr == DialogResult.Cancel || dr == DialogResult.Retry)
            {
                this.isCancelDelete = true;
                this.ShowTransferProgressWindow(false, true);
                System.Diagnostics.Trace.WriteLine("<TG_Photo> User cancel camera, result: " + dr.ToString());
                IAsyncTask task = sender as IAsyncTask;
                if (task != null)
                {
                    task.Cancel();
                }

                if (dr == DialogResult.Retry)
                {
                    try
                    {
                        GCustomTreeNode clickNode = this.resNode as GCustomTreeNode;
                        if (clickNode != null && clickNode.TreeView != null)
                        {
                            clickNode.TreeView.SelectedNode = clickNode.TreeView.Nodes[0];
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("<TG_Photo> Skip Lib Error: " + ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the blocking SafeInvoke, so the thread raising the connection step waits until the
        /// handler returns.
        /// </summary>
        private void device_ConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            this.SafeInvoke(new ConnectionStepChangedEventHandler(this.OnSafeConnectStepChanged), sender, e);
        }

        private void OnSafeConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            // A local copy of the form field is used because ShowDialog blocks and re-enters this
            // handler. Only one unlock dialog is opened while the device waits for trust, and any
            // other step closes it.
            var _unlockForm = this.unlockForm;
            if (e.Step == ConnectionStep.WaitingDeviceBeTrusted)
            {
                if (_unlockForm == null || _unlockForm.IsDisposed)
                {
                    this.unlockForm = _unlockForm = new iOSNeedUnlockForm(this.device, false);
                    _unlockForm.ShowDialog(this);
                }
            }
            else
            {
                if (_unlockForm != null)
                {
                    _unlockForm.Close();
                    this.unlockForm = null;
                }
            }
        }

        private void deletePhotoTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.OnSafeDeletePhotoCompleted), sender, e);
        }

        /// <summary>
        /// Completion of a single-task delete. It removes the recorded items, refreshes the
        /// dependent pages by folder category, then reports a total failure on a connected iOS
        /// device.
        /// </summary>
        private void OnSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Guide dialogs are closed first so none stays open after the operation ends.
            CameraDeleteConfirmForm.CloseEx();
            CameraAppGuideForm.CloseEx();

            // Deleted items are removed through the same select-then-remove step as the split
            // path.
            if (deletedPhotoItems.Count != 0)
            {
                this.pvCategory.UnSelectAll();
                foreach (GPhotoItem item in this.deletedPhotoItems)
                {
                    item.Selected = true;
                }
                this.pvCategory.RemoveSelectedItems();
            }
            this.CheckEmpty();
            // The root page refreshes both favorite sets in default mode, which skips this page
            // itself.
            if (this.IsRootNode)
            {
                this.RefreshCameraFavoritePages(false);
                this.RefreshLibFavoritePages(false);
            }
            else
            {
                // Category_Library refreshes the root node and the library favorites.
                // Category_Device refreshes the root node and the camera favorites. Any other
                // category only updates this page.
                if (this.CurrentFolder.Category == MediaFolderCategory.Category_Library)
                {
                    this.RefreshRootPhotoNode();
                    this.RefreshLibFavoritePages(false);
                }
                else if (this.currentFolder.Category == MediaFolderCategory.Category_Device)
                {
                    this.RefreshRootPhotoNode();
                    this.RefreshCameraFavoritePages(false);
                }
            }

            this.ShowTransferProgressWindow(false, true);
            // Assumes the sender is always a DeletePhotoTask.
            DeletePhotoTask deleteTask = sender as DeletePhotoTask;
            if (deleteTask.DeleteAllFailed && MainForm.CurrentIsIOS
                && !this.isCancelDelete
                && this.device != null
                && this.device.Connection != null
                && this.device.Connection.IsOnline)
            {
                Loger.WriteLine(String.Format(">>>>>>{0} photos delete failed! errorcode={1},error={2}",
                    deleteTask.FailedCount, deleteTask.ErrorCode, deleteTask.ErrorText), LogLevel.Error);
                if (deleteTask.FailedCount > 0)
                {
                    MsgBox.ShowInfo(string.Format(ML.GetText("INF_DeleteAllFailTipsEx",
                        "{0} photos deleted failed, because you do not have sufficient permissions to delete the selected photos."), deleteTask.FailedCount));
                }
            }
            Trace.WriteLine(String.Format("...{0} photos delete failed!", deleteTask.FailedCount));
            // Cleared at the very end, after the failure message box has closed.
            photoDeleting = false;
        }

        /// <summary>
        /// Per-photo callback of the single-task path. It records successes but leaves progress to
        /// the task's own progress event.
        /// </summary>
        private void deletePhotoTask_PhotoDeleteCompleted(PhotoListItem photoItem, bool success)
        {
            this.device.Connection.ConnectStepChanged -= device_ConnectStepChanged;
            if (this.CanInvoke)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    if (success)
                    {
                        this.deletedPhotoItems.Add(photoItem);
                        if (previewPage != null && previewPage.Visible)
                        {
                            previewPage.RemovePhoto(photoItem.Photo);
                        }
                    }
                }));
            }
        }
        #endregion Delete prompts

        #region Refresh Lib/CameraFavoritepages

        /// <summary>
        /// Walks the sibling pages of the parent GPageControl and reloads library pages according
        /// to onlyLibFolder. A page that is not a PhotoPage gives a null cast, throws inside the
        /// try and is skipped.
        /// </summary>
        private void RefreshLibFavoritePages(bool onlyLibFolder = false)
        {
            GPageControl pc = this.Parent as GPageControl;
            if (pc != null)
            {
                foreach (object page in pc.Pages)
                {
                    try
                    {
                        PhotoPage photopage = page as PhotoPage;
                        // Pages whose tree node has no parent are skipped. Exceptions are
                        // swallowed per page so one bad page does not stop the refresh of the
                        // others.
                        if ((photopage.resNode as GCustomTreeNode).Parent == null)
                        {
                            System.Diagnostics.Trace.WriteLine("<TG_Photo> RefreshLibFavoritePages 2: " + photopage.resNode.Text);
                            continue;
                        }

                        // In the default mode, library pages other than this one are reloaded. In
                        // the "only" mode, only pages showing a real library folder are reloaded,
                        // and this page is included.
                        if (!onlyLibFolder)
                        {
                            if (photopage != null
                                && photopage.currentFolder.Category == MediaFolderCategory.Category_Library
                                && photopage != this)
                            {
                                photopage.LoadData();
                            }
                        }
                        else
                        {
                            if (photopage != null && photopage.currentFolder is IPhotoFolder && photopage.currentFolder.Category == MediaFolderCategory.Category_Library)
                            {
                                photopage.LoadData();
                            }
                        }
                    }
                    catch
                    { }
                }
            }
        }

        private void RefreshRootPhotoNode()
        {
            try
            {
                // Refreshing the root node applies only to iOS. Android returns right away.
                if (!MainForm.CurrentIsIOS)
                {
                    return;
                }

                ICategoryNode rootNode = null;
                // A child album refreshes its parent category node. The root node refreshes
                // itself.
                if (this.IsRootNode)
                {
                    rootNode = this.resNode as ICategoryNode;
                }
                else
                {
                    rootNode = (this.resNode as ResNode).ParentNode as ICategoryNode;
                }

                if (rootNode != null && rootNode.ResPage != null)
                {
                    rootNode.ResPage.LoadData();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same walk as RefreshLibFavoritePages, for pages on Category_Device folders.
        /// </summary>
        private void RefreshCameraFavoritePages(bool onlyCameraFolder = false)
        {
            GPageControl pc = this.Parent as GPageControl;
            if (pc != null)
            {
                foreach (object page in pc.Pages)
                {
                    try
                    {
                        PhotoPage photopage = page as PhotoPage;
                        if ((photopage.resNode as GCustomTreeNode).Parent == null)
                        {
                            System.Diagnostics.Trace.WriteLine("<TG_Photo>RefreshCameraFavoritePages 2: " + photopage.resNode.Text);
                            continue;
                        }

                        if (!onlyCameraFolder)
                        {
                            if (photopage != null
                                && photopage.currentFolder.Category == MediaFolderCategory.Category_Device
                                && photopage != this)
                            {
                                photopage.LoadData();
                            }
                        }
                        else
                        {
                            if (photopage != null && photopage.currentFolder is IPhotoFolder && photopage.currentFolder.Category == MediaFolderCategory.Category_Device)
                            {
                                photopage.LoadData();
                            }
                        }
                    }
                    catch
                    { }
                }
            }
        }
        #endregion

        #region Export photos

        /// <summary>
        /// 菜单，导出图片到Pc
        /// </summary>
        public void ExportToPC(bool folderExport = false)
        {
            // folderExport true takes every item on the page, otherwise only the selection. An
            // empty list returns without opening a dialog.
            List<GPhotoItem> exportPhotos = folderExport ? pvCategory.Items : pvCategory.SelectedItems;

            if (exportPhotos.Count == 0)
            {
                return;
            }

            this.ExportToPC(exportPhotos, folderExport);
        }

        /// <summary>
        /// Trims to the registration allowance first, so the folder dialog opens only when at least
        /// one item may be exported. Example: 8 items with an allowance of 5 export the first 5.
        /// </summary>
        public void ExportToPC(List<GPhotoItem> items, bool folderExport = false)
        {
            int leftCount = 0;

            List<GPhotoItem> filterItems = new List<GPhotoItem>();

            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), items.Count, out leftCount, this, "ExportPhotosToPC"))
            {
                int addedCount = 0;

                foreach (GPhotoItem item in items)
                {
                    if (addedCount >= leftCount)
                    {
                        break;
                    }

                    filterItems.Add(item);
                    addedCount++;
                }
            }

            if (filterItems.Count == 0)
            {
                return;
            }

            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // SubClass -3 counts as video export, which uses and updates the video export
                // directory instead of the image one.
                bool isVideoExport = this.currentFolder is IFavoriteFolder &&
                    (int)(this.currentFolder as IFavoriteFolder).SubClass == -3;

                string defaultPath = isVideoExport ? TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory :
                    TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;

                // The dialog starts in the last image or video export folder, and the chosen path
                // is stored back into the same setting.
                dlg.SelectedPath = defaultPath;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    //如果这个文件夹没有读写权限，就返回
                    if (!Global.IsDicAccessControl(dlg.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }

                    string path = dlg.SelectedPath;

                    if (isVideoExport)
                    {
                        TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory = path;
                    }
                    else
                    {
                        TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = path;
                    }

                    // An album export goes into a subfolder named after the node. A category
                    // export writes straight into the chosen directory.
                    if (folderExport && this.resNode is IAlbumNode)
                    {
                        // Example: chosen folder X and album node Trip give X\Trip.
                        // Directory.CreateDirectory also succeeds when the folder already exists.
                        path = Path.Combine(path, resNode.Text);
                        Directory.CreateDirectory(path);
                    }
                    DoExportToPC(path, filterItems, folderExport);
                }
            }
        }

        #endregion Export photos

        /// <summary>
        /// The components container owns mnuPhoto, so disposing it disposes the context menu before
        /// the base class disposes the rest.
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
        /// Designer layout. It adds the GIF button and a divider line to the top panel, sizes the
        /// toolbar buttons, hides the view-mode buttons, search bar and select-all box, and builds
        /// the photo menu. New Album is the only starting entry under Add to Album, and
        /// AddAlbumToMenu keeps it last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnToGif = new DORLAVIO.Ctrls.GButton();
            this.pvCategory = new CategoryView();
            this.mnuPhoto = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miExportToPC = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.miConvertToGif = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miToAlbum = new System.Windows.Forms.ToolStripMenuItem();
            this.miNewAlbum = new System.Windows.Forms.ToolStripMenuItem();
            this.miProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.imghLine = new DORLAVIO.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.mnuPhoto.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.GControls.Add(this.btnToGif);
            this.pnlTop.GControls.Add(this.imghLine);
            // 
            // btnAdd
            // 
            this.btnAdd.Size = new System.Drawing.Size(80, 26);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(80, 10);
            this.btnExport.Size = new System.Drawing.Size(80, 26);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(160, 10);
            this.btnDelete.Size = new System.Drawing.Size(75, 26);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(235, 10);
            this.btnRefresh.Size = new System.Drawing.Size(76, 26);
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnIconView
            // 
            this.btnIconView.Visible = false;
            // 
            // btnDetailsView
            // 
            this.btnDetailsView.Visible = false;
            // 
            // searchBar
            // 
            this.searchBar.Visible = false;
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.Visible = false;
            // 
            // emptyControl
            // 
            this.emptyControl.DescriptionVisible = true;
            this.emptyControl.IconSkin = "ImgNoPhoto";
            // 
            // btnToGif
            // 
            this.btnToGif.BackgroundSkin = "ToolBtnFrom";
            this.btnToGif.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnToGif.GlyphSkin = "BtnGifIcon";
            this.btnToGif.Location = new System.Drawing.Point(348, 10);
            this.btnToGif.Name = "btnToGif";
            this.btnToGif.Size = new System.Drawing.Size(87, 25);
            this.btnToGif.Text = "Gif";
            this.btnToGif.Click += new System.EventHandler(this.btnToGif_Click);
            // 
            // pvCategory
            // 
            this.pvCategory.AllowDrop = true;
            this.pvCategory.AutoScroll = true;
            this.pvCategory.BackColor = System.Drawing.Color.White;
            this.pvCategory.ContextMenuStrip = this.mnuPhoto;
            this.pvCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pvCategory.Location = new System.Drawing.Point(0, 45);
            this.pvCategory.Name = "pvCategory";
            this.pvCategory.Padding = new System.Windows.Forms.Padding(15);
            this.pvCategory.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pvCategory.SelectedItem = null;
            this.pvCategory.Size = new System.Drawing.Size(762, 542);
            this.pvCategory.TabStop = true;
            this.pvCategory.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pvCategory_MouseDoubleClick);
            this.pvCategory.Click += new System.EventHandler(this.pvCategory_Click);
            // 
            // mnuPhoto
            // 
            this.mnuPhoto.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miSelectAll,
            this.Separator1,
            this.miExportToPC,
            this.miExportToDevice,
            this.miConvertToGif,
            this.Separator2,
            this.miToAlbum,
            this.miProperty});
            this.mnuPhoto.Name = "mnuPhoto1";
            this.mnuPhoto.Size = new System.Drawing.Size(173, 170);
            this.mnuPhoto.Opening += new System.ComponentModel.CancelEventHandler(this.mnuPhoto_Opening);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(172, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // miSelectAll
            // 
            this.miSelectAll.Name = "miSelectAll";
            this.miSelectAll.Size = new System.Drawing.Size(172, 22);
            this.miSelectAll.Text = "Select All";
            this.miSelectAll.Click += new System.EventHandler(this.miSelectAll_Click);
            // 
            // Separator1
            // 
            this.Separator1.Name = "Separator1";
            this.Separator1.Size = new System.Drawing.Size(169, 6);
            // 
            // miExportToPC
            // 
            this.miExportToPC.Name = "miExportToPC";
            this.miExportToPC.Size = new System.Drawing.Size(172, 22);
            this.miExportToPC.Text = "Export to PC";
            this.miExportToPC.Click += new System.EventHandler(this.miExportToPC_Click);
            // 
            // miExportToDevice
            // 
            this.miExportToDevice.Name = "miExportToDevice";
            this.miExportToDevice.Size = new System.Drawing.Size(172, 22);
            this.miExportToDevice.Text = "Export to Device";
            // 
            // miConvertToGif
            // 
            this.miConvertToGif.Name = "miConvertToGif";
            this.miConvertToGif.Size = new System.Drawing.Size(172, 22);
            this.miConvertToGif.Text = "Convert to Gif";
            this.miConvertToGif.Click += new System.EventHandler(this.miConvertToGif_Click);
            // 
            // Separator2
            // 
            this.Separator2.Name = "Separator2";
            this.Separator2.Size = new System.Drawing.Size(169, 6);
            // 
            // miToAlbum
            // 
            this.miToAlbum.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewAlbum});
            this.miToAlbum.Name = "miToAlbum";
            this.miToAlbum.Size = new System.Drawing.Size(172, 22);
            this.miToAlbum.Text = "Add to Album";
            // 
            // miNewAlbum
            // 
            this.miNewAlbum.Name = "miNewAlbum";
            this.miNewAlbum.Size = new System.Drawing.Size(143, 22);
            this.miNewAlbum.Text = "New Album";
            this.miNewAlbum.Click += new System.EventHandler(this.miNewAlbum_Click);
            // 
            // miProperty
            // 
            this.miProperty.Name = "miProperty";
            this.miProperty.Size = new System.Drawing.Size(172, 22);
            this.miProperty.Text = "Properties";
            this.miProperty.Click += new System.EventHandler(this.miProperty_Click);
            // 
            // imghLine
            // 
            this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imghLine.Location = new System.Drawing.Point(0, 43);
            this.imghLine.Name = "imghLine";
            this.imghLine.Size = new System.Drawing.Size(762, 2);
            this.imghLine.SkinName = "imgHline";
            this.imghLine.TabIndex = 16;
            // 
            // PhotoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.GControls.Add(this.pvCategory);
            this.Name = "PhotoPage";
            this.LanguageChanged += new System.EventHandler(this.PhotoPage_LanguageChanged);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            this.mnuPhoto.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
