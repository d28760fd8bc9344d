using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The storage of an archive: its capacity (or the disk it is kept on), less what its files
    /// take; never more free than the disk has.
    /// </summary>
    internal class ArchiveStorageInfo : IStorageSpaceInfo
    {
        private readonly ArchiveDevice device;

        public ArchiveStorageInfo(ArchiveDevice device, string name, string rootPath, StoreMedium storeMedium, bool present)
        {
            this.device = device;
            this.Name = name;
            this.RootPath = rootPath;
            this.StoreMedium = storeMedium;
            this.Present = present;
        }

        public string Name { get; private set; }

        public string RootPath { get; private set; }

        public StoreMedium StoreMedium { get; private set; }

        public StorageMountState MountState
        {
            get { return StorageMountState.DonotNeed; }
        }

        public bool CanWrite
        {
            get { return this.Present; }
        }

        /// <summary>False for a card the device lacks: it holds nothing.</summary>
        private bool Present { get; set; }

        public long Total
        {
            get
            {
                if (!this.Present)
                {
                    return 0;
                }
                long capacity = ((ArchiveDeviceInfo)this.device.DeviceInfo).Record.Capacity;
                return capacity > 0 ? capacity : this.Drive.TotalSize;
            }
        }

        public long Used
        {
            get { return this.Present ? Math.Min(this.Total, this.FilesSize) : 0; }
        }

        public long Available
        {
            get { return this.Present ? Math.Max(0, Math.Min(this.Total - this.Used, this.Drive.AvailableFreeSpace)) : 0; }
        }

        private DriveInfo Drive
        {
            get { return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(this.device.Folder))); }
        }

        private long FilesSize
        {
            get
            {
                DirectoryInfo files = new DirectoryInfo(this.device.GetLocalPath(string.Empty));
                long size = 0;
                if (files.Exists)
                {
                    foreach (FileInfo file in files.GetFiles("*", SearchOption.AllDirectories))
                    {
                        size += file.Length;
                    }
                }
                return size;
            }
        }
    }
}
