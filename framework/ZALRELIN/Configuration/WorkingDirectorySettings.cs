using System.IO;

namespace ZALRELIN.Configuration
{
    /// <summary>Cache folders under BaseConfig.MyAppDataPath, created when first asked for.</summary>
    public class WorkingDirectorySettings
    {
        public string TransferCachePath
        {
            get { return CachePath("Transfer"); }
        }

        public string ImageCachePath
        {
            get { return CachePath("Image"); }
        }

        public string FileCachePath
        {
            get { return CachePath("File"); }
        }

        private static string CachePath(string name)
        {
            return BaseConfig.EnsureDirectory(Path.Combine(BaseConfig.MyAppDataPath, "Cache", name));
        }
    }
}
