using System.Collections.Generic;
using System.IO;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Photo;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Copies PC files and folders (with their contents) into a device folder. ImportedFiles holds
    /// the device entries made for the top-level sources, for the page's folder cache.
    /// </summary>
    public class ImportFileTask : AsyncTaskEx
    {
        private string[] files;
        private string folderPath;
        private int fileCount;

        public ImportFileTask(string[] files, string folderPath, IMobileDevice device, bool isClipboardPaste)
            : base(device)
        {
            this.files = files;
            this.folderPath = folderPath;
            this.ImportedFiles = new List<IDeviceFileInfo>();
        }

        public List<IDeviceFileInfo> ImportedFiles { get; private set; }

        public bool FolderImported { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            // Each file copied is an equal step of the progress.
            foreach (string file in this.files)
            {
                this.fileCount += Directory.Exists(file) ? Directory.GetFiles(file, "*", SearchOption.AllDirectories).Length : 1;
            }
            bool success = true;
            foreach (string file in this.files)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                string dest = this.device.FileManager.Path.Combine(this.folderPath, Global.GetFileName(file));
                success &= this.Import(file, dest);
                IDeviceFileInfo info = this.device.FileManager.GetFileInfo(dest);
                if (info != null)
                {
                    this.ImportedFiles.Add(info);
                    this.FolderImported |= info.IsFolder;
                }
            }
            return success;
        }

        private bool Import(string source, string dest)
        {
            if (!Directory.Exists(source))
            {
                this.StatusText = string.Format(ML.GetText("INF_ImportingFile", "Importing {0}..."), Global.GetFileName(source));
                return this.ExecuteTask(this.device.FileManager.PutFile(dest, source, null, null), 1.0 / this.fileCount);
            }
            bool success = this.device.FileManager.Exists(dest) || this.device.FileManager.CreateDirectory(dest);
            foreach (string entry in Directory.GetFileSystemEntries(source))
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                success &= this.Import(entry, this.device.FileManager.Path.Combine(dest, Global.GetFileName(entry)));
            }
            return success;
        }
    }
}
