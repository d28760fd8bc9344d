/*
 * Runs a feedback dialog that checks the user's email and description, adds the model and OS
 * version of a connected device, and sends them as mail, with the log file attached if chosen. The
 * wizard moves from the edit page to the sending page, and the send callback then moves it to the
 * success page or the error page. When the dialog loads, a background task writes a small crash
 * dump and uploads it with the log if the reporting tool is present. On the error page, Retry runs
 * the send handler again and Exit shares the OK handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Syromex.AppFramework.Foundation;
using Syromex.CBS;

using TunesGo;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.DumpReport;
using ZALRELIN.Configuration;

using DORLAVIO.Ctrls;

namespace ZALRELIN.UI.Main
{
    public class FeedBackForm : GHostForm
    {
        /// <summary>
        /// Both files sit in the logs folder under the app data path and take the product's name.
        /// The dump path is written by AsyncCollectCrashReport, and the log path is both attached
        /// to the mail and passed to the upload.
        /// </summary>
        private static string logfile = Path.Combine(TunesGo.TGConfig.MyAppDataPath, "logs/" + Application.ProductName + ".log");
        private static string dumpfile = Path.Combine(TunesGo.TGConfig.MyAppDataPath, "logs/" + Application.ProductName + ".dmp");
        /// <summary>
        /// Backing field for FeedbackState; it starts at the enum's default value, so assigning
        /// that default changes nothing.
        /// </summary>
        private FeedBackToCBS.FeedbackState feedbackState;

        private IContainer components;
        private GButton btnSend;
        private GLabel labEmail;
        private GLabel labContent;
        private GEdit txtEmail;
        private GTextBox txtContent;
        private GLabel labAsk1;
        private GWizardControl sendWizard;
        private GWizardPage editPage;
        private GWizardPage sendingPage;
        private GWizardPage succeedPage;
        private GWizardPage errorPage;
        private GButton btnOK;
        private GLabel labSucceed;
        private GLabel labMessageSend;
        private GImage imgWait;
        private GButton btnExit;
        private GButton btnRetry;
        private GLabel labFail;
        private GCheckBox chkLogSend;
        private GLabel lblFeedBackInfo;
        private GLabel gLabel1;

        /// <summary>
        /// Any failure during construction is logged and swallowed, so the caller may get a partly
        /// built form.
        /// </summary>
        public FeedBackForm()
        {
            try
            {
                InitializeComponent();

                // InitializeComponent already selects the edit page, so this line only repeats
                // that choice.
                sendWizard.ActivePage = editPage;
                this.Icon = GetAppIcon();
            }
            catch (Exception e)
            {
                Loger.WriteLine("FeedBackForm", e);
            }
        }

        public FeedBackToCBS.FeedbackState FeedbackState
        {
            get
            {
                return feedbackState;
            }
            set
            {
                if (value != feedbackState)
                {
                    feedbackState = value;

                    // Only the transition into ProductError forces the log attachment on; leaving
                    // that state does not uncheck it.
                    if (feedbackState == FeedBackToCBS.FeedbackState.ProductError)
                    {
                        chkLogSend.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the raw text, while the mail subject uses the trimmed text.
        /// </summary>
        public string Email
        {
            get { return this.txtEmail.Text; }
        }

        /// <summary>
        /// Checks three things in order: email not blank, email shaped like an address, description
        /// not blank. Each failure focuses the field and returns while still on the edit page; for
        /// example, an email of two spaces trims to empty and nothing is sent.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (this.txtEmail.Text.Trim().Length == 0)
            {
                txtEmail.Focus();
                return;
            }

            // The pattern is not anchored, so any text that contains an address-shaped substring
            // passes; the empty case was already rejected above.
            if (txtEmail.Text.Trim().Length > 0 && !System.Text.RegularExpressions.Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                txtEmail.Focus();
                txtEmail.SelectAll();
                // Highlights the invalid address in pink; txtEmail_TextChanged resets it to white
                // on the next edit.
                txtEmail.BackColor = Color.FromArgb(255, 182, 193);
                return;
            }

            if (this.txtContent.Text.Trim().Length == 0)
            {
                txtContent.Focus();
                return;
            }

            // Switches to the sending page before the send starts; Retry on the error page reuses
            // this handler and repeats the validation.
            sendWizard.ActivePage = sendingPage;

            EmailInfo emailInfo = new EmailInfo();

            String model = String.Empty;
            String systems = String.Empty;

            // Device details are read on the UI thread, before the asynchronous send starts.
            if (DeviceManager.Devices.Count > 0)
            {
                IMobileDevice phone = DeviceManager.Devices[0];

                // Prefers the first device that is not disconnected; if all are disconnected, the
                // first device in the list is still reported.
                foreach (IMobileDevice temp in DeviceManager.Devices)
                {
                    if (temp.Connection.Status != DeviceConnectionStatus.Disconnected)
                    {
                        phone = temp;

                        break;
                    }
                }

                // Model and OS version stay empty strings when no device or no device info is
                // available.
                if (phone.DeviceInfo != null)
                {
                    model = phone.DeviceInfo.Model;
                    systems = phone.DeviceInfo.OSVersion;
                }
            }

            emailInfo.From = "app@mail.example";
            emailInfo.To.Add("support@mail.example");
            // The subject carries the user's email so the reply address is visible, since From is
            // fixed.
            emailInfo.Subject = txtEmail.Text.Trim();

            // With description "hi" and no device, the body reads "Content:hi;Phone Model:;Phone
            // Systems:;Product Version:" followed by the application version.
            emailInfo.Body = string.Format("Content:{0};Phone Model:{1};Phone Systems:{2};Product Version:{3}",
                txtContent.Text.Trim(), model, systems, Application.ProductVersion);

            if (chkLogSend.Checked)
            {
                // Attaches the log whenever the box is checked; Load checks it by default, and a
                // ProductError state checks it again.
                emailInfo.Attachments.Add(FileProvider.FromFile(logfile));
            }

            // The callback can arrive off the UI thread, so OnSendCompleted marshals back before
            // switching pages.
            CBSSupportHelper.SendMail(emailInfo, SendMailOptions.SendOnly, new SyncCompletedHandler(OnSendCompleted), null);
        }

        private void OnSendCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Does no work of its own; the page switch happens only in SafeSendCompleted.
            SafeBeginInvoke(new SyncCompletedHandler(SafeSendCompleted), sender, e);
        }

        private void SafeSendCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Any completion that is not a success goes to the error page, where Retry runs
            // btnSend_Click again with the current field values.
            if (e.IsSuccessCompleted)
            {
                ToSucceedPage(null, null);
            }
            else
            {
                ToErrorPage(null, null);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modal dialog; Exit on the error page shares this
            // handler.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 向成功页面切换
        /// </summary>
        private void ToSucceedPage(object sender, EventArgs args)
        {
            // Re-enters itself on the UI thread so the wizard page is only changed there.
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run this method again, and then the caller
                // returns at once.
                EventHandler eh = new EventHandler(ToSucceedPage);
                Invoke(eh);
                return;
            }
            this.sendWizard.ActivePage = this.succeedPage;
        }

        /// <summary>
        /// 向失败页面切换
        /// </summary>
        private void ToErrorPage(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                EventHandler eh = new EventHandler(ToErrorPage);
                Invoke(eh);
                return;
            }
            this.sendWizard.ActivePage = this.errorPage;
        }

        /// <summary>
        /// This fires even while a text box has focus, because KeyPreview is set in
        /// InitializeComponent.
        /// </summary>
        private void FeedBackForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void FeedBackForm_Load(object sender, EventArgs e)
        {
            chkLogSend.Checked = true;

            // The task is started and not awaited; the dialog neither waits for it nor reads its
            // result.
            new AsyncTask(new AsyncTaskWorkCallback(AsyncCollectCrashReport), null).Start();

            // Centers on screen when there is no parent, overriding the CenterParent set in
            // InitializeComponent.
            if (Parent == null)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }

            // Prefills from the logged-on member and overwrites anything typed before Load.
            txtEmail.Text = WAF.LogonMember.Email;
        }

        /// <summary>
        /// Returns true whether or not an upload took place.
        /// </summary>
        public bool AsyncCollectCrashReport(AsyncTask sender, object userState)
        {
            // Runs on a background AsyncTask started from Load, so writing the dump does not block
            // opening the dialog.
            DumpHelper.Write(dumpfile, MiniDumpType.Tiny);

            string dumper = Path.Combine(BaseConfig.AppPath, "CrashReport.exe");
            if (File.Exists(dumper))
            {
                // Runs only when CrashReport.exe sits beside the app; otherwise the dump stays on
                // disk and nothing is uploaded.
                DumpHelper.UploadDumpFile(TGConfig.AppConfig.System.ProductId, Application.ProductVersion, dumper, dumpfile, logfile);
            }

            return true;
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            // Any edit clears the pink highlight set by btnSend_Click.
            txtEmail.BackColor = Color.White;
        }

        /// <summary>
        /// Disposes the designer's component container only when called from Dispose, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds four pages inside one wizard that fills the form. Retry is wired to btnSend_Click
        /// and Exit to btnOK_Click, and the form uses KeyPreview so FeedBackForm_KeyDown sees
        /// Escape.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSend = new GButton();
            this.labEmail = new GLabel();
            this.labContent = new GLabel();
            this.txtEmail = new GEdit();
            this.txtContent = new GTextBox();
            this.labAsk1 = new GLabel();
            this.sendWizard = new GWizardControl();
            this.sendingPage = new GWizardPage();
            this.labMessageSend = new GLabel();
            this.imgWait = new GImage();
            this.editPage = new GWizardPage();
            this.chkLogSend = new GCheckBox();
            this.lblFeedBackInfo = new GLabel();
            this.succeedPage = new GWizardPage();
            this.btnOK = new GButton();
            this.labSucceed = new GLabel();
            this.errorPage = new GWizardPage();
            this.btnExit = new GButton();
            this.btnRetry = new GButton();
            this.labFail = new GLabel();
            this.gLabel1 = new GLabel();
            ((ISupportInitialize)(this.sendWizard)).BeginInit();
            this.sendWizard.SuspendLayout();
            this.sendingPage.SuspendLayout();
            ((ISupportInitialize)(this.imgWait)).BeginInit();
            this.editPage.SuspendLayout();
            this.succeedPage.SuspendLayout();
            this.errorPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSend.Location = new Point(451, 331);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(100, 31);
            this.btnSend.TabIndex = 3;
            this.btnSend.Text = "Submit";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // labEmail
            // 
            this.labEmail.AutoSize = true;
            this.labEmail.Location = new Point(15, 57);
            this.labEmail.Name = "labEmail";
            this.labEmail.Size = new Size(35, 13);
            this.labEmail.Text = "Email:";
            // 
            // labContent
            // 
            this.labContent.AutoSize = true;
            this.labContent.Location = new Point(15, 105);
            this.labContent.Name = "labContent";
            this.labContent.Size = new Size(64, 13);
            this.labContent.Text = "Description:";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new Point(17, 73);
            this.txtEmail.MaxLength = 100;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.PlaceHolderText = "Please enter your email address, we will contact you via email.";
            this.txtEmail.Size = new Size(530, 24);
            this.txtEmail.TabStop = true;
            this.txtEmail.TextChanged += new EventHandler(this.txtEmail_TextChanged);
            // 
            // txtContent
            // 
            this.txtContent.AutoSize = false;
            this.txtContent.Location = new Point(17, 120);
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.PlaceHolderText = "Type your questions and suggestions here";
            this.txtContent.ScrollBars = RichTextBoxScrollBars.Both;
            this.txtContent.Size = new Size(530, 189);
            this.txtContent.TabIndex = 1;
            this.txtContent.TabStop = true;
            // 
            // labAsk1
            // 
            this.labAsk1.AutoSize = true;
            this.labAsk1.ForeColor = Color.Red;
            this.labAsk1.Location = new Point(548, 78);
            this.labAsk1.Name = "labAsk1";
            this.labAsk1.Size = new Size(13, 13);
            this.labAsk1.Text = "*";
            // 
            // sendWizard
            // 
            this.sendWizard.ActivePage = this.editPage;
            this.sendWizard.Dock = DockStyle.Fill;
            this.sendWizard.Location = new Point(0, 0);
            this.sendWizard.Name = "sendWizard";
            this.sendWizard.Pages.Add(this.editPage);
            this.sendWizard.Pages.Add(this.sendingPage);
            this.sendWizard.Pages.Add(this.succeedPage);
            this.sendWizard.Pages.Add(this.errorPage);
            this.sendWizard.Size = new Size(563, 374);
            this.sendWizard.TabStop = true;
            // 
            // sendingPage
            // 
            this.sendingPage.GControls.Add(this.labMessageSend);
            this.sendingPage.GControls.Add(this.imgWait);
            this.sendingPage.Location = new Point(0, 0);
            this.sendingPage.Name = "sendingPage";
            this.sendingPage.Size = new Size(563, 374);
            this.sendingPage.TabStop = false;
            // 
            // labMessageSend
            // 
            this.labMessageSend.AutoHeight = true;
            this.labMessageSend.Font = new Font("Tahoma", 10.5F);
            this.labMessageSend.Location = new Point(-3, 104);
            this.labMessageSend.Name = "labMessageSend";
            this.labMessageSend.Size = new Size(577, 17);
            this.labMessageSend.Text = "Message Sending...";
            this.labMessageSend.TextAlign = ContentAlignment.TopCenter;
            // 
            // imgWait
            // 
            this.imgWait.Anchor = AnchorStyles.None;
            this.imgWait.Location = new Point(223, 140);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new Size(116, 116);
            this.imgWait.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgWait.SkinName = "LoadingAnimate";
            // 
            // editPage
            // 
            this.editPage.GControls.Add(this.labContent);
            this.editPage.GControls.Add(this.txtContent);
            this.editPage.GControls.Add(this.btnSend);
            this.editPage.GControls.Add(this.labEmail);
            this.editPage.GControls.Add(this.labAsk1);
            this.editPage.GControls.Add(this.txtEmail);
            this.editPage.GControls.Add(this.chkLogSend);
            this.editPage.GControls.Add(this.lblFeedBackInfo);
            this.editPage.GControls.Add(this.gLabel1);
            this.editPage.Location = new Point(0, 0);
            this.editPage.Name = "editPage";
            this.editPage.Size = new Size(563, 374);
            this.editPage.TabStop = false;
            // 
            // chkLogSend
            // 
            this.chkLogSend.AutoSize = true;
            this.chkLogSend.Location = new Point(17, 315);
            this.chkLogSend.Name = "chkLogSend";
            this.chkLogSend.Size = new Size(298, 17);
            this.chkLogSend.TabIndex = 2;
            this.chkLogSend.TabStop = true;
            this.chkLogSend.Text = "Send the log file to help us better analyze your question ";
            // 
            // lblFeedBackInfo
            // 
            this.lblFeedBackInfo.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.lblFeedBackInfo.Location = new Point(14, 18);
            this.lblFeedBackInfo.Name = "lblFeedBackInfo";
            this.lblFeedBackInfo.Size = new Size(535, 38);
            this.lblFeedBackInfo.Text = "Give us your comment about the program, or contact us for technical support.  ";
            // 
            // succeedPage
            // 
            this.succeedPage.GControls.Add(this.btnOK);
            this.succeedPage.GControls.Add(this.labSucceed);
            this.succeedPage.Location = new Point(0, 0);
            this.succeedPage.Name = "succeedPage";
            this.succeedPage.Size = new Size(563, 374);
            this.succeedPage.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Font = new Font("Tahoma", 10.5F);
            this.btnOK.Location = new Point(223, 317);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(116, 31);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // labSucceed
            // 
            this.labSucceed.AutoHeight = true;
            this.labSucceed.Font = new Font("Tahoma", 10.5F);
            this.labSucceed.Location = new Point(0, 126);
            this.labSucceed.Name = "labSucceed";
            this.labSucceed.Size = new Size(563, 17);
            this.labSucceed.Text = "Sending Succeed! Thanks for your support!";
            this.labSucceed.TextAlign = ContentAlignment.TopCenter;
            // 
            // errorPage
            // 
            this.errorPage.GControls.Add(this.btnExit);
            this.errorPage.GControls.Add(this.btnRetry);
            this.errorPage.GControls.Add(this.labFail);
            this.errorPage.Location = new Point(0, 0);
            this.errorPage.Name = "errorPage";
            this.errorPage.Size = new Size(563, 374);
            this.errorPage.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.Location = new Point(284, 317);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(84, 31);
            this.btnExit.TabIndex = 1;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.Location = new Point(194, 317);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new Size(84, 31);
            this.btnRetry.Text = "Retry";
            this.btnRetry.Click += new EventHandler(this.btnSend_Click);
            // 
            // labFail
            // 
            this.labFail.AutoHeight = true;
            this.labFail.Font = new Font("Tahoma", 10.5F);
            this.labFail.Location = new Point(-3, 139);
            this.labFail.Name = "labFail";
            this.labFail.Size = new Size(577, 17);
            this.labFail.Text = "Sending Failed!";
            this.labFail.TextAlign = ContentAlignment.TopCenter;
            // 
            // gLabel1
            // 
            this.gLabel1.AutoSize = true;
            this.gLabel1.ForeColor = Color.Red;
            this.gLabel1.Location = new Point(547, 120);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new Size(13, 13);
            this.gLabel1.TabIndex = 4;
            this.gLabel1.Text = "*";
            // 
            // FeedBackForm
            // 
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(563, 374);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.sendWizard);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FeedBackForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.Load += new EventHandler(this.FeedBackForm_Load);
            this.KeyDown += new KeyEventHandler(this.FeedBackForm_KeyDown);
            ((ISupportInitialize)(this.sendWizard)).EndInit();
            this.sendWizard.ResumeLayout(false);
            this.sendingPage.ResumeLayout(false);
            this.sendingPage.PerformLayout();
            ((ISupportInitialize)(this.imgWait)).EndInit();
            this.editPage.ResumeLayout(false);
            this.editPage.PerformLayout();
            this.succeedPage.ResumeLayout(false);
            this.errorPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
