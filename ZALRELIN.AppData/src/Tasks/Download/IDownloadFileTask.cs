using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// A download of one file; Completed also reaches a handler added after the end.
    /// </summary>
    public interface IDownloadFileTask : IAsyncTask
    {
        string DestFileName { get; }
    }
}
