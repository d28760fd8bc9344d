namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    partial class RestoreFileItem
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
            this.BackupFileNameItem = new DORLAVIO.Ctrls.GCustomListViewSubItem();
            this.backupDateItem = new DORLAVIO.Ctrls.GCustomListViewSubItem();
            this.CheckBoxItem = new DORLAVIO.Ctrls.GCustomListViewSubItem();
            this.gchkSelect = new DORLAVIO.Ctrls.GCheckBox();
            this.backupFileSizeItem = new DORLAVIO.Ctrls.GCustomListViewSubItem();
            this.CheckBoxItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // BackupFileNameItem
            // 
            this.BackupFileNameItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.BackupFileNameItem.Name = "BackupFileNameItem";
            this.BackupFileNameItem.Width = 200;
            // 
            // backupDateItem
            // 
            this.backupDateItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.backupDateItem.Name = "backupDateItem";
            this.backupDateItem.Width = 140;
            // 
            // CheckBoxItem
            // 
            this.CheckBoxItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.CheckBoxItem.GControls.Add(this.gchkSelect);
            this.CheckBoxItem.Name = "CheckBoxItem";
            this.CheckBoxItem.Width = 40;
            // 
            // gchkSelect
            // 
            this.gchkSelect.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.gchkSelect.Location = new System.Drawing.Point(0, 0);
            this.gchkSelect.Name = "gchkSelect";
            this.gchkSelect.Size = new System.Drawing.Size(40, 30);
            this.gchkSelect.SkinName = "RadioButton";
            this.gchkSelect.TabStop = true;
            this.gchkSelect.Click += new System.EventHandler(this.gchkSelect_Click);
            // 
            // backupFileSizeItem
            // 
            this.backupFileSizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.backupFileSizeItem.Name = "backupFileSizeItem";
            this.backupFileSizeItem.Width = 80;
            // 
            // RestoreFileItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(238)))), ((int)(((byte)(233)))));
            this.GControls.Add(this.CheckBoxItem);
            this.GControls.Add(this.BackupFileNameItem);
            this.GControls.Add(this.backupDateItem);
            this.GControls.Add(this.backupFileSizeItem);
            this.Name = "RestoreFileItem";
            this.Size = new System.Drawing.Size(480, 30);
            this.SubItems.Add(this.CheckBoxItem);
            this.SubItems.Add(this.BackupFileNameItem);
            this.SubItems.Add(this.backupDateItem);
            this.SubItems.Add(this.backupFileSizeItem);
            this.View = System.Windows.Forms.View.Tile;
            this.CheckBoxItem.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GCustomListViewSubItem BackupFileNameItem;
        private DORLAVIO.Ctrls.GCustomListViewSubItem backupDateItem;
        private DORLAVIO.Ctrls.GCustomListViewSubItem CheckBoxItem;
        private DORLAVIO.Ctrls.GCustomListViewSubItem backupFileSizeItem;
        private DORLAVIO.Ctrls.GCheckBox gchkSelect;
    }
}
