using System.Collections.Generic;
using System.IO;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Photo;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Copies device files and folders (with their contents) into a PC folder. A cut to the PC
    /// deletes each entry from the device once it is copied; CutItems lists those.
    /// </summary>
    public class ExportFileTask : AsyncTaskEx
    {
        private string destLocation;
        private List<DirOrFile> items;
        private ExportType exportType;
        private int fileCount;

        public ExportFileTask(IMobileDevice device, string destLocation, List<DirOrFile> items, ExportType exportType)
            : base(device)
        {
            this.destLocation = destLocation;
            this.items = items;
            this.exportType = exportType;
            this.CutItems = new List<DirOrFile>();
        }

        public List<DirOrFile> CutItems { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            // Each file copied is an equal step of the progress.
            foreach (DirOrFile item in this.items)
            {
                this.fileCount += item.IsFolder ? this.CountFiles(item.Path) : 1;
            }
            bool success = true;
            foreach (DirOrFile item in this.items)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                bool exported = this.Export(item.Path, item.IsFolder, Path.Combine(this.destLocation, Global.GetFileName(item.Path)));
                if (exported && this.exportType == ExportType.CutToPC)
                {
                    exported = item.IsFolder ? this.device.FileManager.DeleteDirectory(item.Path, true) : this.device.FileManager.Delete(item.Path);
                    if (exported)
                    {
                        this.CutItems.Add(item);
                    }
                }
                success &= exported;
            }
            return success;
        }

        private int CountFiles(string folder)
        {
            int count = 0;
            foreach (IDeviceFileInfo info in this.device.FileManager.GetFileAndDirectories(folder))
            {
                count += info.IsFolder ? this.CountFiles(info.Path) : 1;
            }
            return count;
        }

        private bool Export(string devicePath, bool isFolder, string dest)
        {
            if (!isFolder)
            {
                this.StatusText = string.Format(ML.GetText("INF_ExportingFile", "Exporting {0}..."), Global.GetFileName(devicePath));
                return this.ExecuteTask(this.device.FileManager.GetFile(devicePath, new FileConsumer(dest), null, null), 1.0 / this.fileCount);
            }
            Directory.CreateDirectory(dest);
            bool success = true;
            foreach (IDeviceFileInfo info in this.device.FileManager.GetFileAndDirectories(devicePath))
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                success &= this.Export(info.Path, info.IsFolder, Path.Combine(dest, info.Name));
            }
            return success;
        }
    }
}
