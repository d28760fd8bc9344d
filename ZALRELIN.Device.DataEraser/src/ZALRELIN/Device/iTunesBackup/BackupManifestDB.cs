using System.Collections.Generic;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS.iTunesBackup;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The manifest file of a backup folder, its entries read when first asked for.</summary>
    internal class BackupManifestDB : IBackupManifestDB
    {
        private readonly string manifest;
        private Dictionary<string, MBFileRecord> files;

        public BackupManifestDB(string manifest)
        {
            this.manifest = manifest;
        }

        public Dictionary<string, MBFileRecord> Files
        {
            get { return this.files ?? (this.files = MbdbFileHelper.SearchMbdbFiles(this.manifest, null)); }
        }
    }
}
