namespace TGConfig
{
    /// <summary>The settings in use, for files that import the TGConfig namespace or
    /// name it outside namespace TunesGo.</summary>
    public static class AppConfig
    {
        public static WorkingDirectoryConfig WorkingDirectory
        {
            get { return TunesGo.TGConfig.AppConfig.WorkingDirectory; }
        }

        public static SystemConfig System
        {
            get { return TunesGo.TGConfig.AppConfig.System; }
        }
    }
}
