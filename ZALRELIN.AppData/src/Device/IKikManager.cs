namespace ZALRELIN.Device
{
    public interface IKikManager : IMsgResManager, IMobileResManager, IAppMessageBackup
    {
        IKikAccount Account { get; }
    }
}
