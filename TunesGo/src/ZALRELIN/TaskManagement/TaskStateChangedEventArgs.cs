namespace ZALRELIN.TaskManagement
{
    public class TaskStateChangedEventArgs : TaskEventArgs
    {
        public TaskStateChangedEventArgs(TaskItem item) : base(item)
        {
        }

        public TaskItem Item
        {
            get { return TaskItem; }
        }
    }
}
