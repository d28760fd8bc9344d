using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>
    /// Runs the transfer of each kind added, in turn, from one device to another; each fills an
    /// equal share of the progress. The tasks added decide what is copied.
    /// </summary>
    public class MobileDeviceTransferTask : AsyncTask
    {
        private readonly List<ContentTransferTask> tasks = new List<ContentTransferTask>();

        public MobileDeviceTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentType contentTypes, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
        }

        public IList<ContentTransferTask> Tasks
        {
            get { return this.tasks; }
        }

        public void Add(ContentTransferTask task)
        {
            if (task != null)
            {
                task.StepChanged += (sender, e) => this.OnStepChanged(e);
                this.tasks.Add(task);
            }
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = true;
            foreach (ContentTransferTask task in this.tasks)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                success &= this.ExecuteTask(task, 1.0 / this.tasks.Count);
            }
            return success && !this.IsCancelled;
        }
    }
}
