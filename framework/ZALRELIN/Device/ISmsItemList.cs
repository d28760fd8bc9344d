using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface ISmsItemList : IMsgItemList, IEnumerable<ISmsItem>
    {
        new ISmsItem this[int index] { get; }
        ISmsItem Add(SmsType smsType, string number, string body);
        ISmsItem Find(int id);
    }
}
