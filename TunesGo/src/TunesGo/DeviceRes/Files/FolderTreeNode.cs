using System;
using System.Collections.Generic;
using System.Drawing;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// A folder of the explorer tree. It keeps the folder's last listing (BufferData) so that
    /// going back to it shows the cached entries; the page updates that cache after renames,
    /// imports, moves and deletes instead of listing the device again.
    /// </summary>
    public class FolderTreeNode : GTreeNode
    {
        /// <summary>Which storage a root node stands for.</summary>
        public enum NodeKind
        {
            Phone,
            Memory,
            FirstSDCard,
            SecondSDCard,
            UDisk
        }

        /// <param name="realPath">For a mark: the display path of the marked folder.</param>
        /// <param name="realName">For a mark: the marked entry's own name.</param>
        public FolderTreeNode(string text, string folderPath, DateTime modifyTime, FileAttribute fileAttribute, string realPath, string realName)
            : base(text)
        {
            this.FolderPath = folderPath;
            this.ModifyTime = modifyTime;
            this.FileAttribute = fileAttribute;
            this.RealPath = realPath;
            this.RealName = realName;
        }

        public string FolderPath { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public FileAttribute FileAttribute { get; private set; }

        public string RealPath { get; private set; }

        public string RealName { get; private set; }

        public NodeKind NodeTag { get; set; }

        public Color BackColor { get; set; }

        /// <summary>The folder's entries as last listed: all of them once FilesDirectoriesLoaded, else its subfolders.</summary>
        public List<FileInfoBufferData> BufferData { get; set; }

        public bool SubDirsLoaded { get; set; }

        public bool FilesDirectoriesLoaded { get; set; }

        /// <summary>The folder was left showing search results for SearchKey.</summary>
        public bool Searched { get; set; }

        public string SearchKey { get; set; }

        public bool IconlView { get; set; }

        /// <summary>
        /// The folder itself was renamed to newPath: its parent's cache follows, and its own
        /// entries are listed again from the device under the new path.
        /// </summary>
        public void UpdateBufferData(string newPath)
        {
            FolderTreeNode parent = this.ParentNode as FolderTreeNode;
            if (parent != null)
            {
                parent.UpdateBufferData(this.FolderPath, newPath);
            }
            this.FolderPath = newPath;
            this.Text = Global.GetFileName(newPath);
            this.Nodes.Clear();
            this.BufferData = null;
            this.SubDirsLoaded = this.FilesDirectoriesLoaded = false;
        }

        /// <summary>An entry of this folder was renamed from oldPath to newPath.</summary>
        public void UpdateBufferData(string oldPath, string newPath)
        {
            FileInfoBufferData data = this.FindBuffer(oldPath);
            if (data != null)
            {
                data.Path = newPath;
                if (data.ShortCutPath == oldPath)
                {
                    data.ShortCutPath = newPath;
                }
                data.Name = Global.GetFileName(newPath);
            }
        }

        public void AddNewFolderBuffer(string folderName, string folderPath, FolderTreeNode node)
        {
            if (this.BufferData == null)
            {
                this.BufferData = new List<FileInfoBufferData>();
            }
            this.BufferData.Add(new FileInfoBufferData(folderName, folderPath, node));
        }

        /// <summary>
        /// Puts entries imported or pasted into this folder in its cache. An entry already there
        /// is refreshed; the ones new to the folder are returned so the list can show them.
        /// </summary>
        public List<FileInfoBufferData> ImportedUpdateBuffer(List<IDeviceFileInfo> files)
        {
            if (this.BufferData == null)
            {
                this.BufferData = new List<FileInfoBufferData>();
            }
            List<FileInfoBufferData> added = new List<FileInfoBufferData>();
            foreach (IDeviceFileInfo info in files)
            {
                FileInfoBufferData old = this.FindBuffer(info.Path);
                FileInfoBufferData data = new FileInfoBufferData(info, old == null ? null : old.TreeNode);
                if (old != null)
                {
                    this.BufferData[this.BufferData.IndexOf(old)] = data;
                    continue;
                }
                if (info.IsFolder)
                {
                    FolderTreeNode node = new FolderTreeNode(info.Name, info.Path, info.LastWriteTime, info.FileAttributes, "", "");
                    node.HasChildren = info.HasChildFolder;
                    node.ImageIndex = 7;
                    this.Nodes.Add(node);
                    data.TreeNode = node;
                }
                this.BufferData.Add(data);
                added.Add(data);
            }
            return added;
        }

        /// <summary>Drops deleted (or cut away) entries from the cache.</summary>
        public void DeleteBuffer(List<DirOrFile> files)
        {
            foreach (DirOrFile file in files)
            {
                this.RemoveBuffer(file.Path);
            }
        }

        /// <summary>Drops entries moved elsewhere on the device from the cache.</summary>
        public void DeleteBufferAfterCut(List<FileCopyData> files)
        {
            foreach (FileCopyData file in files)
            {
                this.RemoveBuffer(file.Path);
            }
        }

        private void RemoveBuffer(string path)
        {
            FileInfoBufferData data = this.FindBuffer(path);
            if (data != null)
            {
                this.BufferData.Remove(data);
            }
        }

        private FileInfoBufferData FindBuffer(string path)
        {
            if (this.BufferData == null)
            {
                return null;
            }
            return this.BufferData.Find(p => string.Compare(p.Path, path, true) == 0);
        }
    }
}
