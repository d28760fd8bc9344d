namespace ZALRELIN.Device
{
    public interface ICallManager : IMobileResManager
    {
        ICallItemList CallLog { get; }
    }
}
