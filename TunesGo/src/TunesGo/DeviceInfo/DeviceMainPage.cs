/*
 * Centres a page control that switches among a welcome page, a connect page, a device info page
 * and a no-device page. The welcome link leads to the no-device page, and its Back returns to
 * welcome. StartConnect shows the connect page, starts the connection and begins loading the
 * device picture. A successful connection runs LoadData, which shows the info page, while a cancel
 * returns to welcome. Global.hasBeyond1015System decides which info page class is created and
 * used, and the static IsConnecting tracks whether the connect page is active.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System;
using TunesGo.Connection;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using TGConfig;

namespace TunesGo.DeviceInfo
{
    public partial class DeviceMainPage : NavigatePage
    {
        #region Constructor

        public DeviceMainPage(IMobileDevice device): base(device, PageType.Device)
        {
            // devicePages must exist before AdjuctUI positions it and InitPages fills it.
            InitializeComponent();
            this.SizeChanged += DeviceMainPage_SizeChanged;
            this.AdjuctUI();
            this.InitPages();
        }

        void DeviceMainPage_SizeChanged(object sender, EventArgs e)
        {
            this.AdjuctUI();
        }

        void AdjuctUI()
        {
            // Worked example: a 1000x600 control with the 984x579 page control gives (8, 10),
            // since integer division drops the half pixel.
            this.devicePages.Location = new Point(
                (this.Width - this.devicePages.Width) / 2,
                (this.Height - this.devicePages.Height) / 2);
        }

        void initDeviceInfoPages()
        {
            // Exactly one of the two info-page fields is assigned; the other stays null.
            // StartConnect and LoadData test the same flag to pick the one that exists.
            if (Global.hasBeyond1015System)
            {
                deviceInfoPageForNoiTunes = new DeviceInfoPageForNoiTunes(this);
                this.devicePages.Pages.Add(deviceInfoPageForNoiTunes);
            }
            else
            {
                deviceInfoPage = new DeviceInfoPage(this);
                this.devicePages.Pages.Add(deviceInfoPage);
            }
        }

        #endregion

        #region Init Pages

        private WelcomePage welcomePage;
        private ConnectPage connectPage;
        private DeviceInfoPage deviceInfoPage;
        private DeviceInfoPageForNoiTunes deviceInfoPageForNoiTunes;
        private NoDeviceDetectedPage noDevicePage;

        /// <summary>
        /// init device pages
        /// </summary>
        private void InitPages()
        {
            // welcome page
            this.welcomePage = new WelcomePage();
            this.welcomePage.UnrecognizedLinkClick += welcomePage_UnrecognizedLinkClick;
            this.devicePages.Pages.Add(this.welcomePage);

            // connect page
            this.connectPage = new ConnectPage();
            // Connect success and cancel are the only ways out of the connect page shown here.
            this.connectPage.OnConnectSuccess += connectPage_OnConnectSuccess;
            this.connectPage.OnConnectCancel += connectPage_OnConnectCancel;
            this.devicePages.Pages.Add(this.connectPage);

            // device info
            this.initDeviceInfoPages();

            // no device detected
            this.noDevicePage = new NoDeviceDetectedPage();
            this.noDevicePage.BackClick += noDevicePage_BackClick;
            this.devicePages.Pages.Add(this.noDevicePage);

            // set active
            this.devicePages.ActivePage = this.welcomePage;
        }

        void noDevicePage_BackClick(object sender, EventArgs e)
        {
            this.devicePages.ActivePage = this.welcomePage;
        }

        void welcomePage_UnrecognizedLinkClick(object sender, EventArgs e)
        {
            this.devicePages.ActivePage = this.noDevicePage;
        }

        void connectPage_OnConnectSuccess()
        {
            // LoadData switches pages, so it is run through SafeInvoke rather than called directly
            // from the connect page's event.
            this.SafeInvoke(new MethodInvoker(() =>
                {
                    this.LoadData();
                }));
        }

        void connectPage_OnConnectCancel()
        {
            this.devicePages.ActivePage = this.welcomePage;
        }

        #endregion

        #region Methods

        public void StartConnect(IMobileDevice device)
        {
            Trace.WriteLine("<TG_Main_StartConnect> ....");
            this.device = device;
            // Showing the connect page raises PageChanged, which sets IsConnecting to true.
            this.devicePages.ActivePage = this.connectPage;
            this.connectPage.StartConnect(device, false);

            // update device image
            if (Global.hasBeyond1015System)
            {
                // The device picture starts loading while the connection runs, so the info page
                // has it when LoadData switches to it.
                deviceInfoPageForNoiTunes.LoadDeviceImage(device);
            }
            else
            {
                deviceInfoPage.LoadDeviceImage(device);
            }
        }

        /// <summary>
        /// load device data
        /// </summary>
        public override void LoadData()
        {
            // The base LoadData runs first. A missing or offline device sends the user back to the
            // welcome page instead of the info page.
            base.LoadData();

            if (this.device == null || !this.device.Connection.IsOnline)
            {
                this.devicePages.ActivePage = this.welcomePage;
                return;
            }

            if (Global.hasBeyond1015System)
            {
                deviceInfoPageForNoiTunes.LoadDataFromDevice(this.device);
                this.devicePages.ActivePage = deviceInfoPageForNoiTunes;
            }
            else
            {
                this.deviceInfoPage.LoadDataFromDevice(this.device);
                this.devicePages.ActivePage = this.deviceInfoPage;
            }
        }

        #endregion

        #region Fileds & Properties

        /// <summary>
        /// Static, so it is shared by every instance; devicePages_PageChanged is the only place in
        /// this class that writes it.
        /// </summary>
        public static bool IsConnecting;

        #endregion

        private void devicePages_PageChanged(object sender, EventArgs e)
        {
            // Every page change recomputes the flag, so it becomes false again as soon as any
            // other page is shown.
            IsConnecting = this.devicePages.ActivePage == this.connectPage;
        }
    }
}
