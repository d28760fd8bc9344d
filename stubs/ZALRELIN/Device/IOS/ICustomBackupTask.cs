// Stand-in for the backup service's custom backup: a backup of chosen kinds of content that reports each
// file as it arrives.
using System;

namespace ZALRELIN.Device.IOS
{
    public interface ICustomBackupTask : IAsyncTask
    {
        event EventHandler<BackupFileEventArgs> AfterBackupFile;

        void AddContentFilter(Protocols.CustomContentTypes types);
    }
}
