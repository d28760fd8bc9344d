namespace ZALRELIN.Device
{
    public interface IGmailThread : IMsgThread
    {
    }
}
