using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IAppDataItemList : IMobileList<IAppDataItem>, IDataItemList, IEnumerable<IAppDataItem>
    {
        IAppDataItem Add(string directory, string path, StoreMedium storeMedium);
    }
}
