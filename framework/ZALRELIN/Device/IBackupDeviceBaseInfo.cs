using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Base info of a backup shown as a device; Path is where the backup lives.
    /// </summary>
    public interface IBackupDeviceBaseInfo : IDeviceBaseInfo
    {
        string Path { get; set; }

        DateTime AddedTime { get; }

        DateTime ModifiedTime { get; }

        void Delete();
    }
}
