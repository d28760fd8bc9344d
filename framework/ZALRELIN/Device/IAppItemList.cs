using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IAppItemList : IMobileList<IDeviceAppItem>, IDataItemList, IEnumerable<IDeviceAppItem>, IMobileListSync
    {
        IDeviceAppItem Add(string destFileName);

        IDeviceAppItem Find(string packageName);

        void Clear();
    }
}
