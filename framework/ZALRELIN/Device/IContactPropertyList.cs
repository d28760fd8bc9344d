using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IContactPropertyList<TI> : IMobileList<TI>, IDataItemList, IEnumerable<TI>
    {
        TI Add();
        void Add(TI item);
        TI Find(int id);
    }
}
