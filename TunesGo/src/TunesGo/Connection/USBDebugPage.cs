/*
 * Shows a USB debugging guide for one device, filling this page. The guide is built on load from
 * the device's manufacturer and resized with the page. A failed-connection click opens a help link
 * taken from the bundle, or built from the company name and client ID.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using System.ComponentModel;
using System.Drawing;
using ZALRELIN.Device;
using Syromex.CBS;
using Syromex.DrFone.USBDebugGuide;
using Syromex.DrFone.USBDebugGuideCore;
using TunesGo;
namespace TunesGo.Connection
{
	public class USBDebugPage : BasePage
	{
		private USBDebugMainPage usbPage;
        private IMobileDevice curDevice;
        private IContainer components;
		public USBDebugPage(IMobileDevice device)
		{
			this.InitializeComponent();
            this.curDevice = device;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
            // The device and its connection info must be set by load time, since the guide is
            // built here rather than in the constructor.
            this.usbPage = new USBDebugMainPage(this.curDevice.Connection.DeviceInfo.Manufacturer, false);
			this.usbPage.ConnectFailedClick += new EventHandler(this.usbPage_ConnectFailedClick);
			this.usbPage.NextButtonVisible = false;
			this.usbPage.PageBackColor = Color.White;
			this.usbPage.FAQHidden = false;
			this.usbPage.SetBounds(0, 0, base.Width, base.Height);
			base.GControls.Add(this.usbPage);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The size can change before OnLoad runs, for example when InitializeComponent sets
			// Size, while the guide is still null.
			if (this.usbPage != null)
			{
				this.usbPage.SetBounds(0, 0, base.Width, base.Height);
			}
		}

		private void usbPage_ConnectFailedClick(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("DeviceConnectFailPageURL");
			if (string.IsNullOrEmpty(text))
			{
				// Used only when the bundle gives no URL for the key.
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c7", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.Name = "USBDebugPage";
			base.Size = new Size(877, 515);
			base.ResumeLayout(false);
		}
	}
}
