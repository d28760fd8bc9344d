/*
 * Shows a two-tab settings dialog that edits the shared TGConfig.AppConfig: the General tab holds
 * auto-update and language choices, and the Android tab holds the storage preference and five
 * device folder paths. PreferencesForm_Load copies stored values into the controls and builds the
 * language list from ML.Languages filtered by CustomizeClient.SupportLanguage. Edits stay in the
 * controls until OK, whose handler writes the update and language settings and then calls
 * SaveSyncPath for the paths and storage flags. Cancel and Escape close without writing anything.
 * The five path boxes share one TextChanged handler that colours text red when it fails a pattern,
 * and one Leave handler that refills an emptied box with its default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Syromex.CBS;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo
{
    public class PreferencesForm : BaseForm
    {
        /// <summary>
        /// Holds the same pattern that CheckFolderIsValid passes to Regex.IsMatch as a literal.
        /// </summary>
        private const string regaxRule = "[\\u4E00-\\u9FA5A-Za-z0-9_]+[/]*[\\u4E00-\\u9FA5A-Za-z0-9_]+$";
        private IContainer components;
        private GButton btnCancel;
        private GButton btnOk;
        private GGroupBox labUpdate;
        private GCheckBox ckbUpdate;
        private GTabControl tabSettings;
        /// <summary>
        /// Despite its name this is the tab page titled "General" that holds the update and
        /// language group boxes.
        /// </summary>
        private GTabPage btnNormal;
        private GGroupBox gbLanguage;
        private GComboBox cbLanguage;
        private GTabPage tsAndroid;
        private GRadioButton rbExtendCard;
        private GRadioButton rbinnerCard;
        private GLabel labSaveFile;
        private GTextBox txtVideoPath;
        private GTextBox txtMusicPath;
        private GLabel labiTunesU;
        private GLabel labTvShows;
        private GLabel labPodcasts;
        private GLabel labVideo;
        private GLabel labMusic;
        private GLabel labTransferPath;
        private GButton btnDefault;
        private GTextBox txtPodcastsPath;
        private GTextBox txtiTunesUPath;
        private GTextBox txtTvShowPath;

        public PreferencesForm()
        {
            this.InitializeComponent();
        }

        public PreferencesForm(PreferencesForm.PreferenceTypes type)
            : this()
        {
            // Casts the enum to its integer (General 0, Notify 1, Video 2) and assigns it to the
            // tab control's TabIndex property.
            this.tabSettings.TabIndex = (int)type;
        }

        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            this.ckbUpdate.Checked = TGConfig.AppConfig.Update.AutoCheck;
            // BeginUpdate suspends redrawing while items are added; the finally block makes sure
            // EndUpdate runs even if filling the list throws.
            this.cbLanguage.BeginUpdate();
            try
            {
                List<string> supportLanguage = CustomizeClient.SupportLanguage;
                SortedList<string, string> sortedList = new SortedList<string, string>();
                foreach (LanguageItem languageItem in (List<LanguageItem>)ML.Languages)
                {
                    foreach (string b in supportLanguage)
                    {
                        // Ids are compared case-insensitively, so "eng" in the supported list
                        // matches a language item whose Id is "ENG".
                        if (string.Compare(b, languageItem.Id, true) == 0)
                        {
                            try
                            {
                                // GetEncoding throws when the code page is not available on this
                                // machine; the empty catch below then drops that language from the
                                // list.
                                System.Text.Encoding.GetEncoding(languageItem.CodePage);
                                // Keys are display names, so the first language takes its
                                // LocaleName; a later language with the same LocaleName falls back
                                // to its Name, and is dropped if that key is also taken.
                                if (!sortedList.ContainsKey(languageItem.LocaleName))
                                    sortedList.Add(languageItem.LocaleName, languageItem.Id);
                                else if (!sortedList.ContainsKey(languageItem.Name))
                                    sortedList.Add(languageItem.Name, languageItem.Id);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // SortedList enumerates in key order, so the combo shows languages alphabetically
                // by display name, and num tracks each item's position so the active language id
                // can be selected by index.
                int num = 0;
                foreach (KeyValuePair<string, string> keyValuePair in sortedList)
                {
                    PreferencesForm.LangItem langItem = new PreferencesForm.LangItem(keyValuePair.Value, keyValuePair.Key);
                    this.cbLanguage.Items.Add((object)langItem);
                    if (keyValuePair.Value == ML.ActiveLanguageId)
                        this.cbLanguage.SelectedIndex = num;
                    ++num;
                }
            }
            finally
            {
                this.cbLanguage.EndUpdate();
            }
            // The two radio buttons are loaded from separate config flags rather than from one
            // choice.
            this.rbinnerCard.Checked = TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard;
            this.rbExtendCard.Checked = TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard;
            this.txtMusicPath.Text = TGConfig.AppConfig.DeviceMediaPath.MusicPath;
            this.txtVideoPath.Text = TGConfig.AppConfig.DeviceMediaPath.VideoPath;
            this.txtPodcastsPath.Text = TGConfig.AppConfig.DeviceMediaPath.PodCastsPath;
            this.txtTvShowPath.Text = TGConfig.AppConfig.DeviceMediaPath.TVShowsPath;
            this.txtiTunesUPath.Text = TGConfig.AppConfig.DeviceMediaPath.iTunesUPath;
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // After the base class handles the language change, the Default button is re-laid out
            // at the left with 12 as the margin argument.
            Global.AdjustPositionAndWidth(this.btnDefault, HorizontalAlignment.Left, 12, false);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            TGConfig.AppConfig.Update.AutoCheck = this.ckbUpdate.Checked;
            PreferencesForm.LangItem selectedItem = this.cbLanguage.SelectedItem as PreferencesForm.LangItem;
            // The choice is compared with the stored default, not the running language; changing
            // it only writes the setting and asks for a restart.
            if (selectedItem != null && selectedItem.Value != TGConfig.AppConfig.System.DefaultLanguage)
            {
                TGConfig.AppConfig.System.DefaultLanguage = selectedItem.Value;
                MsgBox.ShowInfo(ML.GetText("INF_RestartApplication", "Please restart MobileGo"));
            }
            // No close call is needed here because btnOk has DialogResult.OK, which closes the
            // modal form after this handler.
            this.SaveSyncPath();
        }

        private void SaveSyncPath()
        {
            // Each path is written only when the box is not empty, its trimmed text differs from
            // the stored value, and IsInvalidFilePath rejects it not; a rejected path shows a
            // message, keeps the old value, and the remaining boxes are still processed.
            if (!string.IsNullOrEmpty(this.txtMusicPath.Text) && this.txtMusicPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.MusicPath)
            {
                if (Global.IsInvalidFilePath(this.txtMusicPath.Text.Trim()))
                    MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
                else
                    TGConfig.AppConfig.DeviceMediaPath.MusicPath = this.txtMusicPath.Text.Trim();
            }
            if (!string.IsNullOrEmpty(this.txtVideoPath.Text) && this.txtVideoPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.VideoPath)
            {
                if (Global.IsInvalidFilePath(this.txtVideoPath.Text.Trim()))
                    MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
                else
                    TGConfig.AppConfig.DeviceMediaPath.VideoPath = this.txtVideoPath.Text.Trim();
            }
            if (!string.IsNullOrEmpty(this.txtPodcastsPath.Text) && this.txtPodcastsPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.PodCastsPath)
            {
                if (Global.IsInvalidFilePath(this.txtPodcastsPath.Text.Trim()))
                    MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
                else
                    TGConfig.AppConfig.DeviceMediaPath.PodCastsPath = this.txtPodcastsPath.Text.Trim();
            }
            if (!string.IsNullOrEmpty(this.txtTvShowPath.Text) && this.txtTvShowPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.TVShowsPath)
            {
                if (Global.IsInvalidFilePath(this.txtTvShowPath.Text.Trim()))
                    MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
                else
                    TGConfig.AppConfig.DeviceMediaPath.TVShowsPath = this.txtTvShowPath.Text.Trim();
            }
            if (!string.IsNullOrEmpty(this.txtiTunesUPath.Text) && this.txtiTunesUPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.iTunesUPath)
            {
                if (Global.IsInvalidFilePath(this.txtiTunesUPath.Text.Trim()))
                    MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
                else
                    TGConfig.AppConfig.DeviceMediaPath.iTunesUPath = this.txtiTunesUPath.Text.Trim();
            }
            // The storage flags are written separately, each only when its radio button differs
            // from the stored value.
            if (this.rbinnerCard.Checked != TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard)
                TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard = this.rbinnerCard.Checked;
            if (this.rbExtendCard.Checked == TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard)
                return;
            TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard = this.rbExtendCard.Checked;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PreferencesForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even when a
            // child control has focus.
            if (e.KeyCode != Keys.Escape)
                return;
            this.Close();
        }

        private void CheckFolderIsValid(object sender)
        {
            GTextBox gtextBox = sender as GTextBox;
            // The pattern is anchored only at the end: the text must end with two or more letters,
            // digits, underscores or CJK characters, optionally split by slashes. "/Music"
            // matches, while "/Music/" and "/M" do not.
            if (!Regex.IsMatch(gtextBox.Text, "[\\u4E00-\\u9FA5A-Za-z0-9_]+[/]*[\\u4E00-\\u9FA5A-Za-z0-9_]+$"))
            {
                gtextBox.ForeColor = Color.Red;
                // Tag records the result, 0 for a failed check and 1 for a passed one, beside the
                // red or dark grey text colour.
                gtextBox.Tag = (object)0;
            }
            else
            {
                gtextBox.ForeColor = Color.FromArgb(50, 50, 50);
                gtextBox.Tag = (object)1;
            }
        }

        private void ExplorerFolder(string path)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            // The folder is created only when its drive root exists, so a path on an absent drive
            // is passed on without creating anything.
            if (directoryInfo.Root.Exists && !directoryInfo.Exists)
                directoryInfo.Create();
            Global.ExplorerFolder(path, false);
        }

        private void BrowseFolder(GRichTextBox textBox)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(textBox.Text);
            if (directoryInfo.Root.Exists && !directoryInfo.Exists)
                directoryInfo.Create();
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                // The missing folder is created just above so the dialog can preselect it, and the
                // text box changes only when the user confirms with OK.
                folderBrowserDialog.SelectedPath = textBox.Text;
                if (folderBrowserDialog.ShowDialog((IWin32Window)this) != DialogResult.OK)
                    return;
                textBox.Text = folderBrowserDialog.SelectedPath;
                textBox.SelectAll();
                textBox.Focus();
            }
        }

        private void txtMusicPath_TextChanged(object sender, EventArgs e)
        {
            // All five path boxes are wired to this handler, so sender decides which box is
            // checked.
            this.CheckFolderIsValid(sender);
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            // Default picks the default language (English), wherever it sorts in the list.
            foreach (PreferencesForm.LangItem langItem in this.cbLanguage.Items)
            {
                if (langItem.Value == "ENG")
                    this.cbLanguage.SelectedItem = langItem;
            }
            // These values only fill the controls; nothing is saved until OK runs btnOk_Click and
            // SaveSyncPath.
            this.ckbUpdate.Checked = true;
            this.txtMusicPath.Text = "/Music";
            this.txtVideoPath.Text = "/Video";
            this.txtPodcastsPath.Text = "/Podcast";
            this.txtTvShowPath.Text = "/TVShows";
            this.txtiTunesUPath.Text = "/iTunesU";
            this.rbinnerCard.Checked = false;
            this.rbExtendCard.Checked = true;
        }

        private void txtMusicPath_Leave(object sender, EventArgs e)
        {
            GTextBox gtextBox = sender as GTextBox;
            if (!string.IsNullOrEmpty(gtextBox.Text))
                return;
            // The switch matches the Name strings set in InitializeComponent; a box whose Name is
            // not listed is left empty.
            switch (gtextBox.Name)
            {
                case "txtMusicPath":
                    this.txtMusicPath.Text = "/Music";
                    break;
                case "txtVideoPath":
                    this.txtVideoPath.Text = "/Video";
                    break;
                case "txtPodcastsPath":
                    this.txtPodcastsPath.Text = "/Podcast";
                    break;
                case "txtTvShowPath":
                    this.txtTvShowPath.Text = "/TVShows";
                    break;
                case "txtiTunesUPath":
                    this.txtiTunesUPath.Text = "/iTunesU";
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, wires OK, Cancel and Default, and attaches the same TextChanged and
        /// Leave handlers to all five path boxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new GButton();
            this.btnCancel = new GButton();
            this.labUpdate = new GGroupBox();
            this.ckbUpdate = new GCheckBox();
            this.tabSettings = new GTabControl();
            this.btnNormal = new GTabPage();
            this.gbLanguage = new GGroupBox();
            this.cbLanguage = new GComboBox();
            this.tsAndroid = new GTabPage();
            this.rbExtendCard = new GRadioButton();
            this.rbinnerCard = new GRadioButton();
            this.labSaveFile = new GLabel();
            this.txtVideoPath = new GTextBox();
            this.txtMusicPath = new GTextBox();
            this.labiTunesU = new GLabel();
            this.labTvShows = new GLabel();
            this.labPodcasts = new GLabel();
            this.labVideo = new GLabel();
            this.labMusic = new GLabel();
            this.labTransferPath = new GLabel();
            this.txtPodcastsPath = new GTextBox();
            this.txtiTunesUPath = new GTextBox();
            this.txtTvShowPath = new GTextBox();
            this.btnDefault = new GButton();
            this.labUpdate.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.btnNormal.SuspendLayout();
            this.gbLanguage.SuspendLayout();
            this.tsAndroid.SuspendLayout();
            this.SuspendLayout();
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.BackgroundSkin = "BlueButton";
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(387, 354);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 31);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(474, 354);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.labUpdate.GControls.Add((GControl)this.ckbUpdate);
            this.labUpdate.Location = new Point(20, 88);
            this.labUpdate.Name = "labUpdate";
            this.labUpdate.Size = new Size(509, 80);
            this.labUpdate.TabIndex = 1;
            this.labUpdate.TabStop = false;
            this.labUpdate.Text = "Auto Detect";
            this.ckbUpdate.AutoSize = true;
            this.ckbUpdate.Location = new Point(27, 32);
            this.ckbUpdate.Name = "ckbUpdate";
            this.ckbUpdate.Size = new Size(185, 21);
            this.ckbUpdate.TabStop = true;
            this.ckbUpdate.Text = "Check for Update Automatically";
            this.tabSettings.GControls.Add((GControl)this.btnNormal);
            this.tabSettings.GControls.Add((GControl)this.tsAndroid);
            this.tabSettings.Location = new Point(12, 6);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Padding = new Point(6, 6);
            this.tabSettings.Size = new Size(545, 335);
            this.tabSettings.TabStop = true;
            this.btnNormal.GControls.Add((GControl)this.labUpdate);
            this.btnNormal.GControls.Add((GControl)this.gbLanguage);
            this.btnNormal.Location = new Point(0, 27);
            this.btnNormal.Name = "btnNormal";
            this.btnNormal.Padding = new Padding(3);
            this.btnNormal.Size = new Size(545, 308);
            this.btnNormal.Text = "General";
            this.gbLanguage.GControls.Add((GControl)this.cbLanguage);
            this.gbLanguage.Location = new Point(20, 18);
            this.gbLanguage.Name = "gbLanguage";
            this.gbLanguage.Size = new Size(509, 55);
            this.gbLanguage.TabStop = false;
            this.gbLanguage.Text = "Language";
            this.cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLanguage.Location = new Point(27, 22);
            this.cbLanguage.MaxDropDownItems = 12;
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new Size(179, 21);
            this.cbLanguage.TabStop = true;
            this.tsAndroid.GControls.Add((GControl)this.rbExtendCard);
            this.tsAndroid.GControls.Add((GControl)this.rbinnerCard);
            this.tsAndroid.GControls.Add((GControl)this.labSaveFile);
            this.tsAndroid.GControls.Add((GControl)this.txtVideoPath);
            this.tsAndroid.GControls.Add((GControl)this.txtMusicPath);
            this.tsAndroid.GControls.Add((GControl)this.labiTunesU);
            this.tsAndroid.GControls.Add((GControl)this.labTvShows);
            this.tsAndroid.GControls.Add((GControl)this.labPodcasts);
            this.tsAndroid.GControls.Add((GControl)this.labVideo);
            this.tsAndroid.GControls.Add((GControl)this.labMusic);
            this.tsAndroid.GControls.Add((GControl)this.labTransferPath);
            this.tsAndroid.GControls.Add((GControl)this.txtPodcastsPath);
            this.tsAndroid.GControls.Add((GControl)this.txtiTunesUPath);
            this.tsAndroid.GControls.Add((GControl)this.txtTvShowPath);
            this.tsAndroid.Location = new Point(0, 27);
            this.tsAndroid.Name = "tsAndroid";
            this.tsAndroid.Padding = new Padding(3);
            this.tsAndroid.Size = new Size(545, 308);
            this.tsAndroid.Text = "Android";
            this.rbExtendCard.AutoSize = true;
            this.rbExtendCard.Location = new Point(41, 80);
            this.rbExtendCard.Name = "rbExtendCard";
            this.rbExtendCard.Size = new Size(214, 22);
            this.rbExtendCard.TabIndex = 23;
            this.rbExtendCard.TabStop = true;
            this.rbExtendCard.Text = "default as external SD card in priority";
            this.rbinnerCard.AutoSize = true;
            this.rbinnerCard.Location = new Point(41, 49);
            this.rbinnerCard.Name = "rbinnerCard";
            this.rbinnerCard.Size = new Size(258, 22);
            this.rbinnerCard.TabIndex = 15;
            this.rbinnerCard.TabStop = true;
            this.rbinnerCard.Text = "Set internal storage to be the default location.";
            this.labSaveFile.AutoSize = true;
            this.labSaveFile.Location = new Point(29, 22);
            this.labSaveFile.Name = "labSaveFile";
            this.labSaveFile.Size = new Size(144, 13);
            this.labSaveFile.TabIndex = 22;
            this.labSaveFile.Text = "Save files to Android device:";
            this.txtVideoPath.Location = new Point(114, 182);
            this.txtVideoPath.Name = "txtVideoPath";
            this.txtVideoPath.Size = new Size(135, 24);
            this.txtVideoPath.TabIndex = 21;
            this.txtVideoPath.TabStop = true;
            this.txtVideoPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
            this.txtVideoPath.Leave += new EventHandler(this.txtMusicPath_Leave);
            this.txtMusicPath.Location = new Point(114, 141);
            this.txtMusicPath.Name = "txtMusicPath";
            this.txtMusicPath.Size = new Size(135, 24);
            this.txtMusicPath.TabIndex = 16;
            this.txtMusicPath.TabStop = true;
            this.txtMusicPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
            this.txtMusicPath.Leave += new EventHandler(this.txtMusicPath_Leave);
            this.labiTunesU.Location = new Point(12, 227);
            this.labiTunesU.Name = "labiTunesU";
            this.labiTunesU.Size = new Size(93, 17);
            this.labiTunesU.TabIndex = 13;
            this.labiTunesU.Text = "iTunes U";
            this.labiTunesU.TextAlign = ContentAlignment.MiddleRight;
            this.labTvShows.Location = new Point(255, 184);
            this.labTvShows.Name = "labTvShows";
            this.labTvShows.Size = new Size(133, 17);
            this.labTvShows.TabIndex = 14;
            this.labTvShows.Text = "TV Shows";
            this.labTvShows.TextAlign = ContentAlignment.MiddleRight;
            this.labPodcasts.Location = new Point(255, 145);
            this.labPodcasts.Name = "labPodcasts";
            this.labPodcasts.Size = new Size(129, 17);
            this.labPodcasts.TabIndex = 19;
            this.labPodcasts.Text = "Podcasts";
            this.labPodcasts.TextAlign = ContentAlignment.MiddleRight;
            this.labVideo.Location = new Point(12, 184);
            this.labVideo.Name = "labVideo";
            this.labVideo.Size = new Size(93, 17);
            this.labVideo.TabIndex = 20;
            this.labVideo.Text = "Video";
            this.labVideo.TextAlign = ContentAlignment.MiddleRight;
            this.labMusic.Location = new Point(12, 145);
            this.labMusic.Name = "labMusic";
            this.labMusic.Size = new Size(93, 17);
            this.labMusic.TabIndex = 17;
            this.labMusic.Text = "Music";
            this.labMusic.TextAlign = ContentAlignment.MiddleRight;
            this.labTransferPath.AutoSize = true;
            this.labTransferPath.Location = new Point(29, 115);
            this.labTransferPath.Name = "labTransferPath";
            this.labTransferPath.Size = new Size(210, 13);
            this.labTransferPath.TabIndex = 18;
            this.labTransferPath.Text = "Default paths for transfer files to Android:";
            this.txtPodcastsPath.Location = new Point(393, 141);
            this.txtPodcastsPath.Name = "txtPodcastsPath";
            this.txtPodcastsPath.Size = new Size(135, 24);
            this.txtPodcastsPath.TabIndex = 27;
            this.txtPodcastsPath.TabStop = true;
            this.txtPodcastsPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
            this.txtPodcastsPath.Leave += new EventHandler(this.txtMusicPath_Leave);
            this.txtiTunesUPath.Location = new Point(114, 223);
            this.txtiTunesUPath.Name = "txtiTunesUPath";
            this.txtiTunesUPath.Size = new Size(135, 24);
            this.txtiTunesUPath.TabIndex = 28;
            this.txtiTunesUPath.TabStop = true;
            this.txtiTunesUPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
            this.txtiTunesUPath.Leave += new EventHandler(this.txtMusicPath_Leave);
            this.txtTvShowPath.Location = new Point(393, 180);
            this.txtTvShowPath.Name = "txtTvShowPath";
            this.txtTvShowPath.Size = new Size(135, 24);
            this.txtTvShowPath.TabIndex = 29;
            this.txtTvShowPath.TabStop = true;
            this.txtTvShowPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
            this.txtTvShowPath.Leave += new EventHandler(this.txtMusicPath_Leave);
            this.btnDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnDefault.Location = new Point(12, 354);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new Size(75, 31);
            this.btnDefault.TabIndex = 5;
            this.btnDefault.Text = "Default";
            this.btnDefault.Click += new EventHandler(this.btnDefault_Click);
            this.AcceptButton = (IButtonControl)this.btnOk;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = (IButtonControl)this.btnCancel;
            this.ClientSize = new Size(571, 390);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add((GControl)this.btnCancel);
            this.GControls.Add((GControl)this.btnOk);
            this.GControls.Add((GControl)this.tabSettings);
            this.GControls.Add((GControl)this.btnDefault);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new EventHandler(this.PreferencesForm_Load);
            this.KeyDown += new KeyEventHandler(this.PreferencesForm_KeyDown);
            this.labUpdate.ResumeLayout(false);
            this.labUpdate.PerformLayout();
            this.tabSettings.ResumeLayout(false);
            this.btnNormal.ResumeLayout(false);
            this.gbLanguage.ResumeLayout(false);
            this.gbLanguage.PerformLayout();
            this.tsAndroid.ResumeLayout(false);
            this.tsAndroid.PerformLayout();
            this.ResumeLayout(false);
        }

        public enum PreferenceTypes
        {
            General = 0,
            Notify = 1,
            Video = 2,
        }

        /// <summary>
        /// Pairs a language id (Value) with its display name (Text); ToString returns Text, so the
        /// combo box shows the display name while btnOk_Click reads Value.
        /// </summary>
        private class LangItem
        {
            private string text;
            private string value;

            public string Text
            {
                get
                {
                    return this.text;
                }
            }

            public string Value
            {
                get
                {
                    return this.value;
                }
            }

            public LangItem(string value, string text)
            {
                this.text = text;
                this.value = value;
            }

            public override string ToString()
            {
                return this.text;
            }
        }
    }
}
