using System.ComponentModel;

namespace ZALRELIN.Device.DataEraser
{
    /// <summary>
    /// A wipe task that goes through named steps: each change of step is told by EraserStep (old and new
    /// step), the progress of the step's sub task by StepProgress.
    /// </summary>
    internal class EraserTask : AsyncTask, IEraserTask
    {
        public EraserTask(SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
        }

        public event EraserStepHandle EraserStep;

        public event EraserStepProgressHandle StepProgress;

        protected WipePrivatedStep CurrentStep { get; set; }

        public WipePrivatedStep EraserStepName
        {
            get { return this.CurrentStep; }
            set { this.SetNextStep(value); }
        }

        /// <summary>Starts the task; true once it is running.</summary>
        public new bool Start()
        {
            base.Start();
            return true;
        }

        void IAsyncTask.Start()
        {
            this.Start();
        }

        protected void SetNextStep(WipePrivatedStep step)
        {
            WipePrivatedStep old = this.CurrentStep;
            this.CurrentStep = step;
            EraserStepHandle handler = this.EraserStep;
            if (handler != null)
            {
                handler(old, step);
            }
        }

        protected void SetStepProgress(WipePrivatedStep step, double progress)
        {
            EraserStepProgressHandle handler = this.StepProgress;
            if (handler != null)
            {
                handler(step, progress);
            }
        }

        /// <summary>The progress of the running step's sub task.</summary>
        protected void OnStepTaskProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SetStepProgress(this.CurrentStep, e.ProgressPercentage);
        }
    }
}
