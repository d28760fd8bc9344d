using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.MediaCommon;

namespace TunesGo.DeviceRes.Music
{
    /// <summary>
    /// The Music page: a tree of the song categories and the playlists of the device, each node
    /// showing its MusicPage. Apple devices keep the library in MediaManager, others in
    /// MusicManager.
    /// </summary>
    public class MusicMainPage : ResMainPage
    {
        // The categories Apple devices list in their media library, in tree order.
        private static readonly MediaCategoryType[] AppleCategories = { MediaCategoryType.Music, MediaCategoryType.Podcast, MediaCategoryType.AudioBook, MediaCategoryType.Voice, MediaCategoryType.Ringtone };

        private readonly MediaDeduplicationUtil mediaDeduplicationUtil = new MediaDeduplicationUtil();
        private MediaCategoryType selectedCategory = MediaCategoryType.Music;
        private object selectedPlaylistId;
        private bool isDBorCDBError;

        public MusicMainPage(IMobileDevice device, MainPage mainPage)
            : base(device, PageType.Music)
        {
            InitializeComponent();
        }

        public bool IsApplePlatform
        {
            get { return device != null && device.DeviceInfo.OSPlatform == MobilePlatformID.iOS && device.MediaManager != null; }
        }

        /// <summary>True when the last load of the Apple media library failed.</summary>
        public bool IsDBorCDBError
        {
            get { return isDBorCDBError; }
        }

        public MediaDeduplicationUtil MediaDeduplicateionUtil
        {
            get { return mediaDeduplicationUtil; }
        }

        public override void LoadData()
        {
            base.LoadData();
            LoadMediaData();
        }

        public void LoadMediaData(bool isRefresh = false)
        {
            if (device == null)
                return;

            ShowShadowWindow(true, "");
            IMobileReadSync manager = IsApplePlatform ? (IMobileReadSync)device.MediaManager : device.MusicManager;
            task = manager.Load(isRefresh ? SyncLoadKind.Full : SyncLoadKind.AutoLoad, OnLoadMedias, null);
            task.ProgressChanged += task_ProgressChanged;
        }

