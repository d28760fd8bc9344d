/*
 * Dialog asking the user to make sure iTunes is installed, with a download link and an OK button;
 * ShowItunesInfo shows it modally, disposes it afterwards and returns true only when it was closed
 * with OK.
 */
using System;
using System.Windows.Forms;
using Syromex.CBS;

namespace TunesGo.DeviceRes.MediaCommon
{
	public class ItunesInfoForm : BaseForm
	{
		private System.ComponentModel.IContainer components = null;
		private DORLAVIO.Ctrls.GLabel lbInformation;
		private DORLAVIO.Ctrls.GButton btnOk;
		private DORLAVIO.Ctrls.GLinkLabel lbItunes;

		public static bool ShowItunesInfo(IWin32Window owner)
		{
			using (ItunesInfoForm infoForm = new ItunesInfoForm())
			{
				return infoForm.ShowDialog(owner) == DialogResult.OK;
			}
		}

		public ItunesInfoForm()
		{
			InitializeComponent();
		}

		private void lbItunes_LinkClicked(object sender, DORLAVIO.Ctrls.GLinkLabelLinkClickedEventArgs e)
		{
			// The download page comes from bundle configuration; when that key is empty, a
			// fallback URL is built from the application's company name and the client's PID.
			string url = Global.urlInBundleForKey("DownloadiTunesPageURL");
			if (String.IsNullOrEmpty(url))
			{
				url = String.Format("http://cbs.{0}.example/go.php?pid={1}&m=c4", Application.CompanyName, CustomizeClient.PID);
			}

			Global.OpenUrl(url, false);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbInformation = new DORLAVIO.Ctrls.GLabel();
			this.btnOk = new DORLAVIO.Ctrls.GButton();
			this.lbItunes = new DORLAVIO.Ctrls.GLinkLabel();
			this.SuspendLayout();
			// 
			// lbInformation
			// 
			this.lbInformation.Location = new System.Drawing.Point(22, 16);
			this.lbInformation.Name = "lbInformation";
			this.lbInformation.Size = new System.Drawing.Size(319, 25);
			this.lbInformation.Text = "Please make sure you have installed iTunes on this computer.";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(316, 64);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lbItunes
			// 
			this.lbItunes.AutoSize = true;
			this.lbItunes.Location = new System.Drawing.Point(22, 60);
			this.lbItunes.Name = "lbItunes";
			this.lbItunes.Size = new System.Drawing.Size(91, 13);
			this.lbItunes.TabStop = true;
			this.lbItunes.Text = "DownLoad iTunes";
			this.lbItunes.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.lbItunes_LinkClicked);
			// 
			// ItunesInfoForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(403, 99);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.GControls.Add(this.btnOk);
			this.GControls.Add(this.lbInformation);
			this.GControls.Add(this.lbItunes);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItunesInfoForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Import iTunes Playlist";
			this.ResumeLayout(false);
		}
	}
}
