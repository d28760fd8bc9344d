using System;
using System.Collections.Generic;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// This has the same read surface as IWeChatDeletedDB, minus FTS contacts.
    /// </summary>
    internal interface IWeChatFtsMessage : IDisposable
    {
        bool Exists { get; }
        int GetWeChatMsgTotalCount();
        int GetWeChatChatCount();
        int GetWeChatChatMsgCount(string wechatid);
        IList<BaseWeChatChatRecord> GetItems();
    }
}
