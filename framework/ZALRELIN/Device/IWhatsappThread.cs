namespace ZALRELIN.Device
{
    public interface IWhatsappThread : IMsgThread
    {
        int Id { get; }
    }
}
