/*
 * Dialog shown when an uninstall fails because the device is not rooted. For a ShowDialog caller,
 * Root returns OK and Cancel returns Cancel.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.App
{
    public partial class UnstallRootComfirmFrom : BaseForm
    {
        public UnstallRootComfirmFrom(string messageText)
        {
            InitializeComponent();
            InitLanguage();
            // This comes after InitLanguage, so the caller's message replaces the localized
            // default message. The default is therefore never left visible once construction is
            // done.
            lblMessage.Text = messageText;
        }

        private void InitLanguage()
        {
            this.Text = ML.GetText("INF_UnInstallToolTip", "UnInstall");
            lblMessage.Text = ML.GetText("INF_RootMesage", "Unintall Failed. Please root your device first.");
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            btnRoot.Text = ML.GetText("INF_Root", "Root");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnRoot_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }
    }
}
