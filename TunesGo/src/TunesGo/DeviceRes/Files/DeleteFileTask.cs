using System.Collections.Generic;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Photo;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Deletes list entries, or the folder of a tree node, from the device, folders with their
    /// contents. What was deleted is kept for the page to update its list, tree and cache.
    /// </summary>
    public class DeleteFileTask : AsyncTaskEx
    {
        private DirOrFileItem[] items;
        private FolderTreeNode node;

        public DeleteFileTask(DirOrFileItem[] items, IMobileDevice device)
            : base(device)
        {
            this.items = items;
            this.Init();
        }

        public DeleteFileTask(FolderTreeNode node, IMobileDevice device)
            : base(device)
        {
            this.node = node;
            this.Init();
        }

        public List<DirOrFile> DeletedFiles { get; private set; }

        public List<DirOrFileItem> DeletedListViewItems { get; private set; }

        public List<FolderTreeNode> DeletedTreeNodes { get; private set; }

        private void Init()
        {
            this.DeletedFiles = new List<DirOrFile>();
            this.DeletedListViewItems = new List<DirOrFileItem>();
            this.DeletedTreeNodes = new List<FolderTreeNode>();
        }

        protected override bool OnWork(object workUserState)
        {
            if (this.node != null)
            {
                return this.Delete(this.node.FolderPath, true, null, this.node);
            }
            bool success = true;
            for (int i = 0; i < this.items.Length && !this.IsCancelled; i++)
            {
                DirOrFileItem item = this.items[i];
                success &= this.Delete(item.FullPath, item.ItemType == FileItemType.Folder, item, item.TreeNode);
                this.OnProgress((i + 1) * 100 / this.items.Length);
            }
            return success && !this.IsCancelled;
        }

        private bool Delete(string path, bool isFolder, DirOrFileItem item, FolderTreeNode treeNode)
        {
            this.StatusText = string.Format(ML.GetText("INF_DeletingFile", "Deleting {0}..."), Global.GetFileName(path));
            bool deleted = isFolder ? this.device.FileManager.DeleteDirectory(path, true) : this.device.FileManager.Delete(path);
            if (deleted)
            {
                this.DeletedFiles.Add(new DirOrFile(path, isFolder));
                if (item != null)
                {
                    this.DeletedListViewItems.Add(item);
                }
                if (treeNode != null)
                {
                    this.DeletedTreeNodes.Add(treeNode);
                }
            }
            return deleted;
        }
    }
}
