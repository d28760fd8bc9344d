/*
 * Drives the live-update window: it asks an update server about a newer version, shows a
 * release-notes page with Update or Buy buttons, and downloads the installer. A finished download
 * is recorded in a downloaded-update section of the LiveUpdate ini, and the installer runs after
 * every open form closes. Control starts at CheckUpdate, goes through LiveUpdateMgr's callback to
 * OnGetUpdate and OnCheckResponse, which picks one of three wizard pages. It continues through
 * DownloadUpdate and OnDownloadFileComplete to SetUpdate, then to OnApplicationExit. On the next
 * check, a cached installer newer than the running version is reused through VirtualDownload
 * instead of being downloaded again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using TunesGo;


namespace Syromex.LiveUpdate
{
    public class UpdateMainForm : GHostForm
    {
        /// <summary>
        /// The manager is created before the designer code runs, so Dispose can always call Abort
        /// on it; the checking page is active until a server response picks another page.
        /// </summary>
        public UpdateMainForm()
	    {
            liveUpdateMgr = new LiveUpdateMgr();
            InitializeComponent();
            this.Icon = GetAppIcon();
            pageControl.ActivePage = checkingPage;
	    }
        bool downLoading = false;
        internal LiveUpdateMgr liveUpdateMgr;
        CheckUpdateMethod checkUpdateMethod;
        /// <summary>
        /// Localized progress text and its "{0} of {1}" size format, cached by DownloadUpdate for
        /// use by the progress handlers and VirtualDownload.
        /// </summary>
        string saveDownLoadingText;
        string saveDownLoadingPercent;
        string newEmail;
        /// <summary>
        /// Set by CheckUpdate only when the ini records a downloaded version newer than the running
        /// one and its setup file still exists on disk.
        /// </summary>
        bool checkFileEx;
        /// <summary>
        /// Installer path kept by SetUpdate until the application exits, when SetupUpdateFile
        /// launches it.
        /// </summary>
        string updateFileName;
        private IContainer components;
        private GWizardControl pageControl;
        private GWizardPage checkingPage;
        private GWizardPage InforPage;
        private GWizardPage whatsNewPage;
        private GPanel whatsNewPanel;
        private GButton btnClose;
        private GLabel lblInformation;
        private GButton btnBuy;
        private GButton btnClose1;
        private GProgressBar progressBar;
        private GLabel lblProgressMsg;
        private GButton btnSetUp;
        private GCheckBox btnVersion;
        private GButton btnCancel;
        string scontent = string.Empty;
        protected override void Dispose(bool disposing)
        {
            // Aborting first stops any running check or download before the controls it reports to
            // are disposed.
            this.liveUpdateMgr.Abort();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);            
        }

        /// <summary>
        /// Needs liveUpdateMgr.UpdateResponse to be filled in by an earlier CheckUpdate, and does
        /// nothing when the response has neither a full nor a trial installer URL.
        /// </summary>
        public void DownloadUpdate()
        {
            if(!string.IsNullOrEmpty(this.liveUpdateMgr.UpdateResponse.ExeUrl) ||
                !string.IsNullOrEmpty(this.liveUpdateMgr.UpdateResponse.ExeTrialUrl))
            {
                this.saveDownLoadingText = ML.GetText("INF_UpdateDownloading","Downloading update, please wait...");
                this.saveDownLoadingPercent = ML.GetText("INF_DownloadingPercent", "(downloaded {0:s}, total {1:s})");
                this.lblProgressMsg.Text = saveDownLoadingText;
               if(this.checkFileEx)
                {
                    // Reuses the cached installer when the server's newest version is not above
                    // the stored one. For example, server "2.1" against stored "2.1" compares to
                    // 0, so no download happens.
                    if (CompareVersionStr(this.liveUpdateMgr.UpdateResponse.NewestVersion, LiveUpdate.iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SVersion, string.Empty)) <= 0)
                    {
                        VirtualDownload();
                        return;
                    }
                }
                this.liveUpdateMgr.DownloadUpdateFile(new DownloadProgressChangedEventHandler(OnDownloadProgressChanged), new AsyncCompletedEventHandler(OnDownloadFileComplete));
            }
        }

        /// <summary>
        /// Compares dotted versions part by part, padding the shorter one with "0". Parts that both
        /// parse as numbers compare numerically, so "1.2" against "1.10" compares 2 with 10 and
        /// returns negative, and "1.2" equals "1.2.0". Any non-numeric pair falls back to a string
        /// comparison.
        /// </summary>
        private static int CompareVersionStr(string a, string b)
        {
            string[] pa = a.Split('.');
            string[] pb = b.Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); ++i)
            {
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                long na, nb;
                int c = (long.TryParse(sa, out na) && long.TryParse(sb, out nb)) ? na.CompareTo(nb) : sa.CompareTo(sb);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }

        /// <summary>
        /// Plays the progress bar from 0 to 100 in one pass over the cached installer's size. With
        /// a 50 MB file, step 40 shows 20 MB of 50 MB. It then offers installation exactly as a
        /// real download would.
        /// </summary>
        private void VirtualDownload()
        {
            string exeFile = LiveUpdate.iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SSetupFile, string.Empty);
            FileInfo fileInfo = new FileInfo(exeFile);

            for (int i = 0; i <= 100; ++i)
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.lblProgressMsg.Text = saveDownLoadingText + string.Format(saveDownLoadingPercent, Global.GetFileSizeStr(i*fileInfo.Length/100), Global.GetFileSizeStr(fileInfo.Length));
                this.progressBar.Value = i;
            }
            this.SetUpdate(exeFile);
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // A zero percentage leaves the designer's marquee style in place, so the bar only
            // switches to blocks and byte counts once real progress arrives.
            if(e.ProgressPercentage > 0)
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.lblProgressMsg.Text = saveDownLoadingText + string.Format(saveDownLoadingPercent, Global.GetFileSizeStr(e.BytesReceived), Global.GetFileSizeStr(e.TotalBytesToReceive));                
            }
            this.progressBar.Value = e.ProgressPercentage;
        }

        private void OnDownloadFileComplete(Object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // On cancellation the form closes and the partial file is deleted, so no
                // half-written installer is left to be reused later.
                if (e.Cancelled)
                {
                    this.Close();
                    if (File.Exists(this.liveUpdateMgr.FileName))
                    { File.Delete(this.liveUpdateMgr.FileName); }
                    return;
                }

                // A bar short of 100 counts as a failure even when no error is reported.
                if (progressBar.Value != 100 || e.Error != null)
                {
                    DORLAVIO.Ctrls.MsgBox.ShowInfo(ML.GetText("INF_DownloadUpdateFileFail", "Failed to download file.Please check if the Internet connection is correct."));
                    this.Close();
                    if (File.Exists(this.liveUpdateMgr.FileName))
                    { File.Delete(this.liveUpdateMgr.FileName); }
                }
                else
                {
                    // These keys record the finished download: email, registration data, version
                    // and setup path. CheckUpdate and VirtualDownload read the version and path
                    // back on later runs.
                    LiveUpdate.iniConfig.WriteValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SEmail, this.newEmail);
                    LiveUpdate.iniConfig.WriteValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SRegkeyCode, this.liveUpdateMgr.UpdateResponse.RegKeyCode);
                    LiveUpdate.iniConfig.WriteValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SRegConfirmUrl, this.liveUpdateMgr.UpdateResponse.Confirm);
                    LiveUpdate.iniConfig.WriteValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SVersion, this.liveUpdateMgr.UpdateResponse.NewestVersion);
                    LiveUpdate.iniConfig.WriteBool(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SAutoInstall, false);
                    LiveUpdate.iniConfig.WriteValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SSetupFile, this.liveUpdateMgr.FileName);
                    SetUpdate(this.liveUpdateMgr.FileName);
                }
            }
            catch (Exception e1)
            {
                // Exceptions here are only traced; the form keeps whatever page and state it had.
                Trace.WriteLine(e1.Message);
            }
        }

        public void CheckUpdate(CheckUpdateMethod method, string productId, string version, string email)
        {
            this.downLoading = false;
            this.checkUpdateMethod = method;
            // Without an ini file the method returns quietly; neither the error box nor Close is
            // reached.
            if (string.IsNullOrEmpty(LiveUpdate.iniConfig.FileName))
            {
                return;
            }

            // An empty stored version compares below any numeric current version, so checkFileEx
            // stays false when nothing has been downloaded.
            if (CompareVersionStr(LiveUpdate.iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SVersion, string.Empty), version) > 0)
            {
                string exeFile = LiveUpdate.iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SSetupFile, string.Empty);
                if (!string.IsNullOrEmpty(exeFile) && System.IO.File.Exists(exeFile))
                {
                    this.checkFileEx = true;
                }
            }

            string url = GetUpdateUrl();
            if (!string.IsNullOrEmpty(url))
            {
                this.newEmail = email;
                lblInformation.Text = ML.GetText("INF_UpdateConnectServer", "Checking new version.");
                // The configured URL is a format string; {0}, {1} and {2} receive the product id,
                // version and email, in that order.
                url = string.Format(url, productId, version, email);
                this.liveUpdateMgr.CheckUpdate(url, new LiveUpdateMgr.LiveUpdateDoneHandler(OnGetUpdate));
            }
            else
            {
                 DORLAVIO.Ctrls.MsgBox.ShowError(ML.GetText("INF_LiveUpdateConfigInvalid", "The LiveUpdate.ini config file is incorrect."));
                 this.Close();
            }
        }
        /// <summary>
        /// Reads the URL from the HTTP section and falls back to the system section. It returns
        /// null when no ini file is set, and an empty string when neither key holds a value.
        /// </summary>
        private string GetUpdateUrl()
        {
            if (string.IsNullOrEmpty(LiveUpdate.iniConfig.FileName))
            { return null; }
            string url = LiveUpdate.iniConfig.ReadValue(UpdateConsts.SHttpSec, UpdateConsts.SUpdateUrl, string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                url = LiveUpdate.iniConfig.ReadValue(UpdateConsts.SSystemSec, UpdateConsts.SUpdateUrl, string.Empty);
            }
            return url;
        }

        private void SetUpdate(string fileName)
        {
            // Choosing Cancel leaves the ini entries written by OnDownloadFileComplete in place,
            // so a later CheckUpdate can offer the same file again through VirtualDownload.
            if (DORLAVIO.Ctrls.MsgBox.Show(ML.GetText("INF_DownCompleted", "Download completed.However,the program is running.Please click OK to terminate the program and install the new version.Click Cancel to install it next time."), MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                this.updateFileName = fileName;
                Application.ApplicationExit += new EventHandler(OnApplicationExit);
                // OpenForms is copied to an array first, because closing a form removes it from
                // that collection while the loop would still be walking it.
                Form[] binding = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(binding, 0);
                foreach (Form f in binding)
                {
                    f.Close();
                }
            }
        }
        
        private void OnApplicationExit(object sender, EventArgs e)
        {
            SetupUpdateFile();
        }

        private void SetupUpdateFile()
        {
            try
            {
                if (File.Exists(this.updateFileName))
                {
                    // With a null destination and the delay-until-reboot flag, the installer file
                    // is scheduled for deletion at the next reboot. It still exists now, so the
                    // Process.Start below can run it.
                    Win32NativeMethods.MoveFileEx(this.updateFileName, null, Win32NativeMethods.MOVEFILE_DELAY_UNTIL_REBOOT);
                    // The installer gets the active language id and the running executable's
                    // folder as its target directory.
                    string strArg = string.Format("/SP- /SILENT /LiveUpdate /LANG={0} /DIR=\"{1:s}\"", ML.ActiveLanguageId, Path.GetDirectoryName(Application.ExecutablePath));
                    Process.Start(this.updateFileName, strArg);
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("SetupUpdateFile:" + e.ToString());
            }
        }

        /// <summary>
        /// This callback comes from LiveUpdateMgr. A success is passed to the main form's
        /// SafeInvoke so OnCheckResponse touches controls on the UI thread. A failure hides the
        /// progress bar, which lets the close button skip its cancel prompt.
        /// </summary>
        public void OnGetUpdate(object sender, bool exception, UpdateResponse response)
        {
            if (exception)
            {
                lblProgressMsg.Text =  ML.GetText("INF_UpdateFaildToDownloadXML", "Update failed.Please check if the Internet connection is correct.");
                this.progressBar.Visible = false;
                btnClose1.Text = "OK";
            }
            else
            {
                TunesGo.Program.MainForm.SafeInvoke(new System.Threading.WaitCallback(this.OnCheckResponse), new object[] { response });
            }
        }
        private void OnCheckResponse(object state)
        {
            UpdateResponse response = (UpdateResponse)state;
            // Update Now is enabled when either installer URL is present, even if a later branch
            // hides it.
            this.btnSetUp.Enabled = (!string.IsNullOrEmpty(response.ExeUrl) || (!string.IsNullOrEmpty(response.ExeTrialUrl)));                        
            // Automatic checks return with no page change when the user has chosen Ignore Update
            // before, or when the server lists no versions. Only automatic checks show the ignore
            // checkbox.
            if (this.CheckUpdateMethod == CheckUpdateMethod.AutoMethod)
            {
                if (LiveUpdate.iniConfig.ReadBool(UpdateConsts.SSystemSec, UpdateConsts.SSkipCheck, false))
                {
                    return;
                }
                this.btnVersion.Visible = true;
                if (response.VersionList.Count == 0)
                {
                    return;
                }
            }
            // When a buy URL exists and an installer exists too, Buy takes Cancel's place next to
            // Update Now; without an installer, Update Now is hidden and only Buy is offered.
            if (!string.IsNullOrEmpty(response.BuyUrl))
            {
                this.btnBuy.Visible = true;
                this.btnBuy.Enabled = true;   
                if (!string.IsNullOrEmpty(response.ExeTrialUrl) || !string.IsNullOrEmpty(response.ExeUrl))
                {
                    this.btnBuy.Bounds = this.btnCancel.Bounds;
                    this.btnCancel.Hide();      
                }
                else
                { this.btnSetUp.Visible = false; }
                scontent = response.WhatsNewHtml;               
                initWebContrl(scontent);
                pageControl.ActivePage = whatsNewPage;
                return;
            }          
            // The installer-only case shows the release notes with Update Now and no Buy button.
            if (!string.IsNullOrEmpty(response.ExeUrl)
                || !string.IsNullOrEmpty(response.ExeTrialUrl))
            {
                this.btnSetUp.Enabled = true;
                this.btnSetUp.Visible = true;
                this.btnBuy.Visible = false;                
                scontent = response.WhatsNewHtml;
                initWebContrl(scontent);
                pageControl.ActivePage = whatsNewPage;
                Show();
                return;
            }
            try
            {
                // Reached when the response has no buy URL and no installer, which means the
                // running version is current.
                this.UIProgressBar();
            }
            catch (Exception ex) { Trace.WriteLine("Live update.CheckResponse" + ex.Message); }
        }
        #region  web
        private void initWebContrl(string sContent)
        {
            // The browser is built through the form's SafeInvoke so it is created on the form's
            // own thread, and it fills the notes panel above the button row.
            base.SafeInvoke(new MethodInvoker(delegate()
            {                
                var gWebBrowser = new DORLAVIO.Ctrls.GWebBrowser();
                gWebBrowser.DocumentText = sContent;
                gWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
                whatsNewPanel.Controls.Add(gWebBrowser);              
            }));            
        }
        #endregion

        /// <summary>
        /// Shows the form on the info page with the no-update message.
        /// </summary>
        public void UIProgressBar()
        {
            this.Show();
            lblInformation.Text = ML.GetText("INF_UpdateLastVersion","You have the latest version now. No update is available at this times.");
            pageControl.ActivePage = InforPage;
        }

        public bool DownLoading
        {
            get { return downLoading; }
        }

        public CheckUpdateMethod CheckUpdateMethod
        {
            get { return checkUpdateMethod; }
        }
        #region Events

        private void btnSetUp_Click(object sender, EventArgs e)
        {
            pageControl.ActivePage = checkingPage;
            DownloadUpdate();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            if(!string.IsNullOrEmpty(this.liveUpdateMgr.UpdateResponse.BuyUrl))
            {
                TunesGo.Global.OpenUrl(this.liveUpdateMgr.UpdateResponse.BuyUrl, false);
            }
        }

        private void btnCloseDownload_Click(object sender, EventArgs e)
        {
            // A hidden progress bar means the check already failed, so the button closes the form
            // without asking.
            if(!this.progressBar.Visible)
            {
                Close();
                return;
            }
            if(DORLAVIO.Ctrls.MsgBox.Show(ML.GetText("INF_Areyousurecancel","Are you sure to cancel?"),MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Abort runs before Close so the cancelled download reaches OnDownloadFileComplete
                // and the partial file is removed.
                this.liveUpdateMgr.Abort();
                Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void UpdateMainForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        #endregion

        private void UpdateMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a ticked box is written; unticking never resets the skip flag that
            // OnCheckResponse reads on automatic checks.
            if (this.btnVersion.Checked)
            {
                LiveUpdate.iniConfig.WriteBool(UpdateConsts.SSystemSec, UpdateConsts.SSkipCheck, true);
            }
        }

        private void UpdateMainForm_Shown(object sender, EventArgs e)
        {

        }

        #region Designer

        /// <summary>
        /// btnBuy and btnSetUp share one location, and OnCheckResponse decides which is visible.
        /// The notes page's bottom padding of 48 keeps the docked notes panel clear of the button
        /// row.
        /// </summary>
        private void InitializeComponent()
        {
            this.pageControl = new GWizardControl();
            this.whatsNewPage = new GWizardPage();
            this.btnBuy = new GButton();
            this.btnSetUp = new GButton();
            this.btnCancel = new GButton();
            this.btnVersion = new GCheckBox();
            this.whatsNewPanel = new GPanel();
            this.checkingPage = new GWizardPage();
            this.btnClose1 = new GButton();
            this.progressBar = new GProgressBar();
            this.lblProgressMsg = new GLabel();
            this.InforPage = new GWizardPage();
            this.btnClose = new GButton();
            this.lblInformation = new GLabel();
            ((ISupportInitialize)(this.pageControl)).BeginInit();
            this.pageControl.SuspendLayout();
            this.whatsNewPage.SuspendLayout();
            this.checkingPage.SuspendLayout();
            this.InforPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageControl
            // 
            this.pageControl.ActivePage = this.checkingPage;
            this.pageControl.Dock = DockStyle.Fill;
            this.pageControl.Location = new Point(0, 0);
            this.pageControl.Name = "pageControl";
            this.pageControl.Pages.Add(this.checkingPage);
            this.pageControl.Pages.Add(this.InforPage);
            this.pageControl.Pages.Add(this.whatsNewPage);
            this.pageControl.Size = new Size(524, 382);
            this.pageControl.TabStop = true;
            // 
            // whatsNewPage
            // 
            this.whatsNewPage.GControls.Add(this.btnBuy);
            this.whatsNewPage.GControls.Add(this.btnSetUp);
            this.whatsNewPage.GControls.Add(this.btnCancel);
            this.whatsNewPage.GControls.Add(this.btnVersion);
            this.whatsNewPage.GControls.Add(this.whatsNewPanel);
            this.whatsNewPage.Location = new Point(0, 0);
            this.whatsNewPage.Name = "whatsNewPage";
            this.whatsNewPage.Padding = new Padding(0, 0, 0, 48);
            this.whatsNewPage.Size = new Size(524, 382);
            this.whatsNewPage.TabStop = false;
            // 
            // btnBuy
            // 
            this.btnBuy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBuy.BackgroundSkin = "BuyButton";
            this.btnBuy.GlyphSkin = "BuyImage";
            this.btnBuy.Location = new Point(215, 345);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Size = new Size(144, 31);
            this.btnBuy.TabIndex = 3;
            this.btnBuy.Text = "Buy";
            this.btnBuy.Click += new EventHandler(this.btnBuy_Click);
            // 
            // btnSetUp
            // 
            this.btnSetUp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSetUp.Location = new Point(215, 345);
            this.btnSetUp.Name = "btnSetUp";
            this.btnSetUp.Size = new Size(144, 31);
            this.btnSetUp.TabIndex = 2;
            this.btnSetUp.Text = "Update Now";
            this.btnSetUp.Click += new EventHandler(this.btnSetUp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Location = new Point(368, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(144, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnVersion
            // 
            this.btnVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnVersion.AutoEllipsis = true;
            this.btnVersion.Location = new Point(12, 345);
            this.btnVersion.Name = "btnVersion";
            this.btnVersion.Size = new Size(181, 25);
            this.btnVersion.TabIndex = 1;
            this.btnVersion.TabStop = true;
            this.btnVersion.Text = "Ignore Update";
            this.btnVersion.Visible = false;
            // 
            // whatsNewPanel
            // 
            this.whatsNewPanel.Dock = DockStyle.Fill;
            this.whatsNewPanel.Location = new Point(0, 0);
            this.whatsNewPanel.Name = "whatsNewPanel";
            this.whatsNewPanel.Size = new Size(524, 334);
            // 
            // checkingPage
            // 
            this.checkingPage.GControls.Add(this.btnClose1);
            this.checkingPage.GControls.Add(this.progressBar);
            this.checkingPage.GControls.Add(this.lblProgressMsg);
            this.checkingPage.Location = new Point(0, 0);
            this.checkingPage.Name = "checkingPage";
            this.checkingPage.Size = new Size(524, 382);
            this.checkingPage.TabStop = false;
            // 
            // btnClose1
            // 
            this.btnClose1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose1.Location = new Point(414, 347);
            this.btnClose1.Name = "btnClose1";
            this.btnClose1.Size = new Size(98, 31);
            this.btnClose1.TabIndex = 1;
            this.btnClose1.Text = "Cancel";
            this.btnClose1.Click += new EventHandler(this.btnCloseDownload_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(23, 75);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(473, 15);
            this.progressBar.SkinName = "";
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabStop = false;
            // 
            // lblProgressMsg
            // 
            this.lblProgressMsg.AutoHeight = true;
            this.lblProgressMsg.AutoSize = true;
            this.lblProgressMsg.BackColor = Color.Transparent;
            this.lblProgressMsg.Location = new Point(20, 47);
            this.lblProgressMsg.Name = "lblProgressMsg";
            this.lblProgressMsg.Size = new Size(476, 13);
            this.lblProgressMsg.Text = "Checking new version.";
            // 
            // InforPage
            // 
            this.InforPage.GControls.Add(this.btnClose);
            this.InforPage.GControls.Add(this.lblInformation);
            this.InforPage.Location = new Point(0, 0);
            this.InforPage.Name = "InforPage";
            this.InforPage.Size = new Size(524, 382);
            this.InforPage.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(422, 347);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 31);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // lblInformation
            // 
            this.lblInformation.Font = new Font("Tahoma", 9F);
            this.lblInformation.Location = new Point(12, 27);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new Size(500, 268);
            // 
            // UpdateMainForm
            // 
            this.AppearTransition.AnimateType = DORLAVIO.Forms.WindowAnimateType.None;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(524, 382);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.pageControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateMainForm";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.SkinName = "SkinForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Live Update";
            this.FormClosed += new FormClosedEventHandler(this.UpdateMainForm_FormClosed);
            this.Shown += new EventHandler(this.UpdateMainForm_Shown);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.UpdateMainForm_PreviewKeyDown);
            ((ISupportInitialize)(this.pageControl)).EndInit();
            this.pageControl.ResumeLayout(false);
            this.whatsNewPage.ResumeLayout(false);
            this.whatsNewPage.PerformLayout();
            this.checkingPage.ResumeLayout(false);
            this.checkingPage.PerformLayout();
            this.InforPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
    
}
