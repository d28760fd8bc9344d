using System;
using System.IO;
using DORLAVIO.Configuration;
using ZALRELIN.Configuration;
using TGConfig;

namespace TunesGo
{
    /// <summary>
    /// The program's settings, kept in its ini file (one section per group). AppConfig is the one
    /// in use; it is also BaseConfig.Instance, so the libraries read the same folders.
    /// </summary>
    public class TGConfig : BaseConfig
    {
        public static readonly string AppDataFolder = Path.Combine("Syromex", "TunesGo");
        /// <summary>Free-trial days handed to the licence store.</summary>
        public static readonly int tryDays = 15;
        // The licence keys, product GUID and the key of the encrypted language/skin files are not
        // part of this code: the licence store refuses every key, and those files are not read.
        public static readonly string keyn = string.Empty;
        public static readonly string keyd = string.Empty;
        public static readonly string defaultGuid = string.Empty;
        public static readonly string encryptKey = string.Empty;

        private static TGConfig appConfig;

        /// <summary>The shared resources folder (TunesGoCommon), found at start.</summary>
        public static string CommonResPath { get; set; }

        /// <summary>The per-user data folder: config, logs, caches.</summary>
        public static string MyAppDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDataFolder)).FullName; }
        }

        /// <summary>The settings in use; the ini in MyAppDataPath until Program sets its own.</summary>
        public static TGConfig AppConfig
        {
            get { return appConfig ?? (AppConfig = new TGConfig(Path.Combine(MyAppDataPath, "TunesGo.ini"))); }
            set { appConfig = value; Instance = value; }
        }

        private readonly IniConfig ini;

        public TGConfig(string configFile)
        {
            ini = new IniConfig(configFile);
            ConfigDir = Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(configFile))).FullName;
            base.WorkingDirectory = new WorkingDirectoryConfig(new IniSection(ini, "WorkingDirectory"));
            base.Backup = new BackupConfig(new IniSection(ini, "Backup"));
            base.System = new SystemConfig(new IniSection(ini, "System"));
            DeviceMediaPath = new DeviceMediaPathConfig(new IniSection(ini, "DeviceMediaPath"));
            FileManager = new FileManagerConfig(new IniSection(ini, "FileManager"), ConfigDir);
            Update = new UpdateConfig(new IniSection(ini, "Update"));
            SMS = new SMSConfig(new IniSection(ini, "SMS"));
            Converter = new ConverterConfig();
            Notification = new NotificationConfig(new IniSection(ini, "Notification"));
        }

        /// <summary>The folder of the ini file.</summary>
        public string ConfigDir { get; private set; }

        public new WorkingDirectoryConfig WorkingDirectory
        {
            get { return (WorkingDirectoryConfig)base.WorkingDirectory; }
        }

        public new BackupConfig Backup
        {
            get { return (BackupConfig)base.Backup; }
        }

        public new SystemConfig System
        {
            get { return (SystemConfig)base.System; }
        }

        public DeviceMediaPathConfig DeviceMediaPath { get; private set; }

        public FileManagerConfig FileManager { get; private set; }

        public UpdateConfig Update { get; private set; }

        public SMSConfig SMS { get; private set; }

        public ConverterConfig Converter { get; private set; }

        public NotificationConfig Notification { get; private set; }
    }
}
