// Stand-in for the HEIF (HEIC) image decoder, a native library: hands the conversion on to
// Debian's ffmpeg.
using System.Drawing.Imaging;
using System.IO;
using Syromex.Multimedia;

namespace ZALRELIN.Conversion
{
    public static class HEIF
    {
        /// <summary>Writes the HEIF image as an image file; ffmpeg takes its format from dest's extension. False when it cannot be read.</summary>
        public static bool ConvertTo(string source, string dest, ImageFormat format)
        {
            string output;
            return Ffmpeg.Run("ffmpeg", "-y -v error -i \"" + source + "\" -frames:v 1 \"" + dest + "\"", out output) == 0 && File.Exists(dest);
        }
    }
}
