/*
 * Builds and drives the photo album tree for one connected phone. It starts an asynchronous full
 * load through the device's photo manager, then on the UI thread fills tvRes with album nodes and
 * restores the previous selection: Android albums are a flat list, while iOS albums sit under
 * category nodes. The selection handler stores the last selected album or category in
 * selectedAlbum and selectedCategory, and the expand and collapse handlers store state in
 * nodeExpands, so a reload can reselect and re-expand the same nodes. The context menu, key,
 * double-click and drag handlers create, rename, delete and export albums. Creating an album
 * starts a label edit, and ending that edit saves the album; deleting first empties the album
 * through the active PhotoPage. After each load, album and photo counts go to two data-collection
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Device;
using FileAttributes = ZALRELIN.Device.MediaAttributes;
using ZALRELIN.UI.Main;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Inherits device, tvRes, resPages, task, selectedNode and the shadow window from ResMainPage;
    /// this class decides which nodes go in the tree and what the menu and drag handlers do with
    /// them.
    /// </summary>
    public class PhotoMainPage : ResMainPage
    {
        /// <summary>
        /// Category of the last selected category node. SetSelectedNode reads it only while
        /// selectedAlbum is null, so it matters only when a category node was the last selection.
        /// </summary>
        private MediaFolderCategory selectedCategory;
        /// <summary>
        /// Album of the last selected album node, or null after a category node is selected.
        /// SetSelectedNode matches its Id to reselect the same album after the tree is rebuilt.
        /// </summary>
        private IPhotoAlbum selectedAlbum;
        /// <summary>
        /// PhotoPage handed to AddNewAlbum. OnAlbumSave uses it once to add photos into the freshly
        /// saved album and then clears it.
        /// </summary>
        private PhotoPage photoPage;

        /// <summary>
        /// Expanded state per category, kept by tvRes_AfterExpand and tvRes_AfterCollapse and
        /// applied again by SetSelectedNode after each reload. Only All starts expanded.
        /// SetSelectedNode indexes it directly, so each category used by a CategoryNode must be a
        /// key; LoadiOSAlbum builds them with All, PhotoStream and PhotoShare.
        /// </summary>
        private Dictionary<MediaFolderCategory, bool> nodeExpands = new Dictionary<MediaFolderCategory, bool> {
            {MediaFolderCategory.All, true},
            {MediaFolderCategory.CameraRoll, false},
            {MediaFolderCategory.PhotoLibrary, false},
            {MediaFolderCategory.PhotoStream, false},
            {MediaFolderCategory.PhotoShare, false}
        };

        /// <summary>
        /// Passes the device and PageType.Photo to ResMainPage; the tree stays empty until OnLoad
        /// calls LoadData.
        /// </summary>
        public PhotoMainPage(IMobileDevice device) :
            base(device, PageType.Photo)
        {
            InitializeComponent();

            // Must run after InitializeComponent, which sets the English text "Export Selected
            // Albums"; this replaces it with the localized album export text.
            miExportSelectedAlbums.Text = ML.GetText("INF_AlbumExport", "Export Album");
        }

        #region LoadData

        /// <summary>MainPage reloads only the music and video pages when shown; the photos load when the page first shows.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadData();
        }

        /// <summary>
        /// Full refresh: the base reload, then the photo load. SafeLoadPhotos and SafeAlbumDelete
        /// also call it when the tree ends up empty.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();

            LoadPhotos();
        }

        private void LoadPhotos()
        {
            // Without a device, nothing loads and no shadow window is shown.
            if (device == null)
                return;

            // The shadow window stays up until OnLoadPhotos hides it on failure or SafeLoadPhotos
            // hides it on success.
            ShowShadowWindow(true, "");
            // OnLoadPhotos is the completion callback. The returned task is kept in the inherited
            // task field, and its progress is forwarded to task_ProgressChanged.
            task = device.PhotoManager.Load(SyncLoadKind.Full, OnLoadPhotos, null);
            task.ProgressChanged += task_ProgressChanged;
        }

        private void OnLoadPhotos(object sender, SyncCompletedEventArgs e)
        {
            // The tree is touched only through SafeBeginInvoke, which queues the work to the
            // control's thread.
            if (e.Status == TaskCompletedStatus.OK)
            {
                SafeBeginInvoke(new SyncCompletedHandler(SafeLoadPhotos), new object[] { sender, e });
            }
            else
            {
                Trace.WriteLine("<TG_Photo> load photo failed...");
                SafeBeginInvoke(new MethodInvoker(() => ShowShadowWindow(false, "")));
            }

            // Load statistics are sent for every outcome, after the UI work has been queued, so
            // they can be collected before the tree is rebuilt.
            CollectPhotoLoadCompleted(e);
        }


        private void SafeLoadPhotos(object sender, SyncCompletedEventArgs e)
        {
            ShowShadowWindow(false, "");
            try
            {
                // Old nodes and pages are cleared first, so a reload never shows a folder twice.
                tvRes.Nodes.Clear();
                resPages.Pages.Clear();

                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    // Android gets one root node per folder; iOS gets category nodes with albums
                    // beneath them.
                    LoadAndroidAlbum();
                }
                else
                {
                    // The iOS tree is built and its selection restored in single selection; it is
                    // switched to multi selection only after SetSelectedNode runs below.
                    tvRes.SelectionMode = SelectionMode.One;
                    LoadiOSAlbum();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<TG_Photo> load photo Error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            // A separate try block keeps the menu and selection setup running even when building
            // the tree threw part way through.
            try
            {
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    // Removing the item from the menu means the loops in mnuAlbum_Opening never
                    // make it visible or enabled on Android.
                    mnuAlbum.Items.Remove(miExportSelectedAlbums);
                    miExportSelectedAlbums.Enabled = false;
                    tvRes.SelectionMode = SelectionMode.One;
                    SetSelectedNode();
                }
                else
                {
                    // Selection is restored first, then multi selection is turned on so several
                    // albums can be picked for export.
                    SetSelectedNode();
                    tvRes.SelectionMode = SelectionMode.MultiExtended;
                    miExportSelectedAlbums.Enabled = true;
                }

                if (tvRes.Nodes.Count == 0 && device.PhotoManager.Folders.Count != 0)
                {
                    // If the tree is still empty after a successful load, this waits 50 ms on the
                    // UI thread and queues a full reload. It is done only when the device reports
                    // folders that produced no nodes.
                    System.Threading.Thread.Sleep(50);
                    SafeBeginInvoke(new MethodInvoker(LoadData));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<TG_Photo> load1 photo Error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
        }

        private void LoadAndroidAlbum()
        {
            // Keeps the device's folder order, except that CameraRoll folders are inserted at
            // index 0. With folders [A, CameraRoll, B] the tree becomes CameraRoll, A, B; with two
            // CameraRoll folders, the later one ends up first.
            for (int i = 0; i < device.PhotoManager.Folders.Count; i++)
            {
                IPhotoFolder folder = device.PhotoManager.Folders[i];
                // OnAfterLabelEdit is each node's rename callback, so an edited label is saved
                // back to its folder.
                AlbumNode albumNode = new AlbumNode(folder, OnAfterLabelEdit);
                if (folder.Category == MediaFolderCategory.CameraRoll)
                {
                    tvRes.Nodes.Insert(0, albumNode);
                }
                else
                {
                    tvRes.Nodes.Add(albumNode);
                }
            }
        }

        private void LoadiOSAlbum()
        {   
            // add all photo node
            CategoryNode allPhotoNode = new CategoryNode(ML.GetText("INF_AllPhotos", "All Photos"), "", MediaFolderCategory.All);
            // All Photos is always the first root node; AddNewAlbum and GetAlbumName rely on
            // tvRes.Nodes[0] being this node on iOS.
            tvRes.Nodes.Add(allPhotoNode);

            // The Photo Stream node is added when a PhotoStream folder exists, but the folder loop
            // below skips PhotoStream folders, so this node gets no children and no plus-icon
            // update here.
            if (PhotoStreamExists()) 
            {
                CategoryNode photoStreamNode = new CategoryNode(ML.GetText("INF_PhotoStream", "Photo Stream"), "", MediaFolderCategory.PhotoStream);
                tvRes.Nodes.Add(photoStreamNode);
            }

            CategoryNode photoSharedNode = null;
            // photoSharedNode is non-null whenever any folder has the PhotoShare category, because
            // this check scans the same collection the loop below reads; the loop relies on that
            // when it adds shared albums.
            if (PhotoSharedExists())
            {
                photoSharedNode = new CategoryNode(ML.GetText("INF_PhotoShared", "Photo Shared"), "", MediaFolderCategory.PhotoShare);
                tvRes.Nodes.Add(photoSharedNode); 
            }

            Trace.WriteLine("ios photo folder...");
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                // Each folder has its own try block, so a folder that throws while being read or
                // logged is skipped and the rest still load.
                try
                {
                    Trace.WriteLine(string.Format("folder...title: {0}; category: {1}; photo count: {2}; id: {3}; attr: {4}", 
                            folder.Title,
                            folder.Category,
                            folder.Items.Count,
                            folder.Id,
                            folder.Attributes));

                    // Routing: PhotoStream folders are skipped, PhotoShare folders go under Photo
                    // Shared, PhotoLibrary folders are left out, and any other category goes under
                    // All Photos.
                    if (folder.Category == MediaFolderCategory.PhotoStream)
                    {
                        continue;
                    }
                    else if (folder.Category == MediaFolderCategory.PhotoShare)
                    {
                        AlbumNode itemNode = new AlbumNode(folder, OnAfterLabelEdit);
                        photoSharedNode.Nodes.Add(itemNode);
                    }
                    else if (folder.Category != MediaFolderCategory.PhotoLibrary)
                    {
                        AlbumNode itemNode = new AlbumNode(folder, OnAfterLabelEdit);
                        allPhotoNode.Nodes.Add(itemNode);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("<TG_Photo> LoadiOSAlbum folder: " + ex.Message);
                    Trace.WriteLine(ex.StackTrace);
                }
            }

            Trace.WriteLine("ios favorite folder...");
            foreach (IFavoriteFolder favorite in device.PhotoManager.FavoriteFolders)
            {
                try
                {
                    Trace.WriteLine(string.Format("favorite...title: {0}; category: {1}; photo count: {2}; id: {3}; subClass: {4}; default folder id: {5}; attr: {6}", 
                        favorite.Title,
                        favorite.Category,
                        favorite.Items.Count,
                        favorite.Id,
                        favorite.SubClass,
                        favorite.DefaultFolderId,
                        favorite.Attributes));

                    // Favorites of the Faces and Last subclasses are skipped. The check compares
                    // the numeric SubClass value with the numeric values of those two members of
                    // the iBackupProtocolSdk enum.
                    if ((int)favorite.SubClass == (int)iBackupProtocolSdk.FavoriteFolderSubClass.Faces || (int)favorite.SubClass == (int)iBackupProtocolSdk.FavoriteFolderSubClass.Last)
                    {
                        continue;
                    }
                    else if (favorite.Category != MediaFolderCategory.PhotoLibrary ||  favorite.SubClass == FavoriteSubClass.AlbumFolder)
                    {
                        AlbumNode itemNode = new AlbumNode(favorite, OnAfterLabelEdit);
                        allPhotoNode.Nodes.Add(itemNode);
                    }
                    else
                    {
                        // This branch builds the same node as the one above, so every favorite
                        // that passes the subclass check ends up under All Photos.
                        AlbumNode itemNode = new AlbumNode(favorite, OnAfterLabelEdit);
                        allPhotoNode.Nodes.Add(itemNode);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("<TG_Photo> LoadiOSAlbum favorite: " + ex.Message);
                    Trace.WriteLine(ex.StackTrace);
                }
            }

            // The expand icon shows only when the category node received children.
            allPhotoNode.PlusIconVisible = allPhotoNode.Nodes.Count != 0;
            if (photoSharedNode != null)
                photoSharedNode.PlusIconVisible = photoSharedNode.Nodes.Count != 0;
        }

        /// <summary>
        /// Restores the selection saved in selectedAlbum and selectedCategory. Root nodes are
        /// scanned in order: a category node is tried itself, then its album children; a root album
        /// node is tried directly. The first match ends the scan, so category nodes after it don't
        /// get their saved expanded state applied. If nothing matches, the first root is selected
        /// and expanded.
        /// </summary>
        private void SetSelectedNode()
        {
            foreach (object obj in tvRes.Nodes)
            {
                if (obj is CategoryNode)
                {
                    CategoryNode categoryNode = (CategoryNode)obj;
                    if (SetSelectedNode(categoryNode))
                        break;
                    else
                    {
                        bool found = false;
                        foreach (AlbumNode albumNode in categoryNode.Nodes)
                        {
                            if (SetSelectedNode(albumNode))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            break;
                    }
                }
                else if (obj is AlbumNode)
                {
                    AlbumNode albumNode = (AlbumNode)obj;
                    if (SetSelectedNode(albumNode))
                        break;
                }
            }

            if (tvRes.Nodes.Count > 0 && tvRes.SelectedNode == null)
            {
                tvRes.SelectedNode = tvRes.Nodes[0];
                if (tvRes.SelectedNode.HasChildren)
                    tvRes.SelectedNode.Expand();
            }
        }

        private bool SetSelectedNode(CategoryNode categoryNode)
        {            
            // Re-applies the expanded state from nodeExpands before looking for a match; the
            // lookup throws for a category that isn't a key.
            if (nodeExpands[categoryNode.Category])
                categoryNode.Expand();

            // A category matches only if the last selection was a category (selectedAlbum null)
            // with the same Category value.
            if (selectedAlbum == null && selectedCategory == categoryNode.Category)
            {
                categoryNode.IsSelected = true;
                return true;
            }
            return false;
        }

        private bool SetSelectedNode(AlbumNode albumNode)
        {
            // There is nothing to match when no album was selected or the node carries no album.
            if (selectedAlbum == null || albumNode.Album == null)
                return false;
            
            // Matches by album Id, or treats any two HiSheSu albums as the same regardless of Id.
            if (albumNode.Album.Id.Equals(selectedAlbum.Id) ||
                (albumNode.Album.Category == MediaFolderCategory.HiSheSu && selectedAlbum.Category == MediaFolderCategory.HiSheSu))
            {
                if (albumNode.ParentNode != null)
                {
                    // The parent category is expanded so the reselected album is visible.
                    albumNode.ParentNode.Expand();
                }
                albumNode.IsSelected = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans all folders for a PhotoStream category; an empty folder list gives false.
        /// </summary>
        private bool PhotoStreamExists()
        {
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                if (folder.Category == MediaFolderCategory.PhotoStream)
                    return true;
            }
            return false;
        }

        private bool PhotoSharedExists()
        {
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                if (folder.Category == MediaFolderCategory.PhotoShare)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs when a node's label edit ends. It settles the final name and refuses duplicates
        /// within the same parent. On Android it clears the target folder path. It then writes the
        /// title and saves asynchronously, with OnAlbumSave as the callback and the album as user
        /// state.
        /// </summary>
        private void OnAfterLabelEdit(IResNode resNode, GCustomTreeNodeLabelEditEventArgs e)
        {
            AlbumNode node = resNode as AlbumNode;
            // parentNode is null for Android root album nodes, so AlbumNameExists checks the root
            // nodes instead.
            CategoryNode parentNode = node.ParentNode as CategoryNode;
            IPhotoAlbum album = node.Album;

            // canRename comes from the FolderAttrHideable flag, not FolderAttrRenameable; it
            // decides whether an unchanged or duplicate name is still saved.
            bool canRename = ((album.Attributes & MediaAttributes.FolderAttrHideable) == MediaAttributes.FolderAttrHideable);
            
            // A null label is replaced by the node text, so an album with FolderAttrHideable is
            // saved even without a change.
            if (canRename && e.Label == null)
            {
                e.Label = node.Text;
            }

            // Stops on an empty label, or when the album lacks FolderAttrHideable and the title is
            // unchanged. Example: title "Trip", label "Trip", flag missing: returns and nothing is
            // saved; with the flag set, "Trip" is saved again.
            if (string.IsNullOrEmpty(e.Label) || (!canRename && album.Title.Equals(e.Label)))
                return;

            // On a duplicate, the label reverts to the node text. Albums without
            // FolderAttrHideable stop here; albums with it go on and save the old text as the
            // title.
            if (AlbumNameExists(parentNode, album, e.Label))
            {
                MsgBox.ShowWarn(string.Format(ML.GetText("INF_AlbumExists", "Album [{0}] already exists, please rename it."), e.Label));
                e.Label = node.Text;

                if (!canRename)
                    return;
            }

            // 删除文件夹,解决Android重命名之后跑到内存卡的问题
            if (MainForm.CurrentIsIOS == false && album is IPhotoFolder)
            {
                string newFolderPath = (album as IPhotoFolder).Path;
                // Builds the target path by swapping the old title for the new one. Only the last
                // occurrence of the title in the path is swapped. Anything
                // already at that path is deleted recursively before the rename.
                int titleIndex = newFolderPath.LastIndexOf(album.Title);
                // Example: path "/sdcard/Pictures/Trip", title "Trip", label "Beach" gives
                // "/sdcard/Pictures/Beach".
                if (titleIndex >= 0)
                    newFolderPath = newFolderPath.Substring(0, titleIndex) + e.Label + newFolderPath.Substring(titleIndex + album.Title.Length);
                if (device.FileManager.Exists(newFolderPath))
                {
                    device.FileManager.DeleteDirectory(newFolderPath, true);
                }
            }

            // BeginEdit and EndEdit bracket the title change; Save then runs asynchronously and
            // calls OnAlbumSave with the album as UserState.
            album.BeginEdit();
            album.Title = e.Label;
            album.EndEdit();
            album.Save(OnAlbumSave, album);
        }

        /// <summary>
        /// Creates an album with a unique default name, adds its node and starts a label edit;
        /// ending the edit in OnAfterLabelEdit saves the album. When photoPage is given,
        /// OnAlbumSave adds photos from it to the album after that save.
        /// </summary>
        public void AddNewAlbum(PhotoPage photoPage = null)
        {
            if (device == null || device.PhotoManager == null)
                return;

            IPhotoAlbum newAlbum = null;
            string albumName = GetAlbumName();

            // Devices without the LikeAFavorite capability get a plain folder in the PhotoLibrary
            // category. The others get a favorite under the library folder, and no album is made
            // when there is no library folder.
            if ((device.PhotoManager.Capacitabilities & MediaCapacitability.LikeAFavorite) != MediaCapacitability.LikeAFavorite)
            {                
                newAlbum = device.PhotoManager.Folders.Add(albumName, MediaFolderCategory.PhotoLibrary);
            }
            else
            {
                IPhotoFolder parentFolder = device.PhotoManager.Folders.GetLibraryFolder();
                if (parentFolder != null)
                {
                    newAlbum = device.PhotoManager.FavoriteFolders.Add(parentFolder.Id, albumName);
                }
            }

            if (newAlbum == null)
            {
                Trace.WriteLine("[PhotoMainPage] - AddNewAlbum fail...");
                return;
            }

            // Stored only after creation succeeds, so a failed creation leaves any earlier
            // photoPage in place.
            this.photoPage = photoPage;

            AlbumNode node = new AlbumNode(newAlbum, OnAfterLabelEdit);
            // Android albums are root nodes, and iOS albums go under All Photos at index 0. Other
            // platforms get no node in the tree.
            switch (device.DeviceInfo.OSPlatform)
            {
                case MobilePlatformID.Android:
                    tvRes.Nodes.Add(node);
                    break;
                case MobilePlatformID.iOS:
                    tvRes.Nodes[0].Nodes.Add(node);
                    break;
            }
            node.IsSelected = true;
            // Ending this edit runs OnAfterLabelEdit, which is what saves the new album.
            node.BeginEdit();
        }

        /// <summary>
        /// Save callback for new and renamed albums; e.UserState is the album passed by
        /// OnAfterLabelEdit. Clearing photoPage after one use keeps later renames from adding
        /// photos.
        /// </summary>
        private void OnAlbumSave(object sender, SyncItemCompletedEventArgs e)
        {
            if (photoPage != null)
            {
                photoPage.AddPhotoToAlbum(device, e.UserState as IPhotoAlbum, false, null);
                photoPage = null;
            }
        }

        /// <summary>
        /// Starts with the localized "New Album" and appends 1, 2, ... until no sibling has that
        /// title. Example: with "New Album" and "New Album 1" taken, the loop tries "New Album 1",
        /// then "New Album 2", and returns the latter. On Android, a null category makes
        /// AlbumNameExists scan the root nodes.
        /// </summary>
        private string GetAlbumName()
        {
            string name = ML.GetText("INF_NewAlbum", "New Album");
            CategoryNode allPhotoNode = device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? null : tvRes.Nodes[0] as CategoryNode;
            int seq = 1;
            while (AlbumNameExists(allPhotoNode, null, name))
            {
                name = string.Format(ML.GetText("INF_NewAlbum", "New Album") + " {0}", seq);
                seq++;
            }
            return name;
        }

        /// <summary>
        /// Checks whether another album in categoryNode, or among the root nodes when categoryNode
        /// is null, has the given title. Titles are compared trimmed and case-sensitively, and the
        /// album passed in is excluded so a node doesn't clash with itself. An empty category or an
        /// empty name gives false.
        /// </summary>
        private bool AlbumNameExists(CategoryNode categoryNode, IPhotoAlbum album, string albumName)
        {
            if ((categoryNode != null && categoryNode.Nodes.Count == 0) || string.IsNullOrEmpty(albumName))
                return false;

            if (categoryNode!=null)
            {
                foreach (AlbumNode node in categoryNode.Nodes)
                {
                    if (node.Album != album && node.Album.Title.Trim().Equals(albumName.Trim()))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // This path casts every root node to AlbumNode, which fits Android, where all
                // roots are album nodes.
                foreach (AlbumNode node in tvRes.Nodes)
                {
                    if (node.Album != album && node.Album.Title.Trim().Equals(albumName.Trim()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Toolbar

        /// <summary>
        /// Recomputes item visibility and enablement each time the menu opens. Everything is first
        /// made visible. On iOS, the selected nodes then decide between multi-album export and the
        /// normal item set.
        /// </summary>
        private void mnuAlbum_Opening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem item in mnuAlbum.Items)
            {
                item.Visible = true;
            }

            List<GCustomTreeNode> selectedNodes = new List<GCustomTreeNode>();
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
            {
                bool isIncludeCategory = false;
                // Scans two levels only: root category nodes and their album children.
                // isIncludeCategory records whether any root is selected.
                for (int i = 0; i < tvRes.Nodes.Count; i++)
                {
                    if (tvRes.Nodes[i].IsSelected)
                    {
                        isIncludeCategory = true;
                    }
                    for (int j = 0; j < tvRes.Nodes[i].Nodes.Count; j++)
                    {
                        if (tvRes.Nodes[i].Nodes[j].IsSelected)
                        {
                            selectedNodes.Add(tvRes.Nodes[i].Nodes[j]);
                        }
                    }
                }

                // Several albums and no category enables only multi-album export. Any album
                // together with a category disables export, delete and rename. A category alone
                // disables multi-album export, and any other case enables it.
                if (selectedNodes.Count > 1 && !isIncludeCategory)
                {
                    miExportSelectedAlbums.Enabled = true;
                    miExportToDevice.Enabled = false;
                    miExportToPC.Enabled = false;
                    miDelete.Enabled = false;
                    miRename.Enabled = false;
                    return;
                }
                else if (selectedNodes.Count > 0 && isIncludeCategory)
                {
                    miExportSelectedAlbums.Enabled = false;
                    miExportToDevice.Enabled = false;
                    miExportToPC.Enabled = false;
                    miDelete.Enabled = false;
                    miRename.Enabled = false;
                    return;
                }
                else if (isIncludeCategory)
                {
                    miExportSelectedAlbums.Enabled = false;
                }
                else
                {
                    miExportSelectedAlbums.Enabled = true;
                }
            }

            // Resets every item except multi-album export to enabled and visible; that item's
            // state was set above.
            foreach (ToolStripItem item in mnuAlbum.Items)
            {
                if (item.Name == miExportSelectedAlbums.Name)
                {
                    continue;
                }
                item.Enabled = true;
                item.Visible = true;
            }

            // selectedNodes is filled only on iOS, so on Android this check always runs. With no
            // node under the cursor, only New Album stays visible.
            if (selectedNodes.Count == 0)
            {
                GCustomTreeNode node = tvRes.GetNodeAt(PointToClient(GControl.MousePosition));
                if (node == null)
                {
                    foreach (ToolStripItem item in mnuAlbum.Items)
                    {
                        if (item != miNewAlbum)
                            item.Visible = false;
                    }
                    return;
                }
            }


            // Rebuilds one submenu entry per other usable device at each opening; each entry's Tag
            // holds the device that miAddToDevice_Click sends to.
            List<IMobileDevice> devices = OtherUsablePhotoDevices();
            miExportToDevice.Visible = devices.Count != 0;
            if (devices.Count != 0)
            {
                miExportToDevice.DropDownItems.Clear();
                foreach (IMobileDevice dev in devices)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(dev.DeviceInfo.DisplayName);
                    menuItem.Tag = dev;
                    menuItem.Click += miAddToDevice_Click;
                    miExportToDevice.DropDownItems.Add(menuItem);
                }
            }

            // A selected HiSheSu folder can't be exported to another device; export to PC is not
            // affected.
            bool isSystemFolder = false;
            if (selectedNode is IAlbumNode)
            {
                IPhotoAlbum album = (selectedNode as IAlbumNode).Album;
                if (album != null && album is IPhotoFolder)
                {
                    IPhotoFolder folder = album as IPhotoFolder;
                    if (folder != null)
                    {
                        isSystemFolder = folder.Category == MediaFolderCategory.HiSheSu;
                    }
                }
            }
            // Delete and rename follow the album's FolderAttrDeleteable and FolderAttrRenameable
            // flags; category nodes get neither.
            miDelete.Enabled = selectedNode is IAlbumNode && ((((selectedNode as IAlbumNode).Album.Attributes) & MediaAttributes.FolderAttrDeleteable) == MediaAttributes.FolderAttrDeleteable);
            miRename.Enabled = selectedNode is IAlbumNode && ((((selectedNode as IAlbumNode).Album.Attributes) & MediaAttributes.FolderAttrRenameable) == MediaAttributes.FolderAttrRenameable);
            miNewAlbum.Enabled = true;

            PhotoPage page = resPages.ActivePage as PhotoPage;
            // Export needs photos on the active page; export to a device also needs a non-HiSheSu
            // album.
            miExportToPC.Enabled = page != null && page.PhotoCount != 0;
            miExportToDevice.Enabled = miExportToPC.Enabled && !isSystemFolder;
        }

        /// <summary>
        /// Exports from the active page; nothing happens when it isn't a PhotoPage.
        /// </summary>
        private void ExportToPC()
        {
            if (resPages.ActivePage == null)
                return;

            PhotoPage page = resPages.ActivePage as PhotoPage;
            if (page != null)
            {
                page.ExportToPC(true);
            }
        }

        /// <summary>
        /// Collects photos from each selected album node, grouped by node text, so albums with
        /// equal text share one list. RegisterHelper.TryOperation gives how many may be exported,
        /// the groups are trimmed to that number, and they are written to a folder the user picks.
        /// </summary>
        private void ExportSelectedAlburms()
        {
            int count = 0;
            Dictionary<string, List<IPhoto>> selectedPhotoNodes = new Dictionary<string,List<IPhoto>>();
            List<IPhoto> tempPhotos = new List<IPhoto>();

            for (int i = 0; i < tvRes.Nodes.Count; i++)
            {
                for (int j = 0; j < tvRes.Nodes[i].Nodes.Count; j++)
                {
                    if (tvRes.Nodes[i].Nodes[j].IsSelected)
                    {
                        try
                        {
                            // A node whose page isn't a PhotoPage throws here and is skipped by
                            // the catch; the other nodes are still collected.
                            tempPhotos = ((tvRes.Nodes[i].Nodes[j] as AlbumNode).ResPage as PhotoPage).GetExportPhotos(tvRes.Nodes[i].Nodes[j] as AlbumNode);
                            string selectedName = (tvRes.Nodes[i].Nodes[j] as AlbumNode).Text;

                            if (selectedPhotoNodes.ContainsKey(selectedName))
                            {
                                selectedPhotoNodes[selectedName].AddRange(tempPhotos);
                            }
                            else
                            {
                                selectedPhotoNodes.Add(selectedName, tempPhotos);
                            }

                            count += tempPhotos.Count;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("<TG_photo> ExportSelectedAlburms error:" + ex.Message);
                            Trace.WriteLine(ex.StackTrace);
                        }
                    }
                }
            }          

            PhotoPage photoPage = resPages.ActivePage as PhotoPage;
            int allowNumber;
            Dictionary<String, List<IPhoto>> multiAlbums = new Dictionary<string, List<IPhoto>>();
            // When the operation is allowed, photos are taken group by group in dictionary order
            // until allowNumber is reached. Example: groups A with 3 photos and B with 4,
            // allowNumber 5: A keeps 3 and B keeps 2. Groups after the limit are still added, with
            // empty lists.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), count, out allowNumber, this, "ExportPhotosToPC"))
            {
                int totalCount = 0;
                foreach (var name in selectedPhotoNodes.Keys)
                {
                    List<IPhoto> photos = new List<IPhoto>();
                    for (int i = 0; i < selectedPhotoNodes[name].Count; i++)
                    {
                        if (totalCount >= allowNumber)
                        {
                            break;
                        }
                        else
                        {
                            photos.Add(selectedPhotoNodes[name][i]);
                            totalCount++;
                        }
                    }
                    multiAlbums.Add(name, photos);
                }
            }
            // Nothing is exported when TryOperation refused or no album was selected.
            if (multiAlbums.Count == 0)
            {
                return;
            } 
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog opens in the last export directory, and the chosen directory is
                // stored back there before exporting.
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Global.IsDicAccessControl decides whether the chosen folder can be used; if
                    // not, a message is shown and nothing is exported.
                    if (!Global.IsDicAccessControl(dialog.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }
                    else
                    {
                        string dir = dialog.SelectedPath;
                        TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dir;

                        photoPage.DoExportAlburmListOnPC(TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory, multiAlbums, true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the device entries built in mnuAlbum_Opening. The target comes from the clicked
        /// entry's Tag, the active page sends the selected node's photos there, and an error is
        /// shown if it reports failure.
        /// </summary>
        private void miAddToDevice_Click(object sender, EventArgs e)
        {
            if (resPages.ActivePage == null)
                return;

            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToOtherDevice0", "", MainForm.CurrentDevice);
            PhotoPage page = resPages.ActivePage as PhotoPage;
            if (page != null)
            {
                IMobileDevice dev = (sender as ToolStripMenuItem).Tag as IMobileDevice;
                if (!page.AddPhotoToDevice(dev, selectedNode as ResNode))
                {
                    Trace.WriteLine(string.Format("...........transfer album {0} to device {1} fail!", selectedNode.Text, dev.DeviceInfo.DisplayName));
                    MsgBox.ShowError(string.Format(ML.GetText("INF_ExportPhotoFailed", "Failed to export photo {0}"), dev.DeviceInfo.DisplayName));
                }
            }
        }

        /// <summary>
        /// After confirmation, the album's photos are deleted through the active page, then the
        /// album itself.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            if (selectedNode is IAlbumNode)
            {
                GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0", "", device);
                DialogResult result = MsgBox.ShowQuestion(string.Format(MainForm.CurrentIsIOS ? ML.GetText("INF_DeleteiOSPhotoAlbum") : ML.GetText("INF_DeleteAndroidPhotoAlbum"), selectedNode.Text));
                if (result == DialogResult.No)
                    return;

                // 先删除文件夹下的所有图片
                PhotoPage page = resPages.ActivePage as PhotoPage;
                if (page.PhotoCount != 0)
                {
                    page.DeleteAllPhotos();
                    // Application.DoEvents keeps the message loop running while the page deletes,
                    // so other handlers can run during this wait.
                    while (page.PhotoDeleting)
                    {
                        Application.DoEvents();
                    }
                    // On Android, photos left after deletion stop the album removal; on iOS the
                    // album is removed anyway.
                    if (page.PhotoCount != 0 && !MainForm.CurrentIsIOS)
                    {
                        return;
                    }
                }

                // The wait cursor is cleared in SafeAlbumDelete on both paths below.
                UseWaitCursor = true;

                IPhotoAlbum album = (selectedNode as IAlbumNode).Album;
                album.Delete();

                if ((album.Attributes & MediaAttributes.FolderAttrHideable) == MediaAttributes.FolderAttrHideable)
                {
                    // 如果是可以隐藏的 则不必向服务器保存 直接删除本地
                    SafeAlbumDelete();
                    return;
                }
                // The save completes asynchronously, and album_DeleteCompleted then removes the
                // node on the UI thread.
                album.Save(album_DeleteCompleted, null);
            }
        }

        private void album_DeleteCompleted(object sender, SyncItemCompletedEventArgs e)
        {
            // Invoke blocks the calling thread until SafeAlbumDelete finishes on the UI thread.
            Invoke(new MethodInvoker(SafeAlbumDelete));
        }

        /// <summary>
        /// Disposes the deleted album's page and removes its node. It then selects the next
        /// sibling, else the previous one, else the parent; for albums A, B, C, deleting B selects
        /// C and deleting C selects B. An empty tree triggers a full reload.
        /// </summary>
        private void SafeAlbumDelete()
        {
            UseWaitCursor = false;

            PhotoPage page = (selectedNode as IAlbumNode).ResPage as PhotoPage;
            if (page != null)
            {
                page.Dispose();
            }

            GCustomTreeNode nextNode = selectedNode.NextNode != null ? selectedNode.NextNode : selectedNode.PrevNode;
            if (nextNode == null)
            {
                nextNode = selectedNode.ParentNode;
            }

            // BeginUpdate and EndUpdate suspend redrawing while the node is removed.
            tvRes.BeginUpdate();
            selectedNode.Remove();
            tvRes.EndUpdate();

            if (nextNode != null)
            {
                tvRes.SelectedNode = nextNode;
            }

            if (tvRes.Nodes.Count == 0)
            {
                LoadData();
            }
         }

        /// <summary>
        /// Starts editing with the current text; the result goes through OnAfterLabelEdit.
        /// </summary>
        private void miRename_Click(object sender, EventArgs e)
        {
            if (selectedNode != null)
                selectedNode.BeginEdit(selectedNode.Text);
        }

        private void miExportToPC_Click(object sender, EventArgs e)
        {
            ExportToPC();
        }

        private void miExportSelectedAlbums_Click(object sender, EventArgs e)
        {
            ExportSelectedAlburms();
        }

        private void miNewAlbum_Click(object sender, EventArgs e)
        {
            AddNewAlbum();
        }

        #endregion

        #region tvRes Events

        /// <summary>
        /// The Delete key recomputes whether the selected album is deletable, because the menu
        /// state may come from an older opening, and then runs the same delete flow as the menu.
        /// </summary>
        private void tvRes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                miDelete.Enabled = selectedNode is IAlbumNode && ((((selectedNode as IAlbumNode).Album.Attributes) & MediaAttributes.FolderAttrDeleteable) == MediaAttributes.FolderAttrDeleteable);
                if (miDelete.Enabled)
                {
                    miDelete_Click(miDelete, null);
                }
            }
        }

        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            // The page works on this page's phone, also when it was built while another phone was current.
            IResNode resNode = tvRes.SelectedNode as IResNode;
            if (resNode != null)
            {
                resNode.ResPage.Device = device;
            }
            base.tvRes_SelectedNodeChanged(sender, e);

            if (selectedNode == null)
                return;

            // Selecting a category clears selectedAlbum and records the category. Selecting an
            // album records it and leaves selectedCategory unchanged. SetSelectedNode reads both
            // after the next reload.
            if (selectedNode is ICategoryNode)
            {
                selectedAlbum = null;
                selectedCategory = (selectedNode as ICategoryNode).Category;
            }
            else
            {
                selectedAlbum = (selectedNode as IAlbumNode).Album;
            }
        }

        /// <summary>
        /// A double-click starts a rename only when the album has FolderAttrRenameable.
        /// </summary>
        private void tvRes_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            miRename.Enabled = (selectedNode is IAlbumNode && ((((selectedNode as IAlbumNode).Album.Attributes) & MediaAttributes.FolderAttrRenameable)) == MediaAttributes.FolderAttrRenameable);
            if (miRename.Enabled)
            {
                miRename_Click(miRename, e);
            }
        }

        /// <summary>
        /// Only category nodes keep state; album nodes are ignored. Assigning through the indexer
        /// adds a category that isn't yet a key.
        /// </summary>
        private void tvRes_AfterCollapse(object sender, GCustomTreeViewEventArgs e)
        {
            ICategoryNode categoryNode = e.Node as ICategoryNode;
            if (categoryNode == null)
                return;

            MediaFolderCategory category = (e.Node as ICategoryNode).Category;

            nodeExpands[category] = false;
        }

        private void tvRes_AfterExpand(object sender, GCustomTreeViewEventArgs e)
        {
            ICategoryNode categoryNode = e.Node as ICategoryNode;
            if (categoryNode == null)
                return;

            MediaFolderCategory category = (e.Node as ICategoryNode).Category;

            nodeExpands[category] = true;
        }

        /// <summary>
        /// The target album comes from the node under the cursor, or is the library folder when
        /// that node's page is at its root. Dropped photo files are added through the target node's
        /// page. With no photo files, the active page adds its photos to the target album.
        /// </summary>
        private void tvRes_DragDrop(object sender, DragEventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0", "", device);
            ResNode node = tvRes.GetNodeAt(PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
                return;

            PhotoPage page = node.ResPage as PhotoPage;            
            if (page == null)
                return;

            IPhotoAlbum folder = page.GetResNodeFolder(node);

            if (page.IsRootNode)
            {
                folder = device.PhotoManager.Folders.GetLibraryFolder();
            }

            // Targets without FolderAttrAddItem accept nothing.
            if ((folder.Attributes & MediaAttributes.FolderAttrAddItem) != MediaAttributes.FolderAttrAddItem)
                return;

            string[] pathList = page.GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop));
            if (pathList.Length == 0)
            {
                page = resPages.ActivePage as PhotoPage;
                page.AddPhotoToAlbum(page.Device, folder, false, null);
            }
            else
            {
                page.AddPhotoFiles(pathList, "");
            }               
        }

        /// <summary>
        /// Starts from no effect and allows Move only when every check passes: a node is under the
        /// cursor, the active page shows a PhotoLibrary folder, the target accepts items, and on
        /// iOS the target isn't CameraRoll.
        /// </summary>
        private void tvRes_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            ResNode node = tvRes.GetNodeAt(PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
            {
                return;
            }

            PhotoPage page = resPages.ActivePage as PhotoPage;
            if (page == null)
                return;

            if (page.CurrentFolder == null || page.CurrentFolder.Category != MediaFolderCategory.PhotoLibrary)
            {
                return;
            }

            IPhotoAlbum folder = page.GetResNodeFolder(node);

            if (page.IsRootNode)
                folder = device.PhotoManager.Folders.GetLibraryFolder();

            if ((folder.Attributes & MediaAttributes.FolderAttrAddItem) != MediaAttributes.FolderAttrAddItem)
                return;

            if (MainForm.CurrentIsIOS && folder != null && folder.Category == MediaFolderCategory.CameraRoll)
                return;

            // Photo files from outside are accepted once the checks above pass.
            if (page.GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop)).Length != 0)
            {
                e.Effect = DragDropEffects.Move;
                return;
            }

            // Dropping onto the folder already shown is refused.
            if (folder == page.CurrentFolder)
                return;

            DragData dragData = e.Data.GetData(typeof(DragData).FullName) as DragData;
            // Only drag data with a null UserData is accepted. tvRes_DragStart sets UserData to
            // the dragged node, so an album dragged from this tree can't be dropped back onto it.
            e.Effect = dragData != null && dragData.UserData == null ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Starts an outgoing drag of the photos of the node under the cursor and stores them in
        /// exportPhotos and exportNode for OnExportToPc. No drag starts when the node has no photos
        /// to export.
        /// </summary>
        private void tvRes_DragStart(object sender, GControlEventArgs e)
        {
            ResNode node = tvRes.GetNodeAt(PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
                return;

            PhotoPage page = resPages.ActivePage as PhotoPage;
            if (page == null)
                return;

            exportPhotos = page.GetExportPhotos(node);
            exportNode = node;

            if (exportPhotos.Count > 0)
            {
                DragData dragData = new DragData();
                dragData.UserData = node;
                dragData.DropCallBack = OnExportToPc;
                DragDropHelper.Instance.DoDragDrop(dragData);
            }
        }

        /// <summary>
        /// Drop callback that receives the target directory. The lambda reads exportPhotos and
        /// exportNode when it runs on the UI thread, so it gets the values from the latest drag
        /// start.
        /// </summary>
        private void OnExportToPc(string dir)
        {
            PhotoPage photoPage = resPages.ActivePage as PhotoPage;
            if (photoPage != null)
            {
                SafeInvoke(new MethodInvoker(() => photoPage.AlbumDragToPC(dir, exportPhotos, exportNode)));
            }
        }

        #endregion

        #region Collect Data

        /// <summary>
        /// Sends the same load statistics twice: once with fixed keys through
        /// SimpleDataCollectHelper, and once through GACollectHelper with keys prefixed by the
        /// device platform. Each counter walks the folder lists again on every call.
        /// </summary>
        private void CollectPhotoLoadCompleted(SyncCompletedEventArgs e)
        {
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.CollectExpData("PhotoDBLoad_Completed",
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("PhotoDBLoad_State", e.Status.ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("HasiCloudPhoto", HasiCloudPhoto().ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("CameraRoll_Count", GetAlbumPhotoCount(MediaFolderCategory.CameraRoll).ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("PhotoLibrary_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoLibrary).ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("PhotoStream_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoStream).ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("PhotoShare_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoShare).ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("AlbumCount_Count", GetAlbumCount().ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("SystemAlbum_Count", GetSystemAlbumCount().ToString()),
           ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("DeviceType", device.DeviceInfo.OSPlatform.ToString()));
        
            string devicePlatform = GACollectHelper.GetDevicePlatform(device);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(devicePlatform + "PhotoDBLoad_State", e.Status.ToString());
            dic.Add(devicePlatform + "HasiCloudPhoto", HasiCloudPhoto().ToString());
            dic.Add(devicePlatform + "CameraRoll_Count", GetAlbumPhotoCount(MediaFolderCategory.CameraRoll).ToString());
            dic.Add(devicePlatform + "PhotoLibrary_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoLibrary).ToString());
            dic.Add(devicePlatform + "PhotoStream_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoStream).ToString());
            dic.Add(devicePlatform + "PhotoShare_Count", GetAlbumPhotoCount(MediaFolderCategory.PhotoShare).ToString());
            dic.Add(devicePlatform + "AlbumCount_Count", GetAlbumCount().ToString());
            dic.Add(devicePlatform + "SystemAlbum_Count", GetSystemAlbumCount().ToString());
            GACollectHelper.CollectDataByThread(devicePlatform + "Photo", dic);
        }

        /// <summary>
        /// Returns true as soon as any photo in any folder lacks the NotExists attribute; Android
        /// devices, and devices with no such photo, give false.
        /// </summary>
        private bool HasiCloudPhoto()
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return false;
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                foreach (IPhoto photo in folder.Items)
                {
                    if ((photo.Attributes & FileAttributes.NotExists) != FileAttributes.NotExists)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums item counts over all folders with the given category; gives 0 when none match.
        /// </summary>
        private int GetAlbumPhotoCount(MediaFolderCategory categoryType)
        {
            int count = 0;
            foreach (IPhotoFolder album in device.PhotoManager.Folders)
            {
                if (album.Category == categoryType)
                    count = count + album.Items.Count;
            }
            return count;
        }

        /// <summary>
        /// Folders plus favorites; favorites are added only when that collection is not null.
        /// </summary>
        private int GetAlbumCount()
        {
            int count = device.PhotoManager.Folders.Count;
            if (device.PhotoManager.FavoriteFolders != null) {
                count = count + device.PhotoManager.FavoriteFolders.Count;
            }
            return count;
        }

        /// <summary>
        /// On iOS, starts from the folder count and adds favorites that are outside PhotoLibrary or
        /// have the AlbumFolder subclass. Example: 4 folders and 3 favorites of which 2 qualify
        /// give 6. Android gives 0.
        /// </summary>
        private int GetSystemAlbumCount()
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return 0;
            int count = device.PhotoManager.Folders.Count;
            foreach (IFavoriteFolder favorite in device.PhotoManager.FavoriteFolders)
            {
                if (favorite.Category != MediaFolderCategory.PhotoLibrary || favorite.SubClass == FavoriteSubClass.AlbumFolder) {
                    count++;
                }
            }
            return count;
        }

        #endregion

        private IContainer components = null;
        private ContextMenuStrip mnuAlbum;
        private ToolStripMenuItem miDelete;
        private ToolStripMenuItem miRename;
        private ToolStripSeparator Separator1;
        private ToolStripMenuItem miExportToPC;
        private ToolStripMenuItem miExportToDevice;
        private ToolStripSeparator Separator2;
        private ToolStripMenuItem miNewAlbum;
        private ToolStripMenuItem miExportSelectedAlbums;

        /// <summary>
        /// Set together by tvRes_DragStart and read by OnExportToPc when a drag to the PC ends.
        /// </summary>
        private ResNode exportNode;
        private List<IPhoto> exportPhotos = new List<IPhoto>();

        /// <summary>
        /// Disposes the container that owns mnuAlbum, then the base page.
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
        /// Builds the context menu, wires the tree events and lets the page accept drops. tvRes
        /// starts in multi selection, which SafeLoadPhotos sets per platform after each load.
        /// mnuAlbum_Opening walks the menu items in the order set here. miExportToDevice gets no
        /// Click handler; its submenu entries are created when the menu opens.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            mnuAlbum = new ContextMenuStrip(components);
            miDelete = new ToolStripMenuItem();
            miRename = new ToolStripMenuItem();
            Separator1 = new ToolStripSeparator();
            miExportToPC = new ToolStripMenuItem();
            miExportSelectedAlbums = new ToolStripMenuItem();
            miExportToDevice = new ToolStripMenuItem();
            Separator2 = new ToolStripSeparator();
            miNewAlbum = new ToolStripMenuItem();
            ((ISupportInitialize)(resPages)).BeginInit();
            mnuAlbum.SuspendLayout();
            SuspendLayout();

            // tvRes
            tvRes.ContextMenuStrip = mnuAlbum;
            tvRes.SelectionMode = SelectionMode.MultiExtended;
            tvRes.AfterCollapse += tvRes_AfterCollapse;
            tvRes.AfterExpand += tvRes_AfterExpand;
            tvRes.MouseDoubleClick += tvRes_MouseDoubleClick;
            tvRes.KeyDown += tvRes_KeyDown;
            tvRes.DragStart += tvRes_DragStart;
            tvRes.DragDrop += tvRes_DragDrop;
            tvRes.DragOver += tvRes_DragOver;
            // 
            // mnuAlbum
            // 
            mnuAlbum.Items.AddRange(new ToolStripItem[] { miDelete, miRename, Separator1, miExportToPC, miExportSelectedAlbums, miExportToDevice, Separator2, miNewAlbum });
            mnuAlbum.Name = "mnuAlbum";
            mnuAlbum.Size = new System.Drawing.Size(215, 148);
            mnuAlbum.Opening += mnuAlbum_Opening;
            // 
            // miDelete
            // 
            miDelete.Name = "miDelete";
            miDelete.Size = new System.Drawing.Size(214, 22);
            miDelete.Text = "Delete";
            miDelete.Click += miDelete_Click;
            // 
            // miRename
            // 
            miRename.Name = "miRename";
            miRename.Size = new System.Drawing.Size(214, 22);
            miRename.Text = "Rename";
            miRename.Click += miRename_Click;
            // 
            // Separator1
            // 
            Separator1.Name = "Separator1";
            Separator1.Size = new System.Drawing.Size(211, 6);
            // 
            // miExportToPC
            // 
            miExportToPC.Name = "miExportToPC";
            miExportToPC.Size = new System.Drawing.Size(214, 22);
            miExportToPC.Text = "Export to PC";
            miExportToPC.Click += miExportToPC_Click;
            // 
            // miExportSelectedAlbums
            // 
            miExportSelectedAlbums.Name = "miExportSelectedAlbums";
            miExportSelectedAlbums.Size = new System.Drawing.Size(214, 22);
            miExportSelectedAlbums.Text = "Export Selected Albums";
            miExportSelectedAlbums.Click += miExportSelectedAlbums_Click;
            // 
            // miExportToDevice
            // 
            miExportToDevice.Name = "miExportToDevice";
            miExportToDevice.Size = new System.Drawing.Size(214, 22);
            miExportToDevice.Text = "Export to";
            // 
            // Separator2
            // 
            Separator2.Name = "Separator2";
            Separator2.Size = new System.Drawing.Size(211, 6);
            // 
            // miNewAlbum
            // 
            miNewAlbum.Name = "miNewAlbum";
            miNewAlbum.Size = new System.Drawing.Size(214, 22);
            miNewAlbum.Text = "New Album";
            miNewAlbum.Click += miNewAlbum_Click;
            // 
            // PhotoMainPage
            //
            AllowDrop = true;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "PhotoMainPage";
            ((ISupportInitialize)(resPages)).EndInit();
            mnuAlbum.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
