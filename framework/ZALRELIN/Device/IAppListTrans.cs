using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IAppListTrans
    {
        IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler completed, object userState);
    }
}
