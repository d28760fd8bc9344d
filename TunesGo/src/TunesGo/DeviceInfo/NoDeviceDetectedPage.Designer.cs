using System.ComponentModel;
using System.Drawing;

namespace TunesGo.DeviceInfo
{
    partial class NoDeviceDetectedPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbNoDeviceTitle = new DORLAVIO.Ctrls.GLabel();
            this.lbCheckUsb = new DORLAVIO.Ctrls.GLabel();
            this.lbRebootDevice = new DORLAVIO.Ctrls.GLabel();
            this.btnBack = new DORLAVIO.Ctrls.GButton();
            this.pnlCommon = new DORLAVIO.Ctrls.GPanel();
            this.lbUnlockIOS = new DORLAVIO.Ctrls.GLabel();
            this.gImage3 = new DORLAVIO.Ctrls.GImage();
            this.gImage1 = new DORLAVIO.Ctrls.GImage();
            this.gImage2 = new DORLAVIO.Ctrls.GImage();
            this.imgLine = new DORLAVIO.Ctrls.GImage();
            this.gPanel1 = new DORLAVIO.Ctrls.GPanel();
            this.pnlCommon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLine)).BeginInit();
            this.gPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbNoDeviceTitle
            // 
            this.lbNoDeviceTitle.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Bold);
            this.lbNoDeviceTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.lbNoDeviceTitle.Location = new System.Drawing.Point(51, 3);
            this.lbNoDeviceTitle.Name = "lbNoDeviceTitle";
            this.lbNoDeviceTitle.Size = new System.Drawing.Size(815, 30);
            this.lbNoDeviceTitle.Text = "Device has connected but unrecognized，you can check as below：";
            this.lbNoDeviceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbCheckUsb
            // 
            this.lbCheckUsb.AutoEllipsis = true;
            this.lbCheckUsb.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbCheckUsb.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.lbCheckUsb.Location = new System.Drawing.Point(323, 365);
            this.lbCheckUsb.Name = "lbCheckUsb";
            this.lbCheckUsb.Size = new System.Drawing.Size(200, 70);
            this.lbCheckUsb.Text = "check usb connection";
            this.lbCheckUsb.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbRebootDevice
            // 
            this.lbRebootDevice.AutoEllipsis = true;
            this.lbRebootDevice.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbRebootDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.lbRebootDevice.Location = new System.Drawing.Point(648, 366);
            this.lbRebootDevice.Name = "lbRebootDevice";
            this.lbRebootDevice.Size = new System.Drawing.Size(200, 70);
            this.lbRebootDevice.Text = "Reboot the device and connect again";
            this.lbRebootDevice.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnBack
            // 
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnBack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.btnBack.Location = new System.Drawing.Point(820, 489);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(90, 32);
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // pnlCommon
            // 
            this.pnlCommon.GControls.Add(this.gImage3);
            this.pnlCommon.GControls.Add(this.lbUnlockIOS);
            this.pnlCommon.GControls.Add(this.gImage1);
            this.pnlCommon.GControls.Add(this.lbCheckUsb);
            this.pnlCommon.GControls.Add(this.lbRebootDevice);
            this.pnlCommon.GControls.Add(this.gImage2);
            this.pnlCommon.Location = new System.Drawing.Point(50, 47);
            this.pnlCommon.Name = "pnlCommon";
            this.pnlCommon.Size = new System.Drawing.Size(861, 436);
            // 
            // lbUnlockIOS
            // 
            this.lbUnlockIOS.AutoEllipsis = true;
            this.lbUnlockIOS.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbUnlockIOS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.lbUnlockIOS.Location = new System.Drawing.Point(14, 368);
            this.lbUnlockIOS.Name = "lbUnlockIOS";
            this.lbUnlockIOS.Size = new System.Drawing.Size(200, 70);
            this.lbUnlockIOS.Text = "Unlock the device screen and connect the device again.";
            this.lbUnlockIOS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // gImage3
            // 
            this.gImage3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.gImage3.Location = new System.Drawing.Point(1, 1);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new System.Drawing.Size(226, 347);
            this.gImage3.SkinName = "ConnectDevErrorImgs(4)";
            // 
            // gImage1
            // 
            this.gImage1.BackColor = System.Drawing.Color.Transparent;
            this.gImage1.Location = new System.Drawing.Point(310, 1);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(226, 347);
            this.gImage1.SkinName = "ConnectDevErrorImgs(0)";
            // 
            // gImage2
            // 
            this.gImage2.BackColor = System.Drawing.Color.Transparent;
            this.gImage2.Location = new System.Drawing.Point(634, 3);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(226, 347);
            this.gImage2.SkinName = "ConnectDevErrorImgs(1)";
            // 
            // imgLine
            // 
            this.imgLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.imgLine.Location = new System.Drawing.Point(53, 33);
            this.imgLine.Name = "imgLine";
            this.imgLine.Size = new System.Drawing.Size(859, 1);
            this.imgLine.TabIndex = 1;
            // 
            // gPanel1
            // 
            this.gPanel1.GControls.Add(this.btnBack);
            this.gPanel1.GControls.Add(this.lbNoDeviceTitle);
            this.gPanel1.GControls.Add(this.imgLine);
            this.gPanel1.GControls.Add(this.pnlCommon);
            this.gPanel1.Location = new System.Drawing.Point(0, 27);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(961, 524);
            // 
            // NoDeviceDetectedPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gPanel1);
            this.Name = "NoDeviceDetectedPage";
            this.Size = new System.Drawing.Size(961, 578);
            this.pnlCommon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLine)).EndInit();
            this.gPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region 字段

        private DORLAVIO.Ctrls.GLabel lbNoDeviceTitle;
        private DORLAVIO.Ctrls.GImage gImage1;
        private DORLAVIO.Ctrls.GImage gImage2;
        private DORLAVIO.Ctrls.GLabel lbCheckUsb;
        private DORLAVIO.Ctrls.GLabel lbRebootDevice;
        private DORLAVIO.Ctrls.GButton btnBack;
        private DORLAVIO.Ctrls.GPanel pnlCommon;
        private DORLAVIO.Ctrls.GImage imgLine;
        private DORLAVIO.Ctrls.GImage gImage3;
        private DORLAVIO.Ctrls.GLabel lbUnlockIOS;
        private DORLAVIO.Ctrls.GPanel gPanel1;

        #endregion
    }
}
