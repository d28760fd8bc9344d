using System;
using System.IO;

namespace ZALRELIN.Device
{
    public static class IFileProviderHelper
    {
        /// <summary>
        /// A task, not yet started, that copies the provider's content into the consumer.
        /// </summary>
        public static AsyncTask CopyToAsync(this IFileProvider source, IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return new AsyncTask((task, state) =>
            {
                using (Stream input = source.OpenRead(FileOptions.SequentialScan))
                using (Stream output = storage.Create(FileOptions.SequentialScan))
                {
                    input.CopyTo(output);
                }
                return true;
            }, null, completed, userState);
        }

        /// <summary>
        /// The file name behind the provider, or null when it has none.
        /// </summary>
        public static string GetFileName(this IFileProvider source)
        {
            if (source is FileProvider)
            {
                return Path.GetFileName(((FileProvider)source).FileName);
            }
            if (source is MutableFileInfo)
            {
                return ((MutableFileInfo)source).Name;
            }
            if (source is DeviceFileProvider)
            {
                return ((DeviceFileProvider)source).Media.FileName;
            }
            if (source is StreamProvider && ((StreamProvider)source).Stream is FileStream)
            {
                return Path.GetFileName(((FileStream)((StreamProvider)source).Stream).Name);
            }
            return null;
        }

        /// <summary>
        /// The extension of the file behind the provider, without the dot.
        /// </summary>
        public static string GetFileExtension(this IFileProvider source)
        {
            string fileName = GetFileName(source);
            return string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetExtension(fileName).TrimStart('.');
        }

        /// <summary>
        /// Releases what the provider holds open, if anything.
        /// </summary>
        public static void Dispose(this IFileProvider source)
        {
            IDisposable disposable = source as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
