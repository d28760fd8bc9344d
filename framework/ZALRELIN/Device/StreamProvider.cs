using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Provides the content of an open stream, from its current position.
    /// </summary>
    public class StreamProvider : IFileProvider
    {
        private readonly Stream stream;
        private readonly bool closeStream;

        public StreamProvider(Stream stream)
            : this(stream, true)
        {
        }

        /// <summary>
        /// With closeStream false the stream stays open when the reader closes it, for callers
        /// that close it themselves.
        /// </summary>
        public StreamProvider(Stream stream, bool closeStream)
        {
            this.stream = stream;
            this.closeStream = closeStream;
        }

        public Stream Stream
        {
            get { return stream; }
        }

        public long Length
        {
            get { return stream.Length - stream.Position; }
        }

        public Stream OpenRead(FileOptions options)
        {
            return closeStream ? stream : new NonClosingStream(stream);
        }
    }
}
