using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppDataItemList : IMobileList<IAppDataItem>
    {
        IAppDataItem Add(string directory, string path, StoreMedium storeMedium);
    }
}
