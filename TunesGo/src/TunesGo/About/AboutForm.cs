/*
 * Shows a modal about dialog through the static ShowAbout entry point. ShowAbout creates one
 * shared instance, shows it, then disposes and clears it. The constructor lays out the controls,
 * recolours both links and picks a start position from the main window's state. Each language
 * change rebuilds the version label. Each link opens a configured page, or a URL built from the
 * company name and PID when none is set.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using System.ComponentModel;
using System.Drawing;
using Syromex.CBS;

namespace TunesGo.About
{
	public class AboutForm : BaseForm
	{
		/// <summary>
		/// Non-null while the dialog is open, so a nested ShowAbout call returns without opening a
		/// second dialog.
		/// </summary>
		private static AboutForm aboutForm;


		private IContainer components;
		private GImage imgLogo;
		private GLabel lblCopyright;
		private GLabel lblVersion;
		private GLinkLabel linkSupport;
		private GLinkLabel linkHomepage;
		private GImage imgVI;
		private GLabel lblSupport;
		private GLabel lblIntro;
		private GPanel pnlBottom;

		/// <summary>
		/// Blocks until the dialog closes because ShowDialog is modal. A call made while aboutForm
		/// is set returns at once and gives no sign that a dialog is already open.
		/// </summary>
		public static void ShowAbout(IWin32Window owner)
		{
            if (aboutForm == null)
            {
                aboutForm = new AboutForm();
                try
                {
                    aboutForm.ShowDialog(owner);
                }
                finally
                {
                    // Runs even if ShowDialog throws, so the next call always builds a fresh form.
                    aboutForm.Dispose();
                    aboutForm = null;
                }
            }
		}

		public AboutForm()
		{
			this.InitializeComponent();
			// Makes each link's normal colour match its text colour, replacing the designer
			// LinkColor.
			this.linkHomepage.ForeColor = (this.linkHomepage.LinkColor = Global.FontForeColor);
			this.linkSupport.ForeColor = (this.linkSupport.LinkColor = Global.FontForeColor);
			// Centre over the main window only when it is visible and not minimized. Otherwise
			// centre on the screen.
			base.StartPosition = ((Program.MainForm != null && Program.MainForm.WindowState != FormWindowState.Minimized && Program.MainForm.Visible) ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			// The base call runs first, so the version text set below wins over any text the base
			// class gives this label.
			base.OnLanguageChanged(args);
            // Rebuilt on every language change, replacing the designer placeholder text. The
            // localized format must contain {0}.
            this.lblVersion.Text = string.Format(DORLAVIO.Localization.ML.GetText("INF_Version", "Version: {0}"), Global.AppShortVersion);
			
		}

		private void linkHomepage_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
            string text = CustomizeClient.HomePage;
			// Used when no home page is configured (null or empty).
			if (string.IsNullOrEmpty(text))
			{
                // Both links build the same URL shape and differ only in the m query value: dh
                // here, dp for the product link.
                text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=dh", Application.CompanyName, CustomizeClient.PID);
            }
            Global.OpenUrl(text, false);
		}

		private void linkSupport_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
            string text = CustomizeClient.ProductPage;
			// Used when no product page is configured (null or empty).
			if (string.IsNullOrEmpty(text))
			{
                text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=dp", Application.CompanyName, CustomizeClient.PID);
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

		/// <summary>
		/// Layout only. The constructor overwrites the link colours set here, and OnLanguageChanged
		/// replaces the version placeholder. The intro text comes from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.imgLogo = new GImage();
            this.lblSupport = new GLabel();
            this.lblVersion = new GLabel();
            this.lblCopyright = new GLabel();
            this.linkHomepage = new GLinkLabel();
            this.linkSupport = new GLinkLabel();
            this.lblIntro = new GLabel();
            this.pnlBottom = new GPanel();
            this.imgVI = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).BeginInit();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgVI)).BeginInit();
            this.SuspendLayout();
            // imgLogo
            this.imgLogo.Location = new System.Drawing.Point(118, 13);
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new System.Drawing.Size(308, 63);
            this.imgLogo.SkinName = "AboutBan";
            // lblSupport
            this.lblSupport.AutoHeight = true;
            this.lblSupport.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblSupport.Location = new System.Drawing.Point(26, 249);
            this.lblSupport.Name = "lblSupport";
            this.lblSupport.Size = new System.Drawing.Size(490, 14);
            this.lblSupport.Text = "To learn more please visit:";
            // lblVersion
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(227, 99);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(103, 14);
            this.lblVersion.Text = "Version: {0} Beta";
            // lblCopyright
            this.lblCopyright.Anchor = AnchorStyles.Bottom;
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCopyright.Location = new System.Drawing.Point(26, 330);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(394, 14);
            this.lblCopyright.Text = "Copyright © 2020 Syromex Software Co., Ltd. All rights reserved.";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // linkHomepage
            this.linkHomepage.AutoSize = true;
            this.linkHomepage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.linkHomepage.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(121)))), ((int)(((byte)(184)))));
            this.linkHomepage.Location = new System.Drawing.Point(26, 273);
            this.linkHomepage.Name = "linkHomepage";
            this.linkHomepage.Size = new System.Drawing.Size(143, 14);
            this.linkHomepage.TabIndex = 1;
            this.linkHomepage.TabStop = true;
            this.linkHomepage.Text = "Syromex HomePage";
            this.linkHomepage.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.linkHomepage_LinkClicked);
            // linkSupport
            this.linkSupport.AutoSize = true;
            this.linkSupport.Font = new System.Drawing.Font("Tahoma", 9F);
            this.linkSupport.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(121)))), ((int)(((byte)(184)))));
            this.linkSupport.Location = new System.Drawing.Point(26, 289);
            this.linkSupport.Name = "linkSupport";
            this.linkSupport.Size = new System.Drawing.Size(103, 14);
            this.linkSupport.TabStop = true;
            this.linkSupport.Text = "Product overview";
            this.linkSupport.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
            // lblIntro
            this.lblIntro.EllipsisPosition = DORLAVIO.Ctrls.EllipsisPosition.End;
            this.lblIntro.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblIntro.Location = new System.Drawing.Point(26, 123);
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Size = new System.Drawing.Size(490, 118);
            this.lblIntro.TabIndex = 2;
            this.lblIntro.Text = resources.GetString("lblIntro.Text");
            // pnlBottom
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.GControls.Add(this.imgVI);
            this.pnlBottom.Location = new System.Drawing.Point(0, 348);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(544, 31);
            // imgVI
            this.imgVI.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.imgVI.Location = new System.Drawing.Point(385, 9);
            this.imgVI.Name = "imgVI";
            this.imgVI.Size = new System.Drawing.Size(146, 12);
            this.imgVI.SkinName = "VI";
            // AboutForm
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(544, 379);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.GControls.Add(this.imgLogo);
            this.GControls.Add(this.lblSupport);
            this.GControls.Add(this.lblVersion);
            this.GControls.Add(this.lblCopyright);
            this.GControls.Add(this.linkHomepage);
            this.GControls.Add(this.linkSupport);
            this.GControls.Add(this.lblIntro);
            this.GControls.Add(this.pnlBottom);
            this.KeyPreview = true;
            this.Name = "AboutForm";
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgVI)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
