using System;
using System.Collections.Generic;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// This is a read-only view over a store of deleted records, with counts and items but no
    /// update calls.
    /// </summary>
    internal interface IWeChatDeletedDB : IDisposable
    {
        bool Exists { get; }
        int GetWeChatMsgTotalCount();
        int GetWeChatChatCount();
        int GetWeChatChatMsgCount(string wechatid);
        IList<BaseWeChatChatRecord> GetItems();
        /// <summary>
        /// Only this interface exposes FTS contacts alongside the chat records.
        /// </summary>
        IList<FtsContact> GetFtsContacts();
    }
}
