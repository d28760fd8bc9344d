namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// Opens the WeChat databases with the reader that suits each.
    /// </summary>
    internal static class WeChatUtils
    {
        public static IWeChatMessage GetWeChatDB(string msgpath, string chatpath, string contactpath, string accountdir, bool needCheckCreateDB)
        {
            return new WeChatMessage(msgpath, chatpath, contactpath, accountdir, needCheckCreateDB);
        }

        public static IWeChatContacts GetWeChatContatctDB(string dbpath, bool needDeletedDB)
        {
            return new WeChatContacts(dbpath, needDeletedDB);
        }

        /// <summary>Only the contacts marked deleted in a recovered database.</summary>
        public static IWeChatContacts GetWeChatDeletedContatct(string deleteddbpath)
        {
            return new WeChatContacts(null, true, deleteddbpath);
        }

        public static IWeChatDeletedDB GetWeChatDeletedDB(string deleteddbpath)
        {
            return new WeChatDeletedDB(deleteddbpath);
        }

        public static IWeChatMessage GetAndroidWechatDB(string dbpath)
        {
            return new AndroidWeChatMessage(dbpath);
        }

        public static IWeChatContacts GetAndroidWeChatContatctDB(string dbpath)
        {
            return new AndroidWeChatContacts(dbpath);
        }

        public static IWeChatMessage GetAndroidDeleteWechatDB(string account, string deletemsgpath)
        {
            return new AndroidDeleteWeChatMessage(account, deletemsgpath);
        }
    }
}
