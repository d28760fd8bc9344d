using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Provides the content of a media file on a device, read through the media item.
    /// </summary>
    public class DeviceFileProvider : IFileProvider
    {
        private readonly IFileMedia media;
        private readonly bool buffered;

        public DeviceFileProvider(IFileMedia media)
            : this(media, false)
        {
        }

        /// <summary>
        /// With buffered set, reads go through a buffer, for devices that answer small reads
        /// slowly.
        /// </summary>
        public DeviceFileProvider(IFileMedia media, bool buffered)
        {
            this.media = media;
            this.buffered = buffered;
        }

        public IFileMedia Media
        {
            get { return media; }
        }

        public long Length
        {
            get { return media.Size; }
        }

        public Stream OpenRead(FileOptions options)
        {
            Stream stream = media.Open(FileStreamAccess.Read, options);
            return buffered ? new BufferedStream(stream) : stream;
        }
    }
}
