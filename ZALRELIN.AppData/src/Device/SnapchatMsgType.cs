namespace ZALRELIN.Device
{
    /// <summary>
    /// What a Snapchat message is beside a chat message; only Unknown ones are listed as messages.
    /// </summary>
    public enum SnapchatMsgType
    {
        Unknown,
        Chat,
        Friend,
        Channel,
        GroupInviteLinkCreated
    }
}
