namespace ZALRELIN.Device
{
    public static class IFileSystemInfoHelper
    {
        /// <summary>
        /// Entries whose content can be read report its length; folders and links give 0.
        /// </summary>
        public static long GetLength(this IFileSystemInfo info)
        {
            IFileProvider provider = info as IFileProvider;
            return provider != null ? provider.Length : 0;
        }
    }
}
