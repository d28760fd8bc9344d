using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
    /// <summary>
    /// Finds the songs the device holds more than once (same title, and optionally the same
    /// artist, album and size) and removes the extra copies, keeping the first of each group.
    /// </summary>
    public class DevDuplicateMediasForm : BaseForm
    {
        private readonly IMobileDevice device;
        private readonly List<MediaCategoryType> categoryList;
        private DeviceMediasRemoveDuplicateTask scanTask;

        private GCheckBox chkArtist;
        private GCheckBox chkAlbum;
        private GCheckBox chkSize;
        private GButton btnScan;
        private GPhotoView pvDuplicates;
        private GLabel lblStatus;
        private GButton btnRemove;

        public DevDuplicateMediasForm(IMobileDevice device, List<MediaCategoryType> categoryList)
        {
            InitializeComponent();
            this.device = device;
            this.categoryList = categoryList;
            Text = ML.GetText("INF_DeDuplicate", "De-duplicate");
            chkArtist.Text = ML.GetText("INF_Artist", "Artist");
            chkAlbum.Text = ML.GetText("INF_Album", "Album");
            chkSize.Text = ML.GetText("INF_Size", "Size");
            btnScan.Text = ML.GetText("INF_Scan", "Scan");
            btnRemove.Text = ML.GetText("INF_RemoveDuplicates", "Remove duplicates");
            btnRemove.Enabled = false;
        }

        /// <summary>Whether songs were removed, so the music page must load again.</summary>
        public bool NeedReloadDate { get; private set; }

        /// <summary>The groups of the last scan: each holds a song and its duplicates.</summary>
        public Dictionary<string, List<IPlayableMedia>> DuplicateMediaGroup
        {
            get { return scanTask == null ? new Dictionary<string, List<IPlayableMedia>>() : scanTask.DuplicateMediaGroup; }
        }

        /// <summary>Scans the device's songs, grouping by title and the checked fields.</summary>
        public DeviceMediasRemoveDuplicateTask Scan()
        {
            btnScan.Enabled = btnRemove.Enabled = false;
            lblStatus.Text = ML.GetText("INF_Scanning", "Scanning...");
            scanTask = new DeviceMediasRemoveDuplicateTask(device, pvDuplicates, chkArtist.Checked, chkAlbum.Checked, chkSize.Checked, scanTask_Completed, null, categoryList);
            scanTask.Start();
            return scanTask;
        }

        private void scanTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            scanTask.OptStep = DeviceRemoveDuplicateMediaStep.ScanFinished;
            SafeBeginInvoke(new MethodInvoker(ShowDuplicates));
        }

        private void ShowDuplicates()
        {
            int count = 0;
            pvDuplicates.BeginUpdate();
            try
            {
                pvDuplicates.Items.Clear();
                foreach (List<IPlayableMedia> group in DuplicateMediaGroup.Values)
                {
                    if (group.Count < 2)
                        continue;
                    foreach (IPlayableMedia media in group)
                    {
                        GPhotoItem item = new GPhotoItem(string.Format("{0} - {1} ({2})", media.Title, media.Artist, Global.GetFileSizeStr(media.Size)));
                        pvDuplicates.Items.Add(item);
                    }
                    count += group.Count - 1;
                }
            }
            finally
            {
                pvDuplicates.EndUpdate();
            }
            lblStatus.Text = count == 0
                ? ML.GetText("INF_NoDuplicates", "No duplicate songs were found.")
                : string.Format(ML.GetText("INF_DuplicatesFound", "{0} duplicate song(s) found."), count);
            btnScan.Enabled = true;
            btnRemove.Enabled = count > 0;
        }

        /// <summary>Deletes all but the first song of each group and saves the device's library.</summary>
        public IAsyncTask RemoveDuplicates()
        {
            btnScan.Enabled = btnRemove.Enabled = false;
            scanTask.OptStep = DeviceRemoveDuplicateMediaStep.Removing;
            List<IPlayableMedia> extras = new List<IPlayableMedia>();
            foreach (List<IPlayableMedia> group in DuplicateMediaGroup.Values)
            {
                for (int i = 1; i < group.Count; i++)
                {
                    if (!DeviceManagerUtil.IsCloudMedia(group[i]))
                        extras.Add(group[i]);
                }
            }
            AsyncTask removeTask = new AsyncTask((task, state) =>
            {
                foreach (IPlayableMedia media in extras)
                {
                    media.Delete();
                }
                // The same library the scan read (see DeviceMediasRemoveDuplicateTask).
                MobilePlatformID platform = device.Connection.DeviceInfo.OSPlatform;
                IMobileWriteSync manager = platform == MobilePlatformID.iOS || platform == MobilePlatformID.iOSBackup ? (IMobileWriteSync)device.MediaManager : device.MusicManager;
                return manager.Save().WaitDone();
            }, null, removeTask_Completed, null);
            removeTask.Start();
            NeedReloadDate = true;
            return removeTask;
        }

        private void removeTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            scanTask.OptStep = DeviceRemoveDuplicateMediaStep.RemoveFinished;
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (e.Result != SyncResult.Success)
                {
                    MsgBox.ShowError(ML.GetText("INF_RemoveDuplicatesFailed", "Failed to remove the duplicate songs."));
                }
                Scan();
            }));
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            Scan();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (MsgBox.ShowQuestion(ML.GetText("INF_ConfirmRemoveDuplicates", "Are you sure you want to remove the duplicate songs from your device?")) == DialogResult.Yes)
            {
                RemoveDuplicates();
            }
        }

        private void InitializeComponent()
        {
            this.chkArtist = new DORLAVIO.Ctrls.GCheckBox();
            this.chkAlbum = new DORLAVIO.Ctrls.GCheckBox();
            this.chkSize = new DORLAVIO.Ctrls.GCheckBox();
            this.btnScan = new DORLAVIO.Ctrls.GButton();
            this.pvDuplicates = new DORLAVIO.Ctrls.GPhotoView();
            this.lblStatus = new DORLAVIO.Ctrls.GLabel();
            this.btnRemove = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // chkArtist
            // 
            this.chkArtist.Checked = true;
            this.chkArtist.Location = new System.Drawing.Point(16, 16);
            this.chkArtist.Name = "chkArtist";
            this.chkArtist.Size = new System.Drawing.Size(110, 24);
            // 
            // chkAlbum
            // 
            this.chkAlbum.Location = new System.Drawing.Point(136, 16);
            this.chkAlbum.Name = "chkAlbum";
            this.chkAlbum.Size = new System.Drawing.Size(110, 24);
            // 
            // chkSize
            // 
            this.chkSize.Location = new System.Drawing.Point(256, 16);
            this.chkSize.Name = "chkSize";
            this.chkSize.Size = new System.Drawing.Size(110, 24);
            // 
            // btnScan
            // 
            this.btnScan.Location = new System.Drawing.Point(444, 14);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(100, 28);
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // pvDuplicates
            // 
            this.pvDuplicates.BackColor = System.Drawing.Color.White;
            this.pvDuplicates.FixedItemSize = 28;
            this.pvDuplicates.Location = new System.Drawing.Point(16, 52);
            this.pvDuplicates.Name = "pvDuplicates";
            this.pvDuplicates.Size = new System.Drawing.Size(528, 280);
            this.pvDuplicates.View = System.Windows.Forms.View.Details;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(16, 344);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(400, 24);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(404, 342);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(140, 28);
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // DevDuplicateMediasForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(560, 384);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.chkArtist);
            this.GControls.Add(this.chkAlbum);
            this.GControls.Add(this.chkSize);
            this.GControls.Add(this.btnScan);
            this.GControls.Add(this.pvDuplicates);
            this.GControls.Add(this.lblStatus);
            this.GControls.Add(this.btnRemove);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DevDuplicateMediasForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
