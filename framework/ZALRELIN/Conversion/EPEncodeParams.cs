using System.Drawing;
using System.Drawing.Imaging;
using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>
    /// The format media is converted to before it goes to a device: MP3 audio, MP4 video, JPEG
    /// pictures.
    /// </summary>
    public class EPEncodeParams : IEncodeParams
    {
        private readonly string formatExt;

        private EPEncodeParams(string formatExt)
        {
            this.formatExt = formatExt;
        }

        public static IEncodeParams Build(Size screenSize, MediaType mediaType, MobilePlatformID platform)
        {
            switch (mediaType)
            {
                case MediaType.Audio:
                    return new EPEncodeParams("mp3");
                case MediaType.Video:
                    return new EPEncodeParams("mp4");
                default:
                    return new EPEncodeParams("jpg");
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
    }
}
