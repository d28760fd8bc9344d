using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Hands what a writer produces on to one consumer.
    /// </summary>
    public class FileDirectoryConsumer : IFileConsumer
    {
        private readonly IFileConsumer output;

        public FileDirectoryConsumer(IFileConsumer output)
        {
            this.output = output;
        }

        public Stream Create(FileOptions options)
        {
            return output.Create(options);
        }
    }
}
