using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A source of file content, read as a stream.
    /// </summary>
    public interface IFileProvider
    {
        long Length { get; }

        Stream OpenRead(FileOptions options);
    }
}
