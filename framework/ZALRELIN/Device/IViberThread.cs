namespace ZALRELIN.Device
{
    public interface IViberThread : IMsgThread
    {
        int Id { get; }
    }
}
