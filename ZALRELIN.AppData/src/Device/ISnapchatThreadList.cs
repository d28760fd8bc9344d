namespace ZALRELIN.Device
{
    public interface ISnapchatThreadList : IMsgThreadList
    {
        ISnapchatThread Find(string conversationId);
    }
}