        private void OnLoadMedias(object sender, SyncCompletedEventArgs e)
        {
            if (e.Status == TaskCompletedStatus.OK)
            {
                mediaDeduplicationUtil.InitExistsMedias(device, null);
            }
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                isDBorCDBError = IsApplePlatform && DeviceManagerUtil.IsDBorCDBError(e, device);
                if (e.Status == TaskCompletedStatus.OK)
                {
                    BuildTree();
                }
                else
                {
                    Trace.WriteLine("<TG_Music> load music failed...");
                    ShowShadowWindow(false, "");
                }
            }));
        }

        private void BuildTree()
        {
            ShowShadowWindow(false, "");
            try
            {
                tvRes.BeginUpdate();
                tvRes.Nodes.Clear();
                resPages.Pages.Clear();
                if (IsApplePlatform)
                {
                    foreach (MediaCategoryType category in AppleCategories)
                    {
                        tvRes.Nodes.Add(new MusicResNode(this, GetCategoryTitle(category), "imgSmallMusicIcon", category, null));
                    }
                }
                else
                {
                    tvRes.Nodes.Add(new MusicResNode(this, GetCategoryTitle(MediaCategoryType.Music), "imgSmallMusicIcon", MediaCategoryType.Music, null));
                }
                foreach (IPlaylist playlist in Playlists)
                {
                    if (playlist.ItemState != DataItemState.Deleted)
                    {
                        tvRes.Nodes.Add(CreatePlaylistNode(playlist));
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<TG_Music> build music tree Error: " + ex.Message);
            }
            finally
            {
                tvRes.EndUpdate();
            }
            SetSelectedNode();
        }

        private MusicResNode CreatePlaylistNode(IPlaylist playlist)
        {
            return new MusicResNode(this, playlist.Title, playlist.IsSmart ? "imgSmallSmartPlaylistIcon" : "imgSmallPlaylistIcon", MediaCategoryType.All, playlist);
        }

        /// <summary>Selects the node chosen before the reload, or the first one.</summary>
        private void SetSelectedNode()
        {
            foreach (GCustomTreeNode node in tvRes.Nodes)
            {
                MusicResNode musicNode = node as MusicResNode;
                bool match = selectedPlaylistId == null
                    ? musicNode.Playlist == null && musicNode.MusicPLType == selectedCategory
                    : musicNode.Playlist != null && selectedPlaylistId.Equals(musicNode.Playlist.Id);
                if (match)
                {
                    tvRes.SelectedNode = node;
                    return;
                }
            }
            if (tvRes.Nodes.Count > 0)
            {
                tvRes.SelectedNode = tvRes.Nodes[0];
            }
        }

        private IPlaylists Playlists
        {
            get { return IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists; }
        }

        private static string GetCategoryTitle(MediaCategoryType category)
        {
            switch (category)
            {
                case MediaCategoryType.Podcast:
                    return ML.GetText("INF_Podcasts", "Podcasts");
                case MediaCategoryType.AudioBook:
                    return ML.GetText("INF_Audiobooks", "Audiobooks");
                case MediaCategoryType.Voice:
                    return ML.GetText("INF_VoiceMemos", "Voice Memos");
                case MediaCategoryType.Ringtone:
                    return ML.GetText("INF_Ringtones", "Ringtones");
                default:
                    return ML.GetText("INF_Music", "Music");
            }
        }

        /// <summary>The song categories the tree shows, for the duplicate search.</summary>
        public List<MediaCategoryType> GetCategoryList()
        {
            return IsApplePlatform ? new List<MediaCategoryType>(AppleCategories) : new List<MediaCategoryType> { MediaCategoryType.Music };
        }

        /// <summary>Songs go to the iTunes library only while it is installed and loaded.</summary>
        public bool CheckiTunesIsRight()
        {
            if (TGConfig.AppConfig.System.ShowDownloadiTunes && !Global.CheckitunesInstall())
            {
                ItunesInfoForm.ShowItunesInfo(this);
                return false;
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.LoadLibrary();
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(this);
                return false;
            }
            return true;
        }

        /// <summary>A renamed song shows its new name on every page that lists it.</summary>
        public void musicItem_NameChangedEvent(NewNameEventArgs args)
        {
            foreach (GControl control in resPages.Pages)
            {
                MusicPage page = control as MusicPage;
                if (page == null)
                    continue;
                foreach (MusicListItem item in page.Items)
                {
                    if (item.Music != null && item.Music.Id.Equals(args.Music.Id))
                    {
                        item.Load(args.Music);
                    }
                }
            }
        }

        /// <summary>Adds the node of a playlist made from the song list.</summary>
        public void musicPage_AddPlaylistNodeEnent(AddPlaylistNodeArgs args)
        {
            MusicResNode node = CreatePlaylistNode(args.Playlist);
            tvRes.Nodes.Add(node);
            if (args.Selected)
            {
                tvRes.SelectedNode = node;
            }
        }

        /// <summary>
        /// Called once a playlist node's save ends: a saved playlist becomes the active page; a
        /// failed save closes the progress window, says so and reloads the tree.
        /// </summary>
        public void SetActivePage(MusicResNode node, bool saveFailed)
        {
            if (saveFailed)
            {
                (node.ResPage as MusicPage).ShowTransferProgressWindow(false);
                MsgBox.ShowError(ML.GetText("INF_SavePlaylistFailed", "Failed to save the playlist."));
                LoadMediaData(true);
                return;
            }
            tvRes.SelectedNode = node;
        }

        #region Toolbar

        private void mnuPlaylist_Opening(object sender, CancelEventArgs e)
        {
            MusicResNode node = tvRes.GetNodeAt(tvRes.PointToClient(Control.MousePosition)) as MusicResNode;
            miRename.Visible = node != null && node.Playlist != null && !node.Playlist.IsSmart;
            if (miRename.Visible)
            {
                tvRes.SelectedNode = node;
            }
        }

        private void miNewPlaylist_Click(object sender, EventArgs e)
        {
            List<string> titles = new List<string>();
            foreach (IPlaylist playlist in Playlists)
            {
                titles.Add(playlist.Title);
            }
            // The node has no playlist yet: the end of the edit makes it (MusicResNode).
            MusicResNode node = new MusicResNode(this, Global.GenerateNewName(ML.GetText("INF_NewPlayList", "New Playlist"), titles, "{0}{1}"), "imgSmallPlaylistIcon", MediaCategoryType.All, null);
            tvRes.Nodes.Add(node);
            node.BeginEdit();
        }

        private void miRename_Click(object sender, EventArgs e)
        {
            if (selectedNode != null)
                selectedNode.BeginEdit(selectedNode.Text);
        }

        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            // The page lists this page's device from its first showing on.
            IResNode resNode = tvRes.SelectedNode as IResNode;
            if (resNode != null)
            {
                resNode.ResPage.Device = device;
            }
            base.tvRes_SelectedNodeChanged(sender, e);

            MusicResNode node = selectedNode as MusicResNode;
            if (node == null)
                return;

            // Kept so that a reload selects the same node again.
            selectedCategory = node.MusicPLType;
            selectedPlaylistId = node.Playlist == null ? null : node.Playlist.Id;
        }

        #endregion

        private IContainer components = null;
        private ContextMenuStrip mnuPlaylist;
        private ToolStripMenuItem miNewPlaylist;
        private ToolStripMenuItem miRename;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            mnuPlaylist = new ContextMenuStrip(components);
            miNewPlaylist = new ToolStripMenuItem();
            miRename = new ToolStripMenuItem();
            mnuPlaylist.SuspendLayout();
            SuspendLayout();

            // tvRes
            tvRes.ContextMenuStrip = mnuPlaylist;
            // 
            // mnuPlaylist
            // 
            mnuPlaylist.Items.AddRange(new ToolStripItem[] { miNewPlaylist, miRename });
            mnuPlaylist.Name = "mnuPlaylist";
            mnuPlaylist.Opening += mnuPlaylist_Opening;
            // 
            // miNewPlaylist
            // 
            miNewPlaylist.Name = "miNewPlaylist";
            miNewPlaylist.Text = ML.GetText("INF_NewPlayList", "New Playlist");
            miNewPlaylist.Click += miNewPlaylist_Click;
            // 
            // miRename
            // 
            miRename.Name = "miRename";
            miRename.Text = ML.GetText("INF_Rename", "Rename");
            miRename.Click += miRename_Click;
            // 
            // MusicMainPage
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "MusicMainPage";
            mnuPlaylist.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
