using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// Photo albums or video folders. Loading reads the media of each folder too; a folder taken
    /// out takes its media with it.
    /// </summary>
    internal abstract class MediaFolderList<T, TI> : ArchiveList<T, TI, FolderRecord>
        where T : MediaFolder, TI
    {
        protected MediaFolderList(ArchiveDevice device, string fileName)
            : base(device, fileName)
        {
        }

        public TI CameraFolder
        {
            get
            {
                foreach (TI item in this)
                {
                    if (((T)item).Category == MediaFolderCategory.Camera)
                    {
                        return item;
                    }
                }
                return default(TI);
            }
        }

        /// <summary>The folder at the path (under the storage when not a device path); a new one when there is none.</summary>
        public TI Add(string path, MediaFolderCategory category)
        {
            path = (path ?? string.Empty).Replace('\\', '/').TrimEnd('/');
            // A device path may come without its first '/' (an old backup folder's, 001): it is one when it starts at the storage.
            if (!path.StartsWith("/") && !("/" + path).StartsWith(this.Device.StorageRoot.TrimEnd('/') + "/"))
            {
                path = this.Device.FileManager.Path.Combine(this.Device.StorageRoot, path);
            }
            path = "/" + path.TrimStart('/');
            TI folder = this.Find(path);
            if (folder == null)
            {
                FolderRecord record = this.NewRecord();
                record.Path = path;
                record.Title = path.Substring(path.LastIndexOf('/') + 1);
                record.Category = category;
                folder = this.AddNew(record);
            }
            return folder;
        }

        /// <summary>The folder of the path, or else of the title, ignoring case.</summary>
        public TI Find(string path)
        {
            foreach (TI item in this)
            {
                if (string.Equals(((T)item).Path, path, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            foreach (TI item in this)
            {
                if (string.Equals(((T)item).Title, path, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return default(TI);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            base.OnLoad(task, userState);
            foreach (TI item in this)
            {
                if (!task.ExecuteTask(((T)item).MediaItems.Load(null, null)))
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            bool success = base.OnSave(task, userState);
            foreach (TI item in this)
            {
                Directory.CreateDirectory(this.Device.GetLocalPath(((T)item).Path));
                success &= task.ExecuteTask(((T)item).MediaItems.Save(null, null, null));
            }
            return success;
        }

        protected override void OnRemoved(FolderRecord record)
        {
            this.CreateItem(record).EraseMedia();
            string folder = this.Device.GetLocalPath(record.Path);
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0)
            {
                Directory.Delete(folder);
            }
        }
    }
}
