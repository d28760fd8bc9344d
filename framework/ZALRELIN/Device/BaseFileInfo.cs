using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Base of the providers that read a file's content.
    /// </summary>
    public abstract class BaseFileInfo : IFileProvider
    {
        public abstract long Length { get; }

        public abstract Stream OpenRead(FileOptions options);
    }
}
