using System.Drawing;
using System.Drawing.Imaging;
using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>
    /// The format media is converted to before it goes to a device: MP3 audio, MP4 video (sized to
    /// the device's screen), JPEG pictures.
    /// </summary>
    public class EPEncodeParams : IEncodeParams
    {
        private readonly string formatExt;
        private readonly Size resolution;

        private EPEncodeParams(string formatExt, Size resolution)
        {
            this.formatExt = formatExt;
            this.resolution = resolution;
        }

        public static IEncodeParams Build(Size screenSize, MediaType mediaType, MobilePlatformID platform)
        {
            switch (mediaType)
            {
                case MediaType.Audio:
                    return new EPEncodeParams("mp3", Size.Empty);
                case MediaType.Video:
                    return new EPEncodeParams("mp4", screenSize);
                default:
                    return new EPEncodeParams("jpg", Size.Empty);
            }
        }

        public string FormatExt
        {
            get { return formatExt; }
        }

        public ImageFormat ImageFormat
        {
            get { return ImageFormat.Jpeg; }
        }

        /// <summary>
        /// Frame size of converted video; empty for other media.
        /// </summary>
        public Size Resolution
        {
            get { return resolution; }
        }
    }
}
