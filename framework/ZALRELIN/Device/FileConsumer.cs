using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Writes content to a local file, or into a stream the caller owns.
    /// </summary>
    public class FileConsumer : IFileConsumer
    {
        private readonly string fileName;
        private readonly Stream stream;

        public FileConsumer(string fileName)
        {
            this.fileName = fileName;
        }

        private readonly bool closeStream;

        private FileConsumer(Stream stream, bool closeStream = false)
        {
            this.stream = stream;
            this.closeStream = closeStream;
        }

        /// <summary>
        /// The stream stays open when the writer closes the stream Create hands out.
        /// </summary>
        public static FileConsumer FromStream(Stream stream)
        {
            return new FileConsumer(stream);
        }

        /// <summary>With closeStream, closing the stream Create hands out closes the stream too.</summary>
        public static FileConsumer FromStream(Stream stream, bool closeStream)
        {
            return new FileConsumer(stream, closeStream);
        }

        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Creates the file's folder when needed and truncates an existing file.
        /// </summary>
        public Stream Create(FileOptions options)
        {
            if (stream != null)
            {
                return closeStream ? stream : new NonClosingStream(stream);
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(dir);
            return new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096, options);
        }
    }
}
