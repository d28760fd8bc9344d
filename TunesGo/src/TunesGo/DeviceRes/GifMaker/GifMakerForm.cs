using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using Syromex.Multimedia;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.GifMaker
{
    /// <summary>
    /// The GIF maker: images (from the PC, or copied from the device by a LoadDeviceResTask) in
    /// the order shown, or a video, and a delay between frames, make an animated GIF in a folder
    /// of the PC (GenerateGifTask).
    /// </summary>
    public class GifMakerForm : BaseForm
    {
        private static readonly double[] Delays = { 0.1, 0.2, 0.3, 0.5, 1, 1.5, 2 };
        private const string ImageFilter = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff";

        private readonly GifMakeType gifMakeType;
        private readonly GifMakerFromPosition fromPosition;
        private readonly LoadDeviceResTask loadTask;
        private string videoFile;
        private GenerateGifTask generateTask;

        private GPhotoView pvPhotos;
        private GButton btnAdd;
        private GLabel lblDelay;
        private GComboBox cboDelay;
        private GButton btnCreate;
        private GifGenerateProgress progress;

        public GifMakerForm(GifMakeType gifMakeType, GifMakerFromPosition fromPosition)
        {
            InitializeComponent();
            this.gifMakeType = gifMakeType;
            this.fromPosition = fromPosition;
            Text = ML.GetText("INF_GifMaker", "Gif Maker");
            btnAdd.Text = ML.GetText("INF_AddPhoto", "Add Photos");
            lblDelay.Text = ML.GetText("INF_GifDelay", "Delay (seconds):");
            btnCreate.Text = ML.GetText("INF_CreateGif", "Create GIF");
            foreach (double delay in Delays)
            {
                cboDelay.Items.Add(delay.ToString(CultureInfo.CurrentCulture));
            }
            cboDelay.SelectedIndex = Array.IndexOf(Delays, 0.5);
            btnAdd.Visible = gifMakeType == GifMakeType.ImagesToGif;
            progress.btnCancel.Visible = true;
            progress.btnCancel.Click += btnCancel_Click;
        }

        /// <summary>Starts from the photos or video the task copies from the device.</summary>
        public GifMakerForm(LoadDeviceResTask task, GifMakeType gifMakeType, GifMakerFromPosition fromPosition)
            : this(gifMakeType, fromPosition)
        {
            loadTask = task;
        }

        /// <summary>The image files in the order they are shown.</summary>
        public List<string> ImageFiles
        {
            get
            {
                List<string> files = new List<string>();
                foreach (GPhotoItem item in pvPhotos.Items)
                {
                    files.Add(item.FileName);
                }
                return files;
            }
        }

        /// <summary>Seconds each frame shows.</summary>
        public double Delay
        {
            get { return Delays[Math.Max(0, cboDelay.SelectedIndex)]; }
            set { cboDelay.SelectedIndex = Math.Max(0, Array.IndexOf(Delays, value)); }
        }

        public void AddImages(IEnumerable<string> files)
        {
            pvPhotos.BeginUpdate();
            try
            {
                foreach (string file in files)
                {
                    PhotoItem item = new PhotoItem();
                    item.FileName = file;
                    item.RemoveItem += item_RemoveItem;
                    pvPhotos.Items.Add(item);
                }
            }
            finally
            {
                pvPhotos.EndUpdate();
            }
            btnCreate.Enabled = pvPhotos.Items.Count > 0;
        }

        /// <summary>
        /// Makes the GIF into the folder; the task is returned started, its end shown by the form.
        /// Null when there is nothing to make it from.
        /// </summary>
        public GenerateGifTask CreateGif(string outputFolder)
        {
            Size gifSize = Size.Empty;
            float frameRate = (float)(1 / Delay);
            if (gifMakeType == GifMakeType.VideoToGif)
            {
                if (string.IsNullOrEmpty(videoFile))
                    return null;
                double length;
                using (MediaPlayer player = new MediaPlayer())
                {
                    length = player.OpenFile(videoFile, DEC_MODEL.DEC_MODEL_VideoToImages) ? player.AudioInfo.Length : 0;
                }
                generateTask = new GenerateGifTask(videoFile, outputFolder, EXIFOrientation.Top, gifSize, frameRate, 0, length);
            }
            else
            {
                List<string> files = ImageFiles;
                if (files.Count == 0)
                    return null;
                generateTask = new GenerateGifTask(files, outputFolder, gifSize, frameRate);
            }
            generateTask.ProgressChanged += generateTask_ProgressChanged;
            generateTask.Completed += generateTask_Completed;
            ShowProgress(true, ML.GetText("INF_GifGenerating", "Making the GIF..."));
            generateTask.Start();
            return generateTask;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("GifMaker_From" + fromPosition);
            if (loadTask != null)
            {
                ShowProgress(true, ML.GetText("INF_Loading", "Loading..."));
                loadTask.ProgressChanged = loadTask_ProgressChanged;
                loadTask.Completed = loadTask_Completed;
                loadTask.ExportResources();
            }
            else
            {
                btnCreate.Enabled = false;
            }
        }

        private void loadTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progress.UpdateProgress(Math.Min(100, e.ProgressPercentage), ML.GetText("INF_Loading", "Loading..."));
        }

        /// <summary>The device copies are in the task's folder: the video, or the upright images (named "...Ex").</summary>
        private void loadTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                ShowProgress(false, string.Empty);
                if (gifMakeType == GifMakeType.VideoToGif)
                {
                    videoFile = loadTask.ExportVideoFilePath;
                    if (string.IsNullOrEmpty(videoFile) && Directory.Exists(loadTask.ExportFolder))
                    {
                        string[] files = Directory.GetFiles(loadTask.ExportFolder);
                        videoFile = files.Length > 0 ? files[0] : null;
                    }
                    btnCreate.Enabled = !string.IsNullOrEmpty(videoFile);
                }
                else if (Directory.Exists(loadTask.ExportFolder))
                {
                    List<string> files = new List<string>(Directory.GetFiles(loadTask.ExportFolder));
                    files.Sort(StringComparer.OrdinalIgnoreCase);
                    AddImages(files);
                }
            }));
        }

        private void generateTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progress.UpdateProgress(Math.Min(100, e.ProgressPercentage), ML.GetText("INF_GifGenerating", "Making the GIF..."));
        }

        private void generateTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            GenerateGifTask task = (GenerateGifTask)sender;
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                ShowProgress(false, string.Empty);
                if (task.IsCancelled)
                {
                    return;
                }
                if (e.Result == SyncResult.Success && File.Exists(task.OutGifFileName))
                {
                    MsgBox.ShowInfo(string.Format(ML.GetText("INF_GifCreated", "The GIF is saved as {0}."), task.OutGifFileName));
                    Global.ExplorerFile(task.OutGifFileName);
                }
                else
                {
                    MsgBox.ShowError(ML.GetText("INF_GifFailed", "Failed to make the GIF."));
                }
            }));
        }

        private void ShowProgress(bool visible, string text)
        {
            progress.UpdateProgress(0, text);
            progress.Visible = visible;
            if (visible)
            {
                progress.BringToFront();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (generateTask != null && !generateTask.IsCompleted)
            {
                generateTask.Cancel();
            }
            else if (loadTask != null)
            {
                loadTask.Cance();
            }
            ShowProgress(false, string.Empty);
        }

        private void item_RemoveItem(object sender, EventArgs e)
        {
            PhotoItem item = (PhotoItem)sender;
            pvPhotos.Items.Remove(item);
            item.Dispose();
            btnCreate.Enabled = pvPhotos.Items.Count > 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = ML.GetText("INF_PhotoFiles", "Picture Files") + " (" + ImageFilter + ")|" + ImageFilter;
                dialog.Multiselect = true;
                dialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = Path.GetDirectoryName(dialog.FileName);
                    AddImages(dialog.FileNames);
                }
            }
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dialog.SelectedPath;
                    CreateGif(dialog.SelectedPath);
                }
            }
        }

        private void InitializeComponent()
        {
            this.pvPhotos = new DORLAVIO.Ctrls.GPhotoView();
            this.btnAdd = new DORLAVIO.Ctrls.GButton();
            this.lblDelay = new DORLAVIO.Ctrls.GLabel();
            this.cboDelay = new DORLAVIO.Ctrls.GComboBox();
            this.btnCreate = new DORLAVIO.Ctrls.GButton();
            this.progress = new TunesGo.DeviceRes.GifMaker.GifGenerateProgress();
            this.SuspendLayout();
            // 
            // pvPhotos
            // 
            this.pvPhotos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pvPhotos.BackColor = System.Drawing.Color.White;
            this.pvPhotos.IconSpacing = new System.Drawing.Size(10, 10);
            this.pvPhotos.Location = new System.Drawing.Point(16, 16);
            this.pvPhotos.Name = "pvPhotos";
            this.pvPhotos.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.pvPhotos.Size = new System.Drawing.Size(690, 360);
            this.pvPhotos.ThumbSize = new System.Drawing.Size(71, 71);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(16, 392);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(110, 28);
            this.btnAdd.Text = "Add Photos";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblDelay
            // 
            this.lblDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDelay.Location = new System.Drawing.Point(150, 396);
            this.lblDelay.Name = "lblDelay";
            this.lblDelay.Size = new System.Drawing.Size(130, 22);
            this.lblDelay.Text = "Delay (seconds):";
            // 
            // cboDelay
            // 
            this.cboDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboDelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDelay.Location = new System.Drawing.Point(284, 394);
            this.cboDelay.Name = "cboDelay";
            this.cboDelay.Size = new System.Drawing.Size(80, 26);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreate.Location = new System.Drawing.Point(586, 392);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(120, 28);
            this.btnCreate.Text = "Create GIF";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // progress
            // 
            this.progress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progress.Name = "progress";
            this.progress.Visible = false;
            // 
            // GifMakerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(722, 436);
            this.GControls.Add(this.progress);
            this.GControls.Add(this.pvPhotos);
            this.GControls.Add(this.btnAdd);
            this.GControls.Add(this.lblDelay);
            this.GControls.Add(this.cboDelay);
            this.GControls.Add(this.btnCreate);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GifMakerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gif Maker";
            this.ResumeLayout(false);
        }
    }
}
