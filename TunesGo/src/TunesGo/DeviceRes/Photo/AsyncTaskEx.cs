using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// A photo task on a device: it tells its progress text and how many items failed, and waits
    /// between items while Suspending (the cancel question of the progress window is open).
    /// </summary>
    public class AsyncTaskEx : AsyncTask
    {
        protected IMobileDevice device;
        protected int failedCount;
        private string statusText;

        public AsyncTaskEx(IMobileDevice device)
        {
            this.device = device;
        }

        public bool Suspending { get; set; }

        public int FailedCount
        {
            get { return failedCount; }
        }

        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                StatusChangedEventHandler handler = StatusTextChangedEvent;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        public event StatusChangedEventHandler StatusTextChangedEvent;

        /// <summary>Waits while the task is suspended; false once it is cancelled.</summary>
        protected bool WaitResume()
        {
            while (Suspending && !IsCancelled)
            {
                Sleep(100);
            }
            return !IsCancelled;
        }
    }
}
