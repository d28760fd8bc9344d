/*
 * Carries one scheduling request: the task involved, which may be null for a policy change, the
 * reason for the request, and a Handled flag that a scheduler sets to end the pass.
 */
using System;

namespace ZALRELIN.TaskManagement
{
    public class TaskScheduleEventArgs : EventArgs
    {
        TaskItem senderTaskItem;
        TaskScheduleReason reason;
        bool handled;

        public TaskScheduleEventArgs(TaskItem senderTaskItem, TaskScheduleReason reason)
        {
            this.senderTaskItem = senderTaskItem;
            this.reason = reason;
        }

        public TaskItem TaskItem
        {
            get { return senderTaskItem; }
        }

        public TaskScheduleReason Reason
        {
            get { return reason; }
        }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }
}
