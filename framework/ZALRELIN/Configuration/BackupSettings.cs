namespace ZALRELIN.Configuration
{
    /// <summary>Folders the backup readers scan besides their vendors' default folders.</summary>
    public class BackupSettings
    {
        public BackupSettings()
        {
            BackupDirectories = new string[0];
            QuavilorBackupPath = new string[0];
        }

        /// <summary>Old backup folders the user added, read as phones by the folder backup reader.</summary>
        public string[] BackupDirectories { get; set; }

        /// <summary>Backup folders the user set for the vendor's PC suite.</summary>
        public string[] QuavilorBackupPath { get; set; }

        /// <summary>A BlackBerry backup folder the user set; null when none.</summary>
        public string BlackBerryBackupPath { get; set; }
    }
}
