/*
 * Shows device-authorization instructions, with a Show Again button that asks a device connection
 * to raise its prompt again. The page keeps the device given to its constructor. When the page is
 * hosted in ConnectForm, it retries on that form's current device instead. All controls sit in one
 * panel, which is re-centred horizontally at construction and on every size change.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using System.ComponentModel;
using System.Drawing;
using ZALRELIN.Device;
using Syromex.CBS;
using Syromex.DrFone.USBDebugGuide;
using TunesGo;


namespace TunesGo.Connection
{
	/// <summary>
	/// Asks the user to authorize this PC on the device. "Show Again" asks the connection to raise
	/// the authorization prompt again.
	/// </summary>
	public class SetupAuthPage : BasePage
	{
		private IContainer components;
		private GLabel lblTips;
		private GLabel labSleepTitle;
		private GImage imgSleep;
		private GButton btnRetry;
		private GLabel labNotice;
		private GLabel lblTips1;
		private GPanel pnlBk;

		/// <summary>
		/// A null device does not fail here. It is only used when Show Again is clicked outside
		/// ConnectForm.
		/// </summary>
		public SetupAuthPage(IMobileDevice device)
		{
			this.InitializeComponent();
			this.device = device;
			// Centres once here, because SizeChanged only covers later resizes.
			this.Adjust();
			base.SizeChanged += new EventHandler(this.SetupAuthPage_SizeChanged);
		}

		private void SetupAuthPage_SizeChanged(object sender, EventArgs e)
		{
			this.Adjust();
		}

		private void btnRetry_Click(object sender, EventArgs e)
		{
			// Inside ConnectForm, retry on that form's current device rather than the one given at
			// construction. Otherwise fall back to the constructor's device.
			if (base.FindForm() is ConnectForm && ConnectForm.Instance != null && ConnectForm.Instance.Device != null)
			{
				ConnectForm.Instance.Device.Connection.RetryAuth(null, null);
			}
			else
			{
				this.device.Connection.RetryAuth(null, null);
			}
		}

		private void Adjust()
		{
			// Centres pnlBk horizontally. At width 913 and panel width 910, Left is 1. A page
			// narrower than the panel gives a negative Left.
			this.pnlBk.Left = (base.Width - this.pnlBk.Width) / 2;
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
			this.lblTips = new GLabel();
			this.labSleepTitle = new GLabel();
			this.imgSleep = new GImage();
			this.btnRetry = new GButton();
			this.labNotice = new GLabel();
			this.lblTips1 = new GLabel();
			this.pnlBk = new GPanel();
			((System.ComponentModel.ISupportInitialize)this.imgSleep).BeginInit();
			this.pnlBk.SuspendLayout();
			base.SuspendLayout();
			this.lblTips.AutoHeight = true;
			this.lblTips.Location = new Point(348, 154);
			this.lblTips.Name = "lblTips";
			this.lblTips.Size = new Size(495, 14);
			this.lblTips.Text = "1.Please check your phone screen and authorize this PC as shown below.";
			this.labSleepTitle.AutoHeight = true;
			this.labSleepTitle.Font = new Font("Tahoma", 14f, FontStyle.Bold);
			this.labSleepTitle.Location = new Point(348, 71);
			this.labSleepTitle.Name = "labSleepTitle";
			this.labSleepTitle.Size = new Size(495, 46);
			this.labSleepTitle.Text = "Authorization on device is required in order to continue.";
			this.labSleepTitle.TextAlign = ContentAlignment.BottomLeft;
			this.imgSleep.Location = new Point(96, 57);
			this.imgSleep.Name = "imgSleep";
			this.imgSleep.Size = new Size(224, 358);
			this.imgSleep.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgSleep.SkinName = "ImgAuthorization";
			this.btnRetry.BackgroundSkin = "BlueButton";
			this.btnRetry.Location = new Point(682, 364);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.Size = new Size(138, 31);
			this.btnRetry.Text = "Show Again";
			this.btnRetry.Click += new EventHandler(this.btnRetry_Click);
			this.labNotice.AutoSize = true;
			this.labNotice.Location = new Point(455, 374);
			this.labNotice.Name = "labNotice";
			this.labNotice.Size = new Size(126, 14);
			this.labNotice.Text = "Can‘t see this popup?";
			this.labNotice.TextAlign = ContentAlignment.MiddleRight;
			this.lblTips1.AutoHeight = true;
			this.lblTips1.Location = new Point(348, 180);
			this.lblTips1.Name = "lblTips1";
			this.lblTips1.Size = new Size(495, 14);
			this.lblTips1.TabIndex = 1;
			this.lblTips1.Text = "2.Still not working? Please replug your device.";
			this.pnlBk.GControls.Add(this.lblTips);
			this.pnlBk.GControls.Add(this.imgSleep);
			this.pnlBk.GControls.Add(this.labSleepTitle);
			this.pnlBk.GControls.Add(this.lblTips1);
			this.pnlBk.GControls.Add(this.btnRetry);
			this.pnlBk.GControls.Add(this.labNotice);
			this.pnlBk.Location = new Point(0, 3);
			this.pnlBk.Name = "pnlBk";
			this.pnlBk.Size = new Size(910, 453);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.BackgroundSkin = "DeviceInfoBkg";
			base.GControls.Add(this.pnlBk);
			base.Name = "SetupAuthPage";
			base.Size = new Size(913, 459);
			((System.ComponentModel.ISupportInitialize)this.imgSleep).EndInit();
			this.pnlBk.ResumeLayout(false);
			this.pnlBk.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
