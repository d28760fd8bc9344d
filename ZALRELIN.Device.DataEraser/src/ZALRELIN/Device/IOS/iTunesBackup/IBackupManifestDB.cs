using System.Collections.Generic;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.iTunesBackup
{
    /// <summary>The manifest of a backup folder (Manifest.db or Manifest.mbdb): its entries by file id.</summary>
    public interface IBackupManifestDB
    {
        Dictionary<string, MBFileRecord> Files { get; }
    }
}
