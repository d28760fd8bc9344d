/*
 * Shows a connection-failed page with the wizard panel centered horizontally in the page. The page
 * does not reconnect by itself: the Retry button only raises RetryConnect for the owner to act on.
 * The two links open a support page and a FAQ page, each taken from configuration or built as a
 * fallback address.
 */
using System;
using ZALRELIN.Device;

namespace TunesGo.Connection
{
    public partial class ConnectErrorPage : BasePage
    {
        /// <summary>
        /// Raised with this page as sender and EventArgs.Empty; a subscriber must start the actual
        /// reconnect.
        /// </summary>
        public event EventHandler RetryConnect;

        public ConnectErrorPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            // Adjust runs once here and again on every SizeChanged, so the wizard stays centered
            // as the page resizes.
            Adjust();
            this.SizeChanged += new EventHandler(ConnectErrorPage_SizeChanged);

            labSupportCt.ForeColor = labSupportCt.LinkColor = Global.FontForeColor;
            labFAQ.ForeColor = labFAQ.LinkColor = Global.FontForeColor;
        }

        private void ConnectErrorPage_SizeChanged(object sender, EventArgs e)
        {
            Adjust();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            OnRetryConnect(EventArgs.Empty);
        }

        private void OnRetryConnect(EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler handler = RetryConnect;
            if (handler != null)
                handler(this, e);
        }

        private void lblGuide_LinkClicked(object sender, DORLAVIO.Ctrls.GLinkLabelLinkClickedEventArgs e)
        {
            string url = Syromex.CBS.CustomizeClient.SupportPage;
            // When the client configuration gives no support page, the address is built from
            // Application.CompanyName and the client PID.
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.com/go.php?pid={1}&m=ds",
                                    System.Windows.Forms.Application.CompanyName,
                                    Syromex.CBS.CustomizeClient.PID);
            }
            Global.OpenUrl(url, false);
        }

        private void labFAQ_LinkClicked(object sender, DORLAVIO.Ctrls.GLinkLabelLinkClickedEventArgs e)
        {
            string url = Global.urlInBundleForKey("PhoneConneftedNothingShowsUpPageURL");
            // Same fallback scheme as the support link, but with a different m parameter, used
            // only when the bundle has no entry for the key.
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.com/go.php?pid={1}&m=c6",
                                    System.Windows.Forms.Application.CompanyName,
                                    Syromex.CBS.CustomizeClient.PID);
            }
            Global.OpenUrl(url, false);
        }

        private void Adjust()
        {
            // Example: a page 1010 wide with the 810-wide wizard gives Left = 100; a page narrower
            // than 810 gives a negative Left.
            guidePages.Left = (this.Width - guidePages.Width) / 2;
        }
    }
}
