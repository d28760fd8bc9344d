using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Provides the content of a local file.
    /// </summary>
    public class FileProvider : BaseFileInfo
    {
        private readonly string fileName;

        public FileProvider(string fileName)
        {
            this.fileName = fileName;
        }

        public static FileProvider FromFile(string fileName)
        {
            return new FileProvider(fileName);
        }

        public string FileName
        {
            get { return fileName; }
        }

        public override long Length
        {
            get { return new FileInfo(fileName).Length; }
        }

        public override Stream OpenRead(FileOptions options)
        {
            return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
        }
    }
}
