namespace ZALRELIN.Device
{
    public interface ISnapchatManager : IMsgResManager, IMobileResManager, IAppMessageBackup
    {
        new ISnapchatThreadList Threads { get; }
    }
}
