namespace ZALRELIN.Device
{
    public interface IWhatsappThreadList : IMsgThreadList
    {
    }
}
