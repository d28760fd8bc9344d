namespace ZALRELIN.Device
{
    public enum SmsChatType
    {
        PrivateChat,
        None = PrivateChat,
        Default = PrivateChat,
        Single = PrivateChat,
        SingleChat = PrivateChat,
        OneToOne = PrivateChat,
        Individual = PrivateChat,
        Chat = PrivateChat,
        GroupChat,
        Group = GroupChat,
        Conference = GroupChat,
        BroadcastChat,
        StatusMessages
    }
}
