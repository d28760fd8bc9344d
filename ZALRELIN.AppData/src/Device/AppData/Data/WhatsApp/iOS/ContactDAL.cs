/*
 * Caches contact data from an iOS WhatsApp database (group members, push names, profile picture
 * paths) plus an optional address-book database, and turns jids or member ids into MsgNumber
 * entries. GetInstance keeps one shared instance and replaces it when the database path changes.
 * Load must run before the lookup methods, since they read the collections it builds; it fills
 * them under a static lock and then disposes both SQLite helpers, so later lookups work only from
 * memory. Resolved MsgNumber objects are cached by jid in msgnumberDic, which GetChatMembers and
 * GetContactByMemberId both fill and GetContact reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZALRELIN.Common.Data;
using System.IO;
using System.Data.SQLite;
using Newtonsoft.Json;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    internal class ContactDAL : IDisposable
    {
        /// <summary>
        /// Static, so Load calls on any instance are serialized.
        /// </summary>
        private static readonly Object syncObj = new object();

        private string dbPath;
        private SqliteHelper helper;
        private SqliteHelper contactHelper;
        /// <summary>
        /// Becomes true after the first Load even if it failed, so Load runs once per instance.
        /// </summary>
        private bool isLoaded;

        private List<ContactItemInfo> chatMemberList;
        /// <summary>
        /// Group members keyed by their id column, for GetContactByMemberId.
        /// </summary>
        private Dictionary<int, ContactItemInfo> chatMemberDic;
        /// <summary>
        /// jid to push name; the first row for each jid wins.
        /// </summary>
        private Dictionary<string, string> pushNameDic;
        private Dictionary<string, string> pictureDic;
        private List<ContactItemInfo> contactList;

        /// <summary>
        /// jid to resolved MsgNumber, shared by the lookup methods so each member is parsed once.
        /// </summary>
        private Dictionary<string, MsgNumber> msgnumberDic;
        /// <summary>
        /// The account's own number, given id -1; null until Load runs with an account.
        /// </summary>
        private MsgNumber owner;

        /// <summary>
        /// Column aliases match the ContactItemInfo members the rows are read into.
        /// </summary>
        public const string SelectGroupMembers = "SELECT Z_PK as id, ZCHATSESSION as chatid, ZMEMBERJID as jid, ZCONTACTNAME as name, ZCONTACTIDENTIFIER as contactid from ZWAGROUPMEMBER";
        public const string SelectPushName = "SELECT ZJID as jid, ZPUSHNAME as name FROM ZWAPROFILEPUSHNAME";
        public const string SelectPictureUrl = "SELECT ZJID as jid, ZPATH as path FROM ZWAPROFILEPICTUREITEM WHERE ZPICTUREID is not null";
        /// <summary>
        /// Runs against the address-book database, keeping rows that have an identifier or a
        /// WhatsApp id.
        /// </summary>
        public const string SelectContacts = "SELECT ZFULLNAME as name, ZIDENTIFIER as contactid, ZPHONENUMBER as number, ZWHATSAPPID as wid FROM ZWAADDRESSBOOKCONTACT WHERE ZIDENTIFIER is not null or ZWHATSAPPID is not null";

        #region Instance
        private static ContactDAL instance;
        /// <summary>
        /// A different dbPath disposes the current instance and creates a new one. contactDBPath is
        /// not compared, so the same dbPath with another contact path returns the existing
        /// instance.
        /// </summary>
        public static ContactDAL GetInstance(string dbPath, string contactDBPath)
        {
            if (instance != null && instance.dbPath != dbPath)
            {
                instance.Dispose();
                instance = null;
            }

            if (instance == null)
            {
                instance = new ContactDAL(dbPath, contactDBPath);
            }
            return instance;
        }
        #endregion

        private ContactDAL(string dbPath, string contactDBPath)
        {
            this.dbPath = dbPath;
            helper = new SqliteHelper(this.dbPath, SQLiteDateFormats.UnixEpoch);
            // The address-book database is optional; without it contactHelper stays null and
            // contactList stays empty after Load.
            if (!string.IsNullOrEmpty(contactDBPath) && System.IO.File.Exists(contactDBPath))
            {
                contactHelper = new SqliteHelper(contactDBPath);
            }
        }

        public void Dispose()
        {
            helper.Dispose();
            if (contactHelper != null)
                contactHelper.Dispose();
            if (chatMemberList != null)
            {
                chatMemberList.Clear();
                chatMemberList = null;
            }
            if (pushNameDic != null)
            {
                pushNameDic.Clear();
                pushNameDic = null;
            }
            if (pictureDic != null)
            {
                pictureDic.Clear();
                pictureDic = null;
            }
            if (contactList != null)
            {
                contactList.Clear();
                contactList = null;
            }
            if (msgnumberDic != null)
            {
                msgnumberDic.Clear();
                msgnumberDic = null;
            }
        }

        public void Load(AccountInfo account)
        {
            lock (syncObj)
            {
                if (isLoaded) return;
                try
                {
                    // Fresh collections on each load, so the lookups never see null after Load has
                    // run.
                    owner = null;
                    chatMemberList = new List<ContactItemInfo>();
                    chatMemberDic = new Dictionary<int, ContactItemInfo>();
                    pushNameDic = new Dictionary<string, string>();
                    pictureDic = new Dictionary<string, string>();
                    contactList = new List<ContactItemInfo>();
                    msgnumberDic = new Dictionary<string, MsgNumber>();

                    if (account != null)
                        owner = new MsgNumber(-1, account.PhoneNumber, account.FullUserName);
                    // Replaces the empty list created above; the null check covers a null result.
                    chatMemberList = helper.ExecuteDataList<ContactItemInfo>(SelectGroupMembers);
                    if (chatMemberList != null)
                        foreach (ContactItemInfo item in chatMemberList)
                        {
                            // A repeated id would make Add throw, ending the load in the catch
                            // with the remaining tables unread.
                            chatMemberDic.Add(item.id, item);
                        }

                    // Rows with a blank jid are skipped, and later duplicates are ignored.
                    foreach (ContactItemInfo pushItem in helper.ExecuteDataReader<ContactItemInfo>(SelectPushName))
                    {
                        if (!string.IsNullOrEmpty(pushItem.jid) && !pushNameDic.ContainsKey(pushItem.jid))
                            pushNameDic.Add(pushItem.jid, pushItem.name);
                    }

                    foreach (ContactItemInfo pictureItem in helper.ExecuteDataReader<ContactItemInfo>(SelectPictureUrl))
                    {
                        if (!string.IsNullOrEmpty(pictureItem.jid) && !pictureDic.ContainsKey(pictureItem.jid))
                            pictureDic.Add(pictureItem.jid, pictureItem.path);
                    }

                    if (contactHelper != null)
                    {
                        contactList = contactHelper.ExecuteDataList<ContactItemInfo>(SelectContacts);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message, "LoadContact");
                    Trace.WriteLine(ex.StackTrace);
                }
                finally
                {
                    // Both connections are closed once the data is read, so this instance can
                    // never query again; a new path means a new instance.
                    if (helper != null)
                        helper.Dispose();
                    if (contactHelper != null)
                        contactHelper.Dispose();
                }
                // Set after a failure too, so a failed load is not retried on this instance.
                isLoaded = true;
            }
        }

        /// <summary>
        /// Scans every member row for the chat id, reusing cached MsgNumbers by jid. A member that
        /// fails to parse is logged and skipped, and a chat with no members gives an empty list.
        /// </summary>
        public List<MsgNumber> GetChatMembers(int chatId)
        {
            List<MsgNumber> chatMembers = new List<MsgNumber>();
            foreach (ContactItemInfo item in chatMemberList)
            {
                if (item.chatid == chatId)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(item.jid) && msgnumberDic.ContainsKey(item.jid))
                        {
                            chatMembers.Add(msgnumberDic[item.jid]);
                            continue;
                        }

                        MsgNumber msgNum = Parse(item);
                        if (msgNum == null) continue;

                        if (!string.IsNullOrEmpty(item.jid)) msgnumberDic.Add(item.jid, msgNum);
                        chatMembers.Add(msgNum);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message, "GetChatMembers_" + chatId);
                    }
                }
            }
            return chatMembers;
        }

        /// <summary>
        /// Looks up a member by id and resolves it the same way as GetChatMembers; an unknown id or
        /// a parse failure returns null.
        /// </summary>
        public MsgNumber GetContactByMemberId(int memberId)
        {
            try
            {
                ContactItemInfo item = null;
                chatMemberDic.TryGetValue(memberId, out item);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.jid) && msgnumberDic.ContainsKey(item.jid))
                    {
                        return msgnumberDic[item.jid];
                    }

                    MsgNumber msgNum = Parse(item);
                    if (msgNum == null) return null;

                    if (!string.IsNullOrEmpty(item.jid)) msgnumberDic.Add(item.jid, msgNum);
                    return msgNum;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "GetChatMembers_" + memberId);
            }
            return null;
        }

        /// <summary>
        /// Number defaults to '+' plus the TrimAfter result of the jid, and name to the member's
        /// own name. When the member has a contactid, the first address-book row matching by
        /// contactid or WhatsApp id supplies a non-empty name and number. A still-empty name falls
        /// back to the push name. Any exception, such as a null jid, gives null.
        /// </summary>
        private MsgNumber Parse(ContactItemInfo item)
        {
            try
            {
                string jid = item.jid.TrimAfter('@');
                // An empty id yields an empty number rather than a lone '+'.
                string number = string.IsNullOrEmpty(jid) ? "" : "+" + jid;
                string name = item.name;
                if (!string.IsNullOrEmpty(item.contactid))
                {
                    foreach (ContactItemInfo contactItem in contactList)
                    {
                        if (contactItem.contactid == item.contactid || contactItem.wid == jid)
                        {
                            if (!string.IsNullOrEmpty(contactItem.name))
                                name = contactItem.name;
                            if (string.IsNullOrEmpty(contactItem.number)) break;
                            number = contactItem.number;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(name)
                    && !string.IsNullOrEmpty(item.jid)
                    && pushNameDic.ContainsKey(item.jid))
                    name = pushNameDic[item.jid];
                return new MsgNumber(item.id, item.jid, number, name);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "Parse_Contact");
            }
            return null;
        }

        /// <summary>
        /// Resolves a jid not tied to a member row, with id 0. Only cached entries are read; the
        /// result built here is not added to msgnumberDic.
        /// </summary>
        public MsgNumber GetContact(string jid)
        {
            try
            {
                if (!string.IsNullOrEmpty(jid) && msgnumberDic.ContainsKey(jid))
                {
                    return msgnumberDic[jid];
                }

                string id = jid.TrimAfter('@');
                string number = string.IsNullOrEmpty(id) ? "" : "+" + id;
                // Name defaults to the number, so the push-name fallback below applies only when
                // both the number and the matched contact name are empty.
                string name = number;
                foreach (ContactItemInfo contactItem in contactList)
                {
                    // Address-book rows are matched by WhatsApp id only, not by contactid.
                    if (contactItem.wid == id)
                    {
                        if (!string.IsNullOrEmpty(contactItem.name))
                            name = contactItem.name;
                        if (string.IsNullOrEmpty(contactItem.number)) break;
                        number = contactItem.number;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(name)
                    && !string.IsNullOrEmpty(jid)
                    && pushNameDic.ContainsKey(jid))
                    name = pushNameDic[jid];
                return new MsgNumber(0, jid, number, name);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "GetContact" + jid);
            }
            return null;
        }

        /// <summary>
        /// Returns the live jid-to-picture-path dictionary itself, which is null after Dispose.
        /// </summary>
        public Dictionary<string, string> HeaderDic
        {
            get
            {
                return pictureDic;
            }
        }

        public MsgNumber Owner
        {
            get { return owner; }
        }
    }
}
