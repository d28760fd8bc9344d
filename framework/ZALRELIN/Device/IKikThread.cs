namespace ZALRELIN.Device
{
    public interface IKikThread : IMsgThread
    {
        int Id { get; }
    }
}
