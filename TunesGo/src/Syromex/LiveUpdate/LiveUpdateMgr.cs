// Stand-in for the LiveUpdate server client: no update server is reachable, so every check answers that no update is available.
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;

namespace Syromex.LiveUpdate
{
    public class LiveUpdateMgr
    {
        public delegate void LiveUpdateDoneHandler(object sender, bool exception, UpdateResponse response);

        private readonly UpdateResponse updateResponse = new UpdateResponse();

        public UpdateResponse UpdateResponse
        {
            get { return updateResponse; }
        }

        /// <summary>Path of the downloaded setup file; nothing is ever downloaded.</summary>
        public string FileName
        {
            get { return string.Empty; }
        }

        /// <summary>Answers on a worker thread with an empty response: no newer version.</summary>
        public void CheckUpdate(string url, LiveUpdateDoneHandler done)
        {
            updateResponse.Reset();
            ThreadPool.QueueUserWorkItem(delegate { done(this, false, updateResponse); });
        }

        public void DownloadUpdateFile(DownloadProgressChangedEventHandler progress, AsyncCompletedEventHandler completed)
        {
            completed(this, new AsyncCompletedEventArgs(new InvalidOperationException("No update is available."), false, null));
        }

        public void Abort()
        {
        }
    }
}
