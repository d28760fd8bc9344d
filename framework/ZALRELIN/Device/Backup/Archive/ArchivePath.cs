namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>Device paths of an archive: '/' separated, rooted at '/'.</summary>
    internal class ArchivePath : IDevicePath
    {
        public char DirectorySeparatorChar
        {
            get { return '/'; }
        }

        /// <summary>Joins the two parts with one '/'; a part given with '\' is taken the same.</summary>
        public string Combine(string path1, string path2)
        {
            path1 = (path1 ?? string.Empty).Replace('\\', '/');
            path2 = (path2 ?? string.Empty).Replace('\\', '/');
            if (path1.Length == 0)
            {
                return path2;
            }
            return path1.TrimEnd('/') + "/" + path2.TrimStart('/');
        }
    }
}
