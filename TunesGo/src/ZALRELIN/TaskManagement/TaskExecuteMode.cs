namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// Synchronous runs the task on the calling thread.
    /// </summary>
    public enum TaskExecuteMode
    {
        /// <summary>
        /// Execute asynchronous
        /// </summary>
        Asynchronous,

        /// <summary>
        /// Execute synchronous
        /// </summary>
        Synchronous
    }
}
