/*
 * Hosts one navigation page per PageType inside the naviPages page control. Pages are created on
 * first request and then cached in naviPages.Pages. The constructor stores the device and opens
 * the Device page. Each page receives the device it was built with, and only the Device page is
 * handed a new device when the Device property changes. ReleaseResPages disposes every page except
 * Device and ToolBox, so the next ShowPage builds those pages again with the current device.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms; 
 
using DORLAVIO.Ctrls;
using WsDevice = ZALRELIN.Device;
using TunesGo.DeviceRes.Photo;
using TunesGo.DeviceRes.Video;
using TunesGo.DeviceRes.App;
using TunesGo.DeviceRes.Music;
using TunesGo.DeviceRes.Files;

namespace TunesGo
{
    public class MainPage : BasePage, IMainPage, IResPage
    {
        /// <summary>
        /// InitializeComponent must run first, because ShowPage searches naviPages.Pages, which
        /// does not exist until then. The field is assigned before ShowPage because CreateFuncPage
        /// passes the field to the new Device page.
        /// </summary>
        public MainPage(WsDevice.IMobileDevice device)
        {
            InitializeComponent();

            // Assigning the field rather than the property skips the setter's LoadData; the Device
            // page gets this device through its constructor instead.
            this.device = device; 
            this.ShowPage(PageType.Device);
        }

        public WsDevice.IMobileDevice Device
        {
            get
            {
                return device;
            }
            set
            {
                // Only the Device page gets the new device, through LoadData; other cached pages
                // keep the device they were constructed with.
                device = value;
                LoadData();
            }
        }




        public DORLAVIO.Ctrls.GButton CurrentButton
        {
            get;
            set;
        }

        public void LoadData()
        {
            // FindPage creates and adds the Device page if it is not cached yet, so LoadData also
            // works before the page has been shown.
            INavigatePage infoPage = FindPage(PageType.Device);
            if (infoPage != null)
            {
                infoPage.Device = this.Device;
                infoPage.LoadData();
            }
        }

        public void StartConnect(WsDevice.IMobileDevice device)
        {
            // The as cast only succeeds because CreateFuncPage builds a DeviceMainPage for
            // PageType.Device.
            DeviceInfo.DeviceMainPage infoPage = FindPage(PageType.Device) as DeviceInfo.DeviceMainPage;
            if (infoPage != null)
            {
                try
                {
                    Trace.WriteLine("<TG_MainPage_StartConnect> ....");

                    // An exception while activating the page is swallowed, so the connect below
                    // still runs.
                    naviPages.ActivePage = infoPage;
                }
                catch { }

                infoPage.StartConnect(device);
            }
        }

        public void ReleaseResPages()
        {
            // Walks backwards because RemoveAt shifts later items down. For pages [Device, Music,
            // Video], i=2 removes Video, i=1 removes Music and i=0 keeps Device; a forward loop
            // would skip the page after each removal.
            for (int i = naviPages.Pages.Count - 1; i >= 0; --i)
            {
                INavigatePage rPage = naviPages.Pages[i] as INavigatePage;
                if (rPage == null)
                    continue;

                if (rPage.PageType == PageType.Device || rPage.PageType == PageType.ToolBox)
                    continue;

                // The control is taken before removal and disposed afterwards, so the page control
                // never holds a disposed page.
                DORLAVIO.Ctrls.GControl ctrl = naviPages.Pages[i];
                naviPages.Pages.RemoveAt(i);
                ctrl.Dispose();
            }
        }

        /// <summary>
        /// Reloads only the first cached page of the given type and never creates one; a type with
        /// no page does nothing.
        /// </summary>
        public void RefreshData(PageType pageType)
        {
            foreach (GControl control in this.naviPages.Pages)
            {
                INavigatePage rPage = control as INavigatePage;
                if (rPage.PageType == pageType)
                {
                    rPage.LoadData();
                    break;
                }
            }
        }

        /// <summary>
        /// Music and Video pages reload their data every time they are shown; other pages keep
        /// whatever they loaded before.
        /// </summary>
        public void ShowPage(PageType pageType)
        {
            INavigatePage rPage = null;
            rPage = this.FindPage(pageType);
            if (rPage != null)
            {
                this.naviPages.ActivePage = rPage as DORLAVIO.Ctrls.GControl;

                if (rPage is MusicMainPage)
                {
                    RefreshData(PageType.Music);
                }
                if (rPage is VideoMainPage)
                {
                    RefreshData(PageType.Video);
                }
            }
        }

        /// <summary>
        /// A linear search returns the first cached page of the type. Otherwise a new page is
        /// created and cached, so each type has a single page as long as pages are only added here.
        /// A type that CreateFuncPage does not handle returns null and adds nothing.
        /// </summary>
        private INavigatePage FindPage(PageType pageType)
        {
            foreach (GControl control in this.naviPages.Pages)
            {
                INavigatePage rPage = control as INavigatePage;
                if (rPage.PageType == pageType)
                {
                    return rPage;
                }
            }

            INavigatePage newPage = this.CreateFuncPage(pageType);
            if (newPage != null)
            { 
                this.naviPages.Pages.Add(newPage as DORLAVIO.Ctrls.GControl);
            }

            return newPage;
        }

        /// <summary>
        /// Create a specific content page based on type
        /// </summary>
        public INavigatePage CreateFuncPage(PageType pageType)
        {
            // Every page gets the current device field. Music and Video also receive this MainPage
            // as a back-reference.
            switch (pageType)
            {
                case PageType.Device:
                    return new DeviceInfo.DeviceMainPage(device);
                case PageType.Music:
                    return new MusicMainPage(device, this);
                case PageType.Video:
                    return new VideoMainPage(device, this);
                case PageType.Photo:
                    return new PhotoMainPage(device);
                case PageType.Information:
                    return new DeviceRes.Information.InfoMainPage(device);
                case PageType.App:
                    return new AppMainPage(device);
                case PageType.Explorer:
                    return new FilesMainPage(device);
                case PageType.ToolBox:
                    return new ToolBox.ToolMainPage(device);
                default:
                    return null;
            }
        }
        #region pages

        /// <summary>
        /// IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose (disposing true), not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form

        /// <summary>
        /// Builds the page control to fill the whole page. BeginInit/EndInit and
        /// Suspend/ResumeLayout bracket the property setup so layout runs once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.naviPages = new DORLAVIO.Ctrls.GPageControl();

            ((System.ComponentModel.ISupportInitialize)(this.naviPages)).BeginInit();
            this.SuspendLayout();
            // 
            // naviPages
            // 
            this.naviPages.BackColor = System.Drawing.Color.White;
            this.naviPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.naviPages.Location = new System.Drawing.Point(0, 0);
            this.naviPages.Margin = new System.Windows.Forms.Padding(0);
            this.naviPages.Name = "naviPages";
            this.naviPages.Size = new System.Drawing.Size(1131, 662);
            this.naviPages.TabStop = false; 
            // 
            // MainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);


            this.GControls.Add(this.naviPages);



            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MainPage";
            this.Size = new System.Drawing.Size(1131, 662);
            ((System.ComponentModel.ISupportInitialize)(this.naviPages)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region Field
        private System.ComponentModel.IContainer components;
        private DORLAVIO.Ctrls.GPageControl naviPages;
        #endregion
    }
}
