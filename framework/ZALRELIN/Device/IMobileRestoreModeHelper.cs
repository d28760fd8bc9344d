namespace ZALRELIN.Device
{
    public static class IMobileRestoreModeHelper
    {
        public static void EnterRestoreMode(IMobileRestoreMode restoreMode)
        {
            restoreMode.EnterRestoreMode();
        }

        public static IAsyncTask GetRestoreTask(IMobileRestoreMode restoreMode, bool start, SyncCompletedHandler completed, object userState)
        {
            return restoreMode.GetRestoreTask(start, completed, userState);
        }
    }
}
