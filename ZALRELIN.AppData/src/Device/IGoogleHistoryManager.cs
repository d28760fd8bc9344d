namespace ZALRELIN.Device
{
    public interface IGoogleHistoryManager : IBrowserHistoryManager, IMobileResManager, System.IDisposable
    {
    }
}
