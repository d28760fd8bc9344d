namespace ZALRELIN.TaskManagement
{
    /// <summary>The state a job ended in: Finished, Failed, Stopped or Cancelled.</summary>
    public class TaskCompletedEventArgs : TaskEventArgs
    {
        private readonly TaskState completedState;

        public TaskCompletedEventArgs(TaskItem item, TaskState completedState) : base(item)
        {
            this.completedState = completedState;
        }

        public TaskState CompletedState
        {
            get { return completedState; }
        }
    }
}
