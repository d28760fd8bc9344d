using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppListTrans
    {
        IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler completed, object userState);
    }
}
