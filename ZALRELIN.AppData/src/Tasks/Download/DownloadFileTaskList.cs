using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// The downloads started, each kept once it is added.
    /// </summary>
    public class DownloadFileTaskList : List<IDownloadFileTask>
    {
        /// <summary>Starts downloading url into destDir as fileName.</summary>
        public IDownloadFileTask Add(string destDir, string fileName, string url, string referer, DownloadFileExistBehavior existBehavior, object userState)
        {
            DownloadFileTask task = new DownloadFileTask(Path.Combine(destDir, fileName), url, referer, existBehavior, userState);
            lock (this)
            {
                this.Add(task);
            }
            task.Start();
            return task;
        }
    }
}
