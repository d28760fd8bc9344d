/*
 * A loading page that shows either a progress bar with a formatted percentage label or a waiting
 * image, depending on ProgressStyle. The percentage is kept in a field and written into a
 * localized format string each time it or the language changes. On load the bar's skin is chosen
 * from the connected device's platform.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.Controls
{
    public partial class LoadingControl : BasePage
    {
        private int progressPercentage;
        /// <summary>
        /// Format string with a {0} placeholder for the percentage.
        /// </summary>
        private string savelabLoadingText;
        private ProgressType progressType;
        private IGControlContainer parent;

        public LoadingControl()
        {
            InitializeComponent();
            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            savelabLoadingText = ML.GetText("INF_Loading", "Loading {0}");
            progressType = ProgressType.AccurateProgress;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            parent = this.Parent;
            progressPercentage = 0;
            // Reapplies the label visibility for the current style once loading starts.
            labLoading.Visible = (progressType == ProgressType.AccurateProgress);
        }

        void LoadingControl_LanguageChanged(object sender, EventArgs e)
        {
            // Reformats the stored format string with the current percentage rather than resetting
            // it.
            labLoading.Text = string.Format(this.savelabLoadingText, progressPercentage);
        }

        #region Public Properity

        [Browsable(false)]
        public int ProgressPercentage
        {
            get { return this.progressPercentage; }
            set
            {
                // Values above ProgressMaximum are silently ignored, e.g. with Maximum 100 a value
                // of 150 leaves everything unchanged; values at or below it, negatives included,
                // are accepted.
                if (value <= ProgressMaximum)
                {
                    progressPercentage = value;
                    // Before the handle exists only the field is stored, and the label and bar
                    // catch up on a later update.
                    if (this.IsHandleCreated)
                    {
                        labLoading.Text = string.Format(this.savelabLoadingText, value);
                        pbProgress.Value = value;
                    }
                }
            }
        }

        [Browsable(false)]
        public int ProgressMaximum
        {
            get { return this.pbProgress.Maximum; }
            set { this.pbProgress.Maximum = value; }
        }

        public ProgressType ProgressStyle
        {
            get { return this.progressType; }
            set
            {
                progressType = value;

                // Bar and label show only for AccurateProgress, the image only for Waitting, so
                // exactly one presentation is visible.
                this.pbProgress.Visible = (progressType == ProgressType.AccurateProgress);
                this.labLoading.Visible = (progressType == ProgressType.AccurateProgress);
                this.imgProgress.Visible = (progressType == ProgressType.Waitting);
            }
        }

        public string SavelabLoadingText
        {
            get { return savelabLoadingText; }
            set
            {
                savelabLoadingText = value;
                // Applied at once with the current percentage; a format referring to {1} or higher
                // makes string.Format throw.
                labLoading.Text = string.Format(this.savelabLoadingText, progressPercentage);
            }
        }
        #endregion

        private void LoadingControl_Load(object sender, EventArgs e)
        {
            progressPercentage = 0;
           SetProgressBarSkin();
       
        }

        public void SetProgressBarSkin()
        {
            // Without a connected device the skin set in the designer is kept.
            if (device == null)
            {
                return;
            }
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                this.pbProgress.SkinName = "AndroidProgressBar";
            }
            else
            {
                // Any platform other than Android gets the iOS skin.
                this.pbProgress.SkinName = "IOSLoadProgressBar";
            }
        }
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
           // Looks the text up again and shows 0 rather than the stored percentage.
           this.labLoading.Text = string.Format(ML.GetText("INF_Loading", "Loading {0}%"), 0);
        }
    }

    public enum ProgressType
    {
        Waitting,

        AccurateProgress
    }
}
