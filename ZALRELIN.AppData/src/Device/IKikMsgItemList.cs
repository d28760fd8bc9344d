namespace ZALRELIN.Device
{
    public interface IKikMsgItemList : IMsgItemList
    {
    }
}
