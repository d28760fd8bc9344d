using System.Windows.Forms;
using DORLAVIO.Ctrls;
using System;
namespace TunesGo.DeviceRes.App
{
	partial class SetupAuthForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblTips = new DORLAVIO.Ctrls.GLabel();
            this.btnRetry = new DORLAVIO.Ctrls.GButton();
            this.imgIcon = new DORLAVIO.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTips
            // 
            this.lblTips.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTips.Location = new System.Drawing.Point(88, 21);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(403, 48);
            this.lblTips.TabIndex = 2;
            this.lblTips.Text = "Please check your phone screen and authorize this PC as shown below.";
            // 
            // btnRetry
            // 
            this.btnRetry.BackgroundSkin = "BlueButton";
            this.btnRetry.Location = new System.Drawing.Point(353, 84);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(138, 31);
            this.btnRetry.TabIndex = 3;
            this.btnRetry.Text = "Show Again";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // imgIcon
            // 
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new System.Drawing.Point(22, 21);
            this.imgIcon.Margin = new System.Windows.Forms.Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(50, 50);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgIcon.SkinName = "InformationIcon";
            this.imgIcon.TabIndex = 4;
            // 
            // SetupAuthForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(513, 127);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lblTips);
            this.GControls.Add(this.btnRetry);
            this.GControls.Add(this.imgIcon);
            this.Name = "SetupAuthForm";
            this.Text = "Device auth";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
		GLabel lblTips;
		GButton btnRetry;
        GImage imgIcon;
	}
}
