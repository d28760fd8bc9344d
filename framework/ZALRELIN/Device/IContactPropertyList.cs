using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IContactPropertyList<TI> : IMobileList<TI>, IDataItemList, IEnumerable<TI>
    {
        TI Add();
        TI Find(int id);
    }
}
