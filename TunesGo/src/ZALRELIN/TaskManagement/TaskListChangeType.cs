namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// Task sequence notificaiton
    /// </summary>
    public enum TaskListChangeType
    {
        //Task add
        Add,

        //Task remove
        Remove
    }
}
