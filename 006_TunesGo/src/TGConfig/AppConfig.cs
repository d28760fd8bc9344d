namespace TGConfig
{
    /// <summary>The settings in use, for files that import the TGConfig namespace.</summary>
    public static class AppConfig
    {
        public static WorkingDirectoryConfig WorkingDirectory
        {
            get { return TunesGo.TGConfig.AppConfig.WorkingDirectory; }
        }
    }
}
