using System;
using System.Collections.Generic;

namespace ZALRELIN.AppData.WeChat
{
    internal interface IWeChatContacts : IDisposable
    {
        bool Exists { get; }

        int GetWeChatContactsCount();
        IList<BaseWeChatContactRecord> GetItems();

        /// <summary>
        /// filepath defaults to an empty string, so callers may pass only the chat id.
        /// </summary>
        BaseWeChatContactItem<BaseWeChatContactRecord> GetContactInfo(string chatid, string filepath = "");

        /// <summary>
        /// 这个方法主要用于更新Encodeusername 和Flag 两个属性
        /// </summary>
        int UpdateItem(BaseWeChatContactItem<BaseWeChatContactRecord> item);

        int ClearAll();
        /// <summary>
        /// BeginUpdate, EndUpdate and Commit bracket a run of UpdateItem or ClearAll calls.
        /// </summary>
        void BeginUpdate();

        void EndUpdate();

        void Commit(); 
    }
}
