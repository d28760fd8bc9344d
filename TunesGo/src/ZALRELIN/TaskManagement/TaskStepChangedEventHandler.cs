/*
 * Generic step-change event signature; the task type must derive from TaskItem, while the step
 * type is unconstrained.
 */
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskStepChangedEventHandler<TaskType, TaskStepType>(object sender,
            TaskStepChangedEventArgs<TaskType, TaskStepType> e)
            where TaskType : TaskItem;
}
