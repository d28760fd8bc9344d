namespace ZALRELIN.Device
{
    public interface IGmailThreadList : IMsgThreadList
    {
        IGmailThread Find(string threadId);
    }
}
