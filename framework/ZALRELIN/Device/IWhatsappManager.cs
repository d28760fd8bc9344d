namespace ZALRELIN.Device
{
    public interface IWhatsappManager : IMsgResManager
    {
    }
}
