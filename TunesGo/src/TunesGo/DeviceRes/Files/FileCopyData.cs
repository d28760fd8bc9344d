using System;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// An entry put on the page's clipboard by Copy or Cut, pasted later into another device folder.
    /// </summary>
    public class FileCopyData
    {
        public FileCopyData(string name, string path, long size, DateTime modifyTime, bool isDirectory)
        {
            this.Name = name;
            this.Path = path;
            this.Size = size;
            this.ModifyTime = modifyTime;
            this.IsDirectory = isDirectory;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public long Size { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public bool IsDirectory { get; private set; }
    }
}
