// Stand-in for the backup service: a file that arrived in a backup (its id, domain and path on the phone,
// and where it was written).
using System;
using System.IO;

namespace ZALRELIN.Device.IOS
{
    public class BackupFileEventArgs : EventArgs
    {
        public BackupFileEventArgs(string fileID, string domain, string relativePath, FileInfo fileInfo)
        {
            this.FileID = fileID;
            this.Domain = domain;
            this.RelativePath = relativePath;
            this.FileInfo = fileInfo;
        }

        public string FileID { get; private set; }

        public string Domain { get; private set; }

        public string RelativePath { get; private set; }

        public FileInfo FileInfo { get; private set; }
    }
}
