namespace ZALRELIN.Device
{
    public static class IFileManagerHelper
    {
        /// <summary>Copies the device file into the file on this computer.</summary>
        public static IAsyncTask GetFile(this IFileManager fileManager, string deviceFile, string pcFile, SyncCompletedHandler completed, object userState)
        {
            return fileManager.GetFile(deviceFile, new FileConsumer(pcFile), completed, userState);
        }

        /// <summary>
        /// Copies a device file to a local file.
        /// </summary>
        public static IAsyncTask ReadFile(this IFileManager fileManager, string deviceFile, string fileName, SyncCompletedHandler completed)
        {
            return fileManager.GetFile(deviceFile, new FileConsumer(fileName), completed, null);
        }

        /// <summary>
        /// Deletes a device folder with all it holds.
        /// </summary>
        public static bool DeleteDirectory(this IFileManager fileManager, string path)
        {
            return fileManager.DeleteDirectory(path, true);
        }
    }
}
