using System;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A list of message threads. A subclass loads it either by OnLoad or by a task of its own from
    /// GetLoadTask(loadWay, ...); saving the whole list is not supported unless OnSave is overridden.
    /// </summary>
    public abstract class BaseMsgThreadList<T, TI> : ReadWriteSyncItemList<T, TI>
        where T : class, TI, IDataItem
        where TI : class, IMsgThread
    {
        public override AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
        {
            return this.GetLoadTask(MobileResLoadWay.Std, completed, userState);
        }

        /// <summary>A not started task that loads the threads the given way.</summary>
        public virtual AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            return base.GetLoadTask(completed, userState);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return false;
        }

        /// <summary>
        /// The SMS thread with the same numbers, in any order (compared as phone numbers); null when
        /// there is none.
        /// </summary>
        public TI Find(string[] numbers)
        {
            if (numbers == null)
            {
                return null;
            }
            foreach (TI item in this)
            {
                ISmsThread thread = item as ISmsThread;
                if (thread != null && SameNumbers(thread.Numbers, numbers))
                {
                    return item;
                }
            }
            return null;
        }

        public bool Remove(IMsgThread item)
        {
            TI thread = item as TI;
            return thread != null && this.Remove(thread);
        }

        private static bool SameNumbers(string[] a, string[] b)
        {
            if (a == null || a.Length != b.Length)
            {
                return false;
            }
            foreach (string number in b)
            {
                if (Array.FindIndex(a, n => PhoneNumberUtils.compare(n, number)) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
