namespace ZALRELIN.TaskManagement
{
    public class TaskStepChangedEventArgs<TaskType, TaskStepType> : TaskEventArgs
        where TaskType : TaskItem
    {
        private readonly TaskStepType step;

        public TaskStepChangedEventArgs(TaskType task, TaskStepType step) : base(task)
        {
            this.step = step;
        }

        public TaskStepType Step
        {
            get { return step; }
        }
    }
}
