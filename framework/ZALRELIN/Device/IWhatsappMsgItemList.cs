namespace ZALRELIN.Device
{
    public interface IWhatsappMsgItemList : IMsgItemList
    {
    }
}
