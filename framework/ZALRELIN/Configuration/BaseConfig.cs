using System;
using System.IO;

namespace ZALRELIN.Configuration
{
    /// <summary>
    /// Settings the libraries read. Working folders live under a per-user application data folder
    /// and are created when first asked for; the program may put its own config in Instance.
    /// </summary>
    public class BaseConfig
    {
        private static BaseConfig instance;

        public static BaseConfig Instance
        {
            get { return instance ?? (instance = new BaseConfig()); }
            protected set { instance = value; }
        }

        /// <summary>The folder the program runs from.</summary>
        public static string AppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The per-user data folder, e.g. ~/.config/ZALRELIN under Mono.</summary>
        public static string MyAppDataPath
        {
            get { return EnsureDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZALRELIN")); }
        }

        public BaseConfig()
        {
            WorkingDirectory = new WorkingDirectorySettings();
            Backup = new BackupSettings();
            System = new SystemSettings();
        }

        public WorkingDirectorySettings WorkingDirectory { get; protected set; }

        public BackupSettings Backup { get; protected set; }

        public SystemSettings System { get; protected set; }

        internal static string EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
    }
}
