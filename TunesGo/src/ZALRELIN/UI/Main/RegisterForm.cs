/*
 * Shows a modal licence dialog with three wizard pages: key entry, a buy page that compares trial
 * and purchased features for each platform, and a second comparison page. The constructor picks
 * the starting page and reads the iOS and Android authorization to swap purchased icons with trial
 * counts. OnLoad then fills the header, static texts and counts, and builds a 20 s timeout timer.
 * A register click runs a local key check and starts an online check; the service reply or the
 * timer tick leads to one completion routine, which checks the key locally again and stores it.
 * The buy, login and trial buttons close the dialog with OK and leave ShowWAFBuyForm or
 * ShowWAFLoginForm for the caller to read, while RegisterSucceed and IsRegisterFormChecking are
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;
using Syromex.CBS;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using Global = TunesGo.Global;
using MsgBox = DORLAVIO.Ctrls.MsgBox;

namespace ZALRELIN.UI.Main
{
    /// <summary>
    /// Control fields are assigned only inside InitializeComponent, so the constructor calls it
    /// before it touches any control. The three static maps are filled once and only read
    /// afterwards, so every instance shares the same lookups.
    /// </summary>
    public class RegisterForm : GHostForm
    {
        /// <summary>
        /// Maps a module key to the resource id of its trial-limit header. The Android keys reuse
        /// the iOS resource ids, so both platforms show the same wording. Every id used here needs
        /// an entry in defaultTitleMap, because initHanderTitle looks up the fallback text through
        /// this map.
        /// </summary>
        private static readonly Dictionary<string, string> limtModuleMap = new Dictionary<string, string>
        {
            {"Photo", "INF_PhototransferTrail"},
            {"Media", "INF_MusicTransferTrail"},
            {"Video", "INF_VideoTransferTrail"},
            {"Information", "INF_ContactSmSTransferTrail"},
            {"FixMusic", "INF_FixID3Trail"},
            {"App", "INF_AppManageTrail"},
            {"PhoneTransfer","INF_CopytoOtherDeviceTrail" },
            {"gifMaker", "INF_TrailMainTitle"},
            {"IpodRepair" , "INF_IpodRepairTril"},
            {"Root" , "INF_OneRootTrail"},
            {"BackupRestore" , "INF_BackupRestoreTrail" },
            {"FixiOSiPod" , "INF_FixiOSiPodTrail" },
            {"AndroidPhoto", "INF_PhototransferTrail"},
            {"AndroidMedia", "INF_MusicTransferTrail"},
            {"AndroidVideo", "INF_VideoTransferTrail"},
            {"AndroidInformation", "INF_ContactSmSTransferTrail"},
            {"AndroidFixMusic", "INF_FixID3Trail"},
            {"AndroidApp", "INF_AppManageTrail"},
            {"AndroidPhoneTransfer","INF_CopytoOtherDeviceTrail" },
            {"AndroidgifMaker", "INF_TrailMainTitle"},
            {"AndroidIpodRepair" , "INF_IpodRepairTril"},
            {"AndroidRoot" , "INF_OneRootTrail"},
            {"AndroidBackupRestore" , "INF_BackupRestoreTrail" },
            {"AndroidFixiOSiPod" , "INF_FixiOSiPodTrail" },
            {"RingtoneMaker" , "INF_RingtoneMakerTrial" },
        };

        /// <summary>
        /// Header shown once a module has 0 uses left. It needs the same keys as limtModuleMap,
        /// because initHanderTitle indexes both maps with the same key.
        /// </summary>
        private static readonly Dictionary<string, string> limtPastModuleMap = new Dictionary<string, string>
        {
            {"Photo", "INF_RegisteExportPhotosPast"},
            {"Media", "INF_RegisteExportSongsPast"},
            {"Video", "INF_RegisteExportVideosPast"},
            {"Information", "INF_RegisteBackupMessagePast"},
            {"FixMusic", "INF_RegisteFixSongsPast"},
            {"App", "INF_AppManageTrail"},
            {"PhoneTransfer","INF_CopytoOtherDeviceTrail"},
            {"gifMaker", "INF_TrailMainTitle"},
            {"IpodRepair" , "INF_IpodRepairTril" },
            {"Root" , "INF_OneRootTrail" },
            {"BackupRestore" , "INF_BackupRestoreTrail" },
            {"FixiOSiPod" , "INF_FixiOSiPodTrail" },
            {"RingtoneMaker" , "INF_RingtoneMakerTrial" },
            {"AndroidPhoto", "INF_RegisteExportPhotosPast"},
            {"AndroidMedia", "INF_RegisteExportSongsPast"},
            {"AndroidVideo", "INF_RegisteExportVideosPast"},
            {"AndroidInformation", "INF_RegisteBackupMessagePast"},
            {"AndroidFixMusic", "INF_RegisteFixSongsPast"},
            {"AndroidApp", "INF_AppManageTrail"},
            {"AndroidPhoneTransfer","INF_CopytoOtherDeviceTrail"},
            {"AndroidgifMaker", "INF_TrailMainTitle"},
            {"AndroidIpodRepair" , "INF_IpodRepairTril" },
            {"AndroidRoot" , "INF_OneRootTrail" },
            {"AndroidBackupRestore" , "INF_BackupRestoreTrail" },
            {"AndroidFixiOSiPod" , "INF_FixiOSiPodTrail" },
        };

        /// <summary>
        /// English fallback text for each resource id, used when ML has no translation. A {0} in an
        /// entry receives the left count; entries without {0} ignore it.
        /// </summary>
        private static readonly Dictionary<string, string> defaultTitleMap = new Dictionary<string, string>
        {
            {"INF_PhototransferTrail", "You can only transfer {0} photo(s) for the trial version. Buy license to remove the limitations."},
            {"INF_MusicTransferTrail", "You can only transfer {0} music file(s) for the trial version. Buy license to remove the limitations."},
            {"INF_VideoTransferTrail", "You can only transfer {0} video file(s) for the trial version. Buy license to remove the limitations."},
            {"INF_MediaTransferTrail", "You can only transfer {0} Media(s) for the trial version. Buy a license to remove all the limitations."},
            {"INF_ContactSmSTransferTrail", "You can only transfer {0} contact(s)/message(s) for the trial version. Buy license to remove the limitations."},
            {"INF_FixID3Trail", "You can only fix {0} music tags and album arts for the trial version. Buy a license to remove the limitations."},
            {"INF_RegisteExportPhotosPast", "Oops! You can export no more photo to your computer with the free trial.  If you like TunesGo, go and get a registered version."},
            {"INF_RegisteExportSongsPast", "Oops! You can export no more song to iTunes/PC with the free trial.  If you like TunesGo, go and get a registered version."},
            {"INF_RegisteBackupMessagePast", "Oops! You can backup no more message to your computer with the free trial.  If you like TunesGo, go and get a registered version."},
            {"INF_RegisteFixSongsPast", "Oops! You can no longer fix the music information with the free trial.  If you like TunesGo, go and get a registered version."},
            {"INF_TrailMainTitle", "You are using the trial version. Buy a full version to remove the limitations."},
            {"INF_CopytoOtherDeviceTrail", "You can't copy data from one device to the other with trial version. Buy a license to remove all the limitations."},
            {"INF_AppManageTrail", "You can not install and backup applications for the trial version. Buy license to remove the limitations."},
            {"INF_IpodRepairTril", "You can't fix iTunes cannot read your device issue with trial version. Buy a license to remove all the limitations." },
            {"INF_OneRootTrail", "You can't root your phone with trial version. Buy a license to remove all the limitations." },
            {"INF_RegisteExportVideosPast", "You have reached the maximum number of videos to transfer between device and PC/iTunes. Upgrade to the full version to remove the limitations."},
            {"INF_BackupRestoreTrail", "You can not restore backup files to your devices for the trial version. Buy license to remove the limitations."},
            {"INF_FixiOSiPodTrail", "You can not fix iOS/iPod data issue which cannot read by iTunes for the trial version. Buy license to remove the limitations."},
            {"INF_RingtoneMakerTrial" , "You can not save ringtone to PC or your Phone. Buy license to remove the limitations." },
        };

        /// <summary>
        /// Set once in the constructor from the customized jump page, or from a built default when
        /// that is null or empty. It is opened after a successful registration unless the jump type
        /// is the direct-close one.
        /// </summary>
        private string registerActivationUrl;
        private RegType buytype;
        /// <summary>
        /// Module name read by initHanderTitle; it stays null unless the four-argument constructor
        /// ran. btnRegister_Click and OnProductClientCheckComplete declare locals with the same
        /// name, which hide this field, so those methods never read or change it.
        /// </summary>
        private string key;
        /// <summary>
        /// Decides only whether initHanderTitle writes a header at all; when it is false the buy
        /// page keeps the designer's header text.
        /// </summary>
        private bool isTrail = false;
        /// <summary>
        /// Null until OnLoad creates it. Each accepted register click starts it, and both the tick
        /// handler and the completion routine stop it, so at most one countdown runs per form.
        /// </summary>
        private System.Windows.Forms.Timer checkRegeditTimeoutTimer;

        /// <summary>
        /// Null unless the four-argument constructor set it; btnBuyPro_Click passes it unchanged to
        /// the purchase logging call.
        /// </summary>
        private string fromShow;
        /// <summary>
        /// Backing store for BuyUrl. The constructor writes a default into it, the BuyUrl getter
        /// overwrites it on every read, and the setter writes whatever it is given.
        /// </summary>
        private string orderUrl;

        /// <summary>
        /// Static, so a handler attached once stays subscribed for every RegisterForm created
        /// later. It is raised with the form as sender and null event data, and only after a
        /// successful registration.
        /// </summary>
        public static event EventHandler RegisterSucceed;

        /// <summary>
        /// buytype is stored but not read in the code shown. formType picks the starting page:
        /// RegisterForm opens the key-entry page; every other value opens the buy page.
        /// </summary>
        public RegisterForm(RegType buytype, RegisterFormType formType)
        {
            // Any exception in the steps below is traced and swallowed, so the form is still
            // created with the page, title and icons set up to the point of the throw.
            try
            {
                // Must come first: every control used below, including the wizard pages and all
                // purchased icons, is created inside this call.
                InitializeComponent();
                imgMobileGo.SizeMode = PictureBoxSizeMode.AutoSize;
                this.buytype = buytype;

                // orderUrl has no initializer and nothing sets it before this point, so this
                // default is always taken here; the BuyUrl getter replaces it again whenever it is
                // read.
                if (string.IsNullOrEmpty(orderUrl))
                {
                    orderUrl = string.Format("http://cbs.{0}.com/go.php?pid={1}&m=db", Application.CompanyName, CustomizeClient.PID);
                }

                // A non-empty customized jump page is used as is; the built default ending in m=r
                // applies only when it is null or empty.
                registerActivationUrl = CustomizeClient.RegisterJumpPage;
                if (string.IsNullOrEmpty(registerActivationUrl))
                {
                    registerActivationUrl = string.Format("http://cbs.{0}.com/go.php?pid={1}&m=r", Application.CompanyName, CustomizeClient.PID);
                }

                // Only the first case shows the key-entry page; both other paths show the buy page
                // and differ only in the trial button's text and enabled state.
                switch (formType)
                {
                    case RegisterFormType.RegisterForm:
                        wcWizard.ActivePage = wpRegisterPage;
                        this.Text = ML.GetText("INF_RegisterText", "Activate and Purchase");
                        break;
                    case RegisterFormType.BuyFormEnd:
                        wcWizard.ActivePage = wpBuyPage;
                        // At the end of the trial the Continue Trial button is relabelled Cancel;
                        // its click handler stays the same.
                        btnTryUse.Text = ML.GetText("INF_Cancel", "Cancel");
                        this.Text = ML.GetText("INF_RegisteTrialVersion", "Trial Version");
                        break;
                    // Any formType other than the two named cases lands here, so a new enum value
                    // opens the buy page with the button still reading Continue Trial.
                    default:
                        wcWizard.ActivePage = wpBuyPage;
                        btnTryUse.Enabled = true;
                        this.Text = ML.GetText("INF_RegisteTrialVersion", "Trial Version");
                        break;
                }
                isTrail = false;

                // The iOS and Android purchases are checked separately, so one platform can show
                // as full while the other shows as trial.
                var status = WAF.CheckAuth(RegisterHelper.PurchaseId, "");
                var androidstatus = WAF.CheckAuth(RegisterHelper.AndroidPurchaseId, "");
                var license = WAF.GetLicense(RegisterHelper.PurchaseId);
                var licenseAndroid = WAF.GetLicense(RegisterHelper.AndroidPurchaseId);
                // A platform shows as purchased only when its status is ASP_AUTH_PENDING and it
                // has a licence object; any other combination shows the trial counts in red.
                if (androidstatus == AuthorizationStatus.ASP_AUTH_PENDING && null != licenseAndroid)
                {
                    // Green on the platform heading marks that platform as purchased; the else
                    // branch turns the same heading red for trial.
                    lbAndroidTrial.ForeColor = Color.Green;

                    // Each purchased icon and its count label are switched as a pair, so only one
                    // of the two shows in each row. The numbering skips 5, and the iOS block below
                    // uses the same pairing.
                    imgAndroidPurchased1.Visible = true;
                    lbAndroidExportMusicNum.Visible = false;
                    imgAndroidPurchased2.Visible = true;
                    lbAndroidBackupSMSNum.Visible = false;
                    imgAndroidPurchased3.Visible = true;
                    lbAndroidExportPhotosNum.Visible = false;
                    imgAndroidPurchased4.Visible = true;
                    lbAndroidFixMusicNum.Visible = false;
                    imgAndroidPurchased6.Visible = true;
                    lbAndroidConvertMusicNum.Visible = false;
                    imgAndroidPurchased7.Visible = true;
                    lbAndroidRestoreNum.Visible = false;
                    imgAndroidPurchased8.Visible = true;
                    lbAndroidExportContactsNum.Visible = false;
                    // In both branches the Android fix-device row keeps its trial appearance: the
                    // purchased icon stays hidden and the count stays visible.
                    imgAndroidPurchased9.Visible = false;
                    lbAndroidFixDeviceNum.Visible = true;

                }
                else
                {
                    lbAndroidTrial.ForeColor = Color.Red;

                    imgAndroidPurchased1.Visible = false;
                    lbAndroidExportMusicNum.Visible = true;
                    imgAndroidPurchased2.Visible = false;
                    lbAndroidBackupSMSNum.Visible = true;
                    imgAndroidPurchased3.Visible = false;
                    lbAndroidExportPhotosNum.Visible = true;
                    imgAndroidPurchased4.Visible = false;
                    lbAndroidFixMusicNum.Visible = true;
                    imgAndroidPurchased6.Visible = false;
                    lbAndroidConvertMusicNum.Visible = true;
                    imgAndroidPurchased7.Visible = false;
                    lbAndroidRestoreNum.Visible = true;
                    imgAndroidPurchased8.Visible = false;
                    lbAndroidExportContactsNum.Visible = true;
                    imgAndroidPurchased9.Visible = false;
                    lbAndroidFixDeviceNum.Visible = true;

                }
                if (status == AuthorizationStatus.ASP_AUTH_PENDING && license != null)
                {
                    // In the iOS purchased branch the fix-device row switches too, so all eight
                    // iOS pairs flip together, unlike the Android block above.
                    lbIOSTrial.ForeColor = Color.Green;

                    imgPurchased1.Visible = true;
                    lbiOSExportMusicNum.Visible = false;
                    imgPurchased2.Visible = true;
                    lbiOSBackupSMSNum.Visible = false;
                    imgPurchased3.Visible = true;
                    lbiOSExportPhotosNum.Visible = false;
                    imgPurchased4.Visible = true;
                    lbiOSFixMusicNum.Visible = false;
                    imgPurchased6.Visible = true;
                    lbiOSConvertMusicNum.Visible = false;
                    imgPurchased7.Visible = true;
                    lbiOSRestoreNum.Visible = false;
                    imgPurchased8.Visible = true;
                    lbiOSExportContactsNum.Visible = false;
                    imgPurchased9.Visible = true;
                    lbiOSFixDeviceNum.Visible = false;
                }
                else
                {
                    // Trial state for iOS: every count label shows and every purchased icon hides,
                    // which matches the designer defaults for these controls.
                    lbIOSTrial.ForeColor = Color.Red;
                    imgPurchased1.Visible = false;
                    lbiOSExportMusicNum.Visible = true;
                    imgPurchased2.Visible = false;
                    lbiOSBackupSMSNum.Visible = true;
                    imgPurchased3.Visible = false;
                    lbiOSExportPhotosNum.Visible = true;
                    imgPurchased4.Visible = false;
                    lbiOSFixMusicNum.Visible = true;
                    imgPurchased6.Visible = false;
                    lbiOSConvertMusicNum.Visible = true;
                    imgPurchased7.Visible = false;
                    lbiOSRestoreNum.Visible = true;
                    imgPurchased8.Visible = false;
                    lbiOSExportContactsNum.Visible = true;
                    imgPurchased9.Visible = false;
                    lbiOSFixDeviceNum.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes only to trace listeners; the user sees no message
                // and the dialog still opens.
                System.Diagnostics.Trace.WriteLine("RegisterForm RegisterForm:" + ex.ToString());
            }

            // This line is outside the try block, so it runs even when setup threw.
            lkSupport.ForeColor = lkSupport.LinkColor = Global.FontForeColor;
        }

        /// <summary>
        /// The designer's component container is released before the base form disposes its
        /// controls. On a finalizer call, where disposing is false, only the base runs.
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
        /// Used for trial prompts. key picks the header text in initHanderTitle and fromShow is
        /// passed to purchase logging. isTrail is set after the chained constructor has reset it to
        /// false.
        /// </summary>
        public RegisterForm(RegType buytype, RegisterFormType formType,string key,string fromShow)
            : this(buytype, formType)
        {
            // These assignments run after the whole body of the chained constructor, including its
            // try block, so a throw caught there does not skip them.
            this.key = key;
            isTrail = true;
            this.fromShow = fromShow;
        }

        /// <summary>
        /// Set while an online check is running and cleared when the form closes. It is static, so
        /// it is shared by all instances.
        /// </summary>
        public static bool IsRegisterFormChecking
        { get; private set; }

        /// <summary>
        /// Always returns true and shows nothing; owner is not used.
        /// </summary>
        public static bool CheckRegister(IWin32Window owner)
        {
            return true;
        }

        private Microsoft.Win32.RegistryKey OpenRegistryPath(Microsoft.Win32.RegistryKey root, string s)
        {
            // Expects a path that starts with one separator character. Example: "\Software\A"
            // becomes "Software\A\", then the loop opens "Software", then "A", and returns the key
            // for "A".
            s = s.Remove(0, 1) + "\\";
            // The loop condition and the step both search for the next separator. The step drops
            // the segment just opened plus its separator, so the loop ends once the trailing
            // separator added above has been consumed.
            for (; (s.IndexOf("\\")) != -1; s = s.Remove(0, s.IndexOf("\\") + 1))
            {
                root = root.OpenSubKey(s.Substring(0, s.IndexOf("\\")));
            }
            return root;
        }

        /// <summary>
        /// The designer also wires this handler to the hidden link on the third wizard page.
        /// Validation stops at the first failure in the order email present, email format, key
        /// present, and leaves focus on the field that failed.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            // Tests the raw text, so an email made only of spaces passes this check and is then
            // rejected by the pattern below, which needs word characters around the @.
            if (string.IsNullOrEmpty(txtEmail.Text))
            {
                MsgBox.ShowInfo(ML.GetText("INF_EmailEmpty", "Email can not be empty"));
                txtEmail.Focus();
                return;
            }
            // The pattern is not anchored, so input passes if any substring of it looks like an
            // address. The check runs on the untrimmed text; trimming happens only after it.
            if (!System.Text.RegularExpressions.Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                labEmailError.Text = ML.GetText("INF_EmailInvalid", "Invalid email address");
                labEmailError.Show();
                txtEmail.Focus();
                txtEmail.SelectAll();
                return;
            }
            // A key made only of spaces passes here and reaches the local check as an empty string
            // after Trim, where it fails and takes the RegeditFailure path.
            if (string.IsNullOrEmpty(txtKeycode.Text))
            {
                MsgBox.ShowInfo(ML.GetText("INF_KeycodeEmpty", "Keycode can not be empty"));
                txtKeycode.Focus();
                return;
            }
            var email = txtEmail.Text.Trim();//获取并删掉空格
            // These locals hide the key field of the same name, so the module key used for the
            // header is never overwritten by the typed code.
            var key = txtKeycode.Text.Trim();
            // The local key check runs before any network call. A bad pair fails here without
            // contacting the service.
            if (DORLAVIO.Reg.WSProductReg.DoRegistration(email, string.Empty, key))//本地先检测
            {
                // Hides any earlier format error once the pair has passed the local check.
                labEmailError.Visible = false;
                // Raised before the service call so that code reading the static flag sees a check
                // in progress. Nothing on the completion path resets it; only FormClosed does.
                IsRegisterFormChecking = true;

                string langtageCode = TunesGo.Global.GetRegChecklanguageID();

                // Removing the handler before adding it keeps one subscription even if Register is
                // clicked again, so one reply is not handled twice.
                ProductClient.CheckComplete -= ProductClient_CheckComplete;
                ProductClient.CheckComplete += ProductClient_CheckComplete;
                // The email is trimmed a second time here instead of reusing the local variable;
                // both hold the same value.
                ProductClient.RegCheck(txtEmail.Text.Trim(), langtageCode as string, RegCheckType.RGT_EMAIL);
                // The inputs stay disabled until a reply or the timeout re-enables them on
                // failure, so a second check cannot start while one is pending.
                btnRegister.Enabled = txtEmail.Enabled = txtKeycode.Enabled = false;
                // The wait cursor is cleared by OnProductClientCheckComplete, which both the
                // service reply and the timeout tick reach.
                this.UseWaitCursor = true;

                // Stop before Start resets the countdown, so each click gets the full 20 s
                // Interval set in OnLoad. The timer is created in OnLoad, so this handler must not
                // run before the form has loaded.
                checkRegeditTimeoutTimer.Stop();
                checkRegeditTimeoutTimer.Start();
            }
            else
            {
                // The local check failed, so no request is sent, the timer is not started and the
                // inputs were never disabled.
                RegeditFailure();
            }
        }

        /// <summary>
        /// The handler stays subscribed to the static event after a reply; only the next register
        /// click removes and re-adds it.
        /// </summary>
        private void ProductClient_CheckComplete(RegCheckResult CheckResult, string Message)
        {
            // The service callback and the timeout tick both go through SafeInvoke and the same
            // handler, so both paths share one completion routine.
            this.SafeInvoke((RegCheckCallBack)OnProductClientCheckComplete, CheckResult, Message);
        }

        /// <summary>
        /// Runs for a service reply and for the timeout tick. It reads the text boxes again instead
        /// of using values captured at click time; the boxes stay disabled while a check is
        /// pending, so they still hold the values the first local check accepted.
        /// </summary>
        private void OnProductClientCheckComplete(RegCheckResult CheckResult, string Message)
        {
            this.UseWaitCursor = false;
            // Stopping the timer here keeps a later tick from running this routine a second time
            // after the reply has already arrived.
            checkRegeditTimeoutTimer.Stop();

            // A settings error is the only result that stops here. It also clears the stored
            // register mail, so nothing from this attempt is kept.
            if (CheckResult == RegCheckResult.RCR_ERROR_SETTINGS)
            {
                MsgBox.ShowInfo(Message);
                btnRegister.Enabled = txtEmail.Enabled = txtKeycode.Enabled = true;
                RegisterHelper.WriteRegisterMail("");
                return;
            }
            // This result only shows the message and then goes on to the local check below; it
            // does not stop registration.
            if (CheckResult == RegCheckResult.RCR_EMAIL_NEED_REGISTER)
            {
                MsgBox.ShowInfo(Message);
            }

            // Both values are trimmed again here, matching the trimming in btnRegister_Click, so
            // the same strings reach DoRegistration on both checks.
            string email = txtEmail.Text.Trim();
            string key = txtKeycode.Text.Trim();
            // Success depends only on this second local check. The service result only decides
            // which messages appear and whether the early return above is taken, so a timeout also
            // reaches this point.
            if (DORLAVIO.Reg.WSProductReg.DoRegistration(email, string.Empty, key))//本地检测再检测
            {
                MsgBox.ShowInfo(ML.GetText("INF_Register_Success", "Syromex MobileGo has been registered!"));
                // Order matters: the local registration and the stored mail are written before the
                // main form re-reads its register state, so it sees the new licence.
                ProductClient.LocalRegister(email, key);
                RegisterHelper.WriteRegisterMail(email);
                // When no main form exists, only the stored registration and mail change and
                // nothing re-reads the register state.
                if (TunesGo.Program.MainForm != null)
                    TunesGo.Program.MainForm.CheckRegisterState();

                // The activation page opens for every jump type except the one that closes
                // directly without a browser.
                if (CustomizeClient.CBSJumpType != CBSJumpType.CBSJumpType_URLWithBrowser_DirectClose)
                {
                    Global.OpenUrl(registerActivationUrl, false);
                }
                // The handlers run before DialogResult is set, so they run while this dialog is
                // still open and its controls are still alive.
                if (RegisterSucceed != null)
                {
                    RegisterSucceed(this, null);
                }

                // Setting DialogResult closes the modal dialog with OK. Callers cannot tell
                // success from Continue Trial by the result alone, because both return OK.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                RegeditFailure();
            }
        }

        private void RegeditFailure()
        {
            // Shared failure path for both the first local check and the recheck after the reply.
            // It puts focus back on the key field and re-enables the inputs so the user can retry.
            MsgBox.ShowInfo(ML.GetText("INF_Register_Failed", @"Invalid licensed e-mail or registration code!Both the licensed e-mail and registration code are case-sensitive, please check your registration information or make sure your registration code matches the current version."));
            txtKeycode.Focus();
            txtKeycode.SelectAll();
            // On the failure path of the first local check the controls were never disabled, so
            // this line changes nothing there; after a recheck it lets the user try again.
            btnRegister.Enabled = txtEmail.Enabled = txtKeycode.Enabled = true;
        }

        private void lkSupport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reading BuyUrl recomputes the address from the device that is current at click time, not
        /// at form creation.
        /// </summary>
        private void btnBuy_Click(object sender, EventArgs e)
        {
            Global.OpenUrl(BuyUrl, false);
        }

        /// <summary>
        /// The getter recomputes the URL on every read and overwrites orderUrl, so a value given to
        /// the setter is lost on the next read. With no current device it uses num=15, with an
        /// Android device num=14, and otherwise the customized order page.
        /// </summary>
        public string BuyUrl
        {
            get
            {
                string url;
                // A null current device selects the order page for both platforms together; the
                // branches below handle Android and every other device.
                if (TunesGo.MainForm.CurrentDevice == null)
                {
                    // A non-empty bundle entry overrides the built link; the built link ending in
                    // num=15 is used only when the entry is null or empty.
                    url = TunesGo.Global.urlInBundleForKey("AndroidAndIOSOrderPageURL");
                    if (string.IsNullOrEmpty(url))
                    {
                        url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=15", Application.CompanyName, CustomizeClient.PID);
                    }
                }
                else if (TunesGo.MainForm.CurrentDevice.DeviceInfo.OSPlatform == Device.MobilePlatformID.Android)
                {
                    url = TunesGo.Global.urlInBundleForKey("AndroidOrderPageURL");
                    if (string.IsNullOrEmpty(url))
                    {
                        url = string.Format("http://cbs.{0}.com/go.php?m=ck&pid={1}&num=14", Application.CompanyName, CustomizeClient.PID);
                    }
                }
                else
                {
                    // For a non-Android device the customized order page is used as is, with no
                    // fallback, so it may be empty; btnBuyPro_Click's empty-URL test covers that
                    // case.
                    url = CustomizeClient.OrderPage;
                }
                orderUrl = url;
                return orderUrl;
            }
            set { orderUrl = value; }
        }

        /// <summary>
        /// Also the Click handler of the buy button on the third wizard page. Example: with no
        /// device and no bundle entry, BuyUrl ends in num=15; unless the skip flag is set or the
        /// build is Japanese or one of the listed PIDs, the dialog then closes with ShowWAFBuyForm
        /// true. An iOS device's order page opens in the browser unless it is empty or has one of
        /// those endings. Each read of BuyUrl recomputes the URL.
        /// </summary>
        private void btnBuyPro_Click(object sender, EventArgs e)
        {
            // The purchase click is recorded before any branch, so it is logged whichever way the
            // purchase then opens.
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.PurchaseInfoCollect(fromShow);

            // The default links are recognised by their endings m=db, num=15 and num=14. Only
            // those, or an empty URL, may be replaced by the in-app buy form; a customized URL
            // always opens in the browser.
            if (!RegisterHelper.IsClickBuySkipToWebPage 
                && (string.IsNullOrEmpty(this.BuyUrl) || this.BuyUrl.EndsWith("m=db") || this.BuyUrl.EndsWith("num=15") || this.BuyUrl.EndsWith("num=14")))//判断是否是默认链接，是否应该跳转到WAFBuyForm
            {
                // Japanese builds and the listed PIDs always open the URL in the browser, even
                // when the link is a default one.
                if (CustomizeClient.LanguageCode != LanguageCode.LNG_CODE_JP
                     && CustomizeClient.PID != "1295" && CustomizeClient.PID != "2748" && CustomizeClient.PID != "2749")
                {
                    // The caller reads this flag after the dialog closes with OK to decide whether
                    // to show the buy form.
                    ShowWAFBuyForm = true;
                    // Returning here means nothing opens in the browser; the purchase was only
                    // logged, and the caller acts on the flag.
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }
            }

            // Reached for a customized link, when the skip flag is set, or for a Japanese build or
            // a listed PID with a default link.
            Global.OpenUrl(BuyUrl, false);
        }


        private void lkRegister_Click(object sender, EventArgs e)
        {
            // The dialog does not log in by itself. It sets this flag and closes with OK, and the
            // caller opens the login form.
            ShowWAFLoginForm = true;
            // The flag is set before this line because setting DialogResult on a modal form closes
            // it, and the caller reads the flag right after that.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Shared by the Continue Trial buttons on both comparison pages. Neither flag is set,
        /// which is how a caller tells this path apart from the buy and login paths after an OK
        /// result.
        /// </summary>
        private void btnTryUse_Click(object sender, EventArgs e)
        {
            // This also returns OK when the button text has been changed to Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void RegisterForm_Load(object sender, EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event, so the empty RegisterForm_Load handler runs
            // before the setup below.
            base.OnLoad(e);
            // The header, static texts and counts are filled after base.OnLoad, once the
            // constructor has chosen the page.
            initHanderTitle();
            initStaticLable();
            // Replaces the designer's X placeholder on the count labels it covers; the other count
            // labels keep X.
            initNumLable();
            // The timer is built here, so btnRegister_Click depends on OnLoad having run first.
            // 20000 ms gives the service 20 s to reply.
            checkRegeditTimeoutTimer = new System.Windows.Forms.Timer();
            checkRegeditTimeoutTimer.Interval = 20000;
            checkRegeditTimeoutTimer.Tick += checkRegeditTimeoutTimer_Tick;
            // Copies the caption so the buttons on both pages read the same.
            btniTransferActvie.Text = btnActvie.Text;
        }
        
        /// <summary>
        /// Returns only the left count; the total from GetValue is not used here.
        /// </summary>
        private string  getModuleLeftNum(string modulename)
        {
            int totalNum;
            int leftNum;

            // GetValue fills both out values for the module; with 3 uses left this method returns
            // "3".
            RegisterHelper.GetValue(modulename, out totalNum, out leftNum);

            // initHanderTitle compares the returned text with "0", so the count crosses between
            // the methods as a string, not as a number.
            return leftNum.ToString();
        }

        /// <summary>
        /// Sets eleven count labels: three for iOS and three for Android on the buy page, plus five
        /// on the third page. Every other count label, including the fix-music, app, restore,
        /// contacts and fix-device rows, keeps the designer text X.
        /// </summary>
        private void initNumLable()
        {
         
            // Every count label gets the fixed value 10, not a value read from RegisterHelper.
            string ziShopCanUseNum = string.Format("{0}", 10);
            lbiOSExportMusicNum.Text = ziShopCanUseNum;
            lbiOSExportPhotosNum.Text = ziShopCanUseNum;
            lbiOSBackupSMSNum.Text = ziShopCanUseNum;

            lbAndroidExportMusicNum.Text = ziShopCanUseNum;
            lbAndroidExportPhotosNum.Text = ziShopCanUseNum;
            lbAndroidBackupSMSNum.Text = ziShopCanUseNum;

            lbiTransMusicNum.Text = ziShopCanUseNum;
            labiTransVideoNum.Text = ziShopCanUseNum;
            lbiTransPhotosNum.Text = ziShopCanUseNum;
            lbliTransContact.Text = ziShopCanUseNum;
            lbliTransFixMusicNum.Text = ziShopCanUseNum;

        }
        /// <summary>
        /// Each ML.GetText call takes a resource id and an English fallback. Several ids are used
        /// twice with different fallbacks, for example INF_MediaTransferLimit for lbExportMusic and
        /// lblTransMusiclimit, so both labels share one translation and differ only in their
        /// untranslated fallback.
        /// </summary>
        private void initStaticLable()
        {
            lbBenefits.Text = ML.GetText("INF_RegisteRegisterHender","Benefits of full-version for you include:") ;
            // lbTrial and lbIOSTrial share one resource, so one text covers both labels.
            lbTrial.Text = lbIOSTrial.Text = ML.GetText("INF_RegisteTrial", "IOSTrial");
            // lbRegistered and lbAndroidTrial share the resource "INF_Full", so a change to that
            // text shows in both places.
            lbRegistered.Text = lbAndroidTrial.Text = ML.GetText("INF_Full", "AndroidTrial");
            // One resource fills the main-feature heading on both comparison pages.
            lbiTransferMainFeature.Text = lbMainFeature.Text = ML.GetText("INF_RegisteRegisterTitle", "Main Feature");
            lbExportMusic.Text = ML.GetText("INF_MediaTransferLimit","Transfer media files between iOS/iPod/Android and iTunes/PC.");
			lbFixMusic.Text = ML.GetText("INF_FixLimit","Directly fix music tags and album arts on your devices."); 
            lbExportPhotos.Text = ML.GetText("INF_PhotoTransferLimit","Transfer Photos and albums between iOS/Android and PC.");
            lbExportContacts.Text = ML.GetText("INF_CopyToOtherDeviceLimit","One-click to transfer all contents to another devices.");
			lbConvertMusic.Text = ML.GetText("INF_AppManageLimit","Install, backup and transfer iOS/Android Applications.");
			labGifTrial.Text = ML.GetText("INF_MakeGifLimit","Make GIFs from Live Photos, Videos and mutipular photos."); 
			lblBackupRestore.Text = ML.GetText("INF_BackupRestoreLimit","Restore iOS/iPod/Android from TunesGo's backup files.");
			lblFixiOSiPod.Text = ML.GetText("INF_FixiOSiPodLimit","Fix iPhone/iPad/iPod data issue which cannot be read by iTunes.");
			

			// The third page's rows reuse the buy page's resource ids, so a translated text shows
			// the same on both pages.
			lblTransMusiclimit.Text = ML.GetText("INF_MediaTransferLimit","Transfer music and playlists between iOS/Andrdoid and iTunes/PC."); 
			labVideolimit.Text = ML.GetText("INF_VideoTransferLimit","Transfer videos between iOS/Andrdoid and iTunes/PC."); 
			lblTransphotoSmslimit.Text = ML.GetText("INF_PhotoTransferLimit","Transfer photos and ablums between iOS/Android and PC."); 
            lblTransContactlimit.Text = ML.GetText("INF_BackupContactSMSLimit","Transfer contacts and sms to iOS/Android and PC."); 
			lblFixMusiclimit.Text = ML.GetText("INF_FixLimit","Auto fix music tags and album arts in your device.");
			// This label's text comes from INF_CopyToOtherDeviceLimit, so it describes
			// device-to-device copying whatever its name suggests.
			lblOneClickRootLimit.Text = ML.GetText("INF_CopyToOtherDeviceLimit","One-Click to transfer music, playlists, photos, contacts, sms from one device to the other.");
			lblInstallAppLimit.Text = ML.GetText("INF_AppManageLimit","Install, transfer and backup iOS/Android Apps.");
            lblMakeGifLimit.Text = ML.GetText("INF_MakeGifLimit","Make animated GIFs form photos and video files.");
            lblRestoreLimit.Text = ML.GetText("INF_BackupRestoreLimit","Restore iOS/iPod/Android from TunesGo's backup files.");
            lblRepairIpodLimit.Text = ML.GetText("INF_FixiOSiPodLimit","Fix iPhone/iPad/iPod data issue which cannot be read by iTunes.");
            lbTechnicalSupport.Text = ML.GetText("INF_FreeTechnical","Free technical support and upgrades");

            // Section headings on the buy page; each sits beside one of the group icons placed by
            // the designer.
            glblMediaType.Text = ML.GetText("INF_RegisterMediaType","Media Transfer");
			glblPhotoType.Text = ML.GetText("INF_RegisterPhotoType","Photo Transfer");
			glblAppType.Text = ML.GetText("INF_RegisterAppType","App Manager");
			glblBackupRestoreType.Text = ML.GetText("INF_RegisterBackupRestoreType","Backup & Restore");
			glblToolsType.Text = ML.GetText("INF_RegisterToolsType","Useful Tools");
        }

        /// <summary>
        /// Writes only the buy page's two header labels. The third page's header labels are never
        /// touched and keep their designer text.
        /// </summary>
        private void initHanderTitle()
        {
            // isTrail is set by the four-argument constructor after the chained constructor has
            // already reset it to false. It is read here because OnLoad runs only after both
            // constructors have finished.
            if (isTrail)
            {
                // key is the module name passed to the four-argument constructor. It must match a
                // key of limtModuleMap, e.g. "Photo" or "AndroidPhoto"; a null key throws
                // ArgumentNullException here or in the map lookups.
                string leftMoudleNum = getModuleLeftNum(key);
                // The comparison is on the formatted string, so only a left count of exactly 0
                // switches to the "no more uses" header; a negative count still shows the normal
                // header.
                if (leftMoudleNum == "0")
                {
                    // The normal header hides and the zero-uses header shows, and the trial button
                    // gets the same Cancel text that the end-of-trial page gets in the
                    // constructor.
                    lbHanderTitle.Visible = false;
                    lbHanderTitle0.Visible = true;
                    btnTryUse.Text = ML.GetText("INF_Cancel", "Cancel");
                    // Reached when no uses are left. The localized text comes from the "past" map,
                    // but the English fallback is looked up through limtModuleMap, so a key must
                    // exist in both maps and its resource id must be in defaultTitleMap, or the
                    // lookup throws KeyNotFoundException.
                    lbHanderTitle0.Text = string.Format(ML.GetText(limtPastModuleMap[key], defaultTitleMap[limtModuleMap[key]]), leftMoudleNum);
                }
                else
                {
                    lbHanderTitle.Visible = true;
                    lbHanderTitle0.Visible = false;
                    // Example: key "Media" with 7 left gives INF_MusicTransferTrail, whose
                    // fallback is "You can only transfer {0} music file(s) ...", so the header
                    // shows 7 in place of {0}. Fallbacks without {0}, such as the app entry, show
                    // no number.
                    lbHanderTitle.Text = string.Format(ML.GetText(limtModuleMap[key], defaultTitleMap[limtModuleMap[key]]), leftMoudleNum);
                }
            }

        }

        private void checkRegeditTimeoutTimer_Tick(object sender, EventArgs e)
        {
            // The timer can still tick after the form is closed, so disposed forms ignore it.
            if (IsDisposed)
            {
                // Returning here leaves the timer as it is; the form is already gone, so there are
                // no controls left to update.
                return;
            }
            // Stopped first so the timeout fires only once per click.
            checkRegeditTimeoutTimer.Stop();
            // Treats a missing reply as a WRITE_CONFIG_ERROR result. That falls through to the
            // local check in OnProductClientCheckComplete instead of leaving the form stuck with
            // the wait cursor on.
            this.SafeInvoke((RegCheckCallBack)OnProductClientCheckComplete, RegCheckResult.WRITE_CONFIG_ERROR, "");
        }

        /// <summary>
        /// Fills the label's {0} with the total and appends the left count. The link covers only
        /// the appended part; e.g. "Export {0} songs", total 10, left 3 gives "Export 10 songs (3
        /// Left)", and the link starts at 24 - 9 = 15. The label must still contain {0}, so calling
        /// this twice on one label does not update the total.
        /// </summary>
        private void CountModule(string module, GLinkLabel lable)
        {
            int totalNum;
            int leftNum;

            RegisterHelper.GetValue(module, out totalNum, out leftNum);

            lable.Text = string.Format(lable.Text, totalNum);
            // The left part is localized separately, so a translation of INF_LeftCount without {0}
            // drops the number from the appended text.
            string leftFormat = string.Format(ML.GetText("INF_LeftCount", "({0} Left)"), leftNum);
            lable.Text = lable.Text + " " + leftFormat;
            lable.LinkArea = new LinkArea(lable.Text.Length - leftFormat.Length, lable.Text.Length);
        }

        private void lkSupport_LinkClicked(object sender, DORLAVIO.Ctrls.GLinkLabelLinkClickedEventArgs e)
        {
            // Falls back to a built link that carries the product name when the bundle has no
            // contact URL.
            string url = TunesGo.Global.urlInBundleForKey("ContactPageURL");
            // Only a null or empty bundle entry builds the fallback link; any other value is
            // opened as is.
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.com/go.php?pid={1}&m=dc&f=pro-{2}", Application.CompanyName, CustomizeClient.PID, TunesGo.TGConfig.AppConfig.System.ProductFullName);
            }
            TunesGo.Global.OpenUrl(url, false);
        }

        /// <summary>
        /// The form receives the key before the focused control does, because the designer sets
        /// KeyPreview.
        /// </summary>
        private void RegisterForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape closes the form without setting DialogResult, unlike the buttons, which
                // all return OK.
                this.Close();
            }
        }

        /// <summary>
        /// Runs for every way the dialog closes: the OK buttons, Escape and the window's close box.
        /// </summary>
        private void RegisterForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Reset on close so that a check which is abandoned does not leave the flag set.
            IsRegisterFormChecking = false;
        }

        /// <summary>
        /// Read by the caller after an OK result. It asks for the in-app buy form instead of the
        /// browser.
        /// </summary>
        public bool ShowWAFBuyForm
        {
            // False for each new form; only btnBuyPro_Click sets it, and only on the path that
            // skips the browser.
            get;
            set;
        }

        /// <summary>
        /// Read by the caller after an OK result. It asks for the login form.
        /// </summary>
        public bool ShowWAFLoginForm
        {
            // False for each new form; lkRegister_Click and btnActvie_Click set it, so both
            // buttons wired to btnActvie_Click ask the caller for login, whatever their captions
            // say.
            get;
            set;
        }

        /// <summary>
        /// Handler for btnActvie and btniTransferActvie. It works like lkRegister_Click: set the
        /// login flag, then close with OK.
        /// </summary>
        private void btnActvie_Click(object sender, EventArgs e)
        {
            ShowWAFLoginForm = true;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent never assigns it, so the container step in Dispose is skipped.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates the three wizard pages in the order key entry, buy comparison and third
        /// comparison, and makes the buy page active; the constructor's switch then overrides that
        /// choice. Layout is suspended, and images are put into init mode, until every property is
        /// set, then resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.wcWizard = new GWizardControl();
            this.wpBuyPage = new GWizardPage();
            this.btnBuyPro = new GButton();
            this.lkRegister = new GLinkLabel();
            this.gPanel2 = new GPanel();
            this.lbHanderTitle = new ZALRELIN.UI.Register.NumColorLabel();
            this.imgAD = new GImage();
            this.lbExportMusic = new GLabel();
            this.lbExportPhotos = new GLabel();
            this.lbExportContacts = new GLabel();
            this.lbAndroidTrial = new GLabel();
            this.lbIOSTrial = new GLabel();
            this.lbMainFeature = new GLabel();
            this.lbiOSExportContactsNum = new GLabel();
            this.lbiOSExportPhotosNum = new GLabel();
            this.lbiOSExportMusicNum = new GLabel();
            this.gLabel18 = new GLabel();
            this.gLabel23 = new GLabel();
            this.gLabel16 = new GLabel();
            this.lbHanderTitle0 = new GLabel();
            this.gLabel3 = new GLabel();
            this.lbiOSRestoreNum = new GLabel();
            this.lblBackupRestore = new GLabel();
            this.lblFixiOSiPod = new GLabel();
            this.lbiOSFixDeviceNum = new GLabel();
            this.gLabel1 = new GLabel();
            this.lbAndroidFixDeviceNum = new GLabel();
            this.lbAndroidRestoreNum = new GLabel();
            this.lbAndroidExportContactsNum = new GLabel();
            this.lbAndroidExportPhotosNum = new GLabel();
            this.lbAndroidExportMusicNum = new GLabel();
            this.lbAndroidBackupSMSNum = new GLabel();
            this.lbiOSBackupSMSNum = new GLabel();
            this.lbFixMusic = new GLabel();
            this.glblMediaType = new GLabel();
            this.labGifTrial = new GLabel();
            this.lbiOSFixMusicNum = new GLabel();
            this.lbAndroidFixMusicNum = new GLabel();
            this.glblPhotoType = new GLabel();
            this.glblToolsType = new GLabel();
            this.glblBackupRestoreType = new GLabel();
            this.glblAppType = new GLabel();
            this.gLabel20 = new GLabel();
            this.lbAndroidConvertMusicNum = new GLabel();
            this.lbiOSConvertMusicNum = new GLabel();
            this.lbConvertMusic = new GLabel();
            this.gImage6 = new GImage();
            this.gImage5 = new GImage();
            this.gImage4 = new GImage();
            this.gImage2 = new GImage();
            this.gImage1 = new GImage();
            this.imgPurchased1 = new GImage();
            this.imgPurchased2 = new GImage();
            this.imgPurchased3 = new GImage();
            this.imgPurchased4 = new GImage();
            this.imgPurchased6 = new GImage();
            this.imgPurchased7 = new GImage();
            this.imgPurchased8 = new GImage();
            this.imgPurchased9 = new GImage();
            this.imgAndroidPurchased1 = new GImage();
            this.imgAndroidPurchased8 = new GImage();
            this.imgAndroidPurchased7 = new GImage();
            this.imgAndroidPurchased6 = new GImage();
            this.imgAndroidPurchased4 = new GImage();
            this.imgAndroidPurchased3 = new GImage();
            this.imgAndroidPurchased2 = new GImage();
            this.imgAndroidPurchased9 = new GImage();
            this.btnTryUse = new GButton();
            this.btnActvie = new GButton();
            this.wpRegisterPage = new GWizardPage();
            this.btnRegister = new GButton();
            this.btnBuy = new GButton();
            this.gPanel1 = new GPanel();
            this.imgMobileGo = new GImage();
            this.labInfo = new GLabel();
            this.labEmail = new GLabel();
            this.txtEmail = new GEdit();
            this.labNoteTile = new GLabel();
            this.labKeycode = new GLabel();
            this.txtKeycode = new GEdit();
            this.gFlowLayoutPanel1 = new GFlowLayoutPanel();
            this.labVisit = new GLabel();
            this.lkSupport = new GLinkLabel();
            this.labEmailError = new GLabel();
            this.wpiTransferRegisterPage = new GWizardPage();
            this.btniTransferTryUse = new GButton();
            this.gPanel3 = new GPanel();
            this.lbiTransferHanderTitle = new ZALRELIN.UI.Register.NumColorLabel();
            this.gImage7 = new GImage();
            this.lblInstallAppLimit = new GLabel();
            this.lbBenefits = new GLabel();
            this.lblTransMusiclimit = new GLabel();
            this.lblFixMusiclimit = new GLabel();
            this.lblTransphotoSmslimit = new GLabel();
            this.lblTransContactlimit = new GLabel();
            this.lblOneClickRootLimit = new GLabel();
            this.lbTechnicalSupport = new GLabel();
            this.lbRegistered = new GLabel();
            this.lbTrial = new GLabel();
            this.lbiTransferMainFeature = new GLabel();
            this.lbliTransFixMusicNum = new GLabel();
            this.lblOneclickRootNum = new GLabel();
            this.lbiTransPhotosNum = new GLabel();
            this.lbConvertMusicNum = new GLabel();
            this.lbFixMusicNum = new GLabel();
            this.lbTechnicalSupportNum = new GLabel();
            this.lbiTransMusicNum = new GLabel();
            this.gLabel10 = new GLabel();
            this.gLabel11 = new GLabel();
            this.gLabel17 = new GLabel();
            this.gLabel12 = new GLabel();
            this.gLabel22 = new GLabel();
            this.gLabel21 = new GLabel();
            this.gLabel13 = new GLabel();
            this.gLabel14 = new GLabel();
            this.lbiTransferHanderTitle0 = new GLabel();
            this.gImage8 = new GImage();
            this.gImage9 = new GImage();
            this.gImage10 = new GImage();
            this.gImage11 = new GImage();
            this.gImage12 = new GImage();
            this.gImage13 = new GImage();
            this.gImage14 = new GImage();
            this.gLabel24 = new GLabel();
            this.lblMakeGifLimit = new GLabel();
            this.gImage15 = new GImage();
            this.lbliTransContact = new GLabel();
            this.gImage16 = new GImage();
            this.labiTransVideoNum = new GLabel();
            this.labVideolimit = new GLabel();
            this.gLabel27 = new GLabel();
            this.gImage17 = new GImage();
            this.gLabel30 = new GLabel();
            this.gLabel29 = new GLabel();
            this.lblRepairIpodLimit = new GLabel();
            this.lblRestoreLimit = new GLabel();
            this.gLabel32 = new GLabel();
            this.gLabel31 = new GLabel();
            this.gImage18 = new GImage();
            this.btniTransferBuyPro = new GButton();
            this.lkiTransferRegister = new GLinkLabel();
            this.btniTransferActvie = new GButton();
            ((System.ComponentModel.ISupportInitialize)(this.wcWizard)).BeginInit();
            this.wcWizard.SuspendLayout();
            this.wpBuyPage.SuspendLayout();
            this.gPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased9)).BeginInit();
            this.wpRegisterPage.SuspendLayout();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMobileGo)).BeginInit();
            this.gFlowLayoutPanel1.SuspendLayout();
            this.wpiTransferRegisterPage.SuspendLayout();
            this.gPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage18)).BeginInit();
            this.SuspendLayout();
            // 
            // wcWizard
            // 
            this.wcWizard.ActivePage = this.wpBuyPage;
            this.wcWizard.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.wcWizard.BackColor = Color.Transparent;
            this.wcWizard.Location = new Point(6, 7);
            this.wcWizard.Name = "wcWizard";
            this.wcWizard.Pages.Add(this.wpRegisterPage);
            this.wcWizard.Pages.Add(this.wpBuyPage);
            this.wcWizard.Pages.Add(this.wpiTransferRegisterPage);
            this.wcWizard.Size = new Size(834, 592);
            this.wcWizard.TabIndex = 3;
            this.wcWizard.TabStop = true;
            // 
            // wpBuyPage
            // 
            this.wpBuyPage.GControls.Add(this.btnBuyPro);
            this.wpBuyPage.GControls.Add(this.lkRegister);
            this.wpBuyPage.GControls.Add(this.gPanel2);
            this.wpBuyPage.GControls.Add(this.btnTryUse);
            this.wpBuyPage.GControls.Add(this.btnActvie);
            this.wpBuyPage.Location = new Point(0, 0);
            this.wpBuyPage.Name = "wpBuyPage";
            this.wpBuyPage.Size = new Size(834, 592);
            this.wpBuyPage.TabStop = false;
            // 
            // btnBuyPro
            // 
            this.btnBuyPro.BackColor = Color.Transparent;
            this.btnBuyPro.BackgroundSkin = "BtnPurshase";
            this.btnBuyPro.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnBuyPro.ForeColor = Color.FromArgb(184, 74, 1);
            this.btnBuyPro.Location = new Point(627, 552);
            this.btnBuyPro.Name = "btnBuyPro";
            this.btnBuyPro.Size = new Size(160, 31);
            this.btnBuyPro.TabIndex = 1;
            this.btnBuyPro.Text = "Buy Now";
            this.btnBuyPro.Click += new EventHandler(this.btnBuyPro_Click);
            // 
            // lkRegister
            // 
            this.lkRegister.AutoHeight = true;
            this.lkRegister.AutoSize = true;
            this.lkRegister.LinkColor = Color.FromArgb(112, 189, 239);
            this.lkRegister.Location = new Point(18, 556);
            this.lkRegister.Name = "lkRegister";
            this.lkRegister.Size = new Size(182, 13);
            this.lkRegister.TabStop = true;
            this.lkRegister.Text = "Already bought? Register here.";
            this.lkRegister.TextAlign = ContentAlignment.MiddleLeft;
            this.lkRegister.Visible = false;
            this.lkRegister.Click += new EventHandler(this.lkRegister_Click);
            // 
            // gPanel2
            // 
            this.gPanel2.BackgroundSkin = "RegisterBackImage";
            this.gPanel2.Dock = DockStyle.Top;
            this.gPanel2.GControls.Add(this.lbHanderTitle);
            this.gPanel2.GControls.Add(this.imgAD);
            this.gPanel2.GControls.Add(this.lbExportMusic);
            this.gPanel2.GControls.Add(this.lbExportPhotos);
            this.gPanel2.GControls.Add(this.lbExportContacts);
            this.gPanel2.GControls.Add(this.lbAndroidTrial);
            this.gPanel2.GControls.Add(this.lbIOSTrial);
            this.gPanel2.GControls.Add(this.lbMainFeature);
            this.gPanel2.GControls.Add(this.lbiOSExportContactsNum);
            this.gPanel2.GControls.Add(this.lbiOSExportPhotosNum);
            this.gPanel2.GControls.Add(this.lbiOSExportMusicNum);
            this.gPanel2.GControls.Add(this.gLabel18);
            this.gPanel2.GControls.Add(this.gLabel23);
            this.gPanel2.GControls.Add(this.gLabel16);
            this.gPanel2.GControls.Add(this.lbHanderTitle0);
            this.gPanel2.GControls.Add(this.gLabel3);
            this.gPanel2.GControls.Add(this.lbiOSRestoreNum);
            this.gPanel2.GControls.Add(this.lblBackupRestore);
            this.gPanel2.GControls.Add(this.lblFixiOSiPod);
            this.gPanel2.GControls.Add(this.lbiOSFixDeviceNum);
            this.gPanel2.GControls.Add(this.gLabel1);
            this.gPanel2.GControls.Add(this.lbAndroidFixDeviceNum);
            this.gPanel2.GControls.Add(this.lbAndroidRestoreNum);
            this.gPanel2.GControls.Add(this.lbAndroidExportContactsNum);
            this.gPanel2.GControls.Add(this.lbAndroidExportPhotosNum);
            this.gPanel2.GControls.Add(this.lbAndroidExportMusicNum);
            this.gPanel2.GControls.Add(this.lbAndroidBackupSMSNum);
            this.gPanel2.GControls.Add(this.lbiOSBackupSMSNum);
            this.gPanel2.GControls.Add(this.lbFixMusic);
            this.gPanel2.GControls.Add(this.glblMediaType);
            this.gPanel2.GControls.Add(this.labGifTrial);
            this.gPanel2.GControls.Add(this.lbiOSFixMusicNum);
            this.gPanel2.GControls.Add(this.lbAndroidFixMusicNum);
            this.gPanel2.GControls.Add(this.glblPhotoType);
            this.gPanel2.GControls.Add(this.glblToolsType);
            this.gPanel2.GControls.Add(this.glblBackupRestoreType);
            this.gPanel2.GControls.Add(this.glblAppType);
            this.gPanel2.GControls.Add(this.gLabel20);
            this.gPanel2.GControls.Add(this.lbAndroidConvertMusicNum);
            this.gPanel2.GControls.Add(this.lbiOSConvertMusicNum);
            this.gPanel2.GControls.Add(this.lbConvertMusic);
            this.gPanel2.GControls.Add(this.gImage6);
            this.gPanel2.GControls.Add(this.gImage5);
            this.gPanel2.GControls.Add(this.gImage4);
            this.gPanel2.GControls.Add(this.gImage2);
            this.gPanel2.GControls.Add(this.gImage1);
            this.gPanel2.GControls.Add(this.imgPurchased1);
            this.gPanel2.GControls.Add(this.imgPurchased2);
            this.gPanel2.GControls.Add(this.imgPurchased3);
            this.gPanel2.GControls.Add(this.imgPurchased4);
            this.gPanel2.GControls.Add(this.imgPurchased6);
            this.gPanel2.GControls.Add(this.imgPurchased7);
            this.gPanel2.GControls.Add(this.imgPurchased8);
            this.gPanel2.GControls.Add(this.imgPurchased9);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased1);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased8);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased7);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased6);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased4);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased3);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased2);
            this.gPanel2.GControls.Add(this.imgAndroidPurchased9);
            this.gPanel2.Location = new Point(0, 0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new Size(834, 550);
            // 
            // lbHanderTitle
            // 
            this.lbHanderTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lbHanderTitle.Location = new Point(105, 9);
            this.lbHanderTitle.Name = "lbHanderTitle";
            this.lbHanderTitle.Padding = new Padding(0, 14, 0, 0);
            this.lbHanderTitle.Size = new Size(646, 74);
            this.lbHanderTitle.Text = "You can export 10 more songs from Apple device to iTunes/PC.";
            // 
            // imgAD
            // 
            this.imgAD.Location = new Point(19, 1);
            this.imgAD.Name = "imgAD";
            this.imgAD.Size = new Size(80, 83);
            this.imgAD.SkinName = "MGiOSBox";
            // 
            // lbExportMusic
            // 
            this.lbExportMusic.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbExportMusic.Location = new Point(80, 147);
            this.lbExportMusic.Name = "lbExportMusic";
            this.lbExportMusic.Size = new Size(509, 20);
            this.lbExportMusic.Text = "Transfer Music file(s) between iOS/iPod/Android and iTunes/PC.";
            this.lbExportMusic.TextAlign = ContentAlignment.MiddleLeft;
            this.lbExportMusic.UseCompatibleTextRendering = true;
            // 
            // lbExportPhotos
            // 
            this.lbExportPhotos.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbExportPhotos.Location = new Point(80, 221);
            this.lbExportPhotos.Name = "lbExportPhotos";
            this.lbExportPhotos.Size = new Size(509, 20);
            this.lbExportPhotos.Text = "Transfer Photos and albums between iOS/Android and PC.";
            this.lbExportPhotos.TextAlign = ContentAlignment.MiddleLeft;
            this.lbExportPhotos.UseCompatibleTextRendering = true;
            // 
            // lbExportContacts
            // 
            this.lbExportContacts.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbExportContacts.Location = new Point(80, 401);
            this.lbExportContacts.Name = "lbExportContacts";
            this.lbExportContacts.Size = new Size(509, 20);
            this.lbExportContacts.Text = "One-click to transfer all contents to another devices.";
            this.lbExportContacts.TextAlign = ContentAlignment.MiddleLeft;
            this.lbExportContacts.UseCompatibleTextRendering = true;
            // 
            // lbAndroidTrial
            // 
            this.lbAndroidTrial.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidTrial.Location = new Point(686, 104);
            this.lbAndroidTrial.Name = "lbAndroidTrial";
            this.lbAndroidTrial.Size = new Size(140, 14);
            this.lbAndroidTrial.Text = "Android(Testversion)";
            this.lbAndroidTrial.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbIOSTrial
            // 
            this.lbIOSTrial.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbIOSTrial.Location = new Point(578, 104);
            this.lbIOSTrial.Name = "lbIOSTrial";
            this.lbIOSTrial.Size = new Size(115, 14);
            this.lbIOSTrial.Text = "IOS(Testversion)";
            this.lbIOSTrial.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbMainFeature
            // 
            this.lbMainFeature.AutoSize = true;
            this.lbMainFeature.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbMainFeature.Location = new Point(25, 104);
            this.lbMainFeature.Name = "lbMainFeature";
            this.lbMainFeature.Size = new Size(90, 14);
            this.lbMainFeature.Text = "Main Feature ";
            // 
            // lbiOSExportContactsNum
            // 
            this.lbiOSExportContactsNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSExportContactsNum.ForeColor = Color.Red;
            this.lbiOSExportContactsNum.Location = new Point(589, 402);
            this.lbiOSExportContactsNum.Name = "lbiOSExportContactsNum";
            this.lbiOSExportContactsNum.Size = new Size(99, 14);
            this.lbiOSExportContactsNum.Text = "X";
            this.lbiOSExportContactsNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiOSExportPhotosNum
            // 
            this.lbiOSExportPhotosNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSExportPhotosNum.ForeColor = Color.Red;
            this.lbiOSExportPhotosNum.Location = new Point(588, 224);
            this.lbiOSExportPhotosNum.Name = "lbiOSExportPhotosNum";
            this.lbiOSExportPhotosNum.Size = new Size(99, 14);
            this.lbiOSExportPhotosNum.Text = "X";
            this.lbiOSExportPhotosNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiOSExportMusicNum
            // 
            this.lbiOSExportMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSExportMusicNum.ForeColor = Color.Red;
            this.lbiOSExportMusicNum.Location = new Point(588, 150);
            this.lbiOSExportMusicNum.Name = "lbiOSExportMusicNum";
            this.lbiOSExportMusicNum.Size = new Size(99, 14);
            this.lbiOSExportMusicNum.Text = "X";
            this.lbiOSExportMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gLabel18
            // 
            this.gLabel18.BackColor = Color.Silver;
            this.gLabel18.Location = new Point(25, 267);
            this.gLabel18.Name = "gLabel18";
            this.gLabel18.Size = new Size(790, 1);
            this.gLabel18.Text = "gLabel16";
            // 
            // gLabel23
            // 
            this.gLabel23.BackColor = Color.Silver;
            this.gLabel23.Location = new Point(25, 372);
            this.gLabel23.Name = "gLabel23";
            this.gLabel23.Size = new Size(790, 1);
            this.gLabel23.Text = "gLabel16";
            // 
            // gLabel16
            // 
            this.gLabel16.BackColor = Color.Silver;
            this.gLabel16.Location = new Point(25, 123);
            this.gLabel16.Name = "gLabel16";
            this.gLabel16.Size = new Size(790, 1);
            this.gLabel16.Text = "gLabel16";
            // 
            // lbHanderTitle0
            // 
            this.lbHanderTitle0.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbHanderTitle0.ForeColor = Color.FromArgb(4, 156, 245);
            this.lbHanderTitle0.Location = new Point(108, 9);
            this.lbHanderTitle0.Name = "lbHanderTitle0";
            this.lbHanderTitle0.Size = new Size(673, 63);
            this.lbHanderTitle0.TextAlign = ContentAlignment.MiddleLeft;
            this.lbHanderTitle0.Visible = false;
            // 
            // gLabel3
            // 
            this.gLabel3.BackColor = Color.Silver;
            this.gLabel3.Location = new Point(25, 197);
            this.gLabel3.Name = "gLabel3";
            this.gLabel3.Size = new Size(790, 1);
            this.gLabel3.TabIndex = 7;
            this.gLabel3.Text = "gLabel16";
            // 
            // lbiOSRestoreNum
            // 
            this.lbiOSRestoreNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSRestoreNum.ForeColor = Color.Red;
            this.lbiOSRestoreNum.Location = new Point(588, 350);
            this.lbiOSRestoreNum.Name = "lbiOSRestoreNum";
            this.lbiOSRestoreNum.Size = new Size(99, 14);
            this.lbiOSRestoreNum.TabIndex = 10;
            this.lbiOSRestoreNum.Text = "X";
            this.lbiOSRestoreNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblBackupRestore
            // 
            this.lblBackupRestore.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblBackupRestore.ForeColor = SystemColors.ControlText;
            this.lblBackupRestore.Location = new Point(80, 349);
            this.lblBackupRestore.Name = "lblBackupRestore";
            this.lblBackupRestore.Size = new Size(539, 20);
            this.lblBackupRestore.TabIndex = 9;
            this.lblBackupRestore.Text = "TunesGoのバックアップファイルからiOS/ iPod/Androidデバイスのデータを復元します。";
            this.lblBackupRestore.TextAlign = ContentAlignment.MiddleLeft;
            this.lblBackupRestore.UseCompatibleTextRendering = true;
            // 
            // lblFixiOSiPod
            // 
            this.lblFixiOSiPod.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFixiOSiPod.ForeColor = SystemColors.ControlText;
            this.lblFixiOSiPod.Location = new Point(80, 425);
            this.lblFixiOSiPod.Name = "lblFixiOSiPod";
            this.lblFixiOSiPod.Size = new Size(539, 20);
            this.lblFixiOSiPod.TabIndex = 13;
            this.lblFixiOSiPod.Text = "Fix iPhone/iPad/iPod data issue which cannot be read by iTunes.";
            this.lblFixiOSiPod.TextAlign = ContentAlignment.MiddleLeft;
            this.lblFixiOSiPod.UseCompatibleTextRendering = true;
            // 
            // lbiOSFixDeviceNum
            // 
            this.lbiOSFixDeviceNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSFixDeviceNum.ForeColor = Color.Red;
            this.lbiOSFixDeviceNum.Location = new Point(589, 428);
            this.lbiOSFixDeviceNum.Name = "lbiOSFixDeviceNum";
            this.lbiOSFixDeviceNum.Size = new Size(99, 14);
            this.lbiOSFixDeviceNum.TabIndex = 14;
            this.lbiOSFixDeviceNum.Text = "X";
            this.lbiOSFixDeviceNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gLabel1
            // 
            this.gLabel1.BackColor = Color.Silver;
            this.gLabel1.Location = new Point(25, 452);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new Size(790, 1);
            this.gLabel1.TabIndex = 15;
            this.gLabel1.Text = "gLabel16";
            // 
            // lbAndroidFixDeviceNum
            // 
            this.lbAndroidFixDeviceNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidFixDeviceNum.ForeColor = Color.Red;
            this.lbAndroidFixDeviceNum.Location = new Point(703, 428);
            this.lbAndroidFixDeviceNum.Name = "lbAndroidFixDeviceNum";
            this.lbAndroidFixDeviceNum.Size = new Size(99, 14);
            this.lbAndroidFixDeviceNum.TabIndex = 26;
            this.lbAndroidFixDeviceNum.Text = "X";
            this.lbAndroidFixDeviceNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidRestoreNum
            // 
            this.lbAndroidRestoreNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidRestoreNum.ForeColor = Color.Red;
            this.lbAndroidRestoreNum.Location = new Point(703, 350);
            this.lbAndroidRestoreNum.Name = "lbAndroidRestoreNum";
            this.lbAndroidRestoreNum.Size = new Size(99, 14);
            this.lbAndroidRestoreNum.TabIndex = 25;
            this.lbAndroidRestoreNum.Text = "X";
            this.lbAndroidRestoreNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidExportContactsNum
            // 
            this.lbAndroidExportContactsNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidExportContactsNum.ForeColor = Color.Red;
            this.lbAndroidExportContactsNum.Location = new Point(703, 402);
            this.lbAndroidExportContactsNum.Name = "lbAndroidExportContactsNum";
            this.lbAndroidExportContactsNum.Size = new Size(99, 14);
            this.lbAndroidExportContactsNum.TabIndex = 19;
            this.lbAndroidExportContactsNum.Text = "X";
            this.lbAndroidExportContactsNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidExportPhotosNum
            // 
            this.lbAndroidExportPhotosNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidExportPhotosNum.ForeColor = Color.Red;
            this.lbAndroidExportPhotosNum.Location = new Point(703, 224);
            this.lbAndroidExportPhotosNum.Name = "lbAndroidExportPhotosNum";
            this.lbAndroidExportPhotosNum.Size = new Size(99, 14);
            this.lbAndroidExportPhotosNum.TabIndex = 17;
            this.lbAndroidExportPhotosNum.Text = "X";
            this.lbAndroidExportPhotosNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidExportMusicNum
            // 
            this.lbAndroidExportMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidExportMusicNum.ForeColor = Color.Red;
            this.lbAndroidExportMusicNum.Location = new Point(703, 150);
            this.lbAndroidExportMusicNum.Name = "lbAndroidExportMusicNum";
            this.lbAndroidExportMusicNum.Size = new Size(99, 14);
            this.lbAndroidExportMusicNum.TabIndex = 16;
            this.lbAndroidExportMusicNum.Text = "X";
            this.lbAndroidExportMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidBackupSMSNum
            // 
            this.lbAndroidBackupSMSNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidBackupSMSNum.ForeColor = Color.Red;
            this.lbAndroidBackupSMSNum.Location = new Point(703, 174);
            this.lbAndroidBackupSMSNum.Name = "lbAndroidBackupSMSNum";
            this.lbAndroidBackupSMSNum.Size = new Size(99, 14);
            this.lbAndroidBackupSMSNum.TabIndex = 30;
            this.lbAndroidBackupSMSNum.Text = "X";
            this.lbAndroidBackupSMSNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiOSBackupSMSNum
            // 
            this.lbiOSBackupSMSNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSBackupSMSNum.ForeColor = Color.Red;
            this.lbiOSBackupSMSNum.Location = new Point(588, 174);
            this.lbiOSBackupSMSNum.Name = "lbiOSBackupSMSNum";
            this.lbiOSBackupSMSNum.Size = new Size(99, 14);
            this.lbiOSBackupSMSNum.TabIndex = 28;
            this.lbiOSBackupSMSNum.Text = "X";
            this.lbiOSBackupSMSNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbFixMusic
            // 
            this.lbFixMusic.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbFixMusic.Location = new Point(80, 172);
            this.lbFixMusic.Name = "lbFixMusic";
            this.lbFixMusic.Size = new Size(509, 20);
            this.lbFixMusic.TabIndex = 27;
            this.lbFixMusic.Text = "Directly fix music tags and album arts on your devices.";
            this.lbFixMusic.TextAlign = ContentAlignment.MiddleLeft;
            this.lbFixMusic.UseCompatibleTextRendering = true;
            // 
            // glblMediaType
            // 
            this.glblMediaType.AutoSize = true;
            this.glblMediaType.Font = new Font("Tahoma", 9F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.glblMediaType.Location = new Point(80, 128);
            this.glblMediaType.Name = "glblMediaType";
            this.glblMediaType.Size = new Size(97, 14);
            this.glblMediaType.Text = "Media Transfer";
            // 
            // labGifTrial
            // 
            this.labGifTrial.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labGifTrial.Location = new Point(80, 244);
            this.labGifTrial.Name = "labGifTrial";
            this.labGifTrial.Size = new Size(509, 20);
            this.labGifTrial.TabIndex = 33;
            this.labGifTrial.Text = "Make GIFs from Live Photos, Videos and multiple photos.";
            this.labGifTrial.TextAlign = ContentAlignment.MiddleLeft;
            this.labGifTrial.UseCompatibleTextRendering = true;
            // 
            // lbiOSFixMusicNum
            // 
            this.lbiOSFixMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSFixMusicNum.ForeColor = Color.Red;
            this.lbiOSFixMusicNum.Location = new Point(588, 248);
            this.lbiOSFixMusicNum.Name = "lbiOSFixMusicNum";
            this.lbiOSFixMusicNum.Size = new Size(99, 14);
            this.lbiOSFixMusicNum.TabIndex = 32;
            this.lbiOSFixMusicNum.Text = "X";
            this.lbiOSFixMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbAndroidFixMusicNum
            // 
            this.lbAndroidFixMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidFixMusicNum.ForeColor = Color.Red;
            this.lbAndroidFixMusicNum.Location = new Point(703, 248);
            this.lbAndroidFixMusicNum.Name = "lbAndroidFixMusicNum";
            this.lbAndroidFixMusicNum.Size = new Size(99, 14);
            this.lbAndroidFixMusicNum.TabIndex = 34;
            this.lbAndroidFixMusicNum.Text = "X";
            this.lbAndroidFixMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // glblPhotoType
            // 
            this.glblPhotoType.AutoSize = true;
            this.glblPhotoType.Font = new Font("Tahoma", 9F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.glblPhotoType.Location = new Point(80, 202);
            this.glblPhotoType.Name = "glblPhotoType";
            this.glblPhotoType.Size = new Size(99, 14);
            this.glblPhotoType.TabIndex = 35;
            this.glblPhotoType.Text = "Photo Transfer";
            // 
            // glblToolsType
            // 
            this.glblToolsType.AutoSize = true;
            this.glblToolsType.Font = new Font("Tahoma", 9F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.glblToolsType.Location = new Point(80, 380);
            this.glblToolsType.Name = "glblToolsType";
            this.glblToolsType.Size = new Size(79, 14);
            this.glblToolsType.TabIndex = 39;
            this.glblToolsType.Text = "Useful tools";
            // 
            // glblBackupRestoreType
            // 
            this.glblBackupRestoreType.AutoSize = true;
            this.glblBackupRestoreType.Font = new Font("Tahoma", 9F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.glblBackupRestoreType.Location = new Point(80, 327);
            this.glblBackupRestoreType.Name = "glblBackupRestoreType";
            this.glblBackupRestoreType.Size = new Size(116, 14);
            this.glblBackupRestoreType.TabIndex = 39;
            this.glblBackupRestoreType.Text = "Backup & Restore";
            // 
            // glblAppType
            // 
            this.glblAppType.AutoSize = true;
            this.glblAppType.Font = new Font("Tahoma", 9F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.glblAppType.Location = new Point(80, 275);
            this.glblAppType.Name = "glblAppType";
            this.glblAppType.Size = new Size(89, 14);
            this.glblAppType.TabIndex = 39;
            this.glblAppType.Text = "App Manager";
            // 
            // gLabel20
            // 
            this.gLabel20.BackColor = Color.Silver;
            this.gLabel20.Location = new Point(25, 319);
            this.gLabel20.Name = "gLabel20";
            this.gLabel20.Size = new Size(790, 1);
            this.gLabel20.TabIndex = 42;
            this.gLabel20.Text = "gLabel16";
            // 
            // lbAndroidConvertMusicNum
            // 
            this.lbAndroidConvertMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbAndroidConvertMusicNum.ForeColor = Color.Red;
            this.lbAndroidConvertMusicNum.Location = new Point(703, 296);
            this.lbAndroidConvertMusicNum.Name = "lbAndroidConvertMusicNum";
            this.lbAndroidConvertMusicNum.Size = new Size(99, 14);
            this.lbAndroidConvertMusicNum.TabIndex = 43;
            this.lbAndroidConvertMusicNum.Text = "X";
            this.lbAndroidConvertMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiOSConvertMusicNum
            // 
            this.lbiOSConvertMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiOSConvertMusicNum.ForeColor = Color.Red;
            this.lbiOSConvertMusicNum.Location = new Point(589, 296);
            this.lbiOSConvertMusicNum.Name = "lbiOSConvertMusicNum";
            this.lbiOSConvertMusicNum.Size = new Size(99, 14);
            this.lbiOSConvertMusicNum.TabIndex = 41;
            this.lbiOSConvertMusicNum.Text = "X";
            this.lbiOSConvertMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbConvertMusic
            // 
            this.lbConvertMusic.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbConvertMusic.Location = new Point(80, 295);
            this.lbConvertMusic.Name = "lbConvertMusic";
            this.lbConvertMusic.Size = new Size(509, 20);
            this.lbConvertMusic.TabIndex = 40;
            this.lbConvertMusic.Text = "Install, backup and transfer iOS/Android Applications.";
            this.lbConvertMusic.TextAlign = ContentAlignment.MiddleLeft;
            this.lbConvertMusic.UseCompatibleTextRendering = true;
            // 
            // gImage6
            // 
            this.gImage6.Location = new Point(26, 326);
            this.gImage6.Name = "gImage6";
            this.gImage6.Size = new Size(40, 40);
            this.gImage6.SkinName = "ImgBackupResptoreIcon";
            this.gImage6.TabIndex = 44;
            // 
            // gImage5
            // 
            this.gImage5.Location = new Point(25, 394);
            this.gImage5.Name = "gImage5";
            this.gImage5.Size = new Size(40, 40);
            this.gImage5.SkinName = "ImgToolsIcon";
            this.gImage5.TabIndex = 44;
            // 
            // gImage4
            // 
            this.gImage4.Location = new Point(25, 275);
            this.gImage4.Name = "gImage4";
            this.gImage4.Size = new Size(40, 40);
            this.gImage4.SkinName = "ImgAppIcon";
            this.gImage4.TabIndex = 44;
            // 
            // gImage2
            // 
            this.gImage2.Location = new Point(25, 217);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new Size(40, 40);
            this.gImage2.SkinName = "ImgPhotoIcon";
            this.gImage2.TabIndex = 44;
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(25, 142);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(40, 40);
            this.gImage1.SkinName = "ImgMedia";
            this.gImage1.TabIndex = 44;
            // 
            // imgPurchased1
            // 
            this.imgPurchased1.Location = new Point(627, 149);
            this.imgPurchased1.Name = "imgPurchased1";
            this.imgPurchased1.Size = new Size(20, 16);
            this.imgPurchased1.SkinName = "imgPurchased";
            this.imgPurchased1.Visible = false;
            // 
            // imgPurchased2
            // 
            this.imgPurchased2.Location = new Point(627, 173);
            this.imgPurchased2.Name = "imgPurchased2";
            this.imgPurchased2.Size = new Size(20, 16);
            this.imgPurchased2.SkinName = "imgPurchased";
            this.imgPurchased2.TabIndex = 45;
            this.imgPurchased2.Visible = false;
            // 
            // imgPurchased3
            // 
            this.imgPurchased3.Location = new Point(627, 223);
            this.imgPurchased3.Name = "imgPurchased3";
            this.imgPurchased3.Size = new Size(20, 16);
            this.imgPurchased3.SkinName = "imgPurchased";
            this.imgPurchased3.TabIndex = 46;
            this.imgPurchased3.Visible = false;
            // 
            // imgPurchased4
            // 
            this.imgPurchased4.Location = new Point(627, 247);
            this.imgPurchased4.Name = "imgPurchased4";
            this.imgPurchased4.Size = new Size(20, 16);
            this.imgPurchased4.SkinName = "imgPurchased";
            this.imgPurchased4.TabIndex = 47;
            this.imgPurchased4.Visible = false;
            // 
            // imgPurchased6
            // 
            this.imgPurchased6.Location = new Point(627, 295);
            this.imgPurchased6.Name = "imgPurchased6";
            this.imgPurchased6.Size = new Size(20, 16);
            this.imgPurchased6.SkinName = "imgPurchased";
            this.imgPurchased6.TabIndex = 49;
            this.imgPurchased6.Visible = false;
            // 
            // imgPurchased7
            // 
            this.imgPurchased7.Location = new Point(627, 350);
            this.imgPurchased7.Name = "imgPurchased7";
            this.imgPurchased7.Size = new Size(20, 16);
            this.imgPurchased7.SkinName = "imgPurchased";
            this.imgPurchased7.TabIndex = 50;
            this.imgPurchased7.Visible = false;
            // 
            // imgPurchased8
            // 
            this.imgPurchased8.Location = new Point(627, 402);
            this.imgPurchased8.Name = "imgPurchased8";
            this.imgPurchased8.Size = new Size(20, 16);
            this.imgPurchased8.SkinName = "imgPurchased";
            this.imgPurchased8.TabIndex = 51;
            this.imgPurchased8.Visible = false;
            // 
            // imgPurchased9
            // 
            this.imgPurchased9.Location = new Point(627, 427);
            this.imgPurchased9.Name = "imgPurchased9";
            this.imgPurchased9.Size = new Size(20, 16);
            this.imgPurchased9.SkinName = "imgPurchased";
            this.imgPurchased9.TabIndex = 52;
            this.imgPurchased9.Visible = false;
            // 
            // imgAndroidPurchased1
            // 
            this.imgAndroidPurchased1.Location = new Point(744, 149);
            this.imgAndroidPurchased1.Name = "imgAndroidPurchased1";
            this.imgAndroidPurchased1.Size = new Size(20, 16);
            this.imgAndroidPurchased1.SkinName = "imgPurchased";
            this.imgAndroidPurchased1.TabIndex = 53;
            this.imgAndroidPurchased1.Visible = false;
            // 
            // imgAndroidPurchased8
            // 
            this.imgAndroidPurchased8.Location = new Point(743, 402);
            this.imgAndroidPurchased8.Name = "imgAndroidPurchased8";
            this.imgAndroidPurchased8.Size = new Size(20, 16);
            this.imgAndroidPurchased8.SkinName = "imgPurchased";
            this.imgAndroidPurchased8.TabIndex = 54;
            this.imgAndroidPurchased8.Visible = false;
            // 
            // imgAndroidPurchased7
            // 
            this.imgAndroidPurchased7.Location = new Point(743, 350);
            this.imgAndroidPurchased7.Name = "imgAndroidPurchased7";
            this.imgAndroidPurchased7.Size = new Size(20, 16);
            this.imgAndroidPurchased7.SkinName = "imgPurchased";
            this.imgAndroidPurchased7.TabIndex = 55;
            this.imgAndroidPurchased7.Visible = false;
            // 
            // imgAndroidPurchased6
            // 
            this.imgAndroidPurchased6.Location = new Point(743, 295);
            this.imgAndroidPurchased6.Name = "imgAndroidPurchased6";
            this.imgAndroidPurchased6.Size = new Size(20, 16);
            this.imgAndroidPurchased6.SkinName = "imgPurchased";
            this.imgAndroidPurchased6.TabIndex = 56;
            this.imgAndroidPurchased6.Visible = false;
            // 
            // imgAndroidPurchased4
            // 
            this.imgAndroidPurchased4.Location = new Point(743, 246);
            this.imgAndroidPurchased4.Name = "imgAndroidPurchased4";
            this.imgAndroidPurchased4.Size = new Size(20, 16);
            this.imgAndroidPurchased4.SkinName = "imgPurchased";
            this.imgAndroidPurchased4.TabIndex = 58;
            this.imgAndroidPurchased4.Visible = false;
            // 
            // imgAndroidPurchased3
            // 
            this.imgAndroidPurchased3.Location = new Point(743, 223);
            this.imgAndroidPurchased3.Name = "imgAndroidPurchased3";
            this.imgAndroidPurchased3.Size = new Size(20, 16);
            this.imgAndroidPurchased3.SkinName = "imgPurchased";
            this.imgAndroidPurchased3.TabIndex = 59;
            this.imgAndroidPurchased3.Visible = false;
            // 
            // imgAndroidPurchased2
            // 
            this.imgAndroidPurchased2.Location = new Point(744, 173);
            this.imgAndroidPurchased2.Name = "imgAndroidPurchased2";
            this.imgAndroidPurchased2.Size = new Size(20, 16);
            this.imgAndroidPurchased2.SkinName = "imgPurchased";
            this.imgAndroidPurchased2.TabIndex = 60;
            this.imgAndroidPurchased2.Visible = false;
            // 
            // imgAndroidPurchased9
            // 
            this.imgAndroidPurchased9.Location = new Point(743, 427);
            this.imgAndroidPurchased9.Name = "imgAndroidPurchased9";
            this.imgAndroidPurchased9.Size = new Size(20, 16);
            this.imgAndroidPurchased9.SkinName = "imgPurchased";
            this.imgAndroidPurchased9.TabIndex = 61;
            this.imgAndroidPurchased9.Visible = false;
            // 
            // btnTryUse
            // 
            this.btnTryUse.BackColor = Color.Transparent;
            this.btnTryUse.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnTryUse.ForeColor = Color.FromArgb(184, 74, 1);
            this.btnTryUse.Location = new Point(433, 552);
            this.btnTryUse.Name = "btnTryUse";
            this.btnTryUse.Size = new Size(160, 31);
            this.btnTryUse.TabIndex = 2;
            this.btnTryUse.Text = "Continue Trial";
            this.btnTryUse.Click += new EventHandler(this.btnTryUse_Click);
            // 
            // btnActvie
            // 
            this.btnActvie.BackColor = Color.Transparent;
            this.btnActvie.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnActvie.ForeColor = Color.FromArgb(184, 74, 1);
            this.btnActvie.Location = new Point(18, 552);
            this.btnActvie.Name = "btnActvie";
            this.btnActvie.Size = new Size(160, 31);
            this.btnActvie.TabIndex = 3;
            this.btnActvie.Text = "Buy Now";
            this.btnActvie.Click += new EventHandler(this.btnActvie_Click);
            // 
            // wpRegisterPage
            // 
            this.wpRegisterPage.GControls.Add(this.btnRegister);
            this.wpRegisterPage.GControls.Add(this.btnBuy);
            this.wpRegisterPage.GControls.Add(this.gPanel1);
            this.wpRegisterPage.Location = new Point(0, 0);
            this.wpRegisterPage.Name = "wpRegisterPage";
            this.wpRegisterPage.Size = new Size(834, 592);
            this.wpRegisterPage.TabStop = false;
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnRegister.AutoSize = true;
            this.btnRegister.BackgroundSkin = "BlueButton";
            this.btnRegister.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.btnRegister.Location = new Point(665, 519);
            this.btnRegister.MinimumSize = new Size(0, 30);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Padding = new Padding(20, 0, 20, 0);
            this.btnRegister.Size = new Size(104, 30);
            this.btnRegister.TabIndex = 4;
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
            // 
            // btnBuy
            // 
            this.btnBuy.AutoSize = true;
            this.btnBuy.BackgroundSkin = "BtnPurshase";
            this.btnBuy.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.btnBuy.Location = new Point(41, 519);
            this.btnBuy.MinimumSize = new Size(0, 30);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Padding = new Padding(20, 0, 20, 0);
            this.btnBuy.Size = new Size(100, 30);
            this.btnBuy.TabIndex = 3;
            this.btnBuy.Text = "Buy Now";
            this.btnBuy.Click += new EventHandler(this.btnBuy_Click);
            // 
            // gPanel1
            // 
            this.gPanel1.BackgroundSkin = "RegisterBackImage";
            this.gPanel1.Dock = DockStyle.Top;
            this.gPanel1.GControls.Add(this.imgMobileGo);
            this.gPanel1.GControls.Add(this.labInfo);
            this.gPanel1.GControls.Add(this.labEmail);
            this.gPanel1.GControls.Add(this.txtEmail);
            this.gPanel1.GControls.Add(this.labNoteTile);
            this.gPanel1.GControls.Add(this.labKeycode);
            this.gPanel1.GControls.Add(this.txtKeycode);
            this.gPanel1.GControls.Add(this.gFlowLayoutPanel1);
            this.gPanel1.GControls.Add(this.labEmailError);
            this.gPanel1.Location = new Point(0, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new Size(834, 496);
            // 
            // imgMobileGo
            // 
            this.imgMobileGo.Location = new Point(32, 37);
            this.imgMobileGo.Name = "imgMobileGo";
            this.imgMobileGo.Size = new Size(190, 52);
            this.imgMobileGo.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgMobileGo.SkinName = "AboutBan";
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.AutoSize = true;
            this.labInfo.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.labInfo.Location = new Point(32, 166);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(536, 13);
            this.labInfo.Text = "Enter your email and registration code to upgrade.";
            this.labInfo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labEmail
            // 
            this.labEmail.AutoSize = true;
            this.labEmail.Location = new Point(32, 211);
            this.labEmail.Name = "labEmail";
            this.labEmail.Size = new Size(79, 13);
            this.labEmail.Text = "Licensed Email:";
            this.labEmail.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new Point(206, 208);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.PlaceHolderText = "Enter your email";
            this.txtEmail.Size = new Size(523, 24);
            this.txtEmail.TabIndex = 1;
            this.txtEmail.TabStop = true;
            // 
            // labNoteTile
            // 
            this.labNoteTile.AutoSize = true;
            this.labNoteTile.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labNoteTile.Location = new Point(40, 382);
            this.labNoteTile.Name = "labNoteTile";
            this.labNoteTile.Size = new Size(34, 13);
            this.labNoteTile.Text = "Note:";
            this.labNoteTile.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labKeycode
            // 
            this.labKeycode.AutoSize = true;
            this.labKeycode.Location = new Point(32, 297);
            this.labKeycode.Name = "labKeycode";
            this.labKeycode.Size = new Size(97, 13);
            this.labKeycode.Text = "Registration Code:";
            this.labKeycode.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtKeycode
            // 
            this.txtKeycode.Location = new Point(206, 294);
            this.txtKeycode.Name = "txtKeycode";
            this.txtKeycode.PlaceHolderText = "Enter the keycode as sent to your email";
            this.txtKeycode.Size = new Size(523, 24);
            this.txtKeycode.TabIndex = 2;
            this.txtKeycode.TabStop = true;
            // 
            // gFlowLayoutPanel1
            // 
            this.gFlowLayoutPanel1.AutoScrollMinSize = new Size(0, 19);
            this.gFlowLayoutPanel1.GControls.Add(this.labVisit);
            this.gFlowLayoutPanel1.GControls.Add(this.lkSupport);
            this.gFlowLayoutPanel1.Location = new Point(8, 399);
            this.gFlowLayoutPanel1.Name = "gFlowLayoutPanel1";
            this.gFlowLayoutPanel1.Padding = new Padding(30, 0, 0, 0);
            this.gFlowLayoutPanel1.Size = new Size(723, 47);
            // 
            // labVisit
            // 
            this.labVisit.AutoSize = true;
            this.labVisit.Location = new Point(33, 3);
            this.labVisit.Name = "labVisit";
            this.labVisit.Size = new Size(382, 13);
            this.labVisit.Text = "If you have any problem with the registration code and software, please visit:";
            // 
            // lkSupport
            // 
            this.lkSupport.AutoSize = true;
            this.lkSupport.LinkColor = Color.FromArgb(112, 189, 239);
            this.lkSupport.Location = new Point(421, 3);
            this.lkSupport.Name = "lkSupport";
            this.lkSupport.Size = new Size(81, 13);
            this.lkSupport.TabStop = true;
            this.lkSupport.Text = "Support Center";
            this.lkSupport.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lkSupport_LinkClicked);
            // 
            // labEmailError
            // 
            this.labEmailError.AutoSize = true;
            this.labEmailError.ForeColor = Color.Red;
            this.labEmailError.Location = new Point(208, 244);
            this.labEmailError.Name = "labEmailError";
            this.labEmailError.Size = new Size(58, 13);
            this.labEmailError.Text = "Email Error";
            this.labEmailError.Visible = false;
            // 
            // wpiTransferRegisterPage
            // 
            this.wpiTransferRegisterPage.GControls.Add(this.btniTransferTryUse);
            this.wpiTransferRegisterPage.GControls.Add(this.gPanel3);
            this.wpiTransferRegisterPage.GControls.Add(this.btniTransferBuyPro);
            this.wpiTransferRegisterPage.GControls.Add(this.lkiTransferRegister);
            this.wpiTransferRegisterPage.GControls.Add(this.btniTransferActvie);
            this.wpiTransferRegisterPage.Location = new Point(0, 0);
            this.wpiTransferRegisterPage.Name = "wpiTransferRegisterPage";
            this.wpiTransferRegisterPage.Size = new Size(834, 592);
            this.wpiTransferRegisterPage.TabStop = false;
            // 
            // btniTransferTryUse
            // 
            this.btniTransferTryUse.BackColor = Color.Transparent;
            this.btniTransferTryUse.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btniTransferTryUse.ForeColor = Color.FromArgb(184, 74, 1);
            this.btniTransferTryUse.Location = new Point(462, 549);
            this.btniTransferTryUse.Name = "btniTransferTryUse";
            this.btniTransferTryUse.Size = new Size(160, 31);
            this.btniTransferTryUse.TabIndex = 7;
            this.btniTransferTryUse.Text = "Continue Trial";
            this.btniTransferTryUse.Click += new EventHandler(this.btnTryUse_Click);
            // 
            // gPanel3
            // 
            this.gPanel3.BackgroundSkin = "RegisterBackImage";
            this.gPanel3.Dock = DockStyle.Top;
            this.gPanel3.GControls.Add(this.lbiTransferHanderTitle);
            this.gPanel3.GControls.Add(this.gImage7);
            this.gPanel3.GControls.Add(this.lblInstallAppLimit);
            this.gPanel3.GControls.Add(this.lbBenefits);
            this.gPanel3.GControls.Add(this.lblTransMusiclimit);
            this.gPanel3.GControls.Add(this.lblFixMusiclimit);
            this.gPanel3.GControls.Add(this.lblTransphotoSmslimit);
            this.gPanel3.GControls.Add(this.lblTransContactlimit);
            this.gPanel3.GControls.Add(this.lblOneClickRootLimit);
            this.gPanel3.GControls.Add(this.lbTechnicalSupport);
            this.gPanel3.GControls.Add(this.lbRegistered);
            this.gPanel3.GControls.Add(this.lbTrial);
            this.gPanel3.GControls.Add(this.lbiTransferMainFeature);
            this.gPanel3.GControls.Add(this.lbliTransFixMusicNum);
            this.gPanel3.GControls.Add(this.lblOneclickRootNum);
            this.gPanel3.GControls.Add(this.lbiTransPhotosNum);
            this.gPanel3.GControls.Add(this.lbConvertMusicNum);
            this.gPanel3.GControls.Add(this.lbFixMusicNum);
            this.gPanel3.GControls.Add(this.lbTechnicalSupportNum);
            this.gPanel3.GControls.Add(this.lbiTransMusicNum);
            this.gPanel3.GControls.Add(this.gLabel10);
            this.gPanel3.GControls.Add(this.gLabel11);
            this.gPanel3.GControls.Add(this.gLabel17);
            this.gPanel3.GControls.Add(this.gLabel12);
            this.gPanel3.GControls.Add(this.gLabel22);
            this.gPanel3.GControls.Add(this.gLabel21);
            this.gPanel3.GControls.Add(this.gLabel13);
            this.gPanel3.GControls.Add(this.gLabel14);
            this.gPanel3.GControls.Add(this.lbiTransferHanderTitle0);
            this.gPanel3.GControls.Add(this.gImage8);
            this.gPanel3.GControls.Add(this.gImage9);
            this.gPanel3.GControls.Add(this.gImage10);
            this.gPanel3.GControls.Add(this.gImage11);
            this.gPanel3.GControls.Add(this.gImage12);
            this.gPanel3.GControls.Add(this.gImage13);
            this.gPanel3.GControls.Add(this.gImage14);
            this.gPanel3.GControls.Add(this.gLabel24);
            this.gPanel3.GControls.Add(this.lblMakeGifLimit);
            this.gPanel3.GControls.Add(this.gImage15);
            this.gPanel3.GControls.Add(this.lbliTransContact);
            this.gPanel3.GControls.Add(this.gImage16);
            this.gPanel3.GControls.Add(this.labiTransVideoNum);
            this.gPanel3.GControls.Add(this.labVideolimit);
            this.gPanel3.GControls.Add(this.gLabel27);
            this.gPanel3.GControls.Add(this.gImage17);
            this.gPanel3.GControls.Add(this.gLabel30);
            this.gPanel3.GControls.Add(this.gLabel29);
            this.gPanel3.GControls.Add(this.lblRepairIpodLimit);
            this.gPanel3.GControls.Add(this.lblRestoreLimit);
            this.gPanel3.GControls.Add(this.gLabel32);
            this.gPanel3.GControls.Add(this.gLabel31);
            this.gPanel3.GControls.Add(this.gImage18);
            this.gPanel3.Location = new Point(0, 0);
            this.gPanel3.Name = "gPanel3";
            this.gPanel3.Size = new Size(834, 541);
            this.gPanel3.TabIndex = 5;
            // 
            // lbiTransferHanderTitle
            // 
            this.lbiTransferHanderTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lbiTransferHanderTitle.Location = new Point(105, 9);
            this.lbiTransferHanderTitle.Name = "lbiTransferHanderTitle";
            this.lbiTransferHanderTitle.Padding = new Padding(0, 14, 0, 0);
            this.lbiTransferHanderTitle.Size = new Size(708, 74);
            this.lbiTransferHanderTitle.Text = "You can export 10 more songs from Apple device to iTunes/PC.";
            // 
            // gImage7
            // 
            this.gImage7.Location = new Point(19, 1);
            this.gImage7.Name = "gImage7";
            this.gImage7.Size = new Size(80, 83);
            this.gImage7.SkinName = "MGiOSBox";
            // 
            // lblInstallAppLimit
            // 
            this.lblInstallAppLimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblInstallAppLimit.Location = new Point(25, 360);
            this.lblInstallAppLimit.Name = "lblInstallAppLimit";
            this.lblInstallAppLimit.Size = new Size(542, 29);
            this.lblInstallAppLimit.Text = "3. Import the first 3 min of videos or music in non-apple formats.";
            this.lblInstallAppLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInstallAppLimit.UseCompatibleTextRendering = true;
            // 
            // lbBenefits
            // 
            this.lbBenefits.AutoSize = true;
            this.lbBenefits.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbBenefits.Location = new Point(24, 104);
            this.lbBenefits.Name = "lbBenefits";
            this.lbBenefits.Size = new Size(228, 14);
            this.lbBenefits.Text = "Benefits of full-version for you include:   ";
            // 
            // lblTransMusiclimit
            // 
            this.lblTransMusiclimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTransMusiclimit.Location = new Point(25, 162);
            this.lblTransMusiclimit.Name = "lblTransMusiclimit";
            this.lblTransMusiclimit.Size = new Size(542, 29);
            this.lblTransMusiclimit.Text = "Transfer music and playlists between iOS&android device and iTunes/PC.";
            this.lblTransMusiclimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTransMusiclimit.UseCompatibleTextRendering = true;
            // 
            // lblFixMusiclimit
            // 
            this.lblFixMusiclimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFixMusiclimit.Location = new Point(25, 293);
            this.lblFixMusiclimit.Name = "lblFixMusiclimit";
            this.lblFixMusiclimit.Size = new Size(542, 29);
            this.lblFixMusiclimit.Text = "2. Export {0} photos from iPod, iPhone, iPad to computer. ( {0} Left ) ";
            this.lblFixMusiclimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblFixMusiclimit.UseCompatibleTextRendering = true;
            // 
            // lblTransphotoSmslimit
            // 
            this.lblTransphotoSmslimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTransphotoSmslimit.Location = new Point(25, 228);
            this.lblTransphotoSmslimit.Name = "lblTransphotoSmslimit";
            this.lblTransphotoSmslimit.Size = new Size(542, 29);
            this.lblTransphotoSmslimit.Text = "4. Export the SMS of {0} people.  ( {0} Left ) ";
            this.lblTransphotoSmslimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTransphotoSmslimit.UseCompatibleTextRendering = true;
            // 
            // lblTransContactlimit
            // 
            this.lblTransContactlimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTransContactlimit.Location = new Point(25, 260);
            this.lblTransContactlimit.Name = "lblTransContactlimit";
            this.lblTransContactlimit.Size = new Size(542, 29);
            this.lblTransContactlimit.Text = "5. Import {0} contacts from Outlook, Windows Mail to iPhone, iPad. ( {0} Left ) ";
            this.lblTransContactlimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTransContactlimit.UseCompatibleTextRendering = true;
            // 
            // lblOneClickRootLimit
            // 
            this.lblOneClickRootLimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblOneClickRootLimit.Location = new Point(25, 327);
            this.lblOneClickRootLimit.Name = "lblOneClickRootLimit";
            this.lblOneClickRootLimit.Size = new Size(542, 29);
            this.lblOneClickRootLimit.Text = "6. Fix music information for 10 tracks and 2 tracks at a time.";
            this.lblOneClickRootLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblOneClickRootLimit.UseCompatibleTextRendering = true;
            // 
            // lbTechnicalSupport
            // 
            this.lbTechnicalSupport.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbTechnicalSupport.ForeColor = SystemColors.ControlText;
            this.lbTechnicalSupport.Location = new Point(25, 492);
            this.lbTechnicalSupport.Name = "lbTechnicalSupport";
            this.lbTechnicalSupport.Size = new Size(542, 29);
            this.lbTechnicalSupport.Text = "7. Export {0} contacts from iPhone, iPad to computer. ( {0} Left ) ";
            this.lbTechnicalSupport.TextAlign = ContentAlignment.MiddleLeft;
            this.lbTechnicalSupport.UseCompatibleTextRendering = true;
            // 
            // lbRegistered
            // 
            this.lbRegistered.AutoSize = true;
            this.lbRegistered.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbRegistered.Location = new Point(726, 134);
            this.lbRegistered.Name = "lbRegistered";
            this.lbRegistered.Size = new Size(27, 14);
            this.lbRegistered.Text = "Full";
            this.lbRegistered.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbTrial
            // 
            this.lbTrial.AutoSize = true;
            this.lbTrial.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbTrial.Location = new Point(614, 135);
            this.lbTrial.Name = "lbTrial";
            this.lbTrial.Size = new Size(32, 14);
            this.lbTrial.Text = "Trial";
            // 
            // lbiTransferMainFeature
            // 
            this.lbiTransferMainFeature.AutoSize = true;
            this.lbiTransferMainFeature.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbiTransferMainFeature.Location = new Point(24, 134);
            this.lbiTransferMainFeature.Name = "lbiTransferMainFeature";
            this.lbiTransferMainFeature.Size = new Size(90, 14);
            this.lbiTransferMainFeature.Text = "Main Feature ";
            // 
            // lbliTransFixMusicNum
            // 
            this.lbliTransFixMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbliTransFixMusicNum.ForeColor = Color.Red;
            this.lbliTransFixMusicNum.Location = new Point(581, 301);
            this.lbliTransFixMusicNum.Name = "lbliTransFixMusicNum";
            this.lbliTransFixMusicNum.Size = new Size(99, 14);
            this.lbliTransFixMusicNum.Text = "X";
            this.lbliTransFixMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblOneclickRootNum
            // 
            this.lblOneclickRootNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblOneclickRootNum.ForeColor = Color.Red;
            this.lblOneclickRootNum.Location = new Point(581, 333);
            this.lblOneclickRootNum.Name = "lblOneclickRootNum";
            this.lblOneclickRootNum.Size = new Size(99, 14);
            this.lblOneclickRootNum.Text = "X";
            this.lblOneclickRootNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiTransPhotosNum
            // 
            this.lbiTransPhotosNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiTransPhotosNum.ForeColor = Color.Red;
            this.lbiTransPhotosNum.Location = new Point(581, 237);
            this.lbiTransPhotosNum.Name = "lbiTransPhotosNum";
            this.lbiTransPhotosNum.Size = new Size(99, 14);
            this.lbiTransPhotosNum.Text = "X";
            this.lbiTransPhotosNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbConvertMusicNum
            // 
            this.lbConvertMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbConvertMusicNum.ForeColor = Color.Red;
            this.lbConvertMusicNum.Location = new Point(581, 371);
            this.lbConvertMusicNum.Name = "lbConvertMusicNum";
            this.lbConvertMusicNum.Size = new Size(99, 14);
            this.lbConvertMusicNum.Text = "X";
            this.lbConvertMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbFixMusicNum
            // 
            this.lbFixMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbFixMusicNum.ForeColor = Color.Red;
            this.lbFixMusicNum.Location = new Point(581, 405);
            this.lbFixMusicNum.Name = "lbFixMusicNum";
            this.lbFixMusicNum.Size = new Size(99, 14);
            this.lbFixMusicNum.Text = "X";
            this.lbFixMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbTechnicalSupportNum
            // 
            this.lbTechnicalSupportNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbTechnicalSupportNum.ForeColor = Color.Red;
            this.lbTechnicalSupportNum.Location = new Point(581, 502);
            this.lbTechnicalSupportNum.Name = "lbTechnicalSupportNum";
            this.lbTechnicalSupportNum.Size = new Size(99, 14);
            this.lbTechnicalSupportNum.Text = "X";
            this.lbTechnicalSupportNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbiTransMusicNum
            // 
            this.lbiTransMusicNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiTransMusicNum.ForeColor = Color.Red;
            this.lbiTransMusicNum.Location = new Point(581, 171);
            this.lbiTransMusicNum.Name = "lbiTransMusicNum";
            this.lbiTransMusicNum.Size = new Size(99, 14);
            this.lbiTransMusicNum.Text = "X";
            this.lbiTransMusicNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gLabel10
            // 
            this.gLabel10.BackColor = Color.Silver;
            this.gLabel10.Location = new Point(23, 324);
            this.gLabel10.Name = "gLabel10";
            this.gLabel10.Size = new Size(780, 1);
            this.gLabel10.Text = "gLabel16";
            // 
            // gLabel11
            // 
            this.gLabel11.BackColor = Color.Silver;
            this.gLabel11.Location = new Point(23, 258);
            this.gLabel11.Name = "gLabel11";
            this.gLabel11.Size = new Size(780, 1);
            this.gLabel11.Text = "gLabel16";
            // 
            // gLabel17
            // 
            this.gLabel17.BackColor = Color.Silver;
            this.gLabel17.Location = new Point(23, 192);
            this.gLabel17.Name = "gLabel17";
            this.gLabel17.Size = new Size(780, 1);
            this.gLabel17.Text = "gLabel16";
            // 
            // gLabel12
            // 
            this.gLabel12.BackColor = Color.Silver;
            this.gLabel12.Location = new Point(23, 456);
            this.gLabel12.Name = "gLabel12";
            this.gLabel12.Size = new Size(780, 1);
            this.gLabel12.Text = "gLabel16";
            // 
            // gLabel22
            // 
            this.gLabel22.BackColor = Color.Silver;
            this.gLabel22.Location = new Point(23, 423);
            this.gLabel22.Name = "gLabel22";
            this.gLabel22.Size = new Size(780, 1);
            this.gLabel22.Text = "gLabel16";
            // 
            // gLabel21
            // 
            this.gLabel21.BackColor = Color.Silver;
            this.gLabel21.Location = new Point(23, 390);
            this.gLabel21.Name = "gLabel21";
            this.gLabel21.Size = new Size(780, 1);
            this.gLabel21.Text = "gLabel16";
            // 
            // gLabel13
            // 
            this.gLabel13.BackColor = Color.Silver;
            this.gLabel13.Location = new Point(23, 357);
            this.gLabel13.Name = "gLabel13";
            this.gLabel13.Size = new Size(780, 1);
            this.gLabel13.Text = "gLabel16";
            // 
            // gLabel14
            // 
            this.gLabel14.BackColor = Color.Silver;
            this.gLabel14.Location = new Point(23, 159);
            this.gLabel14.Name = "gLabel14";
            this.gLabel14.Size = new Size(780, 1);
            this.gLabel14.Text = "gLabel14";
            // 
            // lbiTransferHanderTitle0
            // 
            this.lbiTransferHanderTitle0.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbiTransferHanderTitle0.ForeColor = Color.FromArgb(4, 156, 245);
            this.lbiTransferHanderTitle0.Location = new Point(105, 10);
            this.lbiTransferHanderTitle0.Name = "lbiTransferHanderTitle0";
            this.lbiTransferHanderTitle0.Size = new Size(708, 63);
            this.lbiTransferHanderTitle0.TextAlign = ContentAlignment.MiddleLeft;
            this.lbiTransferHanderTitle0.Visible = false;
            // 
            // gImage8
            // 
            this.gImage8.Location = new Point(730, 496);
            this.gImage8.Name = "gImage8";
            this.gImage8.Size = new Size(20, 20);
            this.gImage8.SkinName = "Registered";
            // 
            // gImage9
            // 
            this.gImage9.Location = new Point(730, 397);
            this.gImage9.Name = "gImage9";
            this.gImage9.Size = new Size(20, 20);
            this.gImage9.SkinName = "Registered";
            // 
            // gImage10
            // 
            this.gImage10.Location = new Point(730, 363);
            this.gImage10.Name = "gImage10";
            this.gImage10.Size = new Size(20, 20);
            this.gImage10.SkinName = "Registered";
            // 
            // gImage11
            // 
            this.gImage11.Location = new Point(730, 329);
            this.gImage11.Name = "gImage11";
            this.gImage11.Size = new Size(20, 20);
            this.gImage11.SkinName = "Registered";
            // 
            // gImage12
            // 
            this.gImage12.Location = new Point(730, 296);
            this.gImage12.Name = "gImage12";
            this.gImage12.Size = new Size(20, 20);
            this.gImage12.SkinName = "Registered";
            // 
            // gImage13
            // 
            this.gImage13.Location = new Point(730, 232);
            this.gImage13.Name = "gImage13";
            this.gImage13.Size = new Size(20, 20);
            this.gImage13.SkinName = "Registered";
            // 
            // gImage14
            // 
            this.gImage14.Location = new Point(730, 165);
            this.gImage14.Name = "gImage14";
            this.gImage14.Size = new Size(20, 20);
            this.gImage14.SkinName = "Registered";
            // 
            // gLabel24
            // 
            this.gLabel24.BackColor = Color.Silver;
            this.gLabel24.Location = new Point(23, 291);
            this.gLabel24.Name = "gLabel24";
            this.gLabel24.Size = new Size(780, 1);
            this.gLabel24.TabIndex = 1;
            this.gLabel24.Text = "gLabel16";
            // 
            // lblMakeGifLimit
            // 
            this.lblMakeGifLimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMakeGifLimit.Location = new Point(25, 393);
            this.lblMakeGifLimit.Name = "lblMakeGifLimit";
            this.lblMakeGifLimit.Size = new Size(542, 29);
            this.lblMakeGifLimit.TabIndex = 2;
            this.lblMakeGifLimit.Text = "4. Export the SMS of {0} people.  ( {0} Left ) ";
            this.lblMakeGifLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMakeGifLimit.UseCompatibleTextRendering = true;
            // 
            // gImage15
            // 
            this.gImage15.Location = new Point(730, 267);
            this.gImage15.Name = "gImage15";
            this.gImage15.Size = new Size(20, 20);
            this.gImage15.SkinName = "Registered";
            this.gImage15.TabIndex = 3;
            // 
            // lbliTransContact
            // 
            this.lbliTransContact.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbliTransContact.ForeColor = Color.Red;
            this.lbliTransContact.Location = new Point(581, 270);
            this.lbliTransContact.Name = "lbliTransContact";
            this.lbliTransContact.Size = new Size(99, 14);
            this.lbliTransContact.TabIndex = 4;
            this.lbliTransContact.Text = "X";
            this.lbliTransContact.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gImage16
            // 
            this.gImage16.Location = new Point(730, 199);
            this.gImage16.Name = "gImage16";
            this.gImage16.Size = new Size(20, 20);
            this.gImage16.SkinName = "Registered";
            this.gImage16.TabIndex = 6;
            // 
            // labiTransVideoNum
            // 
            this.labiTransVideoNum.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labiTransVideoNum.ForeColor = Color.Red;
            this.labiTransVideoNum.Location = new Point(581, 205);
            this.labiTransVideoNum.Name = "labiTransVideoNum";
            this.labiTransVideoNum.Size = new Size(99, 14);
            this.labiTransVideoNum.TabIndex = 5;
            this.labiTransVideoNum.Text = "X";
            this.labiTransVideoNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labVideolimit
            // 
            this.labVideolimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labVideolimit.Location = new Point(25, 195);
            this.labVideolimit.Name = "labVideolimit";
            this.labVideolimit.Size = new Size(540, 29);
            this.labVideolimit.TabIndex = 8;
            this.labVideolimit.Text = "7. Export {0} contacts from iPhone, iPad to computer. ( {0} Left ) ";
            this.labVideolimit.TextAlign = ContentAlignment.MiddleLeft;
            this.labVideolimit.UseCompatibleTextRendering = true;
            // 
            // gLabel27
            // 
            this.gLabel27.BackColor = Color.Silver;
            this.gLabel27.Location = new Point(25, 225);
            this.gLabel27.Name = "gLabel27";
            this.gLabel27.Size = new Size(780, 1);
            this.gLabel27.TabIndex = 7;
            this.gLabel27.Text = "gLabel16";
            // 
            // gImage17
            // 
            this.gImage17.Location = new Point(730, 462);
            this.gImage17.Name = "gImage17";
            this.gImage17.Size = new Size(20, 20);
            this.gImage17.SkinName = "Registered";
            this.gImage17.TabIndex = 12;
            // 
            // gLabel30
            // 
            this.gLabel30.BackColor = Color.Silver;
            this.gLabel30.Location = new Point(22, 488);
            this.gLabel30.Name = "gLabel30";
            this.gLabel30.Size = new Size(780, 1);
            this.gLabel30.TabIndex = 11;
            this.gLabel30.Text = "gLabel16";
            // 
            // gLabel29
            // 
            this.gLabel29.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.gLabel29.ForeColor = Color.Red;
            this.gLabel29.Location = new Point(581, 468);
            this.gLabel29.Name = "gLabel29";
            this.gLabel29.Size = new Size(99, 14);
            this.gLabel29.TabIndex = 10;
            this.gLabel29.Text = "X";
            this.gLabel29.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblRepairIpodLimit
            // 
            this.lblRepairIpodLimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRepairIpodLimit.ForeColor = SystemColors.ControlText;
            this.lblRepairIpodLimit.Location = new Point(25, 458);
            this.lblRepairIpodLimit.Name = "lblRepairIpodLimit";
            this.lblRepairIpodLimit.Size = new Size(543, 29);
            this.lblRepairIpodLimit.TabIndex = 9;
            this.lblRepairIpodLimit.Text = "7. Export {0} contacts from iPhone, iPad to computer. ( {0} Left ) ";
            this.lblRepairIpodLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblRepairIpodLimit.UseCompatibleTextRendering = true;
            // 
            // lblRestoreLimit
            // 
            this.lblRestoreLimit.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRestoreLimit.ForeColor = SystemColors.ControlText;
            this.lblRestoreLimit.Location = new Point(25, 428);
            this.lblRestoreLimit.Name = "lblRestoreLimit";
            this.lblRestoreLimit.Size = new Size(543, 29);
            this.lblRestoreLimit.TabIndex = 13;
            this.lblRestoreLimit.Text = "7. Export {0} contacts from iPhone, iPad to computer. ( {0} Left ) ";
            this.lblRestoreLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblRestoreLimit.UseCompatibleTextRendering = true;
            // 
            // gLabel32
            // 
            this.gLabel32.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.gLabel32.ForeColor = Color.Red;
            this.gLabel32.Location = new Point(580, 438);
            this.gLabel32.Name = "gLabel32";
            this.gLabel32.Size = new Size(99, 14);
            this.gLabel32.TabIndex = 14;
            this.gLabel32.Text = "X";
            this.gLabel32.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gLabel31
            // 
            this.gLabel31.BackColor = Color.Silver;
            this.gLabel31.Location = new Point(22, 520);
            this.gLabel31.Name = "gLabel31";
            this.gLabel31.Size = new Size(780, 1);
            this.gLabel31.TabIndex = 15;
            this.gLabel31.Text = "gLabel16";
            // 
            // gImage18
            // 
            this.gImage18.Location = new Point(730, 432);
            this.gImage18.Name = "gImage18";
            this.gImage18.Size = new Size(20, 20);
            this.gImage18.SkinName = "Registered";
            this.gImage18.TabIndex = 16;
            // 
            // btniTransferBuyPro
            // 
            this.btniTransferBuyPro.BackColor = Color.Transparent;
            this.btniTransferBuyPro.BackgroundSkin = "BtnPurshase";
            this.btniTransferBuyPro.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btniTransferBuyPro.ForeColor = Color.FromArgb(184, 74, 1);
            this.btniTransferBuyPro.Location = new Point(656, 549);
            this.btniTransferBuyPro.Name = "btniTransferBuyPro";
            this.btniTransferBuyPro.Size = new Size(160, 31);
            this.btniTransferBuyPro.TabIndex = 6;
            this.btniTransferBuyPro.Text = "Buy Now";
            this.btniTransferBuyPro.Click += new EventHandler(this.btnBuyPro_Click);
            // 
            // lkiTransferRegister
            // 
            this.lkiTransferRegister.AutoHeight = true;
            this.lkiTransferRegister.AutoSize = true;
            this.lkiTransferRegister.LinkColor = Color.FromArgb(112, 189, 239);
            this.lkiTransferRegister.Location = new Point(24, 555);
            this.lkiTransferRegister.Name = "lkiTransferRegister";
            this.lkiTransferRegister.Size = new Size(182, 13);
            this.lkiTransferRegister.TabIndex = 4;
            this.lkiTransferRegister.TabStop = true;
            this.lkiTransferRegister.Text = "Already bought? Register here.";
            this.lkiTransferRegister.TextAlign = ContentAlignment.MiddleLeft;
            this.lkiTransferRegister.Visible = false;
            this.lkiTransferRegister.Click += new EventHandler(this.btnRegister_Click);
            // 
            // btniTransferActvie
            // 
            this.btniTransferActvie.BackColor = Color.Transparent;
            this.btniTransferActvie.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btniTransferActvie.ForeColor = Color.FromArgb(184, 74, 1);
            this.btniTransferActvie.Location = new Point(27, 549);
            this.btniTransferActvie.Name = "btniTransferActvie";
            this.btniTransferActvie.Size = new Size(160, 31);
            this.btniTransferActvie.TabIndex = 8;
            this.btniTransferActvie.Text = "Buy Now";
            this.btniTransferActvie.Click += new EventHandler(this.btnActvie_Click);
            // 
            // RegisterForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(852, 611);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.wcWizard);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Register";
            this.FormClosed += new FormClosedEventHandler(this.RegisterForm_FormClosed);
            this.Load += new EventHandler(this.RegisterForm_Load);
            this.KeyDown += new KeyEventHandler(this.RegisterForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.wcWizard)).EndInit();
            this.wcWizard.ResumeLayout(false);
            this.wpBuyPage.ResumeLayout(false);
            this.wpBuyPage.PerformLayout();
            this.gPanel2.ResumeLayout(false);
            this.gPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPurchased9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidPurchased9)).EndInit();
            this.wpRegisterPage.ResumeLayout(false);
            this.wpRegisterPage.PerformLayout();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMobileGo)).EndInit();
            this.gFlowLayoutPanel1.ResumeLayout(false);
            this.gFlowLayoutPanel1.PerformLayout();
            this.wpiTransferRegisterPage.ResumeLayout(false);
            this.wpiTransferRegisterPage.PerformLayout();
            this.gPanel3.ResumeLayout(false);
            this.gPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage18)).EndInit();
            this.ResumeLayout(false);
        }

        private GLabel labKeycode;
        /// <summary>
        /// Read by btnRegister_Click and again by the completion routine; it is disabled while an
        /// online check is pending.
        /// </summary>
        private GEdit txtEmail;
        private GLabel labEmail;
        private GButton btnRegister;
        private GButton btnBuy;
        private GEdit txtKeycode;
        private GLabel labInfo;
        private GLinkLabel lkSupport;
        private GButton btnBuyPro;
        /// <summary>
        /// Holds all three pages; assigning ActivePage chooses which one is shown.
        /// </summary>
        private GWizardControl wcWizard;
        private GWizardPage wpRegisterPage;
        private GWizardPage wpBuyPage;
        private GPanel gPanel1;
        private GImage imgMobileGo;
        private GLabel labVisit;
        private GLabel labNoteTile;
        private GLinkLabel lkRegister;
        private GFlowLayoutPanel gFlowLayoutPanel1;
        private GButton btnTryUse;
        private GPanel gPanel2;
        private GImage imgAD;
        private GLabel lbExportMusic;
        private GLabel lbExportPhotos;
        private GLabel labEmailError;
        private GLabel lbExportContacts;
        private GLabel lbAndroidTrial;
        private GLabel lbIOSTrial;
        private GLabel lbiOSExportContactsNum;
        private GLabel lbiOSExportPhotosNum;
        private GLabel lbiOSExportMusicNum;
        private GLabel gLabel23;
        private GLabel gLabel16;
        /// <summary>
        /// Shown instead of lbHanderTitle only when the module has exactly zero uses left.
        /// </summary>
        private GLabel lbHanderTitle0;
        private GButton btnActvie;
        private GLabel lbiOSRestoreNum;
        private GLabel lblBackupRestore;
        private GLabel lblFixiOSiPod;
        private GLabel lbiOSFixDeviceNum;
        private GLabel gLabel1;
        private GLabel lbAndroidFixDeviceNum;
        private GLabel lbAndroidRestoreNum;
        private GLabel lbAndroidExportContactsNum;
        private GLabel lbAndroidExportPhotosNum;
        private GLabel lbAndroidExportMusicNum;
        private GLabel lbAndroidBackupSMSNum;
        private GLabel lbiOSBackupSMSNum;
        private GLabel lbFixMusic;
        private GLabel gLabel3;
        private GLabel glblMediaType;
        private GLabel lbMainFeature;
        private GLabel gLabel18;
        private GLabel labGifTrial;
        private GLabel lbiOSFixMusicNum;
        private GLabel lbAndroidFixMusicNum;
        private GLabel glblPhotoType;
        private GLabel gLabel20;
        private GLabel lbAndroidConvertMusicNum;
        private GLabel lbiOSConvertMusicNum;
        private GLabel lbConvertMusic;
        private GLabel glblAppType;
        private GLabel glblBackupRestoreType;
        private GLabel glblToolsType;
        private GImage gImage6;
        private GImage gImage5;
        private GImage gImage4;
        private GImage gImage2;
        private GImage gImage1;
        /// <summary>
        /// The normal trial header on the buy page; initHanderTitle fills it when a module key is
        /// given and uses remain.
        /// </summary>
        private ZALRELIN.UI.Register.NumColorLabel lbHanderTitle;
        /// <summary>
        /// Purchased icons are numbered 1 to 9 without 5; each pairs by row with one iOS count
        /// label, and the constructor shows one of each pair.
        /// </summary>
        private GImage imgPurchased1;
        private GImage imgPurchased2;
        private GImage imgPurchased3;
        private GImage imgPurchased4;
        private GImage imgPurchased6;
        private GImage imgPurchased7;
        private GImage imgPurchased8;
        private GImage imgPurchased9;
        /// <summary>
        /// The Android icons are declared out of numeric order. imgAndroidPurchased9 stays hidden
        /// in both constructor branches.
        /// </summary>
        private GImage imgAndroidPurchased1;
        private GImage imgAndroidPurchased8;
        private GImage imgAndroidPurchased7;
        private GImage imgAndroidPurchased6;
        private GImage imgAndroidPurchased4;
        private GImage imgAndroidPurchased3;
        private GImage imgAndroidPurchased2;
        private GImage imgAndroidPurchased9;
        /// <summary>
        /// No case of the constructor's switch selects this page.
        /// </summary>
        private GWizardPage wpiTransferRegisterPage;
        private GButton btniTransferActvie;
        private GButton btniTransferTryUse;
        private GPanel gPanel3;
        /// <summary>
        /// Keeps its designer text, because initHanderTitle writes only the buy page's header.
        /// </summary>
        private ZALRELIN.UI.Register.NumColorLabel lbiTransferHanderTitle;
        private GImage gImage7;
        private GLabel lblInstallAppLimit;
        private GLabel lbBenefits;
        private GLabel lblTransMusiclimit;
        private GLabel lblFixMusiclimit;
        private GLabel lblTransphotoSmslimit;
        private GLabel lblTransContactlimit;
        private GLabel lblOneClickRootLimit;
        private GLabel lbTechnicalSupport;
        private GLabel lbRegistered;
        private GLabel lbTrial;
        private GLabel lbiTransferMainFeature;
        private GLabel lbliTransFixMusicNum;
        private GLabel lblOneclickRootNum;
        private GLabel lbiTransPhotosNum;
        private GLabel lbConvertMusicNum;
        private GLabel lbFixMusicNum;
        private GLabel lbTechnicalSupportNum;
        private GLabel lbiTransMusicNum;
        private GLabel gLabel10;
        private GLabel gLabel11;
        private GLabel gLabel17;
        private GLabel gLabel12;
        private GLabel gLabel22;
        private GLabel gLabel21;
        private GLabel gLabel13;
        private GLabel gLabel14;
        private GLabel lbiTransferHanderTitle0;
        private GImage gImage8;
        private GImage gImage9;
        private GImage gImage10;
        private GImage gImage11;
        private GImage gImage12;
        private GImage gImage13;
        private GImage gImage14;
        private GLabel gLabel24;
        private GLabel lblMakeGifLimit;
        private GImage gImage15;
        private GLabel lbliTransContact;
        private GImage gImage16;
        private GLabel labiTransVideoNum;
        private GLabel labVideolimit;
        private GLabel gLabel27;
        private GImage gImage17;
        private GLabel gLabel30;
        /// <summary>
        /// A count label despite its generic name; nothing in this class sets its text, so it shows
        /// X.
        /// </summary>
        private GLabel gLabel29;
        private GLabel lblRepairIpodLimit;
        private GLabel lblRestoreLimit;
        /// <summary>
        /// Like gLabel29, a count label on the third page whose text this class never sets.
        /// </summary>
        private GLabel gLabel32;
        private GLabel gLabel31;
        private GImage gImage18;
        /// <summary>
        /// Its Click runs btnRegister_Click, the key-entry handler, even though it sits on the
        /// third page; the designer hides it.
        /// </summary>
        private GLinkLabel lkiTransferRegister;
        /// <summary>
        /// Shares btnBuyPro_Click, so it logs the purchase and branches exactly as the buy page's
        /// button does.
        /// </summary>
        private GButton btniTransferBuyPro;

        #endregion
    }
}
