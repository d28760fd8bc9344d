using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// File-media operations on a local file, for items whose content has been copied to the PC.
    /// Thumbnails are made from image files only.
    /// </summary>
    public class FileMediaHelper
    {
        private static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff" };

        private readonly string fileName;
        private readonly string path;
        private readonly string mimeType;

        public FileMediaHelper(string path)
            : this(System.IO.Path.GetFileName(path), path, null)
        {
        }

        public FileMediaHelper(string path, string mimeType)
            : this(System.IO.Path.GetFileName(path), path, mimeType)
        {
        }

        public FileMediaHelper(string fileName, string path, string mimeType)
        {
            this.fileName = fileName;
            this.path = path;
            this.mimeType = mimeType;
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            if ((mode & FileStreamAccess.ForWrite) == FileStreamAccess.ForWrite)
            {
                return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, options);
            }
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
        }

        /// <summary>
        /// Starts copying the file into the consumer.
        /// </summary>
        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = IFileProviderHelper.CopyToAsync(new FileProvider(path), storage, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Writes the provider's content to the file before returning.
        /// </summary>
        public IAsyncTask PutSync(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            using (Stream input = source.OpenRead(FileOptions.SequentialScan))
            using (Stream output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                input.CopyTo(output);
            }
            return new DummyAsyncTask(true, completed, userState);
        }

        /// <summary>
        /// Writes a PNG thumbnail into the consumer; the task fails when no thumbnail can be made.
        /// </summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            using (Image image = GetThumbnailImage(resolution))
            {
                if (image == null)
                {
                    return new DummyAsyncTask(false, completed, userState);
                }
                using (Stream output = storage.Create(FileOptions.SequentialScan))
                {
                    image.Save(output, ImageFormat.Png);
                }
            }
            return new DummyAsyncTask(true, completed, userState);
        }

        /// <summary>
        /// The picture scaled to fit the resolution, or null when the file is missing or no image.
        /// </summary>
        public Image GetThumbnailImage(Size resolution)
        {
            if (!IsImage || !File.Exists(path))
            {
                return null;
            }
            try
            {
                using (Image image = Image.FromFile(path))
                {
                    double scale = Math.Min(1.0, Math.Min((double)resolution.Width / image.Width, (double)resolution.Height / image.Height));
                    int width = Math.Max(1, (int)(image.Width * scale));
                    int height = Math.Max(1, (int)(image.Height * scale));
                    return new Bitmap(image, width, height);
                }
            }
            catch (OutOfMemoryException)
            {
                // Image.FromFile reports a file it cannot decode this way.
                return null;
            }
        }

        private bool IsImage
        {
            get
            {
                if (!string.IsNullOrEmpty(mimeType))
                {
                    return mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase);
                }
                string extension = System.IO.Path.GetExtension(string.IsNullOrEmpty(fileName) ? path : fileName);
                return Array.Exists(imageExtensions, e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
