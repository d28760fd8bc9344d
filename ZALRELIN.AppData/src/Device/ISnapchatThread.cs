namespace ZALRELIN.Device
{
    public interface ISnapchatThread : IMsgThread
    {
    }
}
