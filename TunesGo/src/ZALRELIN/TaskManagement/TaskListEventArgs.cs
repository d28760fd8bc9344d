/*
 * Carries one list change to TaskAdded and TaskRemoved handlers: the task (held by the base
 * class), whether it was added or removed, and the position involved.
 */
using System;

namespace ZALRELIN.TaskManagement
{
    public class TaskListEventArgs : TaskEventArgs
    {
        TaskListChangeType eventType;
        int index;

        public TaskListEventArgs(TaskItem item, TaskListChangeType eventType, int index) : base(item)
        {
            this.eventType = eventType;
            this.index = index;
        }

        public TaskListChangeType EventType
        {
            get { return eventType; }
        }

        public int Index
        {
            get { return index; }
        }
    }
}
