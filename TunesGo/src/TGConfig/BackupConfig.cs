using System;
using System.IO;
using ZALRELIN.Configuration;

namespace TGConfig
{
    /// <summary>[Backup]: where the program's backups go, and the folders Restore reads.</summary>
    public class BackupConfig : BackupSettings
    {
        private readonly IniSection ini;

        public BackupConfig(IniSection ini)
        {
            this.ini = ini;
            string dirs = ini.Read("BackupDirectories", string.Empty);
            base.BackupDirectories = dirs.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Old backup folders the user added; kept in the ini, and read by the folder backup reader.</summary>
        public new string[] BackupDirectories
        {
            get { return base.BackupDirectories; }
            set
            {
                base.BackupDirectories = value ?? new string[0];
                ini.Write("BackupDirectories", string.Join("|", base.BackupDirectories));
            }
        }

        public string DefaultDirectory
        {
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TunesGo", "Backup")).FullName; }
        }

        /// <summary>The folder the last backup went to.</summary>
        public string LastestDirectory
        {
            get { return ini.Read("LastestDirectory", DefaultDirectory); }
            set { ini.Write("LastestDirectory", value); }
        }

        public bool IsEncryptBackupFile
        {
            get { return ini.ReadBool("IsEncryptBackupFile", false); }
            set { ini.WriteBool("IsEncryptBackupFile", value); }
        }
    }
}
