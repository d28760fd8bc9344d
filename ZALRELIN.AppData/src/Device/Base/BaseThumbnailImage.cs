using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A thumbnail kept as image bytes in the app's database.
    /// </summary>
    public class BaseThumbnailImage : IAttachmentData
    {
        private readonly byte[] data;

        public BaseThumbnailImage(byte[] data)
        {
            this.data = data;
        }

        /// <summary>The picture scaled to fit the resolution, or null when the bytes are no image.</summary>
        public Image GetThumbnailImage(Size resolution)
        {
            try
            {
                using (Image image = Image.FromStream(new MemoryStream(this.data)))
                {
                    double scale = Math.Min(1.0, Math.Min((double)resolution.Width / image.Width, (double)resolution.Height / image.Height));
                    return new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>Writes a PNG thumbnail into the storage; the task fails when the bytes are no image.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            using (Image image = this.GetThumbnailImage(resolution))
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
    }
}
