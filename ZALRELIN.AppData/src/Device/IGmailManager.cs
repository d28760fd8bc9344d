namespace ZALRELIN.Device
{
    public interface IGmailManager : IMsgResManager, IMobileResManager, IAppMessageBackup
    {
        new IGmailThreadList Threads { get; }
    }
}
