using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppItemList : IMobileList<IDeviceAppItem>, IMobileReadSync, IMobileSync
    {
        IDeviceAppItem Add(string destFileName);

        IDeviceAppItem Find(string packageName);
    }
}
