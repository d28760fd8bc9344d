/*
 * Reads contact rows from an Android chat-app SQLite database at dbPath and maps them into
 * BaseWeChatContactRecord objects for IWeChatContacts users. GetItems joins rcontact with img_flag
 * to get head-image data, and classes each row as room, public or general from its username and
 * type. GetWeChatContactsCount counts with a narrower filter than GetItems uses. Commit,
 * UpdateItem, ClearAll, BeginUpdate, EndUpdate and GetContactInfo do nothing and return 0, null or
 * nothing, so the class only reads. The SqliteHelper is opened in the constructor and released by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALRELIN.AppData.Common;
using ZALRELIN.AppData.Data;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.AppData.WeChat;

namespace ZALRELIN.AppData.WeChat
{
    class AndroidWeChatContacts : IWeChatContacts
    {
        private string dbPath;

        /// <summary>
        /// Opened once in the constructor against dbPath; every query goes through it until
        /// Dispose.
        /// </summary>
        protected SqliteHelper helper;
       
        /// <summary>
        /// "type &gt;= 1" is a WHERE filter, so rcontact rows with a lower type (non-contacts)
        /// are not returned.
        /// </summary>
        private string selectContactItems = "select rcontact.username, type, nickname as alias, conRemark as description, "
                                                            +" alias as encodename, Reserved2 as headimagestr from rcontact left join img_flag on rcontact.username= img_flag.username "
                                                            +"where  type >= 1";
        /// <summary>
        /// Also excludes the filehelper, notifymessage and weixin accounts, chat rooms, and types 4
        /// and 33. This count can therefore be smaller than the number of rows GetItems returns,
        /// since GetItems keeps every row with type &gt;= 1.
        /// </summary>
        private string ContactCountSql = "select Count(*) from rcontact where username != 'filehelper' and username != 'notifymessage' and username !='weixin' and username not like '%@chatroom%' and  type >= 1 and type!=33 and type!=4";

        public AndroidWeChatContacts(string dbpath)
        {
            dbPath = dbpath;
            helper = new SqliteHelper(dbPath);
        }

        #region IWeChatContacts Members

        public void Commit()
        {

        }

        public bool Exists
        {
            // Checks the file alone; the helper was already created against the path in the
            // constructor.
            get { return File.Exists(dbPath); }
        }

        public int GetWeChatContactsCount()
        {
            return helper.ExecuteIntScalar(ContactCountSql);
        }

        /// <summary>
        /// Returns null for every chatid, so callers get no per-contact lookup from this class.
        /// </summary>
        public BaseWeChatContactItem<BaseWeChatContactRecord> GetContactInfo(string chatid, string filepath = "")
        {
            return null;
        }

        public IList<BaseWeChatContactRecord> GetItems()
        {
            var result = new List<BaseWeChatContactRecord> ();
            var subResult = helper.ExecuteDataList<FriendItem>(selectContactItems);
            foreach (var item in subResult)
            {
                var n = new BaseWeChatContactRecord();
                // Rooms are recognized by "@chatroom" anywhere in the lower-cased name or by type
                // 4. For example, "123@chatroom" becomes Room.
                if(item.username.ToLower().Contains("@chatroom") || item.type == 4)
                {
                    n.type = SocialAppWechatContactType.Room;
                }
                else if (item.username.ToLower().StartsWith("gh_") ||
                         item.username.Equals("lbsapp", StringComparison.InvariantCultureIgnoreCase) ||
                         item.username.Equals("shakeapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("facebookapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("filehelper", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("qqmail", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("floatbottle", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("medianote", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("newsapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("qqfriend", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("masssendapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("feedsapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("voipapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("officialaccounts", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("voicevoipapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("voiceinputapp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase) ||
                            item.username.Equals("notifymessage", StringComparison.InvariantCultureIgnoreCase) ||
                         item.username.Equals("appbrandcustomerservicemsg", StringComparison.InvariantCultureIgnoreCase) ||
                         item.username.Equals("fmessage", StringComparison.InvariantCultureIgnoreCase) ||
                         item.username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase) ||
                         item.username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Names starting with "gh_", or equal to one of the fixed system account names
                    // ignoring case, are classed as Public. Rooms were already handled above.
                    n.type = SocialAppWechatContactType.Public;
                }
                else
                {
                    n.type = SocialAppWechatContactType.Genreal;
                }                
                // wechatid keeps the raw username. username is replaced below by the alias column
                // (selected as encodename) when that column is non-empty.
                n.wechatid = item.username;
                n.username = item.username;
                // name takes nickname (selected as alias). alias prefers conRemark (selected as
                // description) and falls back to nickname when the remark is empty.
                n.name = item.alias;
                n.@alias = item.description;
                if (string.IsNullOrEmpty(n.@alias))
                {
                    n.@alias = item.alias;
                }

                if (!string.IsNullOrEmpty(item.encodename)) n.username = item.encodename;
                // wechatheadimages is set only when img_flag supplied a non-empty value; otherwise
                // it keeps its default.
                if (!string.IsNullOrEmpty(item.headimagestr)) n.wechatheadimages = new string[] { item.headimagestr };

                result.Add(n);
            }

            return result;
        }

        public int UpdateItem(BaseWeChatContactItem<BaseWeChatContactRecord> item)
        {
            return 0;
        }

        public int ClearAll()
        {
            return 0;
        }

        public void BeginUpdate()
        {

        }

        public void EndUpdate()
        {

        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Releases the helper opened in the constructor. Queries after this point go to a
            // disposed helper.
            helper.Dispose();
        }

        #endregion
    }
}
