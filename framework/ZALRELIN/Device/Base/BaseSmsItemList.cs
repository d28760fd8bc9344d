namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// The messages of an SMS thread. A subclass loads them either by OnLoad or by a task of its own
    /// from GetLoadTask(loadWay, ...); saving the whole list is not supported unless OnSave is
    /// overridden.
    /// </summary>
    public abstract class BaseSmsItemList<T, TI> : ReadWriteSyncItemList<T, TI>
        where T : class, TI, IDataItem
        where TI : class, ISmsItem
    {
        public override AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
        {
            return this.GetLoadTask(MobileResLoadWay.Std, completed, userState);
        }

        /// <summary>A not started task that loads the messages the given way.</summary>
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

        /// <summary>The message with the id; null when there is none.</summary>
        public TI Find(int id)
        {
            foreach (TI item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>Adds a plain SMS, as the list's own Add(SmsType, number, body) makes it.</summary>
        public IMsgItem Add(string number, string body)
        {
            return ((ISmsItemList)this).Add(SmsType.SMS, number, body);
        }

        public bool Remove(IMsgItem item)
        {
            TI sms = item as TI;
            return sms != null && this.Remove(sms);
        }
    }
}
