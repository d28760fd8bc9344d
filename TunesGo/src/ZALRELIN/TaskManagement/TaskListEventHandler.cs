/*
 * Event signature for task list changes, with details in TaskListEventArgs.
 */
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskListEventHandler(object sender, TaskListEventArgs e);
}
