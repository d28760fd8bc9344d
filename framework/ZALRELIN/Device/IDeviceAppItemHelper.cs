namespace ZALRELIN.Device
{
    public static class IDeviceAppItemHelper
    {
        /// <summary>
        /// Adds an app from a local installer file and starts its upload; the task is handed out
        /// through task. With removeOnFailure set, the new item leaves the list again when the
        /// install fails.
        /// </summary>
        public static IDeviceAppItem Install(this IAppItemList applications, string fileName, AppInstallOptions options, AppInstallMedia installMedia, bool removeOnFailure, SyncCompletedHandler completed, object userState, out IAsyncTask task)
        {
            IDeviceAppItem item = applications.Add(fileName);
            SyncCompletedHandler onCompleted = completed;
            if (removeOnFailure)
            {
                onCompleted = (sender, e) =>
                {
                    if (e.Result != SyncResult.Success)
                    {
                        applications.Remove(item);
                    }
                    if (completed != null)
                    {
                        completed(sender, e);
                    }
                };
            }
            task = item.Put(new FileProvider(fileName), installMedia, options, onCompleted, userState);
            return item;
        }
    }
}
