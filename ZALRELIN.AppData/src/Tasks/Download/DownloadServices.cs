namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// The downloads of files from the web into local folders.
    /// </summary>
    public class DownloadServices
    {
        private static readonly DownloadServices instance = new DownloadServices();

        private readonly DownloadFileTaskList tasks = new DownloadFileTaskList();

        public static DownloadServices Instance
        {
            get { return instance; }
        }

        public DownloadFileTaskList Tasks
        {
            get { return this.tasks; }
        }
    }
}
