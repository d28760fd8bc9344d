namespace ZALRELIN.Device
{
    public interface IAppManager : IMobileResManager, IMediaCapacitability, IAppListTrans
    {
        IAppItemList Applications { get; }
    }
}
