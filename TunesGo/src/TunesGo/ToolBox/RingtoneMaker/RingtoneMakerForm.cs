/*
 * Lets the user pick a song from the PC or from a connected device, load it into an audio player
 * and a waveform view, mark a start and end on the waveform, and preview that span in a loop. The
 * finished clip is then passed to a progress dialog, either to save to a folder or to upload to
 * the device. Device songs are first copied into a local cache. The copy completes in
 * OnExportCompleted, and StartLoadWaveform(string) then opens the player and starts the waveform
 * load. When the load finishes, waveformControl_Completed enables the controls and starts
 * playback. Playback, the preview flags and filePath are shared by all handlers. Work from the
 * pool timer and from player events is marshalled onto the UI thread before it touches them.
 */
using System;
using System.ComponentModel;
using ZALRELIN.Device;
using System.Drawing;
using System.IO;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using Syromex.CBS;
using Syromex.Multimedia;
using System.Windows.Forms;
using TunesGo.Connection;
using TunesGo.MediaPlay;
using TunesGo.Util;
using System.Drawing.Text;
using System.Windows.Forms.VisualStyles;
using ZALRELIN.UI.Main;
using Timer = System.Windows.Forms.Timer;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>
    /// A modal dialog limited to one open copy through the static instance field. The player, the
    /// two timers and the preview flags declared below are shared by the load, preview,
    /// marker-editing and save handlers.
    /// </summary>
    public class RingtoneMakerForm : GHostForm
    {
        /// <summary>
        /// Appended after the localised "Music files" text, so it needs its own leading description
        /// before the pipe.
        /// </summary>
        public static readonly string Filter = "(*.mp3;*.m4r;*.wma;*.m4a;*.aac;*.ogg)|*.mp3;*.m4r;*.wma;*.m4a;*.aac;*.ogg";

        /// <summary>
        /// Read from MainForm.CurrentDevice in OnLoad, btnSavePc_Click and TryConnectDevice. The
        /// connect dialog can replace it through a ref argument.
        /// </summary>
        private IMobileDevice device;
        /// <summary>
        /// The running copy of a device song into the cache. It is cancelled by a new device
        /// selection and when the form closes.
        /// </summary>
        private IAsyncTask exportTask;
        /// <summary>
        /// The local file that the player and waveform use, and the source file for conversion. It
        /// is emptied while a new file loads and set again only after the player opens the file.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Holds the open dialog. ShowRingtoneForm tests it for IsDisposed to decide whether a new
        /// dialog may open.
        /// </summary>
        private static RingtoneMakerForm instance;
        private MediaPlayer player;
        /// <summary>
        /// A System.Timers timer, so Elapsed runs on a thread-pool thread rather than the UI
        /// thread. It runs only between Play or Resume and Pause or Stop.
        /// </summary>
        private System.Timers.Timer playTimer;
        /// <summary>
        /// While true, a play head outside the StartTime to EndTime span is sent back to StartTime
        /// through moveTimer. Preview sets it, and moving the play head outside the span clears it.
        /// </summary>
        private bool isRingTonePreview;
        /// <summary>
        /// The selected device media, either passed to the constructor or chosen in
        /// SelectAudioForm. Its Title names both the saved file and the uploaded ringtone.
        /// </summary>
        private IPlayableMedia music;
        /// <summary>
        /// Chooses where btnSave2Dev_Click takes the upload name from: the local file name when
        /// true, music.Title when false.
        /// </summary>
        private bool isFromPC;
        /// <summary>
        /// Set while dragging a marker during preview, once the play head has been left past the
        /// end. CutViewMoved uses it to seek back to the start once the drag ends.
        /// </summary>
        private bool isBeyondEndTimeWhenPreviewing;
        /// <summary>
        /// Set by the upload callback and cleared when the device changes. OnFormClosing reads it
        /// to decide whether to raise UploadCompleted.
        /// </summary>
        private bool isUploadSuccessfully;
        /// <summary>
        /// A static delegate field shared by every dialog. It is raised from OnFormClosing with the
        /// closing form as sender.
        /// </summary>
        public static EventHandler UploadCompleted;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread. Restarting it on every trigger
        /// makes a burst of out-of-range updates end in one seek to the start.
        /// </summary>
        private Timer moveTimer;

        /// <summary>
        /// Only one ringtone window can exist at a time: a second call returns at once while the
        /// first is open. The audio library is set up once for the whole process before any
        /// waveform is loaded.
        /// </summary>
        public static void ShowRingtoneForm(IWin32Window owner, IPlayableMedia music = null)
        {
            if (!Global.IsInitBass)
            {
                WaveformControl.WaveformHelper.InitBass();
                Global.IsInitBass = true;
            }
            if (instance != null && !instance.IsDisposed)
                return;
            // The using disposes the form after the modal dialog closes, which lets IsDisposed
            // tell the next call that the slot is free.
            using (instance = new RingtoneMakerForm(music))
                instance.ShowDialog(owner);
        }

        /// <summary>
        /// Both timers are created stopped. playTimer starts only in Play, Resume and the Play
        /// overload, and moveTimer only when a seek back to the start is needed.
        /// </summary>
        public RingtoneMakerForm(IPlayableMedia music = null)
        {
            InitializeComponent();
            playTimer = new System.Timers.Timer();
            // 200 ms moves the play head about five times a second in addition to the player's own
            // progress events.
            playTimer.Interval = 200;
            playTimer.Elapsed += playTimer_Elapsed;
            playTimer.Enabled = false;
            this.music = music;
            // The link colour is replaced by the shared font colour, overriding the blue set in
            // InitializeComponent.
            lkUserGuide.ForeColor = lkUserGuide.LinkColor = Global.FontForeColor;
            lbFileName.ForeColor = Global.FontForeColor;

            this.moveTimer = new Timer();
            this.moveTimer.Interval = 10;
            this.moveTimer.Tick += moveTimer_Tick;
            this.moveTimer.Stop();
        }

        /// <summary>
        /// The old player is unhooked before it is disposed, so its late events cannot reach this
        /// form; each opened file gets a new player.
        /// </summary>
        void InitPlayer()
        {
            if (player != null)
            {
                player.ProgressChanged -= player_ProgressChanged;
                player.Completed -= player_Completed;
                player.Stop();
                player.Dispose();
                player = null;
            }
            player = new MediaPlayer();
            player.ProgressChanged += player_ProgressChanged;
            player.Completed += player_Completed;
            player.Volume = 100;
        }

        /// <summary>
        /// Runs before OnShown. The device read here is what StartLoadWaveform(IPlayableMedia)
        /// later uses when a song is passed in.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Text = MultiLanUtils.RingtoneMakerTitle;
            device = MainForm.CurrentDevice;
            pnlLoading.Visible = false;
            // All editing, playback and save controls start disabled and stay that way until a
            // waveform load succeeds.
            SetUIStatus(false);
            ResetUI();
            // These languages have longer labels, so the button text is set one size smaller to
            // fit.
            if (DORLAVIO.Localization.ML.ActiveLanguageId == "DEU" || DORLAVIO.Localization.ML.ActiveLanguageId == "FRA" || DORLAVIO.Localization.ML.ActiveLanguageId == "ESN"
                || DORLAVIO.Localization.ML.ActiveLanguageId == "PTG")
            {
                this.btnSetStart.Font = this.btnSetEnd.Font = new Font(btnSetStart.Font.FontFamily, 8F);
                this.btnSavePc.Font = this.btnSave2Dev.Font = this.btnPreview.Font = this.btnPause.Font = this.btnSetStart.Font;
            }

            if (DORLAVIO.Localization.ML.ActiveLanguageId == "ESN" || DORLAVIO.Localization.ML.ActiveLanguageId == "FRA")
            {
                this.lkUserGuide.Font = checkBoxFadeInOut.Font = new Font(btnSetStart.Font.FontFamily, 8F);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // A song passed to ShowRingtoneForm starts loading as soon as the dialog appears,
            // without the user pressing a load button.
            if (null != this.music)
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> select music form music list ...");
                this.StartLoadWaveform(this.music);
            }
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so Escape reaches the form even when a child
        /// control has focus. Close then runs the cleanup in OnFormClosing.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                return;
            }

            base.OnKeyDown(e);
        }
        /// <summary>
        /// Switches the playback, marker and save controls as a group. The two load buttons are not
        /// included, so another file can always be picked.
        /// </summary>
        private void SetUIStatus(bool enable)
        {
            btnPreview.Enabled = enable;
            btnPause.Enabled = enable;
            btnSetEnd.Enabled = enable;
            btnSetStart.Enabled = enable;
            spinEditEndMin.Enabled = enable;
            spinEditEndSecond.Enabled = enable;
            spinEditStartMin.Enabled = enable;
            spinEditStartSecond.Enabled = enable;
            btnSavePc.Enabled = enable;
            btnSave2Dev.Enabled = enable;
        }

        private void ResetUI()
        {
            // StartLoad with an empty path and zero length clears the waveform view. The spin
            // boxes and duration label go back to zero, and fade in and out is checked again.
            lbFileName.Text = MultiLanUtils.SelectFileStr;
            lbRTDuration.Text = "00:00";
            this.waveformControl.StartLoad("", 0);
            this.spinEditEndMin.RealValue = 0;
            this.spinEditEndSecond.DoubleValue = 0;
            this.spinEditStartMin.RealValue = 0;
            this.spinEditStartSecond.DoubleValue = 0;
            this.btnPause.Text = MultiLanUtils.PauseStr;
            checkBoxFadeInOut.Checked = true;
            isBeyondEndTimeWhenPreviewing = false;
        }

        /// <summary>
        /// Writes the marker times into the minute and second spin boxes and the duration label.
        /// For example, StartTime 75.34 gives startm 1 and starts Math.Round(15.34, 1) = 15.3.
        /// </summary>
        private void UpdateRingtoneInfo()
        {
            int startm = (int)(waveformControl.StartTime / 60);
            int endm = (int)(waveformControl.EndTime / 60);
            // Rounding to one decimal can turn a remainder such as 59.96 into 60.0, so the next
            // check carries it into the minute: 119.96 s shows as 2 min 0.0 s rather than 1 min
            // 60.0 s.
            double starts = (Math.Round(waveformControl.StartTime % 60, 1));
            double ends = (Math.Round(waveformControl.EndTime % 60, 1));

            if (starts.Equals(60))
            {
                startm++;
                starts = 0.0;
            }
            // Same carry for the end time, so the seconds box never shows 60.
            if (ends.Equals(60))
            {
                endm++;
                ends = 0.0;
            }

            this.spinEditStartMin.RealValue = startm;
            this.spinEditEndMin.RealValue = endm;
            this.spinEditStartSecond.DoubleValue = starts;
            this.spinEditEndSecond.DoubleValue = ends;

            //show ringtone duration
            int m = (int)(waveformControl.RingtoneDuration / 60);
            int s = (int)(waveformControl.RingtoneDuration % 60);
            lbRTDuration.Text = string.Format("{0:D2}:{1:D2}", m, s);
        }

        private void btnLoadPC_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<TG_RT> select music form pc...");
            GACollectHelper.CollectDataByPlatfrom("Tools","Ringtone_addmusic","FromPC",MainForm.CurrentDevice);
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The dialog opens in the folder last chosen for a ringtone source, and a
                // successful pick updates that folder.
                openFileDialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.RingtoneSelectDirectory;
                // The filter becomes the localised "Music files" text followed by Filter, giving
                // one combined description and pattern entry.
                openFileDialog.Filter = ML.GetText("INF_MusicFiles", "Music files") + Filter;
                openFileDialog.Multiselect = false;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Marks the song as a PC file, so an upload uses the file name rather than
                    // music.Title.
                    this.isFromPC = true;
                    TGConfig.AppConfig.WorkingDirectory.RingtoneSelectDirectory = Global.GetDirectoryName(openFileDialog.FileName);
                    // On this path the loading state must be set here, because
                    // StartLoadWaveform(string) only opens the player and starts the waveform.
                    this.SetUIStatusWhenLoading(Path.GetFileName(openFileDialog.FileName));
                    this.StartLoadWaveform(openFileDialog.FileName);
                }
            }
        }

        private void btnLoadDevice_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<TG_RT> select music from device...");
            GACollectHelper.CollectDataByPlatfrom("Tools","Ringtone_addmusic","FromDevice",MainForm.CurrentDevice);
            // TryConnectDevice may swap in a different device or return false when connecting
            // fails.
            if (!this.TryConnectDevice())
                return;
            if ((device == null) || (!device.Connection.IsOnline))
            {
                MsgBox.ShowInfo(this, MultiLanUtils.ConnectDevFirstTip);
                return;
            }
            // Exceptions from the selection dialog are written to the trace and then swallowed,
            // leaving the form as it was.
            try
            {
                using (SelectAudioForm selectAudioForm = new SelectAudioForm(device))
                {
                    if ((selectAudioForm.ShowDialog(this) == DialogResult.OK) && (selectAudioForm.SelectedMusic != null))
                    {
                        // The upload name will come from the media title.
                        this.isFromPC = false;
                        this.StartLoadWaveform(selectAudioForm.SelectedMusic);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> btnLoadDevice_Click Error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets the form to a clean, disabled state before a new file loads, including stopping
        /// the current player and leaving preview mode.
        /// </summary>
        private void SetUIStatusWhenLoading(string fileName)
        {
            // ResetUI runs first and Stop runs after it, so the pause button text ends up
            // reflecting the stopped player.
            ResetUI();
            SetUIStatus(false);
            filePath = string.Empty;
            // Stops playback of the previous file before the new one loads.
            Stop();
            isRingTonePreview = false;
            pnlLoading.Visible = true;
            lbFileName.Text = fileName;
        }

        /// <summary>
        /// Device media is copied to a local cache file first, and the waveform loads from that
        /// file. If the file is already cached, the copy is skipped.
        /// </summary>
        private void StartLoadWaveform(IPlayableMedia music)
        {
            this.music = music;
            filePath = string.Empty;
            // Reads device before checking it for null; on the path from ShowRingtoneForm, device
            // is set in OnLoad, which runs before OnShown.
            if (device.Connection.IsOnline && music != null)
            {
                // The label shows the title and extension because the local cache name is not
                // known yet.
                this.SetUIStatusWhenLoading(music.Title + "." + music.Extension);

                string path = string.Empty;
                // The cache folder depends on the media type: audio goes to the music cache and
                // audiobooks to the movie cache.
                switch (music.MediaType)
                {
                    case MediaType.Audio:
                        path = TGConfig.AppConfig.WorkingDirectory.MusicCachePath;
                        break;
                    case MediaType.Audiobook:
                        path = TGConfig.AppConfig.WorkingDirectory.MovieCachePath;
                        break;
                    // Media types other than audio and audiobook return here with the loading
                    // panel still shown.
                    default:
                        return;
                }
                // if the file format include some chars, the cache file name is invalid
                this.filePath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(path, device.DeviceInfo.SerialNumber, music.Path, music.Id, true);
                var filename = Path.GetFileName(this.filePath);
                var dirPath = Path.GetDirectoryName(filePath);
                this.filePath = Path.Combine(dirPath, Global.ReplaceFileNameInvalidChars(filename, '_'));
                if (!File.Exists(this.filePath))
                {
                    // Only one export runs at a time; a new selection cancels the copy still in
                    // progress.
                    if (this.exportTask != null)
                    {
                        this.exportTask.Cancel();
                    }
                    // The media must be an IFileMedia for this cast. The method returns here, and
                    // loading continues in OnExportCompleted once the copy finishes.
                    this.exportTask = IFileMediaHelper.Read((IFileMedia)music, this.filePath, new SyncCompletedHandler(this.OnExportCompleted), music);
                    return;
                }
                // A file already in the cache loads straight away, with no export.
                this.StartLoadWaveform(this.filePath);
            }
        }

        /// <summary>
        /// The export finishes off the UI thread, so the result is handled through SafeBeginInvoke.
        /// A cancelled or partial copy counts as a failure unless the file exists.
        /// </summary>
        private void OnExportCompleted(object sender, SyncCompletedEventArgs args)
        {
            this.SafeBeginInvoke(() =>
            {

                // The result is checked against the current filePath, so only a finished copy
                // whose file is on disk goes on to load.
                if (args.Result == SyncResult.Finished && File.Exists(this.filePath))
                {
                    this.StartLoadWaveform(this.filePath);
                }
                else
                {
                    MsgBox.ShowError(this, MultiLanUtils.ExportMusicToPCFailed);
                }
            });
        }

        /// <summary>
        /// The player must open the file first, because the waveform length comes from
        /// player.AudioInfo; on failure filePath keeps its previous value.
        /// </summary>
        private void StartLoadWaveform(string filePath)
        {
            System.Diagnostics.Trace.WriteLine("<TG_RT> Start Load Waveform...");
            // OpenFile recreates the player, so a file that fails to open still leaves a new,
            // unopened player behind.
            if (OpenFile(filePath))
            {
                this.filePath = filePath;

                // Any waveform load still running is cancelled first, so its Completed result
                // cannot arrive after the new one.
                waveformControl.CancelLoad();
                // The waveform length passed in is the one the player just reported for this file.
                waveformControl.StartLoad(filePath, player.AudioInfo.Length);
            }
        }

        /// <summary>
        /// Controls are enabled and playback starts only after a successful load; on failure or
        /// cancel they stay disabled.
        /// </summary>
        private void waveformControl_Completed(object sender, WaveformControl.LoadWaveformCompletedEventArgs e)
        {
            // The loading panel is hidden whatever the result, so a failed or cancelled load shows
            // the empty waveform again.
            pnlLoading.Visible = false;
            switch (e.Result)
            {
                case WaveformControl.LoadWaveformResult.Success:
                    System.Diagnostics.Trace.WriteLine("<TG_RT> load waveform successfully...");
                    UpdateRingtoneInfo();
                    SetUIStatus(true);
                    // Playback starts from the beginning of the song, not from the start marker.
                    Play();
                    break;
                case WaveformControl.LoadWaveformResult.Failed:
                    System.Diagnostics.Trace.WriteLine("<TG_RT> load waveform Failed...");
                    MsgBox.ShowInfo(this, MultiLanUtils.LoadWaveformFailedStr);
                    break;
                case WaveformControl.LoadWaveformResult.Cancel:
                    System.Diagnostics.Trace.WriteLine("<TG_RT> load waveform Cancel...");
                    break;
            }
        }

        /// <summary>
        /// Stops the export, the timer and the player before closing. UploadCompleted is raised
        /// here, once per dialog, only if an upload in this session succeeded.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling the copy means the form does not go on to load a file after it has
            // closed.
            if (this.exportTask != null)
            {
                this.exportTask.Cancel();
            }
            if (playTimer != null)
            {
                // The handler is removed before Dispose so that a pending Elapsed cannot touch the
                // player after it is released.
                playTimer.Stop();
                playTimer.Elapsed -= playTimer_Elapsed;
                playTimer.Dispose();
                playTimer = null;
            }
            // Setting player to null is what the null checks inside the marshalled callbacks rely
            // on once the form is closed.
            if (player != null)
            {
                player.Stop();
                player.Dispose();
                player = null;
            }

            // UploadCompleted is read once here, so handlers added while the dialog is open are
            // also called.
            if (isUploadSuccessfully && UploadCompleted != null)
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> ringtonemakerform closing, upload ringtone to device successfully...");
                UploadCompleted(this, EventArgs.Empty);
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs on a thread-pool thread; UpdateWaveformPlayTime marshals the work to the UI thread.
        /// </summary>
        void playTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            UpdateWaveformPlayTime();
        }

        /// <summary>
        /// The player raises this on its own thread; Stop then Play restarts from the beginning, so
        /// playback loops until paused or closed.
        /// </summary>
        void player_Completed(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<TGS_RT> player completed, restart playing...");
            this.SafeBeginInvoke(() =>
            {
                if (player != null)
                {
                    Stop();
                    Play();
                }
            });
        }

        /// <summary>
        /// Raised by the player together with playTimer, so both keep the play head current.
        /// </summary>
        void player_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateWaveformPlayTime();
        }

        /// <summary>
        /// Called from the System.Timers pool thread and from player events, so all work is
        /// marshalled to the UI thread, and player is checked again there since closing the form
        /// may have set it to null.
        /// </summary>
        private void UpdateWaveformPlayTime()
        {
            this.SafeBeginInvoke(() =>
            {
                if (player != null)
                {
                    // The play head follows the player on every update, whether or not preview is
                    // on.
                    double currentTime = player.PlayTime;
                    waveformControl.PlayingTime = currentTime;
                    if (isRingTonePreview)
                    {
                        // Outside preview the play head can go anywhere, and only the loop restart
                        // in player_Completed brings it back.
                        if (currentTime < waveformControl.StartTime || currentTime > waveformControl.EndTime)
                        {
                            System.Diagnostics.Trace.WriteLine("<TG_RT> Ringtone preview, seek to the starttime...");
                            // Stop before Start restarts the 10 ms countdown, so only the last of
                            // a burst of triggers runs the seek.
                            this.moveTimer.Stop();
                            this.moveTimer.Start();
                        }
                    }
                }
            });
        }

        #region Player Operator

        private bool OpenFile(string musicFile)
        {
            // The folder is created if missing before each open; the path is not used any further
            // here.
            var tempDirPath = Path.Combine(TGConfig.AppConfig.ConfigDir, "Ringtone Maker");
            if (!Directory.Exists(tempDirPath))
            {
                Directory.CreateDirectory(tempDirPath);
            }
            // Each open replaces the previous player and its event hooks.
            this.InitPlayer();
            if (!player.OpenFile(musicFile, DEC_MODEL.DEC_MODEL_AUTO))
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> player open file failed 1...");
                MsgBox.ShowInfo(this, MultiLanUtils.InvalidMusicFileStr);
                return false;
            }

            // A file that opens but reports no AudioInfo is treated as invalid, because
            // StartLoadWaveform(string) needs AudioInfo.Length.
            if (player.AudioInfo == null)
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> player open file failed 2...");
                MsgBox.ShowInfo(this, MultiLanUtils.InvalidMusicFileStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starting playback here pauses the main media player, so the two never play at the same
        /// time.
        /// </summary>
        private void Play()
        {
            if (player != null)
            {
                player.Play();
                // The timer starts together with playback, so the play head keeps moving between
                // player events.
                playTimer.Start();
                UpdatePauseBtnStatus();
                waveformControl.IsPlaying = true;
                if (AVPlayForm.GetInstance().IsPlaying)
                {
                    AVPlayForm.GetInstance().Pause();
                }
            }
        }
        /// <summary>
        /// Pause, Resume and Stop each keep the player, playTimer, the pause button text and
        /// waveformControl.IsPlaying in step.
        /// </summary>
        private void Pause()
        {
            if (player != null)
            {
                player.Pause();
                playTimer.Stop();
                UpdatePauseBtnStatus();
                waveformControl.IsPlaying = false;
            }
        }
        private void Resume()
        {
            if (player != null)
            {
                player.Resume();
                playTimer.Start();
                UpdatePauseBtnStatus();
                waveformControl.IsPlaying = true;
            }
        }
        private void Stop()
        {
            if (player != null)
            {
                player.Stop();
                playTimer.Stop();
                UpdatePauseBtnStatus();
                waveformControl.IsPlaying = false;
            }
        }

        private void Play(double startPos, double length)
        {
            if (player != null)
            {
                player.Play(startPos, length);
                playTimer.Start();
                UpdatePauseBtnStatus();
                waveformControl.IsPlaying = true;
            }
        }
        /// <summary>
        /// The player is restarted only when forcePlay is set; preview and move-timer seeks rely on
        /// this.
        /// </summary>
        private void Seek(double seekPos, bool forcePlay = true)
        {
            if (player != null)
            {
                // The player seeks first; playback starts afterwards only when it is not already
                // playing and forcePlay is set.
                player.Seek(seekPos, true);
                if (player.Status != MediaPlayerStatus.Playing && forcePlay)
                {
                    Play();
                }
            }
        }
        #endregion

        private void lkUserGuide_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // The guide address comes from the bundle. When it is missing, a fallback is built
            // from Application.CompanyName and CustomizeClient.PID.
            string url = Global.urlInBundleForKey("SetRingtoneGuideURL");

            if (String.IsNullOrEmpty(url))
            {
                url = String.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=16", Application.CompanyName, CustomizeClient.PID);
            }

            Global.OpenUrl(url, false);
        }

        /// <summary>
        /// Raised when the user moves the play head on the waveform.
        /// </summary>
        private void waveformControl_PlayViewPositionChanged(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<TGS_RT> waveformControl_PlayViewPositionChanged: " + this.waveformControl.PlayingTime.ToString());
            // A manual move of the play head cancels any pending jump back after a drag.
            isBeyondEndTimeWhenPreviewing = false;
            if (player != null)
            {
                // Moving the play head outside the selection ends preview mode, so
                // UpdateWaveformPlayTime will not pull it back to the start.
                if (waveformControl.PlayingTime > waveformControl.EndTime || waveformControl.PlayingTime < waveformControl.StartTime)
                {
                    if (isRingTonePreview)
                    {
                        isRingTonePreview = false;
                    }
                }
                // forcePlay is false so that dragging the play head while paused does not start
                // playback.
                Seek(waveformControl.PlayingTime, false);
            }
        }

        /// <summary>
        /// player is not null-checked; the button is only enabled after a waveform has loaded.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            // Any status other than Playing, such as paused or stopped, resumes playback.
            if (player.Status == MediaPlayerStatus.Playing)
                Pause();
            else
                Resume();

            UpdatePauseBtnStatus();
        }

        /// <summary>
        /// The button shows Pause while the player is playing and Play otherwise. It dereferences
        /// player, so callers invoke it only after a player exists.
        /// </summary>
        private void UpdatePauseBtnStatus()
        {
            if (player.Status == MediaPlayerStatus.Playing)
            {
                btnPause.Text = MultiLanUtils.PauseStr;
            }
            else
            {
                btnPause.Text = MultiLanUtils.PlayStr;
            }
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Preview mode is set before the seek, so the following progress updates already keep
            // the play head inside the span.
            isRingTonePreview = true;
            double startpos = waveformControl.StartTime;
            // Seek forces playback, so a stopped or paused player starts playing at the start
            // marker.
            Seek(startpos);
        }
        private void btnSetStart_Click(object sender, EventArgs e)
        {
            // true sets the start marker and false, in btnSetEnd_Click, sets the end marker; the
            // spin boxes and duration label are then refreshed from the control.
            waveformControl.SetRingtone(true);
            UpdateRingtoneInfo();
        }

        private void btnSetEnd_Click(object sender, EventArgs e)
        {
            waveformControl.SetRingtone(false);
            UpdateRingtoneInfo();
        }

        /// <summary>
        /// Raised while a marker is being moved. The spin boxes are refreshed on every change, and
        /// during preview a play head left outside the span sends playback back to the start.
        /// </summary>
        private void waveformControl_CutViewPositionChanged(object sender, EventArgs e)
        {
            UpdateRingtoneInfo();
            if (isRingTonePreview)
            {
                if (waveformControl.PlayingTime < waveformControl.StartTime || waveformControl.PlayingTime > waveformControl.EndTime)
                {
                    // Once set, the flag is not cleared on this branch by the first test; it is
                    // kept only while the play head is still at or after the new start, which is
                    // what CutViewMoved uses to seek back when the drag ends.
                    if (!this.isBeyondEndTimeWhenPreviewing)
                    {
                        this.isBeyondEndTimeWhenPreviewing = waveformControl.PlayingTime > waveformControl.EndTime;
                    }

                    if (this.isBeyondEndTimeWhenPreviewing)
                    {
                        this.isBeyondEndTimeWhenPreviewing = waveformControl.PlayingTime >= waveformControl.StartTime;
                    }

                    // Restarting the timer debounces the seek, so a quick drag produces one seek
                    // after the movement stops.
                    moveTimer.Stop();
                    moveTimer.Start();
                }
            }
        }


        /// <summary>
        /// Runs on the UI thread. The Enabled check ignores a tick that was already queued after
        /// the timer was stopped.
        /// </summary>
        void moveTimer_Tick(object sender, EventArgs e)
        {
            if (this.moveTimer.Enabled)
            {
                this.moveTimer.Stop();

                // The seek forces playback, so a preview that had stopped starts again from the
                // new start.
                this.Seek(this.waveformControl.StartTime, true);
            }
        }

        /// <summary>
        /// Moves the start marker back one minute. A start of 75 s becomes 15 s, and 45 s becomes
        /// 0.
        /// </summary>
        private void spinEditStartMin_DownBtnClick(object sender, EventArgs e)
        {
            double starttime = waveformControl.StartTime;
            // Below one minute the start clamps to zero rather than going negative.
            if (starttime >= 60)
            {
                double newstarttime = starttime - 60;
                waveformControl.SetRingtonePlanC(newstarttime, true);
            }
            else
            {
                // SetRingtonePlanC is used for the minute buttons and SetRingtonePlanB for the
                // second buttons; true targets the start marker and false the end.
                waveformControl.SetRingtonePlanC(0, true);
            }
            UpdateRingtoneInfo();
        }

        private void spinEditStartMin_UpBtnClick(object sender, EventArgs e)
        {
            double starttime = waveformControl.StartTime;
            // The start only moves forward when it stays inside the audio; otherwise the click
            // does nothing.
            if ((starttime + 60) < waveformControl.AudioDuration)
            {
                double newstarttime = starttime + 60;
                waveformControl.SetRingtonePlanC(newstarttime, true);
            }
            UpdateRingtoneInfo();
        }

        private void spinEditStartSecond_DownBtnClick(object sender, EventArgs e)
        {
            double startTime = waveformControl.StartTime;

            double increment = this.spinEditStartSecond.DoubleIncrement;
            // When the start is not past one step, it is clamped to zero instead of going
            // negative.
            if (startTime > increment)
            {
                // Both values are scaled by 100 before subtracting and scaled back afterwards, to
                // keep the result near a clean tenth; 12.3 minus 0.1 gives 12.2 here.
                waveformControl.SetRingtonePlanB((startTime * 100 - increment * 100) / 100, true);
            }
            else
            {
                waveformControl.SetRingtonePlanB(0, true);
            }

            UpdateRingtoneInfo();
        }

        private void spinEditStartSecond_UpBtnClick(object sender, EventArgs e)
        {
            double starttime = waveformControl.StartTime;

            double increment = this.spinEditStartSecond.DoubleIncrement;

            // The start moves forward one step only while it stays below the audio duration; 12.3
            // plus 0.1 becomes 12.4 in a longer song.
            if (starttime + increment < waveformControl.AudioDuration)
            {
                waveformControl.SetRingtonePlanB((starttime * 100 + increment * 100) / 100, true);
            }

            UpdateRingtoneInfo();
        }

        private void spinEditEndMin_DownBtnClick(object sender, EventArgs e)
        {
            double endtime = waveformControl.EndTime;
            // The end only moves back a minute when it is more than 60 s; otherwise it is left as
            // is.
            if (endtime > 60)
            {
                double newendtime = endtime - 60;
                waveformControl.SetRingtonePlanC(newendtime, false);
            }
            UpdateRingtoneInfo();
        }

        private void spinEditEndMin_UpBtnClick(object sender, EventArgs e)
        {
            double endtime = waveformControl.EndTime;
            // A minute step that would pass the audio duration snaps the end to the duration
            // instead.
            if ((endtime + 60) <= waveformControl.AudioDuration)
            {
                double newendtime = endtime + 60;
                waveformControl.SetRingtonePlanC(newendtime, false);
            }
            else
            {
                waveformControl.SetRingtonePlanC(waveformControl.AudioDuration, false);
            }
            UpdateRingtoneInfo();
        }

        private void spinEditEndSecond_DownBtnClick(object sender, EventArgs e)
        {
            double endTime = waveformControl.EndTime;

            double increment = this.spinEditEndSecond.DoubleIncrement;

            // The end is only moved down when it stays above one step; otherwise the click leaves
            // it unchanged.
            if (endTime > increment)
            {
                waveformControl.SetRingtonePlanB((endTime * 100 - increment * 100) / 100, false);
            }

            UpdateRingtoneInfo();
        }

        private void spinEditEndSecond_UpBtnClick(object sender, EventArgs e)
        {
            double endtime = waveformControl.EndTime;

            double increment = this.spinEditEndSecond.DoubleIncrement;

            // A step past the end of the audio snaps the end marker to the audio duration.
            if (endtime + increment < waveformControl.AudioDuration)
            {
                waveformControl.SetRingtonePlanB((endtime * 100 + increment * 100) / 100, false);
            }
            else
            {
                waveformControl.SetRingtonePlanB(waveformControl.AudioDuration, false);
            }

            UpdateRingtoneInfo();
        }

        private void btnSavePc_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Tools","Ringtone_Save","ToPC",MainForm.CurrentDevice);
            // The device is read again here because GetRingtonePath chooses the file extension
            // from its platform.
            this.device = MainForm.CurrentDevice;
            // The save goes ahead only when RegisterHelper.TryOperation returns true.
            if (!RegisterHelper.TryOperation("RingtoneMaker", this, "RingtoneMaker", true))
                return;
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.RingtoneSaveDirectory;
                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A folder that fails the access check stops the save before any space check
                    // or conversion.
                    if (!Global.IsDicAccessControl(folderBrowserDialog.SelectedPath))
                    {
                        MsgBox.ShowInfo(this, ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }

                    // The free-space check uses the size of the whole source file, which is more
                    // than the clip needs.
                    if (!Global.IsDriveAvailable(folderBrowserDialog.SelectedPath, new FileInfo(filePath).Length))
                    {
                        MsgBox.ShowInfo(this, ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                        return;
                    }
                    TGConfig.AppConfig.WorkingDirectory.RingtoneSaveDirectory = folderBrowserDialog.SelectedPath;
                    var ringtonePath = this.GetRingtonePath(folderBrowserDialog.SelectedPath);
                    // The progress dialog gets the cache file, start and length in seconds, the
                    // fade option and the output path; the form waits until that dialog closes.
                    using (var makerProgressForm = new MakerProgressForm(this.filePath, GetConvertStartPos(), GetConvertLength(), this.checkBoxFadeInOut.Checked, ringtonePath))
                        makerProgressForm.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// The extension is .mp3 for Windows-platform devices or when no device is known, and .m4r
        /// otherwise. Names are never overwritten: Song_Ringtone.mp3, then Song_Ringtone_1.mp3,
        /// Song_Ringtone_2.mp3 and so on.
        /// </summary>
        private string GetRingtonePath(string dirPath)
        {
            string extension = ".mp3";

            if (device != null && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Windows)
            {
                extension = ".m4r";
            }

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            // The base name starts as the local file name; a known media title replaces it.
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            if (music != null)
            {
                fileName = music.Title;
            }

            // Characters not allowed in file names are replaced with underscores before the suffix
            // is added.
            fileName = Global.ReplaceFileNameInvalidChars(fileName, '_');

            int index = 0;

            // The loop returns the first candidate name not already on disk, so it always ends
            // with an unused path.
            while (true)
            {
                string newFileName = fileName + "_Ringtone";

                if (index == 0)
                {
                    newFileName += extension;
                }
                else
                {
                    newFileName = newFileName + "_" + index.ToString() + extension;
                }

                string newPath = Path.Combine(dirPath, newFileName);

                if (!File.Exists(newPath))
                {
                    return newPath;
                }

                index++;
            }
        }

        private void btnSave2Dev_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Tools","Ringtone_Save","ToDevice",MainForm.CurrentDevice);
            // Unlike btnSavePc_Click, the last argument here is false; the upload stops when
            // TryOperation returns false.
            if (!RegisterHelper.TryOperation("RingtoneMaker", this, "RingtoneMaker", false))
                return;
            // Any device change made by TryConnectDevice also clears isUploadSuccessfully.
            if (!this.TryConnectDevice())
                return;
            if ((device == null) || (!device.Connection.IsOnline))
            {
                MsgBox.ShowInfo(this, MultiLanUtils.ConnectDevFirstTip);
                return;
            }
            // A connected device reporting MacOS is refused before any conversion starts.
            if ((device.Connection.IsOnline) && (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.MacOS))
            {
                MsgBox.ShowInfo(this, MultiLanUtils.iPodUnsupportRingtoneStr);
                return;
            }
            // For songs picked from the PC the upload name comes from the file name, and for
            // device songs from the media title, so music must be set on the device path.
            using (var makerProgressForm = new MakerProgressForm(this.filePath, GetConvertStartPos(), GetConvertLength(), checkBoxFadeInOut.Checked, device, this.isFromPC ? Path.GetFileNameWithoutExtension(filePath) : this.music.Title, OnUploadedSuccessfully))
                makerProgressForm.ShowDialog(this);

        }

        /// <summary>
        /// Only records the success. UploadCompleted itself is raised once, when the form closes.
        /// </summary>
        private void OnUploadedSuccessfully(object sender, EventArgs e)
        {
            this.isUploadSuccessfully = true;
        }

        private double GetConvertStartPos()
        {
            // The start is rounded to a tenth and moved back 0.1 s, clamped at zero, so the cut
            // never begins after the marker; a start of 12.34 s converts from 12.2 s.
            double startPos = Math.Round(waveformControl.StartTime, 1) - 0.1;
            if (startPos < 0)
            {
                startPos = 0;
            }
            return startPos;
        }

        private double GetConvertLength()
        {
            // Half a second of padding is added only when more than one second of audio follows
            // the end marker, so the padded length cannot run past the end of the song.
            if ((waveformControl.AudioDuration - waveformControl.EndTime) > 1)
            {
                // For example, a 30 s clip ending at 60 s in a 180 s song converts 30.5 s; the
                // same clip ending at 179.5 s converts exactly 30 s.
                return waveformControl.RingtoneDuration + 0.5;
            }

            return waveformControl.RingtoneDuration;
        }

        private void waveformControl_CutViewMoved(object sender, EventArgs e)
        {
            // Seeks to the start only after a drag that left the play head past the end during a
            // preview, then clears the flag so it fires once.
            if (isRingTonePreview && isBeyondEndTimeWhenPreviewing)
            {
                System.Diagnostics.Trace.WriteLine("<TG_RT> waveformControl_CutViewMoved, seek to start time...");
                this.isBeyondEndTimeWhenPreviewing = false;
                this.Seek(waveformControl.StartTime);
            }
        }

        /// <summary>
        /// Switching to another device clears the upload-success flag, so an upload to the previous
        /// device is not reported on close. If the current device is offline, the connect dialog is
        /// shown and may replace the device.
        /// </summary>
        private bool TryConnectDevice()
        {
            if (this.device != MainForm.CurrentDevice)
            {
                this.isUploadSuccessfully = false;
            }

            this.device = MainForm.CurrentDevice;
            // A null device returns true here; callers still check for null and online state
            // afterwards.
            if (this.device != null && (!this.device.Connection.IsOnline))
            {
                // The connect dialog can replace this.device through the ref argument; a false
                // return ends the operation.
                if (!ConnectForm.ShowConnect(this, ref this.device))
                    return false;
                // Even after the dialog, a device that is still null or offline counts as a
                // failure.
                if ((this.device == null) || (!this.device.Connection.IsOnline))
                    return false;
            }
            return true;
        }

        #region Windows Form Designer generated code

        private IContainer components;
        private GLabel lbFileName;
        private GButton btnLoadPC;
        private GButton btnLoadDevice;
        private GImage imgLine1;
        private GImage imgLine2;
        private WaveformControl waveformControl;
        private GButton btnPause;
        private GButton btnSetStart;
        private GButton btnPreview;
        private GButton btnSetEnd;
        private DoubleSpinEdit spinEditStartSecond;
        private DoubleSpinEdit spinEditEndSecond;
        private GLabel lbStart;
        private GLabel lbEnd;
        private GLabel lbMins1;
        private GLabel lbMins2;
        private GLabel lbseconds1;
        private GLabel lbseconds2;
        private GLabel lbRTDurationTitle;
        private GLabel lbRTDuration;
        private GLinkLabel lkUserGuide;
        private GCheckBox checkBoxFadeInOut;
        private GButton btnSavePc;
        private GButton btnSave2Dev;
        private GPanel pnlLoading;
        private GImage imgLoading;
        private GLabel lbLoading;
        private SpinEditEx spinEditStartMin;
        private SpinEditEx spinEditEndMin;

        /// <summary>
        /// Disposes the designer container, then the base form. ShowRingtoneForm reads IsDisposed
        /// to see that the dialog slot is free.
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
        /// Builds the skinned controls, sets their positions, skins and default texts, and wires
        /// the click, spin and waveform events that the handlers above depend on. It also sets
        /// KeyPreview, which OnKeyDown needs to see Escape.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbFileName = new GLabel();
            this.btnLoadPC = new GButton();
            this.btnLoadDevice = new GButton();
            this.btnPause = new GButton();
            this.btnSetStart = new GButton();
            this.btnPreview = new GButton();
            this.btnSetEnd = new GButton();
            this.lbStart = new GLabel();
            this.lbEnd = new GLabel();
            this.lbMins1 = new GLabel();
            this.lbMins2 = new GLabel();
            this.lbseconds1 = new GLabel();
            this.lbseconds2 = new GLabel();
            this.lbRTDurationTitle = new GLabel();
            this.lbRTDuration = new GLabel();
            this.lkUserGuide = new GLinkLabel();
            this.checkBoxFadeInOut = new GCheckBox();
            this.btnSavePc = new GButton();
            this.btnSave2Dev = new GButton();
            this.pnlLoading = new GPanel();
            this.imgLoading = new GImage();
            this.lbLoading = new GLabel();
            this.imgLine2 = new GImage();
            this.imgLine1 = new GImage();
            this.waveformControl = new WaveformControl();
            this.spinEditEndSecond = new DoubleSpinEdit();
            this.spinEditStartSecond = new DoubleSpinEdit();
            this.spinEditEndMin = new SpinEditEx();
            this.spinEditStartMin = new SpinEditEx();
            this.pnlLoading.SuspendLayout();
            ((ISupportInitialize)(this.imgLoading)).BeginInit();
            ((ISupportInitialize)(this.imgLine2)).BeginInit();
            ((ISupportInitialize)(this.imgLine1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbFileName
            // 
            this.lbFileName.AutoEllipsis = true;
            this.lbFileName.Font = new Font("Tahoma", 16F);
            this.lbFileName.ForeColor = Color.FromArgb(94, 199, 0);
            this.lbFileName.Location = new Point(31, 53);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new Size(431, 64);
            this.lbFileName.Text = "Please select file...";
            // 
            // btnLoadPC
            // 
            this.btnLoadPC.BackgroundSkin = "LoadButton";
            this.btnLoadPC.GlyphSkin = "LoadPCGlyph";
            this.btnLoadPC.Location = new Point(468, 46);
            this.btnLoadPC.Name = "btnLoadPC";
            this.btnLoadPC.Size = new Size(175, 40);
            this.btnLoadPC.Spacing = 8;
            this.btnLoadPC.Text = "Load PC";
            this.btnLoadPC.Click += new EventHandler(this.btnLoadPC_Click);
            // 
            // btnLoadDevice
            // 
            this.btnLoadDevice.BackgroundSkin = "LoadButton";
            this.btnLoadDevice.GlyphSkin = "LoadDevGlyph";
            this.btnLoadDevice.Location = new Point(648, 46);
            this.btnLoadDevice.Name = "btnLoadDevice";
            this.btnLoadDevice.Size = new Size(175, 40);
            this.btnLoadDevice.Spacing = 8;
            this.btnLoadDevice.Text = "Load Device";
            this.btnLoadDevice.Click += new EventHandler(this.btnLoadDevice_Click);
            // 
            // btnPause
            // 
            this.btnPause.BackgroundSkin = "RingtoneEditBtn";
            this.btnPause.Font = new Font("Tahoma", 9.5F);
            this.btnPause.Location = new Point(37, 324);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new Size(150, 38);
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new EventHandler(this.btnPause_Click);
            // 
            // btnSetStart
            // 
            this.btnSetStart.BackgroundSkin = "RingtoneEditBtn";
            this.btnSetStart.Font = new Font("Tahoma", 9.5F);
            this.btnSetStart.Location = new Point(205, 324);
            this.btnSetStart.Name = "btnSetStart";
            this.btnSetStart.Size = new Size(150, 38);
            this.btnSetStart.Text = "Set Start";
            this.btnSetStart.Click += new EventHandler(this.btnSetStart_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.BackgroundSkin = "RingtoneEditBtn";
            this.btnPreview.Font = new Font("Tahoma", 9.5F);
            this.btnPreview.Location = new Point(37, 371);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(150, 38);
            this.btnPreview.Text = "Preview Ringtone";
            this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
            // 
            // btnSetEnd
            // 
            this.btnSetEnd.BackgroundSkin = "RingtoneEditBtn";
            this.btnSetEnd.Font = new Font("Tahoma", 9.5F);
            this.btnSetEnd.Location = new Point(205, 371);
            this.btnSetEnd.Name = "btnSetEnd";
            this.btnSetEnd.Size = new Size(150, 38);
            this.btnSetEnd.Text = "Set End";
            this.btnSetEnd.Click += new EventHandler(this.btnSetEnd_Click);
            // 
            // lbStart
            // 
            this.lbStart.AutoEllipsis = true;
            this.lbStart.Font = new Font("Tahoma", 9F);
            this.lbStart.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbStart.Location = new Point(355, 331);
            this.lbStart.Name = "lbStart";
            this.lbStart.Size = new Size(72, 24);
            this.lbStart.Text = "Start:";
            this.lbStart.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lbEnd
            // 
            this.lbEnd.AutoEllipsis = true;
            this.lbEnd.Font = new Font("Tahoma", 9F);
            this.lbEnd.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbEnd.Location = new Point(355, 377);
            this.lbEnd.Name = "lbEnd";
            this.lbEnd.Size = new Size(72, 24);
            this.lbEnd.Text = "End:";
            this.lbEnd.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lbMins1
            // 
            this.lbMins1.AutoEllipsis = true;
            this.lbMins1.Font = new Font("Tahoma", 9F);
            this.lbMins1.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbMins1.Location = new Point(493, 331);
            this.lbMins1.Name = "lbMins1";
            this.lbMins1.Size = new Size(33, 24);
            this.lbMins1.Text = "Min.";
            this.lbMins1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbMins2
            // 
            this.lbMins2.AutoEllipsis = true;
            this.lbMins2.Font = new Font("Tahoma", 9F);
            this.lbMins2.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbMins2.Location = new Point(493, 377);
            this.lbMins2.Name = "lbMins2";
            this.lbMins2.Size = new Size(33, 24);
            this.lbMins2.Text = "min";
            this.lbMins2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbseconds1
            // 
            this.lbseconds1.AutoEllipsis = true;
            this.lbseconds1.Font = new Font("Tahoma", 9F);
            this.lbseconds1.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbseconds1.Location = new Point(591, 331);
            this.lbseconds1.Name = "lbseconds1";
            this.lbseconds1.Size = new Size(33, 24);
            this.lbseconds1.Text = "sek.";
            this.lbseconds1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbseconds2
            // 
            this.lbseconds2.AutoEllipsis = true;
            this.lbseconds2.Font = new Font("Tahoma", 9F);
            this.lbseconds2.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbseconds2.Location = new Point(591, 377);
            this.lbseconds2.Name = "lbseconds2";
            this.lbseconds2.Size = new Size(33, 24);
            this.lbseconds2.Text = "s";
            this.lbseconds2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbRTDurationTitle
            // 
            this.lbRTDurationTitle.AutoEllipsis = true;
            this.lbRTDurationTitle.Font = new Font("Tahoma", 10F);
            this.lbRTDurationTitle.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbRTDurationTitle.Location = new Point(664, 310);
            this.lbRTDurationTitle.Name = "lbRTDurationTitle";
            this.lbRTDurationTitle.Size = new Size(150, 33);
            this.lbRTDurationTitle.Text = "Ringtone Duration:";
            this.lbRTDurationTitle.TextAlign = ContentAlignment.BottomLeft;
            // 
            // lbRTDuration
            // 
            this.lbRTDuration.Font = new Font("Tahoma", 42F);
            this.lbRTDuration.ForeColor = Color.FromArgb(85, 85, 85);
            this.lbRTDuration.Location = new Point(655, 344);
            this.lbRTDuration.Name = "lbRTDuration";
            this.lbRTDuration.Size = new Size(185, 68);
            this.lbRTDuration.Text = "00:40";
            this.lbRTDuration.TextRenderingHint = TextRenderingHint.AntiAlias;
            // 
            // lkUserGuide
            // 
            this.lkUserGuide.AutoSize = true;
            this.lkUserGuide.DisabledLinkColor = Color.FromArgb(0, 150, 255);
            this.lkUserGuide.Font = new Font("Tahoma", 9F, FontStyle.Italic);
            this.lkUserGuide.LinkColor = Color.FromArgb(0, 150, 255);
            this.lkUserGuide.Location = new Point(35, 475);
            this.lkUserGuide.Name = "lkUserGuide";
            this.lkUserGuide.Size = new Size(182, 14);
            this.lkUserGuide.TabStop = true;
            this.lkUserGuide.Text = "How to set ringtone on Phone?";
            this.lkUserGuide.TextAlign = ContentAlignment.MiddleLeft;
            this.lkUserGuide.VisitedLinkColor = Color.FromArgb(0, 150, 255);
            this.lkUserGuide.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lkUserGuide_LinkClicked);
            // 
            // checkBoxFadeInOut
            // 
            this.checkBoxFadeInOut.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.checkBoxFadeInOut.AutoSize = true;
            this.checkBoxFadeInOut.Checked = true;
            this.checkBoxFadeInOut.CheckState = CheckState.Checked;
            this.checkBoxFadeInOut.ContentLayout = ContentAlignment.MiddleRight;
            this.checkBoxFadeInOut.Font = new Font("Tahoma", 9F);
            this.checkBoxFadeInOut.ForeColor = Color.FromArgb(85, 85, 85);
            this.checkBoxFadeInOut.Location = new Point(368, 473);
            this.checkBoxFadeInOut.Name = "checkBoxFadeInOut";
            this.checkBoxFadeInOut.Size = new Size(148, 18);
            this.checkBoxFadeInOut.SkinName = "RTCheckBox";
            this.checkBoxFadeInOut.TabStop = true;
            this.checkBoxFadeInOut.Text = "Fade In and Fade Out";
            this.checkBoxFadeInOut.WordWrap = true;
            // 
            // btnSavePc
            // 
            this.btnSavePc.BackgroundSkin = "SaveBtn";
            this.btnSavePc.Font = new Font("Tahoma", 9.5F);
            this.btnSavePc.GlyphSkin = "SavePcGlyph";
            this.btnSavePc.Location = new Point(518, 457);
            this.btnSavePc.Name = "btnSavePc";
            this.btnSavePc.Size = new Size(150, 48);
            this.btnSavePc.Spacing = 3;
            this.btnSavePc.Text = "Save to Pc";
            this.btnSavePc.Click += new EventHandler(this.btnSavePc_Click);
            // 
            // btnSave2Dev
            // 
            this.btnSave2Dev.BackgroundSkin = "SaveBtn";
            this.btnSave2Dev.Font = new Font("Tahoma", 9.5F);
            this.btnSave2Dev.GlyphSkin = "SaveDevGlyph";
            this.btnSave2Dev.Location = new Point(673, 457);
            this.btnSave2Dev.Name = "btnSave2Dev";
            this.btnSave2Dev.Size = new Size(150, 48);
            this.btnSave2Dev.Spacing = 2;
            this.btnSave2Dev.Text = "Save to Device";
            this.btnSave2Dev.Click += new EventHandler(this.btnSave2Dev_Click);
            // 
            // pnlLoading
            // 
            this.pnlLoading.BackColor = Color.FromArgb(180, 238, 255, 233);
            this.pnlLoading.GControls.Add(this.imgLoading);
            this.pnlLoading.GControls.Add(this.lbLoading);
            this.pnlLoading.Location = new Point(30, 156);
            this.pnlLoading.Name = "pnlLoading";
            this.pnlLoading.Size = new Size(800, 133);
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new Point(313, 48);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new Size(31, 36);
            this.imgLoading.SkinName = "RTLoadingImg(1)";
            // 
            // lbLoading
            // 
            this.lbLoading.Font = new Font("Tahoma", 9F);
            this.lbLoading.ForeColor = Color.FromArgb(173, 203, 164);
            this.lbLoading.Location = new Point(350, 52);
            this.lbLoading.Name = "lbLoading";
            this.lbLoading.Size = new Size(157, 28);
            this.lbLoading.Text = "Loading Waveform...";
            this.lbLoading.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // imgLine2
            // 
            this.imgLine2.BackColor = Color.FromArgb(234, 234, 234);
            this.imgLine2.Location = new Point(30, 439);
            this.imgLine2.Name = "imgLine2";
            this.imgLine2.Size = new Size(800, 1);
            // 
            // imgLine1
            // 
            this.imgLine1.BackColor = Color.FromArgb(234, 234, 234);
            this.imgLine1.Location = new Point(30, 127);
            this.imgLine1.Name = "imgLine1";
            this.imgLine1.Size = new Size(800, 1);
            // 
            // waveformControl
            // 
            this.waveformControl.BottomTextHeight = 20;
            this.waveformControl.CPViewTopWidth = 11;
            this.waveformControl.Cursor = Cursors.Default;
            this.waveformControl.CutViewColor = Color.FromArgb(0, 150, 255);
            this.waveformControl.CutViewExtraHeight = 5F;
            this.waveformControl.CutViewTopAngle = 120;
            this.waveformControl.CutViewTopHeight = 16F;
            this.waveformControl.EndTime = 0D;
            this.waveformControl.Location = new Point(25, 116);
            this.waveformControl.Name = "waveformControl";
            this.waveformControl.NormalBackColor = Color.FromArgb(238, 255, 233);
            this.waveformControl.NormalWFColor = Color.FromArgb(180, 234, 169);
            this.waveformControl.PlayingTime = double.NaN;
            this.waveformControl.PlayViewColor = Color.Red;
            this.waveformControl.PlayViewExtraHeight = 25F;
            this.waveformControl.PlayViewNormalColor = Color.Silver;
            this.waveformControl.SelectedBackColor = Color.FromArgb(162, 230, 255);
            this.waveformControl.SelectedWFColor = Color.FromArgb(81, 183, 248);
            this.waveformControl.Size = new Size(810, 190);
            this.waveformControl.StartTime = 0D;
            this.waveformControl.TabStop = true;
            this.waveformControl.Text = "waveformControl1";
            this.waveformControl.TextColor = Color.FromArgb(85, 85, 85);
            this.waveformControl.TextFont = new Font("Tahoma", 9F);
            this.waveformControl.TextSpace = 5;
            this.waveformControl.WaveAndTextSpace = 5;
            this.waveformControl.WaveformFrameColor = Color.FromArgb(234, 234, 234);
            this.waveformControl.WaveformHeight = 130;
            this.waveformControl.Completed += new WaveformControl.LoadWaveformCompletedEventHandler(this.waveformControl_Completed);
            this.waveformControl.PlayViewPositionChanged += new EventHandler(this.waveformControl_PlayViewPositionChanged);
            this.waveformControl.CutViewPositionChanged += new EventHandler(this.waveformControl_CutViewPositionChanged);
            this.waveformControl.CutViewMoved += new EventHandler(this.waveformControl_CutViewMoved);
            // 
            // spinEditEndSecond
            // 
            this.spinEditEndSecond.AutoSize = false;
            this.spinEditEndSecond.ButtonWidth = 20;
            this.spinEditEndSecond.CustomSwitch = false;
            this.spinEditEndSecond.Font = new Font("Tahoma", 9F);
            this.spinEditEndSecond.ForeColor = Color.FromArgb(85, 85, 85);
            this.spinEditEndSecond.Location = new Point(524, 375);
            this.spinEditEndSecond.Name = "spinEditEndSecond";
            this.spinEditEndSecond.Padding = new Padding(4, 0, 0, 0);
            this.spinEditEndSecond.Size = new Size(65, 29);
            this.spinEditEndSecond.SkinName = "RTSpinEdit";
            this.spinEditEndSecond.TabStop = true;
            this.spinEditEndSecond.TextAlign = HorizontalAlignment.Center;
            this.spinEditEndSecond.UpBtnClick += new EventHandler(this.spinEditEndSecond_UpBtnClick);
            this.spinEditEndSecond.DownBtnClick += new EventHandler(this.spinEditEndSecond_DownBtnClick);
            // 
            // spinEditStartSecond
            // 
            this.spinEditStartSecond.AutoSize = false;
            this.spinEditStartSecond.ButtonWidth = 20;
            this.spinEditStartSecond.CustomSwitch = false;
            this.spinEditStartSecond.Font = new Font("Tahoma", 9F);
            this.spinEditStartSecond.ForeColor = Color.FromArgb(85, 85, 85);
            this.spinEditStartSecond.Location = new Point(524, 329);
            this.spinEditStartSecond.Name = "spinEditStartSecond";
            this.spinEditStartSecond.Padding = new Padding(4, 0, 0, 0);
            this.spinEditStartSecond.Size = new Size(65, 29);
            this.spinEditStartSecond.SkinName = "RTSpinEdit";
            this.spinEditStartSecond.TabStop = true;
            this.spinEditStartSecond.TextAlign = HorizontalAlignment.Center;
            this.spinEditStartSecond.UpBtnClick += new EventHandler(this.spinEditStartSecond_UpBtnClick);
            this.spinEditStartSecond.DownBtnClick += new EventHandler(this.spinEditStartSecond_DownBtnClick);
            // 
            // spinEditEndMin
            // 
            this.spinEditEndMin.AutoSize = false;
            this.spinEditEndMin.ButtonWidth = 20;
            this.spinEditEndMin.CustomSwitch = false;
            this.spinEditEndMin.Font = new Font("Tahoma", 9F);
            this.spinEditEndMin.ForeColor = Color.FromArgb(85, 85, 85);
            this.spinEditEndMin.Location = new Point(428, 375);
            this.spinEditEndMin.Name = "spinEditEndMin";
            this.spinEditEndMin.Padding = new Padding(4, 0, 0, 0);
            this.spinEditEndMin.RealValue = 0;
            this.spinEditEndMin.Size = new Size(65, 29);
            this.spinEditEndMin.SkinName = "RTSpinEdit";
            this.spinEditEndMin.TabStop = true;
            this.spinEditEndMin.TextAlign = HorizontalAlignment.Center;
            this.spinEditEndMin.UpBtnClick += new EventHandler(this.spinEditEndMin_UpBtnClick);
            this.spinEditEndMin.DownBtnClick += new EventHandler(this.spinEditEndMin_DownBtnClick);
            // 
            // spinEditStartMin
            // 
            this.spinEditStartMin.AutoSize = false;
            this.spinEditStartMin.ButtonWidth = 20;
            this.spinEditStartMin.CustomSwitch = false;
            this.spinEditStartMin.Font = new Font("Tahoma", 9F);
            this.spinEditStartMin.ForeColor = Color.FromArgb(85, 85, 85);
            this.spinEditStartMin.Location = new Point(428, 329);
            this.spinEditStartMin.Name = "spinEditStartMin";
            this.spinEditStartMin.Padding = new Padding(4, 0, 0, 0);
            this.spinEditStartMin.RealValue = 0;
            this.spinEditStartMin.Size = new Size(65, 29);
            this.spinEditStartMin.SkinName = "RTSpinEdit";
            this.spinEditStartMin.TabStop = true;
            this.spinEditStartMin.TextAlign = HorizontalAlignment.Center;
            this.spinEditStartMin.UpBtnClick += new EventHandler(this.spinEditStartMin_UpBtnClick);
            this.spinEditStartMin.DownBtnClick += new EventHandler(this.spinEditStartMin_DownBtnClick);
            // 
            // RingtoneMakerForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(860, 524);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.lbFileName);
            this.GControls.Add(this.btnLoadDevice);
            this.GControls.Add(this.btnLoadPC);
            this.GControls.Add(this.imgLine2);
            this.GControls.Add(this.imgLine1);
            this.GControls.Add(this.waveformControl);
            this.GControls.Add(this.btnSetEnd);
            this.GControls.Add(this.btnPreview);
            this.GControls.Add(this.btnSetStart);
            this.GControls.Add(this.btnPause);
            this.GControls.Add(this.spinEditEndSecond);
            this.GControls.Add(this.spinEditStartSecond);
            this.GControls.Add(this.lbEnd);
            this.GControls.Add(this.lbseconds2);
            this.GControls.Add(this.lbseconds1);
            this.GControls.Add(this.lbMins2);
            this.GControls.Add(this.lbMins1);
            this.GControls.Add(this.lbStart);
            this.GControls.Add(this.lbRTDuration);
            this.GControls.Add(this.lbRTDurationTitle);
            this.GControls.Add(this.lkUserGuide);
            this.GControls.Add(this.btnSave2Dev);
            this.GControls.Add(this.btnSavePc);
            this.GControls.Add(this.pnlLoading);
            this.GControls.Add(this.spinEditEndMin);
            this.GControls.Add(this.spinEditStartMin);
            this.GControls.Add(this.checkBoxFadeInOut);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RingtoneMakerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Ringtone Maker";
            this.pnlLoading.ResumeLayout(false);
            ((ISupportInitialize)(this.imgLoading)).EndInit();
            ((ISupportInitialize)(this.imgLine2)).EndInit();
            ((ISupportInitialize)(this.imgLine1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
