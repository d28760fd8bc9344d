using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IContactList : IMobileList<IContact>, IDataItemList, IMobileListSync, IEnumerable<IContact>
    {
        IContact Add();
        IContact Add(string givenName, string middleName, string familyName);
        IContact Find(int id);
        IContact FindByNumber(string number);
    }
}
