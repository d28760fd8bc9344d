using System;
using System.IO;
using System.Text;
using ZALRELIN.Common;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Names for images downloaded into the image cache.
    /// </summary>
    public static class DownloadImageFileTask
    {
        /// <summary>The MD5 of the URL with the extension of its path, ".jpg" when it has none.</summary>
        public static string GetImageCacheFileName(string url)
        {
            Uri uri;
            string extension = Uri.TryCreate(url, UriKind.Absolute, out uri) ? Path.GetExtension(uri.AbsolutePath) : string.Empty;
            return HashHelper.ComputeMD5(url, Encoding.UTF8, false) + (string.IsNullOrEmpty(extension) ? ".jpg" : extension);
        }
    }
}
