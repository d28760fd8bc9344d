// Stand-in for the HEIF (HEIC) image decoder, a native library: hands the conversion on to
// Debian's ffmpeg.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Syromex.Multimedia;
using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    public static class HEIF
    {
        /// <summary>The HEIF image held in the stream (read from the named file), decoded; null when it holds none.</summary>
        public static Image ImageFromStream(Stream stream, string fileName)
        {
            byte[] head = new byte[12];
            stream.Position = 0;
            if (stream.Read(head, 0, head.Length) < head.Length || System.Text.Encoding.ASCII.GetString(head, 4, 4) != "ftyp"
                || System.Array.IndexOf(new[] { "heic", "heix", "hevc", "mif1", "msf1" }, System.Text.Encoding.ASCII.GetString(head, 8, 4)) < 0)
            {
                return null;
            }
            string input = Path.GetTempFileName();
            string output = input + ".png";
            try
            {
                stream.Position = 0;
                using (Stream to = File.Create(input))
                {
                    stream.CopyTo(to);
                }
                if (!ConvertTo(input, output, ImageFormat.Png))
                {
                    return null;
                }
                using (Image image = Image.FromFile(output))
                {
                    return new Bitmap(image);
                }
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }

        /// <summary>Writes the HEIF image as an image file; ffmpeg takes its format from dest's extension. False when it cannot be read.</summary>
        public static bool ConvertTo(string source, string dest, ImageFormat format)
        {
            string output;
            return Ffmpeg.Run("ffmpeg", "-y -v error -i \"" + source + "\" -frames:v 1 \"" + dest + "\"", out output) == 0 && File.Exists(dest);
        }

        /// <summary>Whether the file is a HEIF image, by its name.</summary>
        public static bool IsHEICFile(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
            return extension == ".heic" || extension == ".heif";
        }

        /// <summary>Writes the HEIF image of the source into the storage, as an image of the format.</summary>
        public static bool ConvertTo(IFileProvider source, IFileConsumer storage, ImageFormat format)
        {
            string input = Path.GetTempFileName() + ".heic";
            string output = Path.ChangeExtension(input, format.Equals(ImageFormat.Png) ? ".png" : ".jpg");
            try
            {
                using (Stream from = source.OpenRead(FileOptions.SequentialScan))
                using (Stream to = File.Create(input))
                {
                    from.CopyTo(to);
                }
                if (!ConvertTo(input, output, format))
                {
                    return false;
                }
                using (Stream from = File.OpenRead(output))
                using (Stream to = storage.Create(FileOptions.None))
                {
                    from.CopyTo(to);
                }
                return true;
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }
    }
}
