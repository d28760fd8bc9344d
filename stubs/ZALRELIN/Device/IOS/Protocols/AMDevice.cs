// Stand-in for an iPhone's lockdown device: its identity, its AFC file service on the media folder and a
// reboot. Everything is the stand-in phone's folder.
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class AMDevice
    {
        private AFCFileService fileService;

        public AMDevice(IOSDevice phone)
        {
            this.Phone = phone;
            this.Info = new AMDeviceInfo(phone);
        }

        public IOSDevice Phone { get; private set; }

        public string UDID
        {
            get { return this.Phone.DeviceInfo.SerialNumber; }
        }

        public AMDeviceInfo Info { get; private set; }

        public AFCFileService FileService
        {
            get { return this.fileService ?? (this.fileService = new AFCFileService(this)); }
        }

        /// <summary>The iTunes-style backup the phone keeps.</summary>
        public string BackupFolder
        {
            get { return this.Phone.GetDataFile(IOSDevice.BackupFolderName); }
        }

        public bool Reboot(DeviceShutdownKind kind)
        {
            return this.Phone.Connection.Shutdown(kind).WaitDone();
        }

        /// <summary>Where a backup keeps the file of the domain and path, relative to the backup folder.</summary>
        public string GetBackupFilePath(string domain, string relativePath)
        {
            string id = BackupService.GetBackupFileId(domain, relativePath);
            return this.Info.ProductVersion.Major >= 10 ? Path.Combine(id.Substring(0, 2), id) : id;
        }
    }
}
