using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ZALRELIN.Configuration;

namespace TGConfig
{
    /// <summary>
    /// [WorkingDirectory]: the folders the user last chose in each dialog, and the program's cache
    /// folders (under the per-user data folder, created when first asked for).
    /// </summary>
    public class WorkingDirectoryConfig : WorkingDirectorySettings
    {
        private readonly IniSection ini;

        public WorkingDirectoryConfig(IniSection ini)
        {
            this.ini = ini;
        }

        /// <summary>The program's resources: Resources beside the program's folder.</summary>
        public string ResourcesPath
        {
            get { return Path.GetFullPath(Path.Combine(BaseConfig.AppPath, "..", "Resources")); }
        }

        /// <summary>Where the older MobileGo put its backups.</summary>
        public string MGBackPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MobileGo", "Backup"); }
        }

        public string userDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        }

        public string musicDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }

        public new string TransferCachePath { get { return Cache("Transfer"); } }
        public new string ImageCachePath { get { return Cache("Image"); } }
        public string ThumbnailCachePath { get { return Cache("Thumbnail"); } }
        public string MusicCachePath { get { return Cache("Music"); } }
        public string MovieCachePath { get { return Cache("Movie"); } }
        public string FileOpenTempPath { get { return Cache("FileOpen"); } }
        public string iOSCachePath { get { return Cache("iOS"); } }
        public string LastIOSBackupCacheFolder { get { return Cache("LastIOSBackup"); } }
        public string DeviceImageCachePath { get { return Cache("DeviceImage"); } }

        public string ExportImageDiretory { get { return Get("ExportImageDiretory", Environment.SpecialFolder.MyPictures); } set { ini.Write("ExportImageDiretory", value); } }
        public string OpenImageDirectory { get { return Get("OpenImageDirectory", Environment.SpecialFolder.MyPictures); } set { ini.Write("OpenImageDirectory", value); } }
        public string ExportVideoDiretory { get { return Get("ExportVideoDiretory", Environment.SpecialFolder.MyVideos); } set { ini.Write("ExportVideoDiretory", value); } }
        public string MusicAddDirectory { get { return Get("MusicAddDirectory", Environment.SpecialFolder.MyMusic); } set { ini.Write("MusicAddDirectory", value); } }
        public string MusicExportDirectory { get { return Get("MusicExportDirectory", Environment.SpecialFolder.MyMusic); } set { ini.Write("MusicExportDirectory", value); } }
        public string RingtoneSelectDirectory { get { return Get("RingtoneSelectDirectory", Environment.SpecialFolder.MyMusic); } set { ini.Write("RingtoneSelectDirectory", value); } }
        public string RingtoneSaveDirectory { get { return Get("RingtoneSaveDirectory", Environment.SpecialFolder.MyMusic); } set { ini.Write("RingtoneSaveDirectory", value); } }
        public string SMSExportDirectory { get { return Get("SMSExportDirectory", Environment.SpecialFolder.MyDocuments); } set { ini.Write("SMSExportDirectory", value); } }
        public string IOSExportDirectory { get { return Get("IOSExportDirectory", Environment.SpecialFolder.MyDocuments); } set { ini.Write("IOSExportDirectory", value); } }
        public string IOSAppAddDirectory { get { return Get("IOSAppAddDirectory", Environment.SpecialFolder.MyDocuments); } set { ini.Write("IOSAppAddDirectory", value); } }
        public string AndroidExportDirectory { get { return Get("AndroidExportDirectory", Environment.SpecialFolder.MyDocuments); } set { ini.Write("AndroidExportDirectory", value); } }
        public string AndroidAppAddDirectory { get { return Get("AndroidAppAddDirectory", Environment.SpecialFolder.MyDocuments); } set { ini.Write("AndroidAppAddDirectory", value); } }
        public string CurrentRestorePath { get { return Get("CurrentRestorePath", Environment.SpecialFolder.MyDocuments); } set { ini.Write("CurrentRestorePath", value); } }

        /// <summary>
        /// The cache file for a file of a phone: named from the phone's serial number, the file's
        /// path and id, so each file of each phone gets its own; keepExtension keeps the file's type.
        /// </summary>
        public string GetCachedFileName(string dir, string serialNumber, string path, object id, bool keepExtension)
        {
            return GetCachedFileName(dir, serialNumber + "|" + path + "|" + id, keepExtension ? Path.GetExtension(path) : string.Empty);
        }

        /// <summary>The cache file for a download, named from its URL.</summary>
        public string GetCachedFileName(string dir, string url, bool keepExtension)
        {
            url = url ?? string.Empty;
            return GetCachedFileName(dir, url, keepExtension ? Path.GetExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url) : string.Empty);
        }

        private static string GetCachedFileName(string dir, string key, string extension)
        {
            StringBuilder name = new StringBuilder();
            using (MD5 md5 = MD5.Create())
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(key)))
                    name.Append(b.ToString("x2"));
            return Path.Combine(dir, name + extension);
        }

        private string Get(string key, Environment.SpecialFolder defaultFolder)
        {
            return ini.Read(key, Environment.GetFolderPath(defaultFolder));
        }

        private static string Cache(string name)
        {
            return Directory.CreateDirectory(Path.Combine(TunesGo.TGConfig.MyAppDataPath, "Cache", name)).FullName;
        }
    }
}
