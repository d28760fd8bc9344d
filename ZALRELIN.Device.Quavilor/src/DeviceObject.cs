/*
 * Base for data items whose Save writes nothing: it returns a DummyAsyncTask built with false plus
 * the caller's callback and state.
 */
using System;
namespace ZALRELIN.Device.Quavilor
{
    internal abstract class DeviceObject<T> : DataItem<T>
         where T : class, ICloneable, new()
    {
        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
