using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A backup on the PC; Device opens it as a read-only device.
    /// </summary>
    public interface IBackupFileInfo
    {
        string Name { get; }

        string FilePath { get; }

        DateTime CreationTime { get; }

        long Length { get; }

        bool IsEncryption { get; }

        IMobileDevice Device { get; }

        void Delete();
    }
}
