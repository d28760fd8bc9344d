namespace ZALRELIN.Device
{
    public interface ILineManager : IMsgResManager, IMobileResManager, IAppMessageBackup
    {
    }
}
