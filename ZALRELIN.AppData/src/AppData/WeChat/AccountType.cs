namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// Values rise by one from WeChatId = 0, so inserting a member shifts every later value.
    /// </summary>
    internal enum AccountType
    {
        WeChatId = 0,
        WeCustomChatId,
        Name,
        NamePinyin,
        AliasFirst,
        AliasUpperFirst,
        Alias,
        Description,
        Tag,
        Image,
        other,
        PhoneNumber,
        Address,
        Unknown,
    }
}
