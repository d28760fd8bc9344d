using ZALRELIN.Device;

namespace System.IO
{
    public static class StreamHelper
    {
        private const int BufferSize = 0x10000;

        /// <summary>
        /// A task, not yet started, that copies the rest of the source into the destination. Its
        /// progress follows the source's position when the source knows its length; cancelling
        /// stops it between blocks and it then fails.
        /// </summary>
        public static IAsyncTask CopyToAsync(Stream source, Stream destination)
        {
            return AsyncTask.NewTask("CopyStream", task => Copy(task, source, destination, BufferSize), null, null);
        }

        /// <summary>Writes the rest of the stream to a new file at the path, replacing one already there.</summary>
        public static void CopyTo(Stream source, string path, int bufferSize)
        {
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize))
            {
                source.CopyTo(file, bufferSize);
            }
        }

        private static bool Copy(AsyncTask task, Stream source, Stream destination, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            long length = source.CanSeek ? source.Length - source.Position : -1;
            long copied = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (task.IsCancelled)
                {
                    return false;
                }
                destination.Write(buffer, 0, read);
                copied += read;
                if (length > 0)
                {
                    task.OnProgress((int)(copied * 100 / length));
                }
            }
            destination.Flush();
            return true;
        }
    }
}
