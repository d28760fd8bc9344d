namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    partial class BackupFileSelectPage
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.lblSelectBackupFileMsg = new DORLAVIO.Ctrls.GLabel();
            this.glvBackupFile = new DORLAVIO.Ctrls.GPhotoView();
            this.columnSelected = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.columnBackfileName = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.columnBackupDate = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.columnBackFileSize = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
            this.lblDestFreeSize = new DORLAVIO.Ctrls.GLabel();
            this.btnSelectFolder = new DORLAVIO.Ctrls.GButton();
            this.btnNext = new DORLAVIO.Ctrls.GButton();
            this.gPnlNoFileMessage = new DORLAVIO.Ctrls.GPanel();
            this.imgDestDevice = new DORLAVIO.Ctrls.GImage();
            this.lblDestDeviceName = new DORLAVIO.Ctrls.GLabel();
            this.imgTransferArrow = new DORLAVIO.Ctrls.GImage();
            this.imgLoading = new DORLAVIO.Ctrls.GImage();
            this.gImage1 = new DORLAVIO.Ctrls.GImage();
            this.gPnlNoFileMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDestDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTransferArrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSelectBackupFileMsg
            // 
            this.lblSelectBackupFileMsg.Font = new System.Drawing.Font("Tahoma", 12F);
            this.lblSelectBackupFileMsg.Location = new System.Drawing.Point(26, 20);
            this.lblSelectBackupFileMsg.Name = "lblSelectBackupFileMsg";
            this.lblSelectBackupFileMsg.Size = new System.Drawing.Size(657, 19);
            this.lblSelectBackupFileMsg.Text = "Select BackUp Files：";
            // 
            // glvBackupFile
            // 
            this.glvBackupFile.CheckBoxes = true;
            this.glvBackupFile.CheckBoxSelectMode = true;
            this.glvBackupFile.CheckBoxSkin = "RadioButton";
            this.glvBackupFile.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[] {
            this.columnSelected,
            this.columnBackfileName,
            this.columnBackupDate,
            this.columnBackFileSize});
            this.glvBackupFile.FixedItemSize = 30;
            this.glvBackupFile.HeaderHeight = 21;
            this.glvBackupFile.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.glvBackupFile.Location = new System.Drawing.Point(23, 52);
            this.glvBackupFile.Name = "glvBackupFile";
            this.glvBackupFile.ScrollBars = DORLAVIO.Ctrls.GScrollBars.Vertical;
            this.glvBackupFile.Size = new System.Drawing.Size(480, 350);
            this.glvBackupFile.TabStop = true;
            this.glvBackupFile.View = System.Windows.Forms.View.Details;
            this.glvBackupFile.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.glvBackupFile_ColumnClick);
            this.glvBackupFile.SelectItem += new DORLAVIO.Ctrls.GCustomListSelectItemHandler(this.glvBackupFile_SelectItem);
            // 
            // columnSelected
            // 
            this.columnSelected.MaximumSize = new System.Drawing.Size(40, 0);
            this.columnSelected.MinimumSize = new System.Drawing.Size(40, 0);
            this.columnSelected.Name = "columnSelected";
            this.columnSelected.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnSelected.Width = 40;
            // 
            // columnBackfileName
            // 
            this.columnBackfileName.MaximumSize = new System.Drawing.Size(350, 0);
            this.columnBackfileName.MinimumSize = new System.Drawing.Size(100, 0);
            this.columnBackfileName.Name = "columnBackfileName";
            this.columnBackfileName.Text = "Backup File Name";
            this.columnBackfileName.Width = 200;
            // 
            // columnBackupDate
            // 
            this.columnBackupDate.MaximumSize = new System.Drawing.Size(160, 0);
            this.columnBackupDate.MinimumSize = new System.Drawing.Size(60, 0);
            this.columnBackupDate.Name = "columnBackupDate";
            this.columnBackupDate.Text = "Backup date";
            this.columnBackupDate.Width = 140;
            // 
            // columnBackFileSize
            // 
            this.columnBackFileSize.MaximumSize = new System.Drawing.Size(120, 0);
            this.columnBackFileSize.MinimumSize = new System.Drawing.Size(40, 0);
            this.columnBackFileSize.Name = "columnBackFileSize";
            this.columnBackFileSize.Text = "Size";
            this.columnBackFileSize.Width = 80;
            // 
            // lblDestFreeSize
            // 
            this.lblDestFreeSize.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDestFreeSize.Location = new System.Drawing.Point(0, 471);
            this.lblDestFreeSize.Name = "lblDestFreeSize";
            this.lblDestFreeSize.Size = new System.Drawing.Size(800, 20);
            this.lblDestFreeSize.Text = "128GB Free on your Device";
            this.lblDestFreeSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnSelectFolder
            // 
            this.btnSelectFolder.Location = new System.Drawing.Point(348, 425);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Size = new System.Drawing.Size(155, 31);
            this.btnSelectFolder.Text = "Open other backup";
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // btnNext
            // 
            this.btnNext.BackgroundSkin = "BlueButton";
            this.btnNext.Location = new System.Drawing.Point(627, 425);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(130, 31);
            this.btnNext.Text = "Next";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // gPnlNoFileMessage
            // 
            this.gPnlNoFileMessage.GControls.Add(this.gImage1);
            this.gPnlNoFileMessage.Location = new System.Drawing.Point(36, 100);
            this.gPnlNoFileMessage.Name = "gPnlNoFileMessage";
            this.gPnlNoFileMessage.Size = new System.Drawing.Size(453, 253);
            this.gPnlNoFileMessage.Visible = false;
            // 
            // imgDestDevice
            // 
            this.imgDestDevice.Location = new System.Drawing.Point(608, 93);
            this.imgDestDevice.Name = "imgDestDevice";
            this.imgDestDevice.Size = new System.Drawing.Size(149, 290);
            this.imgDestDevice.SkinName = "imgSourceDeviceIOS";
            // 
            // lblDestDeviceName
            // 
            this.lblDestDeviceName.AutoEllipsis = true;
            this.lblDestDeviceName.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblDestDeviceName.Location = new System.Drawing.Point(605, 52);
            this.lblDestDeviceName.Name = "lblDestDeviceName";
            this.lblDestDeviceName.Size = new System.Drawing.Size(152, 19);
            this.lblDestDeviceName.TabIndex = 1;
            this.lblDestDeviceName.Text = "Dest Device";
            this.lblDestDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgTransferArrow
            // 
            this.imgTransferArrow.Location = new System.Drawing.Point(515, 172);
            this.imgTransferArrow.Name = "imgTransferArrow";
            this.imgTransferArrow.Size = new System.Drawing.Size(82, 93);
            this.imgTransferArrow.SkinName = "imgTransferArrow";
            this.imgTransferArrow.TabIndex = 2;
            // 
            // imgLoading
            // 
            this.imgLoading.BackColor = System.Drawing.Color.FromArgb(200, 242, 242, 242);
            this.imgLoading.Location = new System.Drawing.Point(298, 45);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(718, 399);
            this.imgLoading.SkinName = "imgLoadingBackupRestoreItem";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(170, 47);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(140, 142);
            this.gImage1.SkinName = "ImgNoBackupFile";
            // 
            // BackupFileSelectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.glvBackupFile);
            this.GControls.Add(this.lblSelectBackupFileMsg);
            this.GControls.Add(this.lblDestFreeSize);
            this.GControls.Add(this.btnNext);
            this.GControls.Add(this.btnSelectFolder);
            this.GControls.Add(this.imgDestDevice);
            this.GControls.Add(this.lblDestDeviceName);
            this.GControls.Add(this.imgTransferArrow);
            this.GControls.Add(this.gPnlNoFileMessage);
            this.GControls.Add(this.imgLoading);
            this.Name = "BackupFileSelectPage";
            this.Size = new System.Drawing.Size(800, 491);
            this.Load += new System.EventHandler(this.BackupFileSelect_Load);
            this.gPnlNoFileMessage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgDestDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTransferArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DORLAVIO.Ctrls.GLabel lblSelectBackupFileMsg;
        private DORLAVIO.Ctrls.GPhotoView glvBackupFile;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem columnBackfileName;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem columnBackupDate;
        private DORLAVIO.Ctrls.GLabel lblDestFreeSize;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem columnSelected;
        private DORLAVIO.Ctrls.GButton btnSelectFolder;
        private DORLAVIO.Ctrls.GButton btnNext;
        private DORLAVIO.Ctrls.GPanel gPnlNoFileMessage;
        private DORLAVIO.Ctrls.GImage imgDestDevice;
        private DORLAVIO.Ctrls.GLabel lblDestDeviceName;
        private DORLAVIO.Ctrls.GHeader.GHeaderItem columnBackFileSize;
        private DORLAVIO.Ctrls.GImage imgTransferArrow;
        private DORLAVIO.Ctrls.GImage imgLoading;
        private DORLAVIO.Ctrls.GImage gImage1;
    }
}
