using System.Collections.Generic;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Photo;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Pastes the page's clipboard into a device folder: copies it, or moves it for a cut. Each
    /// source is paired with the path (or, for a copy into its own folder, the new name) whose
    /// name it takes at the destination.
    /// </summary>
    public class MoveFileTask : AsyncTaskEx
    {
        private Dictionary<FileCopyData, string> files;
        private string destPath;
        private List<FolderTreeNode> cutNodes;
        private bool isFileCopy;

        public MoveFileTask(Dictionary<FileCopyData, string> files, string destPath, IMobileDevice device, List<FolderTreeNode> cutNodes, bool isFileCopy)
            : base(device)
        {
            this.files = files;
            this.destPath = destPath;
            this.cutNodes = cutNodes;
            this.isFileCopy = isFileCopy;
            this.MovedFiles = new List<IDeviceFileInfo>();
            this.MovedOriginFiles = new List<FileCopyData>();
            this.CutSucceedTreeNodes = new List<FolderTreeNode>();
        }

        /// <summary>The new entries at the destination.</summary>
        public List<IDeviceFileInfo> MovedFiles { get; private set; }

        /// <summary>The sources a cut took away.</summary>
        public List<FileCopyData> MovedOriginFiles { get; private set; }

        public List<FolderTreeNode> CutSucceedTreeNodes { get; private set; }

        public bool FolderPasted { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            bool success = true;
            foreach (KeyValuePair<FileCopyData, string> pair in this.files)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                FileCopyData source = pair.Key;
                string target = this.device.FileManager.Path.Combine(this.destPath, Global.GetFileName(pair.Value));
                this.StatusText = string.Format(this.isFileCopy ? ML.GetText("INF_CopyingFile", "Copying {0}...") : ML.GetText("INF_MovingFile", "Moving {0}..."), source.Name);
                // The page asked before replacing an entry of the same name.
                if (target != source.Path && this.device.FileManager.Exists(target))
                {
                    if (this.device.FileManager.IsDirectory(target))
                    {
                        this.device.FileManager.DeleteDirectory(target, true);
                    }
                    else
                    {
                        this.device.FileManager.Delete(target);
                    }
                }
                if (!this.ExecuteTask(this.device.FileManager.MoveFile(source.Path, target, this.isFileCopy, null, null), 1.0 / this.files.Count))
                {
                    success = false;
                    continue;
                }
                IDeviceFileInfo info = this.device.FileManager.GetFileInfo(target);
                if (info != null)
                {
                    this.MovedFiles.Add(info);
                }
                this.FolderPasted |= source.IsDirectory;
                if (!this.isFileCopy)
                {
                    this.MovedOriginFiles.Add(source);
                    FolderTreeNode node = this.cutNodes == null ? null : this.cutNodes.Find(p => p.FolderPath == source.Path);
                    if (node != null)
                    {
                        this.CutSucceedTreeNodes.Add(node);
                    }
                }
            }
            return success;
        }
    }
}
