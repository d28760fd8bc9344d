namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// Why the scheduler re-evaluates which tasks run. SchedulePolicyChange fires, for example, on
    /// a network change.
    /// </summary>
    public enum TaskScheduleReason
    {
        /// <summary>
        /// Request task
        /// </summary>
        TaskRequest,
        TaskStart = TaskRequest,

        /// <summary>
        /// Task finish
        /// </summary>
        TaskFinish,

        /// <summary>
        /// Mission change
        /// </summary>
        TaskStateChange,

        /// <summary>
        /// Task step change
        /// </summary>
        TaskStepChange,

        /// <summary>
        /// Network state change
        /// </summary>
        SchedulePolicyChange
    }
}
