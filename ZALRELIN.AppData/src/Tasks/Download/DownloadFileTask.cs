using System.IO;
using System.Net;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Downloads a URL into a ".download" file beside the destination, renamed to it when done,
    /// so a file left unfinished is never taken for a whole one.
    /// </summary>
    internal class DownloadFileTask : AsyncTask, IDownloadFileTask
    {
        private readonly object gate = new object();
        private readonly string url;
        private readonly string referer;
        private readonly DownloadFileExistBehavior existBehavior;
        private SyncCompletedEventArgs completedArgs;

        public DownloadFileTask(string destFileName, string url, string referer, DownloadFileExistBehavior existBehavior, object userState)
            : base(null, userState)
        {
            this.DestFileName = destFileName;
            this.url = url;
            this.referer = referer;
            this.existBehavior = existBehavior;
        }

        public string DestFileName { get; private set; }

        event SyncCompletedHandler IAsyncTask.Completed
        {
            add
            {
                SyncCompletedEventArgs args;
                lock (this.gate)
                {
                    args = this.completedArgs;
                    if (args == null)
                    {
                        this.Completed += value;
                    }
                }
                if (args != null)
                {
                    value(this, args);
                }
            }
            remove
            {
                this.Completed -= value;
            }
        }

        protected override void OnCompleted(SyncCompletedEventArgs e)
        {
            lock (this.gate)
            {
                this.completedArgs = e;
            }
            base.OnCompleted(e);
        }

        protected override bool OnWork(object workUserState)
        {
            if (this.existBehavior == DownloadFileExistBehavior.ReplaceIfNotCompleted && File.Exists(this.DestFileName))
            {
                return true;
            }
            string partFile = this.DestFileName + ".download";
            using (WebClient client = new WebClient())
            {
                if (!string.IsNullOrEmpty(this.referer))
                {
                    client.Headers[HttpRequestHeader.Referer] = this.referer;
                }
                client.DownloadFile(this.url, partFile);
            }
            File.Delete(this.DestFileName);
            File.Move(partFile, this.DestFileName);
            return true;
        }
    }
}
