namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// A device path to export or delete, and whether it is a folder.
    /// </summary>
    public class DirOrFile
    {
        public DirOrFile(string path, bool isFolder)
        {
            this.Path = path;
            this.IsFolder = isFolder;
        }

        public string Path { get; private set; }

        public bool IsFolder { get; private set; }
    }
}
