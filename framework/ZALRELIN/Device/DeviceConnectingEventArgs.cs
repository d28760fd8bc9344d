using System;

namespace ZALRELIN.Device
{
    public class DeviceConnectingEventArgs : EventArgs
    {
        public DeviceConnectingEventArgs(IAsyncTaskExecution task, DeviceConnectionStatus status, bool cancelled)
        {
            Task = (IAsyncTask)task;
            Status = status;
            Cancelled = cancelled;
        }

        /// <summary>
        /// The running connect task; a running task is always an IAsyncTask too.
        /// </summary>
        public IAsyncTask Task { get; private set; }

        public DeviceConnectionStatus Status { get; private set; }

        public bool Cancelled { get; private set; }
    }
}
