namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    internal enum WhatsappMsgType
    {
        Text = 0,
        Image = 1,
        Video = 2,
        Audio = 3,
        vCard = 4,
        Location = 5,
        GroupEvent = 6,
        /// <summary>
        /// The numbers are not contiguous: 7, 9 and 11–13 are absent, and MessageRemoved (14) is
        /// listed after Emotion (15).
        /// </summary>
        Document = 8,
        Notice = 10,
        Emotion = 15,
        MessageRemoved = 14,
    }

    /// <summary>
    /// Several names share a value: EncryptTips and GroupMemberAdded are both 2, so converting 2
    /// back to a name cannot tell them apart.
    /// </summary>
    internal enum GroupEventType
    {
        None = 0,
        GroupNameChanged = 1,
        EncryptTips = 2,
        GroupCreated = 12,

        GroupMemberAdded = 2,
        GroupMemberAddedByInviteLink = 15,
        GroupMemberRemoved = 7,
        //创建群发


        BroadcastCreated = 8,
        GroupAdminAdded = 10,
        GroupAdminRemoved = 11,
        GroupExited = 3,
        GroupIconChanged = 4,
        GroupDescChanged = 17,
    }
}
