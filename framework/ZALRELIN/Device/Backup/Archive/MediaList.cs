using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// Media of one kind, in the file of the kind; those of one folder when a folder is given. A
    /// media taken out takes its file with it.
    /// </summary>
    internal abstract class MediaList<T, TI> : ArchiveList<T, TI, MediaRecord>
        where T : ArchiveMedia, TI
    {
        private readonly MediaFolder folder;

        protected MediaList(ArchiveDevice device, string fileName, MediaFolder folder)
            : base(device, fileName)
        {
            this.folder = folder;
        }

        public TI Find(object id)
        {
            int value;
            return id != null && int.TryParse(id.ToString(), out value) ? this.FindItem(value) : default(TI);
        }

        public TI Find(string path)
        {
            foreach (TI item in this)
            {
                if (string.Equals(((T)item).Path, path, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return default(TI);
        }

        /// <summary>
        /// A new media for the file name; a name alone goes into the folder (or the default
        /// folder), a device path where it says. A name already taken gets a number.
        /// </summary>
        protected T AddFile(string destFileName, string defaultFolder, MediaType mediaType, MediaCategoryType category)
        {
            string path = (destFileName ?? string.Empty).Replace('\\', '/');
            string folderPath = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : (this.folder != null ? this.folder.Path : defaultFolder);
            if (!folderPath.StartsWith("/"))
            {
                folderPath = this.Device.FileManager.Path.Combine(this.Device.StorageRoot, folderPath);
            }
            string name = ArchiveFiles.FreeName(this.Device.GetLocalPath(folderPath), System.IO.Path.GetFileName(path));
            MediaRecord record = this.NewRecord();
            record.FolderId = this.folder == null ? 0 : this.folder.Id;
            record.Path = this.Device.FileManager.Path.Combine(folderPath, name);
            record.Title = System.IO.Path.GetFileNameWithoutExtension(name);
            record.MediaType = mediaType;
            record.Category = category;
            record.AddedTime = record.ModifiedTime = DateTime.Now;
            return this.AddNew(record);
        }

        protected override bool Owns(MediaRecord record)
        {
            return this.folder == null || record.FolderId == this.folder.Id;
        }

        protected override void OnRemoved(MediaRecord record)
        {
            string file = this.Device.GetLocalPath(record.Path);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
    }
}
