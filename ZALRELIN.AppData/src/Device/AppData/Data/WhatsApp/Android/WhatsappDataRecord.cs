/*
 * Maps rows read from Android WhatsApp databases into the shared thread, message and attachment
 * records, and resolves jids to contact and group-member entries. WhatsappChat, WhatsappMsg and
 * WhatsappAttachment are plain field holders whose Fill methods copy and convert their fields into
 * the Base* records. ContactDAL keeps one cached instance per message-database path. GetInstance
 * must be followed by Load before GetChatMembers or GetContact, because Load builds the
 * dictionaries those lookups read. Load runs once per instance under a static lock and closes both
 * database helpers when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappChat
    {
        public int id;
        public long creation;
        public long time;
        public String jid;
        public SmsChatType chattype;
        public String chatname;
        public String snippet;
        public int unreadcount;
        public int lastmsgid;
        public int msgcount;
        /// <summary>
        /// Copies the chat row into the shared thread record. The jid is used three times: it fills
        /// both contactuid and contactwhatsappid and also decides chatType through GetChatType.
        /// chatName is copied as stored, while the snippet is cut at the NUL character through
        /// TrimAfter.
        /// </summary>
        public void Fill(BaseWhatsappMsgThreadRecord record)
        {
            record.id = id;
            record.chatName = chatname;
            record.chatType = GetChatType(jid);
            record.contactuid = jid;
            record.contactwhatsappid = jid;
            record.lastmsgid = lastmsgid;
            // Times are epoch milliseconds. A zero last-message time falls back to the chat's
            // creation time.
            record.time = DateTimeUtils.DateTimeFrom1970M(time);
            if (time == 0)
                record.time = DateTimeUtils.DateTimeFrom1970M(creation);
            record.snippet = StringUtils.TrimAfter(snippet, '\0');
            record.unreadcount = unreadcount;
            record.msgcount = msgcount;
        }
        private SmsChatType GetChatType(String contactid)
        {
            SmsChatType v = SmsChatType.SingleChat;
            if (!String.IsNullOrEmpty(contactid))
            {
                if (String.Equals("status@broadcast", contactid, StringComparison.OrdinalIgnoreCase))
                    v = SmsChatType.StatusMessages;
                else if (contactid.EndsWith("@broadcast"))
                    v = SmsChatType.BroadcastChat;
                else if (contactid.EndsWith("@g.us"))
                    v = SmsChatType.GroupChat;
            }
            return v;
        }
    }

    /// <summary>
    /// This one row shape serves both ContactDAL queries. For wa_contacts rows, id is
    /// raw_contact_id and name is display_name. For group_participants rows, jid holds the group's
    /// gjid and number holds the participant's own jid.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappMember
    {
        public int id;
        public String jid;
        public String number;
        public String name;
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappMsg
    {
        public int id;
        public bool isfromme;
        public int msgstatus;
        public int msgtype;
        public long msgtime;
        public long sendtime;
        public String fromJID;
        public String msgname;
        public String text;
        public bool starred;
        public long media_size;
        public int chatid;
        public String thumb_image;
        /// <summary>
        /// Converts a message row. The sender jid and name are NUL-trimmed and the type is mapped
        /// through WhatsAppDAL.GetMsgType. Rows whose msgstatus is 6 become group events whose
        /// notice type is chosen from media_size. isfromme must be settled before the final branch,
        /// since it alone picks the send state.
        /// </summary>
        public void Fill(BaseWhatsappMessageRecord record)
        {
            record.id = id;
            record.number = StringUtils.TrimAfter(fromJID, '\0');
            record.contactName = StringUtils.TrimAfter(msgname, '\0');
            record.msgType = WhatsAppDAL.GetMsgType(msgtype);
            // For these rows, the isfromme read from the row is replaced: an empty sender jid
            // marks the event as the owner's own. The msgType set just above is also overwritten
            // with GroupEvent.
            if (msgstatus == 6)
            {
                isfromme = String.IsNullOrEmpty(fromJID);
                record.msgType = MsgType.GroupEvent;
                // media_size is read here as an event code. Values 5 and 14 both give
                // GroupMemberRemoved, and any value not listed leaves noticeType unset by this
                // method.
                switch (media_size)
                {
                    case 1:
                        record.noticeType = MsgNoticeType.GroupNameChanged;
                        break;
                    case 5:
                        record.noticeType = MsgNoticeType.GroupMemberRemoved;
                        break;
                    case 6:
                        record.noticeType = MsgNoticeType.GroupIconChanged;
                        break;
                    case 11:
                        record.noticeType = MsgNoticeType.GroupCreated;
                        break;
                    case 12:
                        record.noticeType = MsgNoticeType.GroupMemberAdded;
                        break;
                    case 14:
                        record.noticeType = MsgNoticeType.GroupMemberRemoved;
                        break;
                    case 27:
                        record.noticeType = MsgNoticeType.GroupDescChanged;
                        break;
                }
            }
            // Message times are read as epoch milliseconds via the M variant.
            record.time = DateTimeUtils.DateTimeFrom1970M(msgtime);
            record.text = StringUtils.TrimAfter(text, '\0');
            // Own messages are recorded as successfully sent and all others as received; no
            // further status check is made here.
            if (isfromme)
            {
                record.sendstate = SmsSendState.Successful;
            }
            else
            {
                record.sendstate = SmsSendState.Received;
            }

        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappAttachment
    {
        public int id;
        public long filesize;
        public int origin;
        public int duration;
        public long createtime;
        public String authorname;
        public String attachmentpath;
        public String attachmenturl;
        public String title;
        public String thumb_image;
        public byte[] raw_data;
        public String path2;
        public byte[] thumbnail;
        public double latitude;
        public double longitude;
        public int msgtype;
        public string chat_id;
        /// <summary>
        /// Copies attachment metadata. Both id and msgid take the row id, so the attachment is
        /// keyed by the same number as its message. Only the path is NUL-trimmed; the url and
        /// author name are copied as stored. duration counts whole seconds, so 75 becomes 00:01:15.
        /// </summary>
        public void Fill(BaseWhatsappMsgAttachmentRecord record)
        {
            record.id = id;
            record.msgid = id;
            record.fileSize = filesize;
            record.path = StringUtils.TrimAfter(attachmentpath, '\0');
            record.attachmenturl = attachmenturl;
            record.authorname = authorname;
            record.createTime = DateTimeUtils.DateTimeFrom1970M(createtime);
            record.duration = TimeSpan.FromSeconds(duration);
            // A thumbnail is built only from non-empty raw_data; null or zero-length bytes leave
            // thumbnaildata untouched.
            if (raw_data != null && raw_data.Length > 0)
            {
                record.thumbnaildata = new BaseThumbnailImage(raw_data);
            }
        }
    }

    /// <summary>
    /// Loads Android WhatsApp contacts and group membership once, then answers jid lookups from
    /// memory.
    /// </summary>
    class ContactDAL : IDisposable
    {
        /// <summary>
        /// The lock is static, so Load calls serialize across all instances, including an old and a
        /// new one after a path switch.
        /// </summary>
        private static readonly object syncObj = new object();

        public const string SelectAllContacts = "SELECT raw_contact_id as id, jid, display_name as name, number, given_name, family_name, wa_name FROM wa_contacts";
        /// <summary>
        /// Each group_participants row pairs a group jid (gjid) with a member jid; the alias puts
        /// the member jid into number.
        /// </summary>
        public const string selectAllChatMembers = "SELECT _id as id, gjid as jid, jid as number FROM group_participants";

        /// <summary>
        /// dbPath is the cache key: GetInstance compares it to decide whether the cached instance
        /// can be reused.
        /// </summary>
        private string dbPath;
        private SqliteHelper helper = null;
        /// <summary>
        /// Opens the separate contacts database; it stays null when that path is empty or the file
        /// does not exist.
        /// </summary>
        private SqliteHelper contactHelper = null;

        private static ContactDAL instance;

        /// <summary>
        /// Set after the first Load even when an exception was caught inside it, so later Load
        /// calls on the same instance return at once.
        /// </summary>
        private bool isLoaded;
        private List<WhatsappMember> chatMemberList;
        /// <summary>
        /// Maps a group jid to its members' MsgNumbers in row order; a member appears once per
        /// matching row.
        /// </summary>
        private Dictionary<string, List<MsgNumber>> chatMemberDic;

        private List<WhatsappMember> contactList;
        /// <summary>
        /// Maps a contact jid to its MsgNumber. GetContact also adds the entries it synthesizes, so
        /// the map keeps growing after Load.
        /// </summary>
        private Dictionary<string, MsgNumber> contactDic;

        private MsgNumber owner;

        /// <summary>
        /// Reuses the cached instance when it was built for the same dbPath; a different dbPath
        /// disposes the old instance and builds a new one. contactDBPath is not compared, so a call
        /// with the same dbPath but another contacts file keeps the old instance.
        /// </summary>
        public static ContactDAL GetInstance(string dbPath, string contactDBPath)
        {
            if (instance != null && instance.dbPath != dbPath)
            {
                instance.Dispose();
                instance = null;
            }
            if (instance == null)
                instance = new ContactDAL(dbPath, contactDBPath);
            return instance;
        }

        private ContactDAL(string dbPath, string contactDBPath)
        {
            this.dbPath = dbPath;
            // The message database is opened with Unix-epoch UTC dates and WAL journal mode, while
            // the contacts database uses SqliteHelper's default settings.
            helper = new SqliteHelper(this.dbPath, System.Data.SQLite.SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc,
                System.Data.SQLite.SQLiteJournalModeEnum.Wal, System.Data.SQLite.SQLiteConnectionFlags.Default);
            if (!string.IsNullOrEmpty(contactDBPath) && File.Exists(contactDBPath))
                contactHelper = new SqliteHelper(contactDBPath);
        }

        /// <summary>
        /// Releases both helpers and empties chatMemberList, contactList and contactDic.
        /// </summary>
        public void Dispose()
        {
            helper.Dispose();
            if (contactHelper != null)
                contactHelper.Dispose();
            if (this.chatMemberList != null)
            {
                this.chatMemberList.Clear();
                chatMemberList = null;
            }
            if (this.contactList != null)
            {
                this.contactList.Clear();
                this.contactList = null;
            }
            if (this.contactDic != null)
            {
                this.contactDic.Clear();
                this.contactDic = null;
            }
        }

        /// <summary>
        /// Builds the lookup tables in two passes. First, contacts from the contacts database go
        /// into contactDic. Then group participants from the message database go into
        /// chatMemberDic, reusing the contact entry for a participant's jid when one exists. Any
        /// exception is traced and swallowed, keeping whatever was built up to that point.
        /// </summary>
        public void Load()
        {
            lock (syncObj)
            {
                if (isLoaded)
                    return;
                try
                {
                    // Fresh empty collections are made first, so lookups see empty maps rather
                    // than null when the contacts database is absent or a query fails.
                    this.owner = null;
                    chatMemberList = new List<WhatsappMember>();
                    chatMemberDic = new Dictionary<string, List<MsgNumber>>();
                    contactList = new List<WhatsappMember>();
                    contactDic = new Dictionary<string, MsgNumber>();
                    if (contactHelper != null)
                    {
                        // The query result replaces the empty list and may be null, which the
                        // check below handles.
                        contactList = contactHelper.ExecuteDataList<WhatsappMember>(ContactDAL.SelectAllContacts, null);
                        MsgNumber msgNumber = null;
                        if (contactList != null && contactList.Count > 0)
                        {
                            foreach (WhatsappMember whatsappMember in contactList)
                            {
                                if (whatsappMember != null && !String.IsNullOrEmpty(whatsappMember.jid))
                                {
                                    if (whatsappMember.number == null && whatsappMember.name == null)
                                    {
                                        string phoneNumber = whatsappMember.jid.LastIndexOf("@") > 0 ? "+" + StringUtils.TrimAfter(whatsappMember.jid, '@') : whatsappMember.jid;
                                        msgNumber = new MsgNumber(0, whatsappMember.jid, phoneNumber, phoneNumber);
                                    }
                                    else
                                        msgNumber = new MsgNumber(whatsappMember.id, whatsappMember.jid, whatsappMember.number, whatsappMember.name);

                                    // Indexer assignment means a duplicate jid keeps the last row
                                    // instead of throwing.
                                    contactDic[whatsappMember.jid] = msgNumber;
                                }
                            }
                        }
                        else
                        {
                            Trace.WriteLine("Android whatsapp contact is null");
                        }
                    }
                    if (helper != null)
                    {
                        List<WhatsappMember> groupMemberlist = helper.ExecuteDataList<WhatsappMember>(ContactDAL.selectAllChatMembers, null);
                        if (groupMemberlist == null || groupMemberlist.Count == 0)
                        {
                            //这个人可能没有参与群聊
                            Trace.WriteLine("Android group member is null");
                        }
                        else
                        {
                            foreach (WhatsappMember whatsappMember in groupMemberlist)
                            {
                                // Rows missing either the group jid or the member jid are skipped.
                                if (!String.IsNullOrEmpty(whatsappMember.number) && !String.IsNullOrEmpty(whatsappMember.jid))
                                {
                                    MsgNumber item;
                                    // A known contact shares its MsgNumber instance. Otherwise a
                                    // placeholder is derived from the member jid the same way as
                                    // for nameless contacts, but it is not added to contactDic.
                                    if (contactDic.ContainsKey(whatsappMember.number))
                                        item = this.contactDic[whatsappMember.number];
                                    else
                                    {
                                        string phoneNumber = whatsappMember.number.LastIndexOf("@") > 0 ? "+" + StringUtils.TrimAfter(whatsappMember.number, '@') : whatsappMember.number;
                                        item = new MsgNumber(0, whatsappMember.number, phoneNumber, phoneNumber);
                                    }
                                    // Each group accumulates members in row order, and duplicate
                                    // rows produce duplicate entries.
                                    if (chatMemberDic.ContainsKey(whatsappMember.jid))
                                        chatMemberDic[whatsappMember.jid].Add(item);
                                    else
                                        chatMemberDic.Add(whatsappMember.jid, new List<MsgNumber>() { item });
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message, "LoadAndroidWhatsappContact");
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                }
                finally
                {
                    // Both helpers are closed whether or not loading succeeded; after this the
                    // instance serves only in-memory lookups.
                    if (helper != null)
                        helper.Dispose();
                    if (this.contactHelper != null)
                        this.contactHelper.Dispose();
                }
                // This is set outside the try, so a failed load is not retried on this instance.
                this.isLoaded = true;
            }
        }



        /// <summary>
        /// Returns the member list stored in the map for a group jid, shared with any other caller,
        /// or null for a null, empty or unknown jid. Load must run first, because chatMemberDic is
        /// null until then.
        /// </summary>
        public List<MsgNumber> GetChatMembers(string jid)
        {
            if (!String.IsNullOrEmpty(jid) && chatMemberDic.ContainsKey(jid))
                return chatMemberDic[jid];
            return null;
        }

        /// <summary>
        /// Returns null only for a null or empty jid. An unknown jid gets a placeholder built the
        /// same way as in Load, cached in contactDic so repeated lookups return the same object.
        /// </summary>
        public MsgNumber GetContact(string jid)
        {
            if (String.IsNullOrEmpty(jid))
                return null;
            if (contactDic.ContainsKey(jid))
                return contactDic[jid];
            string phoneNumber = jid.LastIndexOf("@") > 0 ? "+" + StringUtils.TrimAfter(jid, '@') : jid;
            MsgNumber msgNumber = new MsgNumber(0, jid, phoneNumber, phoneNumber);
            contactDic[jid] = msgNumber;
            return msgNumber;
        }

        /// <summary>
        /// Exposes the owner field, which Load clears at its start.
        /// </summary>
        public MsgNumber Owner
        {
            get { return this.owner; }
        }


    }

}
