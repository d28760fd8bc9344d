using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IContactGroupList : IMobileList<IContactGroup>, IDataItemList, IMobileListSync, IEnumerable<IContactGroup>
    {
        IContactGroup Add();
        IContactGroup Add(string name);
        void Add(IContactGroup group);
        IContactGroup Find(int id);
        IContactGroup Find(string name);
    }
}
