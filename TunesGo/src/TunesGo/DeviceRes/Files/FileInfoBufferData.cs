using System;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// One cached entry of a folder listing, with the tree node shown for it (null for files), so a
    /// folder seen before is listed again without asking the device.
    /// </summary>
    public class FileInfoBufferData
    {
        public FileInfoBufferData(IDeviceFileInfo info, FolderTreeNode treeNode)
        {
            this.Name = info.Name;
            this.Path = info.Path;
            this.ShortCutPath = info.ShortCutPath;
            this.Length = info.Length;
            this.IsFolder = info.IsFolder;
            this.HasChildFolder = info.HasChildFolder;
            this.FileAttributes = info.FileAttributes;
            this.LastWriteTime = info.LastWriteTime;
            this.TreeNode = treeNode;
        }

        /// <summary>A folder the page has just created.</summary>
        public FileInfoBufferData(string name, string path, FolderTreeNode treeNode)
        {
            this.Name = name;
            this.Path = path;
            this.ShortCutPath = path;
            this.IsFolder = true;
            this.FileAttributes = FileAttribute.Readable | FileAttribute.Writable;
            this.LastWriteTime = DateTime.Now;
            this.TreeNode = treeNode;
        }

        public string Name { get; set; }

        public string Path { get; set; }

        public string ShortCutPath { get; set; }

        public long Length { get; set; }

        public bool IsFolder { get; set; }

        public bool HasChildFolder { get; set; }

        public FileAttribute FileAttributes { get; set; }

        public DateTime LastWriteTime { get; set; }

        public FolderTreeNode TreeNode { get; set; }
    }
}
