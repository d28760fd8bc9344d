using System;

namespace ZALRELIN.TaskManagement
{
    /// <summary>Names the job an event is about.</summary>
    public class TaskEventArgs : EventArgs
    {
        private readonly TaskItem taskItem;

        public TaskEventArgs(TaskItem taskItem)
        {
            this.taskItem = taskItem;
        }

        public TaskItem TaskItem
        {
            get { return taskItem; }
        }
    }
}
