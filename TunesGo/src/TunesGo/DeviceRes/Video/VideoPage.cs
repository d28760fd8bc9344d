using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.DeviceRes.Music;
using TunesGo.MediaPlay;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.Video
{
    /// <summary>
    /// The videos of one node of the Videos page, in the same list and with the same add, export
    /// and delete as the songs of MusicPage; each counted action stops at the trial's limit.
    /// </summary>
    public class VideoPage : MediaPage
    {
        // Files the Add dialog offers.
        private const string VideoFilter = "*.mp4;*.m4v;*.mov;*.3gp;*.avi;*.mkv;*.wmv;*.flv;*.mpg;*.mpeg";

        private readonly VideoMainPage videoMainPage;
        private int syncVersionEx = -1;

        private IContainer components;
        private GHeader.GHeaderItem hCheck;
        private GHeader.GHeaderItem hName;
        private GHeader.GHeaderItem hTimeLength;
        private GHeader.GHeaderItem hSize;
        private GHeader.GHeaderItem hArtist;
        private GHeader.GHeaderItem hAlbum;
        private GHeader.GHeaderItem hDate;
        private ContextMenuStrip mainMenu;
        private ToolStripMenuItem miExportPC;
        private ToolStripMenuItem miDelete;

        public VideoPage(IResNode resNode, VideoMainPage videoMainPage, View listView = View.Details)
            : base(resNode, videoMainPage)
        {
            InitializeComponent();
            this.videoMainPage = videoMainPage;
            pvMedia.Columns.Clear();
            pvMedia.Columns.Add(hCheck);
            pvMedia.Columns.Add(hName);
            pvMedia.Columns.AddRange(new GHeader.GHeaderItem[] { hTimeLength, hSize, hArtist, hAlbum, hDate });
            cbSelectAll.Parent = hCheck;
            cbSelectAll.Location = new Point((hCheck.Width - cbSelectAll.Width) / 2 + Global.Adjust(2), (hCheck.Height - cbSelectAll.Height) / 2);
            pvMedia.View = listView;
            pvMedia.HeaderStyle = listView == View.Details ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None;
            pvMedia.FixedItemSize = 40;
            pvMedia.CheckBoxes = true;
            pvMedia.CheckBoxSelectMode = true;
            pvMedia.SelectionMode = SelectionMode.MultiExtended;
            pvMedia.ContextMenuStrip = mainMenu;
            pvMedia.SelectedIndexChanged += delegate { SetButtonStatus(); };
            pvMedia.DoubleClick += pvMedia_DoubleClick;
            btnDelete.Click += btnDelete_Click;
            btnRefresh.Click += btnRefresh_Click;
            cbSelectAll.Click += cbSelectAll_Click;
            VisibleChanged += VideoPage_VisibleChanged;
            emptyControl.IconSkin = "ImgMovieCate";
        }

        public View ListView
        {
            get { return pvMedia.View; }
        }

        private MediaCategoryType Category
        {
            get { return ((VideoResNode)resNode).MediaCategoryType; }
        }

        protected override void InitMenuItem()
        {
            base.InitMenuItem();
            mnuAdd.Items.Add(new ToolStripMenuItem(ML.GetText("INF_AddFile", "Add File"), null, miAddFile_Click));
            mnuAdd.Items.Add(new ToolStripMenuItem(ML.GetText("INF_AddFolder", "Add Folder"), null, miAddFolder_Click));
            mnuExport.Items.Add(new ToolStripMenuItem(ML.GetText("INF_ExportToPC", "My Computer"), null, miExportPC_Click));
        }

        /// <summary>The videos of the node: of its category on Apple devices, of every folder elsewhere.</summary>
        public List<IVideo> GetVideos()
        {
            List<IVideo> videos = new List<IVideo>();
            if (videoMainPage.IsApplePlatform)
            {
                foreach (IPlayableMedia media in device.MediaManager.Medias)
                {
                    if (media.ItemState != DataItemState.Deleted && media.Category == Category && media is IVideo)
                    {
                        videos.Add((IVideo)media);
                    }
                }
                return videos;
            }
            foreach (IVideoFolder folder in device.VideoManager.Folders)
            {
                foreach (IVideo video in folder.Items)
                {
                    if (video.ItemState != DataItemState.Deleted)
                    {
                        videos.Add(video);
                    }
                }
            }
            return videos;
        }

        private void LoadVideos()
        {
            List<IVideo> videos = GetVideos();
            // The count stands for the list's version: an unchanged count keeps the rows.
            if (syncVersionEx == videos.Count)
            {
                SetButtonStatus();
                return;
            }
            pvMedia.BeginUpdate();
            try
            {
                pvMedia.Items.Clear();
                foreach (IVideo video in videos)
                {
                    MusicListItem item = new MusicListItem(this, video, null);
                    item.Load(video);
                    pvMedia.Items.Add(item);
                }
            }
            finally
            {
                pvMedia.EndUpdate();
            }
            syncVersionEx = videos.Count;
            SetButtonStatus();
        }

        private List<IPlayableMedia> SelectedVideos
        {
            get
            {
                List<IPlayableMedia> videos = new List<IPlayableMedia>();
                foreach (GPhotoItem item in pvMedia.SelectedItems)
                {
                    MusicListItem row = (MusicListItem)item;
                    if (row.Music.ItemState == DataItemState.Active)
                    {
                        videos.Add(row.Music);
                    }
                }
                return videos;
            }
        }

        private void SetButtonStatus()
        {
            int selected = pvMedia.SelectedItems.Count;
            bool storage = device != null && device.IsStorageExists;
            btnAdd.Enabled = storage;
            btnExport.Enabled = btnDelete.Enabled = storage && selected > 0;
            emptyControl.Visible = pvMedia.Items.Count == 0;
            emptyControl.Description = !storage && pvMedia.Items.Count == 0 ? ML.GetText("INF_NosdCardExists", "SD card is unavaliable.please install SD card firstly.") : string.Empty;
            cbSelectAll.CheckState = selected == 0 ? CheckState.Unchecked : (selected == pvMedia.Items.Count ? CheckState.Checked : CheckState.Indeterminate);
            lblStatus.Text = selected == 0
                ? string.Format(ML.GetText("INF_MediaStatusInfoEx", "items count: {0}"), pvMedia.Items.Count)
                : string.Format(ML.GetText("INF_MediaStatusInfo", "Selected Items: {0} / {1}"), selected, pvMedia.Items.Count);
        }

        #region Add

        private void miAddFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = ML.GetText("INF_VideoFiles", "Video files") + " (" + VideoFilter + ")|" + VideoFilter;
                dialog.Multiselect = true;
                dialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory = Path.GetDirectoryName(dialog.FileName);
                    AddFiles(dialog.FileNames);
                }
            }
        }

        private void miAddFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory = dialog.SelectedPath;
                    List<string> files = new List<string>();
                    foreach (string file in Directory.GetFiles(dialog.SelectedPath))
                    {
                        if (VideoFilter.Contains("*" + Path.GetExtension(file).ToLower() + ";") || VideoFilter.EndsWith("*" + Path.GetExtension(file).ToLower()))
                        {
                            files.Add(file);
                        }
                    }
                    AddFiles(files);
                }
            }
        }

        /// <summary>The first items, as many as the trial allows for videos.</summary>
        private List<T> TrialAllows<T>(IList<T> items, string showFrom)
        {
            List<T> list = new List<T>();
            int actual;
            if (items.Count > 0 && RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Video"), items.Count, out actual, this, showFrom))
            {
                for (int i = 0; i < items.Count && i < actual; i++)
                {
                    list.Add(items[i]);
                }
            }
            return list;
        }

        /// <summary>Adds the files to the node's category, as many as the trial allows.</summary>
        public TransferTask AddFiles(IList<string> files)
        {
            List<string> list = TrialAllows(files, "MediatoDevice");
            if (list.Count == 0 || DeviceManagerUtil.IsExceedMemoryCapacity(device, list) == DialogResult.Cancel)
            {
                return null;
            }
            ShowTransferProgressWindow(create: true);
            TransferTask transferTask = new TransferTask(device, list, Category, null, null, this, ZALRELIN.UI.DataCollectUtil.TransferFromType.PC);
            transferTask.ProgressOwner = transferingMask;
            transferingMask_AsscionTask(transferTask, canStop: true, 100 * list.Count);
            transferTask.ProgressChanged += transferingMask_TransferProgressChanged;
            transferTask.StatusTextChangedEventHandler += transferingMask_TransferContentChanged;
            transferTask.Completed += task_Completed;
            transferTask.Start();
            return transferTask;
        }

        #endregion

        #region Export

        private void miExportPC_Click(object sender, EventArgs e)
        {
            List<IPlayableMedia> videos = SelectedVideos;
            if (videos.Count == 0)
            {
                return;
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory;
                dialog.Description = ML.GetText("INF_ExportTitle", "Please select a folder:");
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (!Global.IsDicAccessControl(dialog.SelectedPath))
                {
                    MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                    return;
                }
                TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory = dialog.SelectedPath;
                long size = 0;
                foreach (IPlayableMedia video in videos)
                {
                    size += video.Size;
                }
                if (!Global.IsDriveAvailable(dialog.SelectedPath, size))
                {
                    MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                    return;
                }
                ExportToPC(videos, dialog.SelectedPath);
            }
        }

        /// <summary>Copies the videos to the folder, as many as the trial allows.</summary>
        public ExportMediaToPcTask ExportToPC(IList<IPlayableMedia> videos, string exportFolder)
        {
            List<IPlayableMedia> list = TrialAllows(videos, "DeviceToPC");
            if (list.Count == 0)
            {
                return null;
            }
            ShowTransferProgressWindow(create: true);
            ExportMediaToPcTask exportTask = new ExportMediaToPcTask(this, device, list, exportFolder);
            transferingMask_AsscionTask(exportTask, canStop: false, 100);
            exportTask.StatusTextChangedEventHandler += transferingMask_TransferContentChanged;
            exportTask.Start();
            return exportTask;
        }

        #endregion

        #region Delete

        private void btnDelete_Click(object sender, EventArgs e)
        {
            List<IPlayableMedia> videos = SelectedVideos;
            if (videos.Count == 0)
            {
                return;
            }
            string text = string.Format(ML.GetText("INF_DeleteVideos", "Are you sure you want to delete these {0} video(s) on {1}?"), videos.Count, device.DeviceInfo.DisplayName);
            if (MsgBox.ShowQuestion(text) == DialogResult.Yes)
            {
                DeleteVideos(videos);
            }
        }

        /// <summary>Deletes the videos from the device; the list reloads when done.</summary>
        public IAsyncTask DeleteVideos(IList<IPlayableMedia> videos)
        {
            ShowTransferProgressWindow(create: true);
            AsyncTask deleteTask = new AsyncTask((task, state) =>
            {
                bool success = true;
                for (int i = 0; i < videos.Count && !task.IsCancelled; i++)
                {
                    videos[i].Delete();
                    success &= videos[i].Save().WaitDone();
                    task.OnProgress((i + 1) * 100 / videos.Count);
                }
                return success;
            }, null);
            transferingMask_AsscionTask(deleteTask, canStop: true, 100);
            transferingMask_TransferContentChanged(ML.GetText("INF_DeletingVideo", "Deleting now,please Wait a moment..."));
            deleteTask.Completed += task_Completed;
            deleteTask.Start();
            return deleteTask;
        }

        #endregion

        private void task_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(delegate
            {
                syncVersionEx = -1;
                LoadVideos();
                ShowTransferProgressWindow();
            });
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            videoMainPage.LoadMediaData(isRefresh: true);
        }

        private void cbSelectAll_Click(object sender, EventArgs e)
        {
            if (cbSelectAll.Checked)
            {
                pvMedia.SelectAll();
            }
            else
            {
                pvMedia.ClearSelected();
            }
        }

        private void pvMedia_DoubleClick(object sender, EventArgs e)
        {
            MusicListItem item = pvMedia.SelectedItem as MusicListItem;
            if (item != null && item.Music.ItemState == DataItemState.Active)
            {
                AVPlayForm.GetInstance().Play(new MusicPlayList(pvMedia.Items), item.Index, device);
            }
        }

        private void VideoPage_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && device != null)
            {
                LoadVideos();
            }
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            hName.Text = ML.GetText("INF_Name", "Name");
            hTimeLength.Text = ML.GetText("INF_Time", "Time");
            hSize.Text = ML.GetText("INF_Size", "Size");
            hArtist.Text = ML.GetText("INF_Artist", "Artist");
            hAlbum.Text = ML.GetText("INF_Album", "Album");
            hDate.Text = ML.GetText("INF_DateCreated", "Date created");
            miExportPC.Text = ML.GetText("INF_ExportToPC", "My Computer");
            miDelete.Text = ML.GetText("INF_Delete", "Delete");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            hCheck = new GHeader.GHeaderItem();
            hName = new GHeader.GHeaderItem();
            hTimeLength = new GHeader.GHeaderItem();
            hSize = new GHeader.GHeaderItem();
            hArtist = new GHeader.GHeaderItem();
            hAlbum = new GHeader.GHeaderItem();
            hDate = new GHeader.GHeaderItem();
            mainMenu = new ContextMenuStrip(components);
            miExportPC = new ToolStripMenuItem();
            miDelete = new ToolStripMenuItem();
            mainMenu.SuspendLayout();
            SuspendLayout();
            hCheck.AllowResize = false;
            hCheck.Name = "hCheck";
            hCheck.Width = 40;
            hName.Name = "hName";
            hName.Text = "Name";
            hName.Width = 220;
            hTimeLength.Name = "hTimeLength";
            hTimeLength.Text = "Time";
            hTimeLength.Width = 80;
            hSize.Name = "hSize";
            hSize.Text = "Size";
            hSize.Width = 80;
            hArtist.Name = "hArtist";
            hArtist.Text = "Artist";
            hArtist.Width = 110;
            hAlbum.Name = "hAlbum";
            hAlbum.Text = "Album";
            hAlbum.Width = 110;
            hDate.Name = "hDate";
            hDate.Text = "Date created";
            hDate.Width = 120;
            mainMenu.Items.AddRange(new ToolStripItem[] { miExportPC, miDelete });
            mainMenu.Name = "mainMenu";
            mainMenu.Opening += delegate (object sender, CancelEventArgs e) { e.Cancel = pvMedia.SelectedItems.Count == 0; };
            miExportPC.Name = "miExportPC";
            miExportPC.Text = "My Computer";
            miExportPC.Click += miExportPC_Click;
            miDelete.Name = "miDelete";
            miDelete.Text = "Delete";
            miDelete.Click += btnDelete_Click;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "VideoPage";
            mainMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
