/*
 * Base for pluggable schedulers. The manager attaches one through Host and calls DoSchedule on it
 * in registration order, and each subclass decides in OnSchedule whether to set Handled; UnHost
 * clears the link to the manager.
 */
namespace ZALRELIN.TaskManagement
{
    public abstract class TaskScheduler
    {
        protected abstract void OnSchedule(TaskScheduleEventArgs e);

        TaskManager taskmgr = null;

        public TaskScheduler()
        {
        }

        internal void Host(TaskManager taskmgr)
        {
            this.taskmgr = taskmgr;
        }

        internal void UnHost()
        {
            taskmgr = null;
        }

        internal void DoSchedule(TaskScheduleEventArgs e)
        {
            OnSchedule(e);
        }

        public TaskManager TaskManager
        {
            get { return taskmgr; }
        }
    }
}
