using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using Syromex.Multimedia;
using ZALRELIN.Device;
using ZALRELIN.UI.MediaPlay;

namespace TunesGo.MediaPlay
{
    /// <summary>
    /// The one player window: plays a list of the device's songs or videos from a track on, each
    /// copied to the cache first and handed to the media player.
    /// </summary>
    public class AVPlayForm : BaseForm
    {
        private static AVPlayForm instance;
        private readonly MediaPlayer player = new MediaPlayer();
        private readonly List<IFileMedia> tracks = new List<IFileMedia>();
        private int trackIndex;

        private GLabel lblTitle;
        private GLabel lblTime;
        private GProgressBar pbPosition;
        private GButton btnPrevious;
        private GButton btnPause;
        private GButton btnNext;

        private AVPlayForm()
        {
            InitializeComponent();
            player.ProgressChanged += player_ProgressChanged;
            player.Completed += player_Completed;
        }

        public static AVPlayForm GetInstance()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new AVPlayForm();
            }
            return instance;
        }

        public bool IsPlaying
        {
            get { return player.Status == MediaPlayerStatus.Playing; }
        }

        /// <summary>Plays the list's tracks (the media its Tracks enumerate) from the index on.</summary>
        public void Play(IMediaPlayList playlist, int index, IMobileDevice device)
        {
            tracks.Clear();
            foreach (object track in playlist.Tracks)
            {
                IFileMedia media = track as IFileMedia;
                if (media != null)
                {
                    tracks.Add(media);
                }
            }
            if (index < 0 || index >= tracks.Count)
            {
                return;
            }
            if (!Visible)
            {
                Show(Program.MainForm);
            }
            Activate();
            PlayTrack(index);
        }

        public void Pause()
        {
            player.Pause();
            btnPause.Text = ML.GetText("INF_Play", "Play");
        }

        private void PlayTrack(int index)
        {
            player.Stop();
            trackIndex = index;
            IFileMedia media = tracks[index];
            lblTitle.Text = media.Title;
            lblTime.Text = string.Empty;
            pbPosition.Value = 0;
            string cacheDir = TGConfig.AppConfig.WorkingDirectory.MusicCachePath;
            Directory.CreateDirectory(cacheDir);
            string file = Global.GetCacheFile(cacheDir, media.FileName);
            media.Read(file, OnTrackRead, file);
        }

        private void OnTrackRead(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (e.Result == SyncResult.Success && player.OpenFile((string)e.UserState, DEC_MODEL.DEC_MODEL_AUTO))
                {
                    player.Play();
                    btnPause.Text = ML.GetText("INF_Pause", "Pause");
                }
                else
                {
                    lblTime.Text = ML.GetText("INF_PlayFailed", "This file can't be played.");
                }
            }));
        }

        private void player_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                pbPosition.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
                double length = player.AudioInfo == null ? 0 : player.AudioInfo.Length;
                lblTime.Text = string.Format("{0:mm\\:ss} / {1:mm\\:ss}", TimeSpan.FromSeconds(player.PlayTime), TimeSpan.FromSeconds(length));
            }));
        }

        private void player_Completed(object sender, EventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (trackIndex + 1 < tracks.Count)
                {
                    PlayTrack(trackIndex + 1);
                }
            }));
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (trackIndex > 0)
            {
                PlayTrack(trackIndex - 1);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (trackIndex + 1 < tracks.Count)
            {
                PlayTrack(trackIndex + 1);
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            if (player.Status == MediaPlayerStatus.Playing)
            {
                Pause();
            }
            else if (player.Status == MediaPlayerStatus.Paused)
            {
                player.Resume();
                btnPause.Text = ML.GetText("INF_Pause", "Pause");
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            player.Stop();
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                player.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new DORLAVIO.Ctrls.GLabel();
            this.lblTime = new DORLAVIO.Ctrls.GLabel();
            this.pbPosition = new DORLAVIO.Ctrls.GProgressBar();
            this.btnPrevious = new DORLAVIO.Ctrls.GButton();
            this.btnPause = new DORLAVIO.Ctrls.GButton();
            this.btnNext = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblTitle.Location = new System.Drawing.Point(16, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(368, 24);
            // 
            // pbPosition
            // 
            this.pbPosition.Location = new System.Drawing.Point(16, 44);
            this.pbPosition.Name = "pbPosition";
            this.pbPosition.Size = new System.Drawing.Size(368, 8);
            // 
            // lblTime
            // 
            this.lblTime.Location = new System.Drawing.Point(16, 58);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(368, 20);
            // 
            // btnPrevious
            // 
            this.btnPrevious.Location = new System.Drawing.Point(100, 86);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(60, 26);
            this.btnPrevious.Text = "<<";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnPause
            // 
            this.btnPause.Location = new System.Drawing.Point(170, 86);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(60, 26);
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(240, 86);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(60, 26);
            this.btnNext.Text = ">>";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // AVPlayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 124);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.pbPosition);
            this.GControls.Add(this.lblTime);
            this.GControls.Add(this.btnPrevious);
            this.GControls.Add(this.btnPause);
            this.GControls.Add(this.btnNext);
            this.MaximizeBox = false;
            this.Name = "AVPlayForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Player";
            this.ResumeLayout(false);
        }
    }
}
