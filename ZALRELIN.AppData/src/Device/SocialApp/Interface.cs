using ZALRELIN.Device.AppData;

namespace ZALRELIN.Device.SocialApp
{
    //父类
    #region 主接口
    public interface ISocialAppWeChat : IMobileResManager
    {
        /// <summary>
        /// This has the same members as ISocialAppWeChatManager, but the two interfaces are
        /// unrelated types.
        /// </summary>
        ISocialAppWeChatAccount Account { get; }
        SmsCapacitabilities Capacitabilities {get;}
        ISocialAppWeChatContactItemList Contacts { get; }
        int MsgTotalCount { get;}
        ISocialAppWeChatThreadList Threads { get; }
    }

    public interface ISocialAppWeChatManager : IMobileResManager
    {
        ISocialAppWeChatAccount Account { get; }
        SmsCapacitabilities Capacitabilities { get; }
        ISocialAppWeChatContactItemList Contacts { get; }
        int MsgTotalCount { get; }
        ISocialAppWeChatThreadList Threads { get; }
    }
    #endregion
}
