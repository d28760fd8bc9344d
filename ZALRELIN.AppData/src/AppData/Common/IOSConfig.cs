using System.IO;
using ZALRELIN.Configuration;

namespace ZALRELIN.AppData.Common
{
    /// <summary>
    /// Working folders of the app data readers, under the per-user data folder.
    /// </summary>
    public static class IOSConfig
    {
        public static string LocalTempPath
        {
            get { return Folder("Temp"); }
        }

        public static string LogPath
        {
            get { return Folder("Log"); }
        }

        public static string WhatsappLogPath
        {
            get { return Path.Combine(LogPath, "WhatsappSearchDiff.log"); }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(BaseConfig.MyAppDataPath, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
