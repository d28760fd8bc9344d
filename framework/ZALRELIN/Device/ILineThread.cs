namespace ZALRELIN.Device
{
    public interface ILineThread : IMsgThread
    {
        int Id { get; }
        string UID { get; }
    }
}
