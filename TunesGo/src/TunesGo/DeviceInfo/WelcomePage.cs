/*
 * The page shown while no device is detected. All its controls sit inside one panel, which is kept
 * horizontally centred whenever the page is resized. OnLanguageChanged replaces four texts with
 * localized strings looked up by key. Clicking the link raises UnrecognizedLinkClick so the host
 * can react. The device-support labels and logos are created hidden.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceInfo
{
    public class WelcomePage : BasePage
    {
        private IContainer components;
        private GImage imgwelCome;
        private GLabel labwelcomeTips1;
        private GLabel labSupportDevice;
        private GLabel labAndroidDevice;
        private GLabel labIosDevice;
        private GImage imgIOSLogo;
        private GImage imgAndroidLogo;
        private GLabel lbiPodInfo;
        private GImage gImage1;
        private GLabel lbinfo;
        private GImage imgHline;
        private GLabel lbDevicenotdetected;
        private GImage gImage2;
        private GPanel pnlBk;
        private GLabel lbConnectGuideTitle;
        private GLabel lbConnectGuide;
        private GLinkLabel lblUnDevice;
        private GImage gImage3;

        public WelcomePage()
        {
            InitializeComponent();
            // Centres the panel right after construction, because SizeChanged only covers later
            // resizes.
            Adjust();
            this.SizeChanged += (s, a) => Adjust();
        }


        private void WelcomePage_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnLanguageChanged(System.EventArgs args)
        {
            base.OnLanguageChanged(args);
            lbDevicenotdetected.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
            lbConnectGuideTitle.Text = ML.GetText("TGS_Connect_Guide_Title", "\x63D0\x793A\xFF1A");
            lbConnectGuide.Text = ML.GetText("TGS_Connect_Guide", "1. \x8FDE\x63A5\x8BBE\x5907\xFF0C\x8BF7\x6253\x5F00\x8BBE\x5907\x9501\x5C4F. \n 2. \x8BF7\x786E\x8BA4 USB \x8FDE\x63A5\x6B63\x5E38");
            lblUnDevice.Text = ML.GetText("TGS_Connect_Unrecognized", "Device is connected but unrecognized?");
        }

        private void Adjust()
        {
            // For example, a width of 1200 and a panel 961 wide give Left = 119. A page narrower
            // than the panel gives a negative Left.
            pnlBk.Left = (Width - pnlBk.Width) / 2;
        }

        /// <summary>
        /// Raised with this page as sender and empty event args.
        /// </summary>
        public event System.EventHandler UnrecognizedLinkClick;
        private void lblUnDevice_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // With no subscribers, a click does nothing.
            if (UnrecognizedLinkClick != null)
            {
                UnrecognizedLinkClick(this, System.EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every control except pnlBk is added to pnlBk rather than to the page, so moving pnlBk in
        /// Adjust moves them all.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgwelCome = new GImage();
            this.labwelcomeTips1 = new GLabel();
            this.labSupportDevice = new GLabel();
            this.labAndroidDevice = new GLabel();
            this.labIosDevice = new GLabel();
            this.imgIOSLogo = new GImage();
            this.imgAndroidLogo = new GImage();
            this.lbiPodInfo = new GLabel();
            this.gImage1 = new GImage();
            this.lbinfo = new GLabel();
            this.imgHline = new GImage();
            this.lbDevicenotdetected = new GLabel();
            this.gImage2 = new GImage();
            this.pnlBk = new GPanel();
            this.lbConnectGuideTitle = new GLabel();
            this.lbConnectGuide = new GLabel();
            this.lblUnDevice = new GLinkLabel();
            this.gImage3 = new GImage();
            ((ISupportInitialize)(this.imgwelCome)).BeginInit();
            ((ISupportInitialize)(this.imgIOSLogo)).BeginInit();
            ((ISupportInitialize)(this.imgAndroidLogo)).BeginInit();
            ((ISupportInitialize)(this.gImage1)).BeginInit();
            ((ISupportInitialize)(this.imgHline)).BeginInit();
            ((ISupportInitialize)(this.gImage2)).BeginInit();
            this.pnlBk.SuspendLayout();
            ((ISupportInitialize)(this.gImage3)).BeginInit();
            this.SuspendLayout();
            // 
            // imgwelCome
            // 
            this.imgwelCome.Location = new Point(83, 79);
            this.imgwelCome.Name = "imgwelCome";
            this.imgwelCome.Size = new Size(190, 384);
            this.imgwelCome.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgwelCome.SkinName = "imgIOSDisConnected";
            this.imgwelCome.TabIndex = 14;
            // 
            // labwelcomeTips1
            // 
            this.labwelcomeTips1.AutoHeight = true;
            this.labwelcomeTips1.Font = new Font("Tohoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.labwelcomeTips1.ForeColor = Color.FromArgb(32, 32, 32);
            this.labwelcomeTips1.Location = new Point(337, 59);
            this.labwelcomeTips1.Name = "labwelcomeTips1";
            this.labwelcomeTips1.Size = new Size(485, 21);
            this.labwelcomeTips1.TabIndex = 13;
            this.labwelcomeTips1.Text = "Connect your device via USB to start using TunesGO";
            this.labwelcomeTips1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // labSupportDevice
            // 
            this.labSupportDevice.AutoHeight = true;
            this.labSupportDevice.Font = new Font("Tohoma", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.labSupportDevice.ForeColor = Color.FromArgb(32, 32, 32);
            this.labSupportDevice.Location = new Point(303, 182);
            this.labSupportDevice.Name = "labSupportDevice";
            this.labSupportDevice.Size = new Size(297, 15);
            this.labSupportDevice.TabIndex = 15;
            this.labSupportDevice.Text = "Devices supported";
            this.labSupportDevice.TextAlign = ContentAlignment.MiddleLeft;
            this.labSupportDevice.Visible = false;
            // 
            // labAndroidDevice
            // 
            this.labAndroidDevice.Font = new Font("Tohoma", 9F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labAndroidDevice.ForeColor = Color.FromArgb(32, 32, 32);
            this.labAndroidDevice.Location = new Point(334, 244);
            this.labAndroidDevice.Name = "labAndroidDevice";
            this.labAndroidDevice.Size = new Size(589, 32);
            this.labAndroidDevice.TabIndex = 16;
            this.labAndroidDevice.Text = "Devices with Android 2.1 or later";
            this.labAndroidDevice.TextAlign = ContentAlignment.MiddleLeft;
            this.labAndroidDevice.Visible = false;
            // 
            // labIosDevice
            // 
            this.labIosDevice.Font = new Font("Tohoma", 9F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labIosDevice.ForeColor = Color.FromArgb(32, 32, 32);
            this.labIosDevice.Location = new Point(334, 210);
            this.labIosDevice.Name = "labIosDevice";
            this.labIosDevice.Size = new Size(589, 32);
            this.labIosDevice.TabIndex = 17;
            this.labIosDevice.Text = "iPhone, iPad, iPod touch with iOS 5 or later";
            this.labIosDevice.TextAlign = ContentAlignment.MiddleLeft;
            this.labIosDevice.Visible = false;
            // 
            // imgIOSLogo
            // 
            this.imgIOSLogo.Location = new Point(303, 219);
            this.imgIOSLogo.Name = "imgIOSLogo";
            this.imgIOSLogo.Size = new Size(15, 17);
            this.imgIOSLogo.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgIOSLogo.SkinName = "imgIOSlogo";
            this.imgIOSLogo.TabIndex = 12;
            this.imgIOSLogo.Visible = false;
            // 
            // imgAndroidLogo
            // 
            this.imgAndroidLogo.Location = new Point(303, 251);
            this.imgAndroidLogo.Name = "imgAndroidLogo";
            this.imgAndroidLogo.Size = new Size(15, 18);
            this.imgAndroidLogo.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgAndroidLogo.SkinName = "imgAndroidLogo";
            this.imgAndroidLogo.TabIndex = 18;
            this.imgAndroidLogo.Visible = false;
            // 
            // lbiPodInfo
            // 
            this.lbiPodInfo.Font = new Font("Tohoma", 9F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lbiPodInfo.ForeColor = Color.FromArgb(32, 32, 32);
            this.lbiPodInfo.Location = new Point(334, 279);
            this.lbiPodInfo.Name = "lbiPodInfo";
            this.lbiPodInfo.Size = new Size(589, 32);
            this.lbiPodInfo.TabIndex = 20;
            this.lbiPodInfo.Text = "iPod Classic, Nano, Shuffle with iPod OS 1.0 or late";
            this.lbiPodInfo.TextAlign = ContentAlignment.MiddleLeft;
            this.lbiPodInfo.Visible = false;
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(303, 284);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(12, 21);
            this.gImage1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "imgIpodLogo";
            this.gImage1.TabIndex = 21;
            this.gImage1.Visible = false;
            // 
            // lbinfo
            // 
            this.lbinfo.AutoHeight = true;
            this.lbinfo.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lbinfo.ForeColor = Color.FromArgb(32, 32, 32);
            this.lbinfo.Location = new Point(337, 108);
            this.lbinfo.Name = "lbinfo";
            this.lbinfo.Size = new Size(588, 30);
            this.lbinfo.TabIndex = 22;
            this.lbinfo.Text = "TunesGo is your one stop solution that lets you manage both your Android and ios device in one converient place.";
            // 
            // imgHline
            // 
            this.imgHline.Location = new Point(303, 154);
            this.imgHline.Name = "imgHline";
            this.imgHline.Size = new Size(619, 2);
            this.imgHline.SkinName = "imgHLine";
            // 
            // lbDevicenotdetected
            // 
            this.lbDevicenotdetected.AutoHeight = true;
            this.lbDevicenotdetected.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lbDevicenotdetected.ForeColor = Color.FromArgb(192, 64, 0);
            this.lbDevicenotdetected.Location = new Point(36, 58);
            this.lbDevicenotdetected.Name = "lbDevicenotdetected";
            this.lbDevicenotdetected.Size = new Size(297, 15);
            this.lbDevicenotdetected.TabIndex = 23;
            this.lbDevicenotdetected.Text = "Device not detected!";
            this.lbDevicenotdetected.TextAlign = ContentAlignment.MiddleCenter;
            this.lbDevicenotdetected.Visible = false;
            // 
            // gImage2
            // 
            this.gImage2.Location = new Point(304, 59);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new Size(28, 54);
            this.gImage2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage2.SkinName = "imgUSB";
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.gImage1);
            this.pnlBk.GControls.Add(this.labwelcomeTips1);
            this.pnlBk.GControls.Add(this.lbiPodInfo);
            this.pnlBk.GControls.Add(this.gImage2);
            this.pnlBk.GControls.Add(this.imgAndroidLogo);
            this.pnlBk.GControls.Add(this.lbDevicenotdetected);
            this.pnlBk.GControls.Add(this.imgIOSLogo);
            this.pnlBk.GControls.Add(this.imgHline);
            this.pnlBk.GControls.Add(this.labIosDevice);
            this.pnlBk.GControls.Add(this.lbinfo);
            this.pnlBk.GControls.Add(this.labAndroidDevice);
            this.pnlBk.GControls.Add(this.imgwelCome);
            this.pnlBk.GControls.Add(this.labSupportDevice);
            this.pnlBk.GControls.Add(this.lbConnectGuideTitle);
            this.pnlBk.GControls.Add(this.lbConnectGuide);
            this.pnlBk.GControls.Add(this.lblUnDevice);
            this.pnlBk.GControls.Add(this.gImage3);
            this.pnlBk.Location = new Point(0, 0);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new Size(961, 496);
            // 
            // lbConnectGuideTitle
            // 
            this.lbConnectGuideTitle.AutoHeight = true;
            this.lbConnectGuideTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lbConnectGuideTitle.ForeColor = Color.FromArgb(32, 32, 32);
            this.lbConnectGuideTitle.Location = new Point(307, 224);
            this.lbConnectGuideTitle.Name = "lbConnectGuideTitle";
            this.lbConnectGuideTitle.Size = new Size(297, 15);
            this.lbConnectGuideTitle.TabIndex = 26;
            this.lbConnectGuideTitle.Text = "提示：";
            this.lbConnectGuideTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbConnectGuide
            // 
            this.lbConnectGuide.Font = new Font("Tahoma", 8F);
            this.lbConnectGuide.ForeColor = Color.FromArgb(32, 32, 32);
            this.lbConnectGuide.Location = new Point(307, 245);
            this.lbConnectGuide.Name = "lbConnectGuide";
            this.lbConnectGuide.Size = new Size(589, 54);
            this.lbConnectGuide.TabIndex = 27;
            this.lbConnectGuide.Text = "1. 连接设备，请打开设备锁屏;\r\n2. 请确认 USB 连接正常.";
            // 
            // lblUnDevice
            // 
            this.lblUnDevice.ActiveLinkColor = Color.FromArgb(0, 162, 234);
            this.lblUnDevice.AutoHeight = true;
            this.lblUnDevice.Font = new Font("Open Sans", 9.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblUnDevice.ForeColor = Color.FromArgb(0, 162, 234);
            this.lblUnDevice.LinkColor = Color.FromArgb(0, 162, 234);
            this.lblUnDevice.Location = new Point(332, 296);
            this.lblUnDevice.Name = "lblUnDevice";
            this.lblUnDevice.Size = new Size(454, 19);
            this.lblUnDevice.TabIndex = 29;
            this.lblUnDevice.TabStop = true;
            this.lblUnDevice.Text = "设备已连接，无法识别？";
            this.lblUnDevice.TextAlign = ContentAlignment.MiddleLeft;
            this.lblUnDevice.UseCompatibleTextRendering = true;
            this.lblUnDevice.VisitedLinkColor = Color.FromArgb(46, 128, 203);
            this.lblUnDevice.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lblUnDevice_LinkClicked);
            // 
            // gImage3
            // 
            this.gImage3.Location = new Point(306, 295);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new Size(20, 20);
            this.gImage3.SkinName = "SmallQuestionIcon";
            this.gImage3.TabIndex = 28;
            // 
            // WelcomePage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundSkin = "DeviceInfoBkg";
            this.GControls.Add(this.pnlBk);
            this.Margin = new Padding(0);
            this.Name = "WelcomePage";
            this.Size = new Size(961, 495);
            this.Load += new System.EventHandler(this.WelcomePage_Load);
            ((ISupportInitialize)(this.imgwelCome)).EndInit();
            ((ISupportInitialize)(this.imgIOSLogo)).EndInit();
            ((ISupportInitialize)(this.imgAndroidLogo)).EndInit();
            ((ISupportInitialize)(this.gImage1)).EndInit();
            ((ISupportInitialize)(this.imgHline)).EndInit();
            ((ISupportInitialize)(this.gImage2)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((ISupportInitialize)(this.gImage3)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
