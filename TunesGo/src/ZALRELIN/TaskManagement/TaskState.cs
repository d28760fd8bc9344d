namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// Finished, Failed and Cancelled are the final states. Stopped is kept apart from Cancelled.
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Waiting
        /// </summary>
        Waiting,

        /// <summary>
        /// Running
        /// </summary>
        Running,

        /// <summary>
        /// Paused
        /// </summary>
        Paused,

        /// <summary>
        /// Stopped
        /// </summary>
        Stopped,

        /// <summary>
        /// Finished
        /// </summary>
        Finished,

        /// <summary>
        /// Failed
        /// </summary>
        Failed,

        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled
    };
}
