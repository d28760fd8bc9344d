namespace ZALRELIN.TaskManagement
{
    /// <summary>A job that goes through the steps of TaskStepType, telling StepChanged of each.</summary>
    public abstract class MultiStepTaskItem<TaskType, TaskStepType> : TaskItem
        where TaskType : TaskItem
    {
        private TaskStepType step;

        public event TaskStepChangedEventHandler<TaskType, TaskStepType> StepChanged;

        protected MultiStepTaskItem(string category, string name) : base(category, name)
        {
        }

        /// <summary>The step the job is in.</summary>
        protected TaskStepType taskStep
        {
            get { return step; }
            set
            {
                step = value;
                TaskStepChangedEventHandler<TaskType, TaskStepType> handler = StepChanged;
                if (handler != null)
                    handler(this, new TaskStepChangedEventArgs<TaskType, TaskStepType>((TaskType)(TaskItem)this, value));
            }
        }
    }
}
