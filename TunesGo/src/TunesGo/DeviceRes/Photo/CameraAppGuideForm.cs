/*
 * Guides the user through installing or opening the phone app and granting photo access before
 * photos are added to or deleted from the Camera Roll. At most one dialog is tracked in the static
 * instance: ShowGuideForm either switches the page of the open dialog or creates, shows and then
 * clears a new one. isDeletePhoto picks the add or delete wording for titles, tips and the close
 * prompt. A close started by the user asks for confirmation through the FormClosing handler. The
 * install button, CloseEx and a device disconnect detach that handler first, so they close without
 * the prompt and with DialogResult OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TunesGo.Util;
using Syromex.CBS;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public partial class CameraAppGuideForm : GHostForm
    {
        public enum PageType
        {
            Install,
            Open,
            RequestAccessPhoto,
            RequestDenied
        }

        /// <summary>
        /// Points to the dialog created by ShowGuideForm; it is set back to null once ShowDialog
        /// returns.
        /// </summary>
        private static CameraAppGuideForm instance;
        private bool isDeletePhoto;
        private IMobileDevice device;

        /// <summary>
        /// Starts on the Install page, which the designer also makes active. DialogResult is preset
        /// to OK, and the handler hooked here asks for confirmation when the user closes the form.
        /// </summary>
        public CameraAppGuideForm(bool isDeletePhoto)
        {
            this.InitializeComponent();
            this.Icon = this.GetAppIcon();
            this.isDeletePhoto = isDeletePhoto;

            curPageType = PageType.Install;
            DialogResult = DialogResult.OK;
            this.FormClosing += CameraAppGuideForm_FormClosing;
        }

        PageType curPageType;

        /// <summary>
        /// Runs the base constructor first, then shows the requested page. ShowPage also sets the
        /// client size for that page.
        /// </summary>
        public CameraAppGuideForm(bool isDeletePhoto, PageType pageType, int successCount, int failedCount) : this(isDeletePhoto)
        {
            curPageType = pageType;
            ShowPage(curPageType);
        }

        /// <summary>
        /// If a dialog is already open, it only switches that dialog to the new page and returns OK
        /// at once, without waiting for the dialog to close. Otherwise ShowDialog blocks until the
        /// form closes, and instance is cleared before the using block disposes the form.
        /// </summary>
        public static DialogResult ShowGuideForm(IWin32Window owner,bool isDeletePhoto, PageType pageType, int successCount, int failedCount)
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.ShowPage(pageType);
                return DialogResult.OK;
            }
            using (instance = new CameraAppGuideForm(isDeletePhoto,pageType,successCount,failedCount))
            {
                var result = instance.ShowDialog(owner);
                instance = null;
                return result;
            }
        }

        /// <summary>
        /// Does nothing when no dialog is being shown.
        /// </summary>
        public static void CloseEx()
        {
            if (instance != null)
            {
                instance.CloseForm();
            }
        }

        /// <summary>
        /// The handler is removed first so that Close does not show the cancel prompt.
        /// </summary>
        private void CloseForm()
        {
            DialogResult = DialogResult.OK;
            FormClosing -= CameraAppGuideForm_FormClosing;
            Hide();
            Close();
        }

        /// <summary>
        /// Each ML.GetText call passes a key and an English default text. The install title and the
        /// tip labels depend on isDeletePhoto.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            Text = isDeletePhoto ? MultiLanUtils.GuideFormDeleteTitle : MultiLanUtils.GuideFormAddTitle;
            if (isDeletePhoto)
            {
                lbKeepAppRunning1.Text = lbKeepAppRunning2.Text = MultiLanUtils.KeepAppRunningWhenDeletingStr;
            }
            else
            {
                lbKeepAppRunning1.Text = lbKeepAppRunning2.Text = MultiLanUtils.KeepAppRunningWhenAddingStr;
            }
            lbGuideInstallAppTitle.Text = isDeletePhoto ? ML.GetText("TG_DeleteCamera_InstallGuide", "To delete photos from Camera Roll, you need to install dr.fone app on your Device first.") : 
                ML.GetText("TG_AddCamera_InstallGuide", "To transfer photos to Camera Roll, you need to install dr.fone app on your Device first.");
            this.lkStep1.Text = ML.GetText("TG_InstallApp_Step1", "1. Turn on the <a>Camera</a> and scan the QR code below.");
            this.lkStep2.Text = ML.GetText("TG_InstallApp_Step2", "2. Click <a>View in App Store</a>.");
            this.lbStep3.Text = ML.GetText("TG_InstallApp_Step3", "3. Download dr.fone app.");
            this.btnInstallOK.Text = ML.GetText("TG_HasInstalled_Str", "Already installed");
        }

        /// <summary>
        /// The handler is removed before it is added, so loading the form again cannot attach it
        /// twice. Building the skin name from the active language id replaces the fixed name set by
        /// the designer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            device = MainForm.CurrentDevice;
            device.Connection.DisConnected -= this.Connection_DisConnected;
            device.Connection.DisConnected += this.Connection_DisConnected;

            imgOpenApp.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(6)";
        }

        /// <summary>
        /// Sets the small size 673x331 first, and only Install overrides it. For example, Open
        /// shows at 673x331 and Install at 740x518. Both request cases use one page and choose
        /// which labels are visible and which image index, 7 or 8, is shown.
        /// </summary>
        private void ShowPage(PageType type)
        {
            ClientSize = new Size(673, 331);
            switch (type)
            {
                case PageType.Install:
                    ClientSize = new Size(740, 518);
                    wizardControl.ActivePage = guideInstallAppPage;
                    break;
                case PageType.Open:
                    wizardControl.ActivePage = openAppPage;
                    break;
                case PageType.RequestAccessPhoto:
                    lbRequestAccessPhotoTitle.Visible = true;
                    lbRequestDeniedTitleWhenAdding.Visible = lbRequestDeniedTitleWhenDeleting.Visible = false;
                    imgRequestAccess.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(7)";
                    wizardControl.ActivePage = requestPage;
                    break;
                case PageType.RequestDenied:
                    lbRequestAccessPhotoTitle.Visible = false;
                    lbRequestDeniedTitleWhenAdding.Visible = !isDeletePhoto;
                    lbRequestDeniedTitleWhenDeleting.Visible = isDeletePhoto;
                    imgRequestAccess.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(8)";
                    wizardControl.ActivePage = requestPage;
                    break;
            }
        }

        /// <summary>
        /// The event may be raised off the UI thread, so the close is posted to the form's thread.
        /// It closes without asking the user and returns OK.
        /// </summary>
        void Connection_DisConnected(object sender, EventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(delegate
            {
                this.FormClosing -= CameraAppGuideForm_FormClosing;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }));
        }

        /// <summary>
        /// Each link handler uses a URL from the bundle key and builds a fallback from the company
        /// name and PID if that URL is empty.
        /// </summary>
        private void lkWhyHasAllowed_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            string url = Global.urlInBundleForKey("WhyAllowButDeletePhotoFailedURL");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=18", Application.CompanyName, CustomizeClient.PID);
            }
            Global.OpenUrl(url, false);
        }

        private void lkDeletePhotoFailed_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            string url = Global.urlInBundleForKey("OldMethodDeletePhotoFailedURL");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=19", Application.CompanyName, CustomizeClient.PID);
            }
            Global.OpenUrl(url, false);
        }

        private void lkWhyNeedAuthorize_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            string url = Global.urlInBundleForKey("WhyAppNeedAuthorizationURL");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=17", Application.CompanyName, CustomizeClient.PID);
            }
            Global.OpenUrl(url, false);
        }

        /// <summary>
        /// Yes lets the close go ahead with DialogResult Cancel. Any other answer cancels the close
        /// and keeps the dialog open.
        /// </summary>
        private void CameraAppGuideForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            var result = MsgBox.ShowQuestion(isDeletePhoto ? MultiLanUtils.ConfirmCancelDeleteCameraStr : MultiLanUtils.ConfirmCancelAddCameraStr);
            if (result == DialogResult.Yes)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Closes with OK and skips the cancel prompt because the handler is removed before Close.
        /// </summary>
        private void btnInstallOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;

            this.FormClosing -= CameraAppGuideForm_FormClosing;
            Close();
        }
    }


}
