namespace ZALRELIN.Device
{
    public interface IWhatsappMsgItem : IMsgItem2
    {
    }
}
