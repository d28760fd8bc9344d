namespace ZALRELIN.Device
{
    public interface IGmailItemList : IMsgItemList
    {
    }
}
