namespace ZALRELIN.Device
{
    public interface IChromeHistoryManager : IBrowserHistoryManager, IMobileResManager
    {
    }
}
