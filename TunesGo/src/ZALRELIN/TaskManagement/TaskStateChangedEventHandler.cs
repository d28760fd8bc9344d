/*
 * Event signature for task state changes, with details in TaskStateChangedEventArgs.
 */
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskStateChangedEventHandler(object sender, TaskStateChangedEventArgs e);
}
