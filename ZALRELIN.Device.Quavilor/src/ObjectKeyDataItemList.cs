/*
 * Adds lookup by object id to a data item list: Find scans items in order and returns the first
 * whose Id equals the key, or null.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    internal class ObjectKeyDataItemList<T, TI> : DataItemList<T, TI> where T : class, TI, IDataItem where TI : class, IObjectIdKeyDataItem
    {
        #region Item Get Method

        public TI Find(object id)
        {
            foreach (TI info in this)
            {
                // object.Equals compares boxed values by type and value, so a boxed long 5 does
                // not match a boxed int 5.
                if (object.Equals(info.Id, id))
                {
                    return info;
                }
            }
            return null;
        }

        #endregion
    }
}
