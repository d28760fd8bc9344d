namespace ZALRELIN.Device
{
    public interface IChromeBookMarkManager : IBrowserMarkManager, IMobileResManager
    {
    }
}
