namespace ZALRELIN.Device
{
    public interface ISnapchatItemList : IMsgItemList
    {
    }
}
