using System;

namespace ZALRELIN.Device
{
    public interface ICallItemList : IMobileList<ICallItem>, IDataItemList, IMobileListSync
    {
        ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype);
        ICallItem Find(int id);
    }
}
