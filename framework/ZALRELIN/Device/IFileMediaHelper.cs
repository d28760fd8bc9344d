using System.Drawing;
using System.IO;

namespace ZALRELIN.Device
{
    public static class IFileMediaHelper
    {
        /// <summary>
        /// Copies the media's file from the device to a local file.
        /// </summary>
        public static IAsyncTask Read(this IFileMedia media, string fileName, SyncCompletedHandler completed)
        {
            return Read(media, fileName, completed, null);
        }

        public static IAsyncTask Read(this IFileMedia media, string fileName, SyncCompletedHandler completed, object userState)
        {
            return media.Get(new FileConsumer(fileName), completed, userState);
        }

        public static IAsyncTask Get(this IFileMedia media, IFileConsumer storage, SyncCompletedHandler completed)
        {
            return media.Get(storage, completed, null);
        }

        public static IAsyncTask Put(this IFileMedia media, IFileProvider source, SyncCompletedHandler completed)
        {
            return media.Put(source, completed, null);
        }

        /// <summary>
        /// Writes the media's thumbnail into the stream, which stays open.
        /// </summary>
        public static IAsyncTask GetThumbnail(this IThumbnailMedia media, Stream stream, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return media.GetThumbnail(FileConsumer.FromStream(stream), resolution, completed, userState);
        }
    }
}
