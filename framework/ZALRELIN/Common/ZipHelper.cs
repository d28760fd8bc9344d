using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ZALRELIN.Common
{
    public static class ZipHelper
    {
        /// <summary>Extracts every entry of the zip file into the folder, replacing files already there.</summary>
        public static void UnZipFile(string zipFile, string targetDirectory)
        {
            Directory.CreateDirectory(targetDirectory);
            new FastZip().ExtractZip(zipFile, targetDirectory, null);
        }
    }
}
