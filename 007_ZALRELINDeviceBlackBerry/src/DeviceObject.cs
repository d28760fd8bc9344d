using System;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// Base of the items read from a backup file, which is never written back.
    /// </summary>
    internal abstract class DeviceObject<T> : DataItem<T>
        where T : class, ICloneable, new()
    {
        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
