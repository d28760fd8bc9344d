namespace ZALRELIN.Device
{
    public interface ILineMsgItemList : IMsgItemList
    {
    }
}
