/*
 * Shows one playlist as a tree node and ties label editing to the device's playlists.
 * Double-clicking starts a rename for any playlist that is not smart. When the edit finishes, the
 * node either creates a playlist or renames the existing one. It then saves the change, through a
 * transaction on Apple devices or directly otherwise, and binds the resulting task to the progress
 * mask of the node's MusicPage. When the task completes, NewPlaylistCompleted activates the page.
 * The page is created lazily and reads the node's View when it is constructed.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
    public class MusicResNode : ResNode, IMusicNode, IResNode
    {
        /// <summary>
        /// This stays null for a node that has not yet been turned into a playlist;
        /// OnAfterLabelEdit creates the playlist on the first accepted edit.
        /// </summary>
        private IPlaylist playlist;
        private MusicPage musicResPage;
        private MusicMainPage musicMainPage;
        /// <summary>
        /// This flag records whether the last accepted edit created a playlist or renamed one, and
        /// it chooses the progress text shown while saving.
        /// </summary>
        private bool newCreatePlaylist;
        /// <summary>
        /// This cached view mode is used until the page exists; after that the getter refreshes it
        /// from the page.
        /// </summary>
        private View listView = View.Details;

        public MusicResNode()
        {
            InitializeComponent(); 
            this.CancelMode += new EventHandler(MusicResNode_CancelMode);
        }

        void MusicResNode_CancelMode(object sender, EventArgs e)
        {
            
        }
        protected override void OnCancelMode(EventArgs e)
        {
            base.OnCancelMode(e);
        }

        public MusicResNode(MusicMainPage musicMainPage,string text, string iconSkinName, MediaCategoryType playlistType, IPlaylist playList)
            : base(text, iconSkinName)
        {
            this.InitializeComponent();
            MusicPLType = playlistType;
            playlist = playList;
            this.musicMainPage = musicMainPage;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            // Double click to edit playlist name (Create new one and Edit the existed one)
            // ##Smart playlists cannot edit
            if (playlist != null && playlist.IsSmart == false)
            {
                this.BeginEdit();
            }
        }

        protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }

        protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            // Only when label actually changed, we do the following codes.
            if (playlist == null || (playlist != null && e.Label != playlist.Title))
            {
                // Cannot be empty
                if (e.Label == null)
                {
                    // If leave edit with null name, set it use previous name
                    e.Label = this.Text;
                    // Numbers are appended to the base name with no separator until the name is
                    // unique. For example, with "New Playlist" and "New Playlist1" already
                    // present, the loop tries "New Playlist1" and then settles on "New Playlist2".
                    string baseLabel = e.Label;

                    // If use the default name, add a num if necessary
                    int addNum = 0;
                    while (CheckPlaylistHasSameName(e.Label))
                    {
                        addNum ++;
                        e.Label = string.Format("{0}{1}", baseLabel, addNum);
                    }

                    // Set node text not dependent on cancel event
                    this.Text = e.Label;
                }
                // Existed name, canel edit
                else if (CheckPlaylistHasSameName(e.Label))
                {
                    MsgBox.ShowInfo(string.Format(ML.GetText("INF_PlaylistExists", "Playlist named {0} already exist."), e.Label));
                    // This branch returns before base.OnAfterLabelEdit, so the base class never
                    // sees a rejected edit.
                    e.CancelEdit = true;
                    return;
                }

                if (playlist == null)
                {                    
                    newCreatePlaylist = true;
                    if (musicMainPage.IsApplePlatform)
                    {
                        // The collection is chosen per platform, with MediaManager for Apple and
                        // MusicManager otherwise. CheckPlaylistHasSameName uses the same choice.
                        playlist = musicMainPage.Device.MediaManager.Playlists.Add(e.Label);
                    }
                    else
                    {
                        playlist = musicMainPage.Device.MusicManager.Playlists.Add(e.Label);
                    }
                }
                else
                {
                    newCreatePlaylist = false;
                    // The title change is wrapped in BeginEdit and EndEdit so that the playlist
                    // records its edited state before the check below.
                    playlist.BeginEdit();
                    playlist.Title = e.Label;
                    playlist.EndEdit();                 
                }

                // A save starts only when the playlist's state marks it as added, edited or
                // modified; otherwise the label change stays local.
                if (Playlist.ItemState == DataItemState.Add
                    || playlist.ItemState == DataItemState.Edited
                    || Playlist.ItemState == DataItemState.SetModified)
                {
                    if (musicMainPage.IsApplePlatform)
                    {
                        AppleDeviceSave();
                    }
                    else
                    {
                        AndriodDeviceSave();
                    }
                }              

                this.IsSelected = true;
                
            }

            base.OnAfterLabelEdit(e);          
        }

        private void AppleDeviceSave()
        {
            // The transaction begins only when the manager supports it. Otherwise Save runs
            // without a callback, and no progress window or completion handler is involved.
            if (musicMainPage.Device.MediaManager is IMobileTransaction)
            {
                ((IMobileTransaction)musicMainPage.Device.MediaManager).BeginTransaction();
            }

            try
            {
                ((IMobileItemSync)playlist).Save(null, null);
            }
            finally
            {
                // Because this is in the finally block, the commit and the progress setup run even
                // if Save throws; the exception still propagates afterwards.
                if (musicMainPage.Device.MediaManager is IMobileTransaction)
                {
                    IAsyncTask task = IMobileTransactionHelper.Commit((IMobileTransaction)musicMainPage.Device.MediaManager, NewPlaylistCompleted, null);
                    (ResPage as MusicPage).ShowTransferProgressWindow(true, false);
                    (ResPage as MusicPage).transferingMask_AsscionTask(task, true, 100);
                    task.ProgressChanged += ((ResPage as MusicPage).transferingMask_TransferProgressChanged);

                    string str = newCreatePlaylist ? ML.GetText("INF_CreatingPlaylist", "Saveing...") :
                        ML.GetText("INF_SavingPlaylist", "Saveing...");
                    (ResPage as MusicPage).transferingMask_TransferContentChanged(str);
                }
            }
        }

        private void AndriodDeviceSave()
        {
            // This path has no transaction, so the task returned by Save drives both the progress
            // mask and the completion callback.
            IAsyncTask task = ((IMobileItemSync)playlist).Save(NewPlaylistCompleted, null);
            (ResPage as MusicPage).ShowTransferProgressWindow(true, false);
            (ResPage as MusicPage).transferingMask_AsscionTask(task, true, 100);
            task.ProgressChanged += ((ResPage as MusicPage).transferingMask_TransferProgressChanged);

            string str = newCreatePlaylist ? ML.GetText("INF_CreatingPlaylist", "Saveing...") :
                    ML.GetText("INF_SavingPlaylist", "Saveing...");
            (ResPage as MusicPage).transferingMask_TransferContentChanged(str);
        }

        void NewPlaylistCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The status choice runs inside SafeInvoke. On success the progress window is hidden
            // and SetActivePage receives false; on any other status it receives true.
            SafeInvoke(new MethodInvoker(() =>
            {
                if (e.Status == TaskCompletedStatus.Success)
                {
                    (ResPage as MusicPage).ShowTransferProgressWindow(false, false);
                    musicMainPage.SetActivePage(this, false);
                }
                else
                {
                    musicMainPage.SetActivePage(this, true);
                }
            }));
        }

        private bool CheckPlaylistHasSameName(string expectTitle)
        {
            bool hasSameName = false;
            IPlaylists lists = musicMainPage.IsApplePlatform ? musicMainPage.Device.MediaManager.Playlists : musicMainPage.Device.MusicManager.Playlists;
            foreach (IPlaylist list in lists)
            {
                // Playlists are compared by reference so that this node's own playlist never
                // counts as a duplicate. Titles are compared by exact string equality, and the
                // scan always visits every playlist.
                if (list != playlist && list.Title == expectTitle)
                    hasSameName = true;
            }

            return hasSameName;
        }

        protected override void OnSelectedChanged(EventArgs e)
        {
            base.OnSelectedChanged(e);
        }

        /// <summary>
        /// Playlist type
        /// </summary>
        public MediaCategoryType MusicPLType { get; set; }

        public IPlaylist Playlist
        {
            get { return playlist; }
            set { playlist = value; }
        }

        public override IResPage ResPage
        {
            get
            {
                // The page is built once, on first access, and it captures the current View at
                // that moment.
                if (musicResPage == null)
                {
                    musicResPage = new MusicPage(this, musicMainPage,View);
                }
                return musicResPage;
            }
        }

        public View View
        {
            get
            {
                // Once the page exists, its ListView overrides any value set through the setter,
                // so setting the view only lasts until the next read after the page is created.
                if (musicResPage != null)
                {
                    listView = musicResPage.ListView;
                }
                return listView;
            }
            set
            {
                listView = value;
            }
        }

         #region Implement IResNode

        void IResNode.EndEdit(bool isCancel)
        {
            // The interface call is forwarded to the base node's EndEdit with the same cancel
            // flag.
            base.EndEdit(isCancel);
        }

        #endregion

        #region Designer code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gEdit1 = new DORLAVIO.Ctrls.GEdit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(15, 8);
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(41, 9);
            this.lblText.Size = new System.Drawing.Size(130, 21);
            this.lblText.Text = "";
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(171, 4);
            // 
            // gEdit1
            // 
            this.gEdit1.BackColor = System.Drawing.Color.Transparent;
            this.gEdit1.Location = new System.Drawing.Point(-8, 4);
            this.gEdit1.Name = "gEdit1";
            this.gEdit1.SelStart = 0;
            this.gEdit1.Size = new System.Drawing.Size(4, 28);
            this.gEdit1.TabIndex = 1;
            this.gEdit1.TabStop = false;
            // 
            // MusicResNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gEdit1);
            this.Name = "MusicResNode";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private DORLAVIO.Ctrls.GEdit gEdit1;

        #endregion
        #endregion

    }
}
