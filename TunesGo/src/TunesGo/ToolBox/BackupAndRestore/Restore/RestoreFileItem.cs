using System;
using System.IO;
using System.Windows.Forms;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    public partial class RestoreFileItem : DORLAVIO.Ctrls.GPhotoItem
    {
        #region private fields

        /// <summary>
        /// The backup file type. Normal: iTunes backup; Backup2: Manual backup
        /// </summary>
        private BackupFileType curBackupFileType;

        /// <summary>
        /// The backup information.
        /// </summary>
        private IBackupFileInfo backupInfo;

        /// <summary>
        /// Byte length read from disk in the constructor, not from the backup info; 0 when the file
        /// did not exist at construction.
        /// </summary>
        private long backupFileSize;

        #endregion private fields

        #region public properties
        /// <summary>
        /// Gets the backup information.
        /// </summary>
        /// <value>The backup information.</value>
        public IBackupFileInfo BackupInfo
        {
            get
            {
                return backupInfo;
            }
        }

        /// <summary>
        /// Gets the name of the backup file.
        /// </summary>
        /// <value>The name of the backup file.</value>
        public string BackupFileName
        {
            get { return BackupFileNameItem.Text; }
        }

        /// <summary>
        /// Gets the date of the backup.
        /// </summary>
        /// <value>The date of the backup.</value>
        public string BackupDate
        {
            get { return backupDateItem.Text; }
        }

        public BackupFileType CurBackupFileType
        {
            get { return curBackupFileType; }
        }

        public long BackupFileSize
        {
            get { return backupFileSize; }
        }

        public string BackupfilePath { get; private set; }

        #endregion

        public RestoreFileItem(IBackupFileInfo backupInfo, BackupFileType backupFileType)
        {
            InitializeComponent();
            this.backupInfo = backupInfo;
            curBackupFileType = backupFileType;

            //UI update
            this.BackupFileNameItem.Text = backupInfo.Name;
            // Fixed 24-hour format, so the date text does not follow the user's culture settings.
            this.backupDateItem.Text = backupInfo.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
            
            if (File.Exists(backupInfo.FilePath))
            {
                // Size stays 0 when the file is missing, and the size column then keeps its
                // designer text instead of showing a size.
                backupFileSize = new FileInfo(backupInfo.FilePath).Length; 
                backupFileSizeItem.Text = Global.GetFileSizeStr(backupFileSize);
            }

            this.BackupfilePath = backupInfo.FilePath;
        }

        /// <summary>
        /// Reuses the designer's radio-style check box so the base class does not build a second
        /// one; falls back to the base only before InitializeComponent has created it.
        /// </summary>
        protected override DORLAVIO.Ctrls.GCheckBox InitCheckBox()
        {
            if (gchkSelect == null)
            {
                return base.InitCheckBox();
            }
            else
            {
                return gchkSelect;
            }
        }

        /// <summary>
        /// A click always leaves the item checked, so clicking a selected row cannot clear it,
        /// matching the radio-button skin.
        /// </summary>
        private void gchkSelect_Click(object sender, EventArgs e)
        {
            gchkSelect.Checked = true;
        }
    }
}
