namespace ZALRELIN.Device
{
    public enum MsgNoticeType
    {
        Normal,
        Other,
        Greetings,
        GroupCreated,
        GroupNameChanged,
        GroupIconChanged,
        GroupDescChanged,
        GroupMemberAdded,
        GroupMemberRemoved,
        SelfExit,
        AdminChanged0,
        AdminChanged1,
        BroadcastCreated,
        MessageRemoved
    }
}
