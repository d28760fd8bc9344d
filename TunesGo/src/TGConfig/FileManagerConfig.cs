using System;
using System.IO;

namespace TGConfig
{
    /// <summary>[FileManager]: the explorer's bookmarks file and last folders.</summary>
    public class FileManagerConfig
    {
        private readonly IniSection ini;
        private readonly string configDir;

        public FileManagerConfig(IniSection ini, string configDir)
        {
            this.ini = ini;
            this.configDir = configDir;
        }

        public string MarksFilePath
        {
            get { return Path.Combine(configDir, "Marks.xml"); }
        }

        public string ImportFolderPath
        {
            get { return ini.Read("ImportFolderPath", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
            set { ini.Write("ImportFolderPath", value); }
        }

        public string ExportFolderPath
        {
            get { return ini.Read("ExportFolderPath", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
            set { ini.Write("ExportFolderPath", value); }
        }
    }
}
