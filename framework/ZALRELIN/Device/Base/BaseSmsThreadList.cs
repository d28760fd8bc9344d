namespace ZALRELIN.Device.Base
{
    /// <summary>The SMS threads of a phone or a backup.</summary>
    public abstract class BaseSmsThreadList<T, TI> : BaseMsgThreadList<T, TI>
        where T : class, TI, IDataItem
        where TI : class, ISmsThread
    {
        /// <summary>The thread with the id; null when there is none.</summary>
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

        /// <summary>Empties the list and marks it not loaded, so the next load reads it again.</summary>
        public void Reset()
        {
            this.ListClear();
            this.syncState = SyncState.None;
        }
    }
}
