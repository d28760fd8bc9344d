namespace TunesGo.Connection
{
    partial class ConnectErrorPage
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
            this.guidePages = new DORLAVIO.Ctrls.GWizardControl();
            this.failedPage = new DORLAVIO.Ctrls.GWizardPage();
            this.imgConnectFailed = new DORLAVIO.Ctrls.GImage();
            this.lblNotice = new DORLAVIO.Ctrls.GLabel();
            this.btnUSBTry = new DORLAVIO.Ctrls.GButton();
            this.lblNotice1 = new DORLAVIO.Ctrls.GLabel();
            this.lblNotice2 = new DORLAVIO.Ctrls.GLabel();
            this.lblNotice3 = new DORLAVIO.Ctrls.GLabel();
            this.labSupportCt = new DORLAVIO.Ctrls.GLinkLabel();
            this.labFAQ = new DORLAVIO.Ctrls.GLinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.guidePages)).BeginInit();
            this.guidePages.SuspendLayout();
            this.failedPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailed)).BeginInit();
            this.SuspendLayout();
            // 
            // guidePages
            // 
            this.guidePages.ActivePage = this.failedPage;
            this.guidePages.Location = new System.Drawing.Point(0, 0);
            this.guidePages.Name = "guidePages";
            this.guidePages.Pages.Add(this.failedPage);
            this.guidePages.Size = new System.Drawing.Size(810, 513);
            this.guidePages.TabStop = true;
            // 
            // failedPage
            // 
            this.failedPage.GControls.Add(this.imgConnectFailed);
            this.failedPage.GControls.Add(this.lblNotice);
            this.failedPage.GControls.Add(this.btnUSBTry);
            this.failedPage.GControls.Add(this.lblNotice1);
            this.failedPage.GControls.Add(this.lblNotice2);
            this.failedPage.GControls.Add(this.lblNotice3);
            this.failedPage.GControls.Add(this.labSupportCt);
            this.failedPage.GControls.Add(this.labFAQ);
            this.failedPage.Location = new System.Drawing.Point(0, 0);
            this.failedPage.Name = "failedPage";
            this.failedPage.Size = new System.Drawing.Size(810, 513);
            this.failedPage.TabStop = false;
            // 
            // imgConnectFailed
            // 
            this.imgConnectFailed.Location = new System.Drawing.Point(320, 31);
            this.imgConnectFailed.Name = "imgConnectFailed";
            this.imgConnectFailed.Size = new System.Drawing.Size(170, 170);
            this.imgConnectFailed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgConnectFailed.SkinName = "imgConnectFail";
            // 
            // lblNotice
            // 
            this.lblNotice.Font = new System.Drawing.Font("Tahoma", 12F);
            this.lblNotice.Location = new System.Drawing.Point(225, 222);
            this.lblNotice.Name = "lblNotice";
            this.lblNotice.Size = new System.Drawing.Size(545, 53);
            this.lblNotice.Text = "Connect failed, please follow the tutorial below to fix:";
            // 
            // btnUSBTry
            // 
            this.btnUSBTry.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnUSBTry.Location = new System.Drawing.Point(335, 440);
            this.btnUSBTry.Name = "btnUSBTry";
            this.btnUSBTry.Size = new System.Drawing.Size(141, 31);
            this.btnUSBTry.Text = "Retry";
            this.btnUSBTry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // lblNotice1
            // 
            this.lblNotice1.AutoSize = true;
            this.lblNotice1.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice1.Location = new System.Drawing.Point(234, 278);
            this.lblNotice1.Name = "lblNotice1";
            this.lblNotice1.Size = new System.Drawing.Size(179, 16);
            this.lblNotice1.TabIndex = 2;
            this.lblNotice1.Text = "1、Click \"Retry\" to reconnect.";
            // 
            // lblNotice2
            // 
            this.lblNotice2.AutoSize = true;
            this.lblNotice2.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice2.Location = new System.Drawing.Point(234, 309);
            this.lblNotice2.Name = "lblNotice2";
            this.lblNotice2.Size = new System.Drawing.Size(214, 16);
            this.lblNotice2.TabIndex = 3;
            this.lblNotice2.Text = "2、Un-plug and plug the USB cable.";
            // 
            // lblNotice3
            // 
            this.lblNotice3.AutoSize = true;
            this.lblNotice3.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice3.Location = new System.Drawing.Point(234, 340);
            this.lblNotice3.Name = "lblNotice3";
            this.lblNotice3.Size = new System.Drawing.Size(180, 16);
            this.lblNotice3.TabIndex = 4;
            this.lblNotice3.Text = "3、Change another USD port.";
            // 
            // labSupportCt
            // 
            this.labSupportCt.AutoSize = true;
            this.labSupportCt.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labSupportCt.Location = new System.Drawing.Point(234, 402);
            this.labSupportCt.Name = "labSupportCt";
            this.labSupportCt.Size = new System.Drawing.Size(184, 16);
            this.labSupportCt.TabStop = true;
            this.labSupportCt.Text = "5. Contact our Support Center.";
            this.labSupportCt.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblGuide_LinkClicked);
            // 
            // labFAQ
            // 
            this.labFAQ.AutoSize = true;
            this.labFAQ.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labFAQ.Location = new System.Drawing.Point(234, 371);
            this.labFAQ.Name = "labFAQ";
            this.labFAQ.Size = new System.Drawing.Size(57, 16);
            this.labFAQ.TabIndex = 7;
            this.labFAQ.TabStop = true;
            this.labFAQ.Text = "4. FAQs.";
            this.labFAQ.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.labFAQ_LinkClicked);
            // 
            // ConnectErrorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.guidePages);
            this.Name = "ConnectErrorPage";
            this.Size = new System.Drawing.Size(810, 513);
            ((System.ComponentModel.ISupportInitialize)(this.guidePages)).EndInit();
            this.guidePages.ResumeLayout(false);
            this.failedPage.ResumeLayout(false);
            this.failedPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailed)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GWizardControl guidePages;
        private DORLAVIO.Ctrls.GWizardPage failedPage;
        private DORLAVIO.Ctrls.GImage imgConnectFailed;
        private DORLAVIO.Ctrls.GLabel lblNotice;
        private DORLAVIO.Ctrls.GButton btnUSBTry;
        private DORLAVIO.Ctrls.GLabel lblNotice1;
        private DORLAVIO.Ctrls.GLabel lblNotice2;
        private DORLAVIO.Ctrls.GLabel lblNotice3;
        private DORLAVIO.Ctrls.GLinkLabel labSupportCt;
        private DORLAVIO.Ctrls.GLinkLabel labFAQ;
    }
}
