namespace TunesGo.Connection
{
    partial class ConnectingPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.imgConnecting = new DORLAVIO.Ctrls.GImage();
            this.btnCancel = new DORLAVIO.Ctrls.GButton();
            this.lblState = new DORLAVIO.Ctrls.GLabel();
            this.imgScan = new DORLAVIO.Ctrls.GImage();
            this.pbProgress = new DORLAVIO.Ctrls.GProgressBar();
            this.lklabNotPhone = new DORLAVIO.Ctrls.GLinkLabel();
            this.pnlBk = new DORLAVIO.Ctrls.GPanel();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnecting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScan)).BeginInit();
            this.pnlBk.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgConnecting
            // 
            this.imgConnecting.Location = new System.Drawing.Point(281, 59);
            this.imgConnecting.Name = "imgConnecting";
            this.imgConnecting.Size = new System.Drawing.Size(350, 259);
            this.imgConnecting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgConnecting.SkinName = "DeviceConnectingAnimate";
            this.imgConnecting.TabIndex = 6;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(411, 394);
            this.btnCancel.MinimumSize = new System.Drawing.Size(86, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(86, 31);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblState
            // 
            this.lblState.AutoEllipsis = true;
            this.lblState.AutoHeight = true;
            this.lblState.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblState.Location = new System.Drawing.Point(197, 349);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(518, 17);
            this.lblState.TabIndex = 5;
            this.lblState.Text = "Connecting...";
            this.lblState.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // imgScan
            // 
            this.imgScan.Location = new System.Drawing.Point(197, 372);
            this.imgScan.Name = "imgScan";
            this.imgScan.Size = new System.Drawing.Size(518, 6);
            this.imgScan.SkinName = "scanDevice";
            this.imgScan.TabIndex = 4;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(197, 372);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.NewStyle = true;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(518, 6);
            this.pbProgress.Step = 1;
            this.pbProgress.TabIndex = 8;
            this.pbProgress.TabStop = false;
            // 
            // lklabNotPhone
            // 
            this.lklabNotPhone.AutoHeight = true;
            this.lklabNotPhone.LinkColor = System.Drawing.Color.Blue;
            this.lklabNotPhone.Location = new System.Drawing.Point(108, 384);
            this.lklabNotPhone.Name = "lklabNotPhone";
            this.lklabNotPhone.Size = new System.Drawing.Size(697, 14);
            this.lklabNotPhone.TabIndex = 17;
            this.lklabNotPhone.TabStop = true;
            this.lklabNotPhone.Text = "Report wrong devices";
            this.lklabNotPhone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lklabNotPhone.Visible = false;
            this.lklabNotPhone.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.lklabNotPhone_LinkClicked);
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.pbProgress);
            this.pnlBk.GControls.Add(this.imgConnecting);
            this.pnlBk.GControls.Add(this.imgScan);
            this.pnlBk.GControls.Add(this.lklabNotPhone);
            this.pnlBk.GControls.Add(this.lblState);
            this.pnlBk.Location = new System.Drawing.Point(0, 0);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(913, 485);
            // 
            // ConnectingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "DeviceInfoBkg";
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.pnlBk);
            this.Name = "ConnectingPage";
            this.Size = new System.Drawing.Size(913, 485);
            this.SizeChanged += new System.EventHandler(this.ConnectingPage_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.ConnectingPage_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imgConnecting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScan)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected DORLAVIO.Ctrls.GImage imgConnecting;
        protected DORLAVIO.Ctrls.GButton btnCancel;
        protected DORLAVIO.Ctrls.GLabel lblState;
        protected DORLAVIO.Ctrls.GImage imgScan;
        protected DORLAVIO.Ctrls.GProgressBar pbProgress;
        protected DORLAVIO.Ctrls.GLinkLabel lklabNotPhone;
        private DORLAVIO.Ctrls.GPanel pnlBk;
    }
}
