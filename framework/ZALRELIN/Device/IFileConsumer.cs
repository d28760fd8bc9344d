using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A target for file content, written through the stream it creates.
    /// </summary>
    public interface IFileConsumer
    {
        Stream Create(FileOptions options);
    }
}
