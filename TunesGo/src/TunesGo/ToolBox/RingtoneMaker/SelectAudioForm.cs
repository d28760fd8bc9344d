using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>Lists the songs of the phone; OK gives the one chosen (SelectedMusic).</summary>
    public class SelectAudioForm : BaseForm
    {
        private readonly IMobileDevice device;
        private readonly List<IPlayableMedia> musics = new List<IPlayableMedia>();
        private ListBox lstMusic;
        private GButton btnOK;
        private GButton btnCancel;

        public SelectAudioForm(IMobileDevice device)
        {
            this.device = device;
            this.lstMusic = new ListBox();
            this.btnOK = new GButton();
            this.btnCancel = new GButton();
            this.SuspendLayout();
            this.lstMusic.Location = new Point(20, 20);
            this.lstMusic.Size = new Size(420, 300);
            this.lstMusic.DoubleClick += (sender, e) => this.btnOK.PerformClick();
            this.lstMusic.SelectedIndexChanged += (sender, e) => this.btnOK.Enabled = this.lstMusic.SelectedIndex >= 0;
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new Point(240, 335);
            this.btnOK.Size = new Size(95, 31);
            this.btnOK.Text = ML.GetText("INF_OK", "OK");
            this.btnOK.Enabled = false;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Location = new Point(345, 335);
            this.btnCancel.Size = new Size(95, 31);
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 380);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(this.lstMusic);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Text = ML.GetText("INF_SelectMusic", "Select Music");
            this.ResumeLayout(false);
        }

        public IPlayableMedia SelectedMusic
        {
            get { return this.lstMusic.SelectedIndex >= 0 ? this.musics[this.lstMusic.SelectedIndex] : null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IMusicManager manager = this.device.MusicManager;
            if (manager.SyncState == SyncState.Loaded)
                this.ShowMusics();
            else
                manager.Load((sender, args) => this.SafeBeginInvoke(new MethodInvoker(this.ShowMusics)), null);
        }

        private void ShowMusics()
        {
            this.musics.Clear();
            this.lstMusic.Items.Clear();
            foreach (IAudio music in this.device.MusicManager.Musics)
            {
                this.musics.Add(music);
                this.lstMusic.Items.Add(string.IsNullOrEmpty(music.Artist) ? music.Title : music.Title + " - " + music.Artist);
            }
        }
    }
}
