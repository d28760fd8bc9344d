namespace ZALRELIN.Device
{
    /// <summary>
    /// A device that must be switched into a restore mode before data is written back to it.
    /// </summary>
    public interface IMobileRestoreMode
    {
        void EnterRestoreMode();

        /// <summary>
        /// The task that leaves restore mode and commits what was restored.
        /// </summary>
        IAsyncTask GetRestoreTask(bool start, SyncCompletedHandler completed, object userState);
    }
}
