using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppManager : IMobileResManager, IMediaCapacitability, IAppListTrans
    {
        IAppItemList Applications { get; }

        IAsyncTask ClearAll(SyncCompletedHandler completed, object userState);

        IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState);
    }
}
