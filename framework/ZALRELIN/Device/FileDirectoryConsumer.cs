using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Takes every named file a writer produces into one consumer, for writers that name their
    /// output files.
    /// </summary>
    public class FileDirectoryConsumer : IFileConsumer
    {
        private readonly IFileConsumer output;

        public FileDirectoryConsumer(IFileConsumer output)
        {
            this.output = output;
        }

        public Stream Create(string fileName, FileOptions options)
        {
            return output.Create(options);
        }

        public Stream Create(FileOptions options)
        {
            return output.Create(options);
        }
    }
}
