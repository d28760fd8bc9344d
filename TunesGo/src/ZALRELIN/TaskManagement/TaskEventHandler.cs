/*
 * Sender-plus-arguments event signature for general task events.
 */
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskEventHandler(object sender, TaskEventArgs e);
}
