/*
 * Displays a fixed tip page for a sleeping or poorly connected device: a title, a divider line,
 * two numbered tips and an illustration. These sit over a background image docked to fill the
 * page. The other controls keep the positions InitializeComponent gives them, since nothing
 * repositions them on resize.
 */
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using System.ComponentModel;
using System.Drawing;
using ZALRELIN.Device;
using Syromex.CBS;
using TunesGo;
namespace TunesGo.Connection
{
	/// <summary>
	/// Shows fixed tips only. The device is stored, but nothing here acts on it.
	/// </summary>
	public class SetupSleepPage : BasePage
	{
		private IContainer components;
		private GImage gImage1;
		private GLabel labSleepTitle;
		private GLabel labTip1;
		private GLabel labTip2;
		private GImage imgSleep2;
		private GImage imgHline;

		public SetupSleepPage(IMobileDevice device)
		{
			this.InitializeComponent();
			this.device = device;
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
			this.labSleepTitle = new GLabel();
			this.labTip1 = new GLabel();
			this.gImage1 = new GImage();
			this.labTip2 = new GLabel();
			this.imgSleep2 = new GImage();
			this.imgHline = new GImage();
			((System.ComponentModel.ISupportInitialize)this.gImage1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.imgSleep2).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.imgHline).BeginInit();
			base.SuspendLayout();
			this.labSleepTitle.AutoHeight = true;
			this.labSleepTitle.Font = new Font("Tahoma", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.labSleepTitle.ForeColor = Color.FromArgb(32, 32, 32);
			this.labSleepTitle.Location = new Point(330, 140);
			this.labSleepTitle.Name = "labSleepTitle";
			this.labSleepTitle.Size = new Size(519, 42);
			this.labSleepTitle.Text = "Oops! Your device is sleeping or not well connected. Here are some tips.";
			this.labSleepTitle.TextAlign = ContentAlignment.BottomLeft;
			this.labTip1.Font = new Font("Tahoma", 10f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.labTip1.ForeColor = Color.FromArgb(32, 32, 32);
			this.labTip1.Location = new Point(331, 215);
			this.labTip1.Name = "labTip1";
			this.labTip1.Size = new Size(519, 30);
			this.labTip1.Text = "1. Reconnect this Android device to this PC via USB.";
			this.gImage1.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom);
			this.gImage1.Dock = DockStyle.Fill;
			this.gImage1.Location = new Point(0, 0);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new Size(948, 559);
			this.gImage1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.gImage1.SkinName = "DeviceInfoBkg";
			this.gImage1.TabIndex = 1;
			this.labTip2.Font = new Font("Tahoma", 10f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.labTip2.ForeColor = Color.FromArgb(32, 32, 32);
			this.labTip2.Location = new Point(331, 251);
			this.labTip2.Name = "labTip2";
			this.labTip2.Size = new Size(519, 41);
			this.labTip2.TabIndex = 4;
			this.labTip2.Text = "2. Si la versión de su Android es 4.2.2 o superior, autorice a su PC en su dispositivo como se muestra en la siguiente imagen.";
			this.imgSleep2.Anchor = AnchorStyles.None;
			this.imgSleep2.Location = new Point(109, 95);
			this.imgSleep2.Name = "imgSleep2";
			this.imgSleep2.Size = new Size(190, 384);
			this.imgSleep2.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgSleep2.SkinName = "imgIOSDisConnected";
			this.imgSleep2.TabIndex = 3;
			this.imgHline.Location = new Point(334, 191);
			this.imgHline.Name = "imgHline";
			this.imgHline.Size = new Size(519, 2);
			this.imgHline.SkinName = "imgHLine";
			this.imgHline.TabIndex = 5;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.GControls.Add(this.gImage1);
			base.GControls.Add(this.labTip1);
			base.GControls.Add(this.labSleepTitle);
			base.GControls.Add(this.imgSleep2);
			base.GControls.Add(this.labTip2);
			base.GControls.Add(this.imgHline);
			base.Name = "SetupSleepPage";
			base.Size = new Size(948, 559);
			((System.ComponentModel.ISupportInitialize)this.gImage1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.imgSleep2).EndInit();
			((System.ComponentModel.ISupportInitialize)this.imgHline).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
