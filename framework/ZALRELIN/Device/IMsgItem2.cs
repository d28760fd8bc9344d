namespace ZALRELIN.Device
{
    /// <summary>
    /// A chat app message with its kind and, for group chats, the addressee.
    /// </summary>
    public interface IMsgItem2 : IMsgItem
    {
        MsgType MsgType { get; }
        MsgNoticeType NoticeType { get; }
        string ToNumber { get; }
        string ToName { get; }
    }
}
