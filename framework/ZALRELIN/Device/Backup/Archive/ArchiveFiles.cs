using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>Copies of the files of an archive to and from the program.</summary>
    internal static class ArchiveFiles
    {
        /// <summary>Writes what the source gives into the local file.</summary>
        public static bool Put(IFileProvider source, string localFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(localFile));
            using (Stream input = source.OpenRead(FileOptions.SequentialScan))
            using (Stream output = File.Create(localFile))
            {
                input.CopyTo(output);
            }
            return true;
        }

        /// <summary>Hands the local file to the consumer.</summary>
        public static bool Get(string localFile, IFileConsumer storage)
        {
            using (Stream input = File.OpenRead(localFile))
            using (Stream output = storage.Create(FileOptions.SequentialScan))
            {
                input.CopyTo(output);
            }
            return true;
        }

        public static Stream Open(string localFile, FileStreamAccess mode, FileOptions options)
        {
            if ((mode & FileStreamAccess.ForWrite) == 0)
            {
                return new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(localFile));
            return new FileStream(localFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, options);
        }

        /// <summary>A JPEG of the picture, scaled down to fit the resolution; false when the file is no picture.</summary>
        public static bool Thumbnail(string localFile, IFileConsumer storage, Size resolution)
        {
            Image image;
            try
            {
                image = Image.FromFile(localFile);
            }
            catch (System.Exception)
            {
                return false;
            }
            using (image)
            {
                double scale = resolution.IsEmpty ? 1 : System.Math.Min(1, System.Math.Min((double)resolution.Width / image.Width, (double)resolution.Height / image.Height));
                using (Bitmap thumb = new Bitmap(System.Math.Max(1, (int)(image.Width * scale)), System.Math.Max(1, (int)(image.Height * scale))))
                {
                    using (Graphics g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, 0, 0, thumb.Width, thumb.Height);
                    }
                    using (Stream output = storage.Create(FileOptions.None))
                    {
                        thumb.Save(output, ImageFormat.Jpeg);
                    }
                }
            }
            return true;
        }

        /// <summary>A name in the folder not taken yet: "a.mp3", then "a (1).mp3" ...</summary>
        public static string FreeName(string localFolder, string fileName)
        {
            string path = Path.Combine(localFolder, fileName);
            return File.Exists(path) ? Path.GetFileName(PathUtils.GetNewFileName(path, 1)) : fileName;
        }
    }
}
