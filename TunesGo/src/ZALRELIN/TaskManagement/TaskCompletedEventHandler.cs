/*
 * Event signature for task completion, carrying TaskCompletedEventArgs.
 */
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs e);
}
