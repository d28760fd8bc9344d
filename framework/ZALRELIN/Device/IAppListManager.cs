namespace ZALRELIN.Device
{
    public interface IAppListManager : IMobileResManager
    {
    }
}
