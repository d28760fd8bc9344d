using System;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// A row of the explorer list: a device file, folder or shortcut, with the columns Name, Size,
    /// Type and Modify Time. A folder row knows its tree node once the tree has one.
    /// </summary>
    public class DirOrFileItem : GPhotoItem
    {
        private GCustomListViewSubItem siName = new GCustomListViewSubItem();
        private GCustomListViewSubItem siSize = new GCustomListViewSubItem();
        private GCustomListViewSubItem siType = new GCustomListViewSubItem();
        private GCustomListViewSubItem siModifyTime = new GCustomListViewSubItem();

        /// <summary>Search results are marked Search; they stand outside the current folder.</summary>
        public FileViewType viewType = FileViewType.Normal;

        public DirOrFileItem(IMobileDevice device, IDeviceFileInfo info)
            : this(device, new FileInfoBufferData(info, null))
        {
        }

        public DirOrFileItem(IMobileDevice device, FileInfoBufferData data)
        {
            this.FullPath = data.Path;
            this.ShortCutPath = data.ShortCutPath;
            this.FileAttribute = data.FileAttributes;
            this.ModifyTime = data.LastWriteTime;
            if (!string.IsNullOrEmpty(data.ShortCutPath) && data.ShortCutPath != data.Path)
            {
                this.ItemType = FileItemType.ShortCut;
            }
            else
            {
                this.ItemType = data.IsFolder ? FileItemType.Folder : FileItemType.File;
            }
            this.FileSize = this.ItemType == FileItemType.File ? data.Length : 0;
            this.InitSubItems(data.Name);
        }

        /// <summary>
        /// A folder just created on the device: readable and writable, modified now.
        /// </summary>
        public DirOrFileItem(IMobileDevice device, string name, string path)
        {
            this.FullPath = path;
            this.ShortCutPath = path;
            this.FileAttribute = FileAttribute.Readable | FileAttribute.Writable;
            this.ModifyTime = DateTime.Now;
            this.ItemType = FileItemType.Folder;
            this.InitSubItems(name);
        }

        public FileItemType ItemType { get; private set; }

        /// <summary>The device path.</summary>
        public string FullPath { get; private set; }

        public string ShortCutPath { get; private set; }

        public FileAttribute FileAttribute { get; private set; }

        public long FileSize { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public FolderTreeNode TreeNode { get; set; }

        public string TypeText
        {
            get { return this.siType.Text; }
        }

        /// <summary>
        /// After a rename: the item takes the new device path and its name.
        /// </summary>
        public void UpdateInfo(string newPath)
        {
            this.FullPath = newPath;
            if (this.ItemType != FileItemType.ShortCut)
            {
                this.ShortCutPath = newPath;
            }
            this.Text = this.siName.Text = Global.GetFileName(newPath);
            this.siType.Text = this.GetTypeText();
        }

        private void InitSubItems(string name)
        {
            this.Text = name;
            this.siName.Text = name;
            this.siSize.Text = this.ItemType == FileItemType.File ? Global.GetFileSizeStr(this.FileSize) : string.Empty;
            this.siType.Text = this.GetTypeText();
            this.siModifyTime.Text = this.ModifyTime.ToString("yyyy-MM-dd HH:mm");
            this.SubItems.Add(this.siName);
            this.SubItems.Add(this.siSize);
            this.SubItems.Add(this.siType);
            this.SubItems.Add(this.siModifyTime);
            this.GControls.Add(this.siName);
            this.GControls.Add(this.siSize);
            this.GControls.Add(this.siType);
            this.GControls.Add(this.siModifyTime);
            this.CoverSkin = this.ItemType == FileItemType.File ? "FileThumb" : "FolderThumb";
        }

        /// <summary>"Folder", "Shortcut", or the extension in capitals followed by "File" (e.g. "JPG File").</summary>
        private string GetTypeText()
        {
            switch (this.ItemType)
            {
                case FileItemType.Folder:
                    return ML.GetText("INF_Folder", "Folder");
                case FileItemType.ShortCut:
                    return ML.GetText("INF_ShortCut", "Shortcut");
            }
            string ext = Global.GetExtension(this.FullPath).TrimStart('.').ToUpper();
            return string.IsNullOrEmpty(ext) ? ML.GetText("INF_File", "File") : ext + " " + ML.GetText("INF_File", "File");
        }
    }
}
