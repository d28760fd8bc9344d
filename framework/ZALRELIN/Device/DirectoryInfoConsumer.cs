using System;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Takes several files into a local folder, as an iOS live photo's picture and video.
    /// </summary>
    public class DirectoryInfoConsumer : IFileConsumer
    {
        private readonly string directoryName;

        public DirectoryInfoConsumer(string directoryName)
        {
            this.directoryName = directoryName;
        }

        public Stream Create(string fileName, FileOptions options)
        {
            Directory.CreateDirectory(directoryName);
            return new FileStream(Path.Combine(directoryName, fileName), FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096, options);
        }

        /// <summary>
        /// A folder takes named files only; writers use Create(fileName, options).
        /// </summary>
        public Stream Create(FileOptions options)
        {
            throw new NotSupportedException("A file name is needed to write into a folder.");
        }
    }
}
