using System;
using System.Collections.Generic;

namespace ZALRELIN.AppData.WeChat
{
    internal interface IWeChatMessage : IDisposable
    {
        bool Exists { get; }
        int GetWeChatMsgTotalCount();
        int GetWeChatChatCount();
        int GetWeChatChatMsgCount(string wechatid);
        IList<BaseWeChatChatRecord> GetItems();
        IList<BaseWeChatAttachmentRecord> GetAttachments();

        /// <summary>
        /// Writes go through BeginUpdate and EndUpdate, and Commit finishes the batch.
        /// </summary>
        int UpdateItem(BaseWeChatMessageThreadItem<BaseWeChatChatRecord> item);

        int ClearAll();
        void BeginUpdate();

        void EndUpdate();

        void Commit();

        /// <summary>
        /// Returns the highest local id for one chat.
        /// </summary>
        int GetMaxLocalId(string chatid); 
    }
}
