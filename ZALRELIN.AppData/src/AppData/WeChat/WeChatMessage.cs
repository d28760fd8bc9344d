/*
 * Reads and writes one account's chat history held in two SQLite files: a session database listing
 * chats in SessionAbstract, and a message database with one table per chat named "Chat_" plus the
 * MD5 hash of the chat id. GetItems builds chat records from the session rows, then adds contacts
 * that have a message table but no session row. Each chat's messages are loaded in time order,
 * given a sender name and head image, and linked to attachment records. UpdateItem and ClearAll
 * write the same layout back. chatsDict is shared across these calls so that each chat id appears
 * once per GetItems call.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using System.Data.SQLite;
using ZALRELIN.AppData.Common;
using System.Reflection;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class WeChatMessage : IWeChatMessage, IDisposable
	{
		#region Const variables

		/// <summary>
		/// Schema for a per-chat message table; {0} takes the "Chat_" plus hash name. MesLocalID is
		/// an autoincrement key, so rows written through InsertChatMsg get fresh local ids.
		/// </summary>
		private const string CreateChatMsgTable = "CREATE TABLE {0}(" +
			"TableVer INTEGER DEFAULT 1,"                                                  +
			"MesLocalID INTEGER PRIMARY KEY AUTOINCREMENT,"                                +
			"MesSvrID INTEGER DEFAULT 0,"                                                  +
			"CreateTime INTEGER DEFAULT 0,"                                                +
			"Message TEXT,"                                                                +
			"Status INTEGER DEFAULT 0,"                                                    +
			"ImgStatus INTEGER DEFAULT 0,"                                                 +
			"Type INTEGER,"                                                                +
			"Des INTEGER"                                                                  +
			")";

		/// <summary>
		/// Column list leaves out MesLocalID on purpose, so SQLite assigns it; {0} is the same
		/// per-chat table name used in CreateChatMsgTable.
		/// </summary>
		private const string InsertChatMsg = "insert into {0}(" +
			"TableVer, "                                                                   +
			"MesSvrID, "                                                                   +
			"CreateTime, "                                                                 +
			"Message, "                                                                    +
			"Status, "                                                                     +
			"ImgStatus, "                                                                  +
			"Type, "                                                                       +
			"Des)  "                                                                       +
			"values("                                                                      +
			"@tablever, "                                                                  +
			"@svrid, "                                                                     +
			"@createtime, "                                                                +
			"@msg, "                                                                       +
			"@status, "                                                                    +
			"@imgstatus, "                                                                 +
			"@type, "                                                                      +
			"@des)"
			;

		#endregion


		#region Private variables

		/// <summary>
		/// Path of the message database that holds the per-chat "Chat_" tables and the "ChatExt2_"
		/// side tables.
		/// </summary>
		private string msgPath;

		/// <summary>
		/// Path of the session database that holds SessionAbstract.
		/// </summary>
		private string chatPath;

		private SqliteHelper msghelper;

		private SqliteHelper chathelper;

		/// <summary>
		/// Account folder name, used to build head-image paths and passed to attachment lookups.
		/// </summary>
		private string wechatAccountDir;

		/// <summary>
		/// Folder that hashed backup file names are resolved against; the constructor sets it from
		/// the message database path.
		/// </summary>
		private string wechatbackupPath;

		private WeChatContacts chatContact;

		/// <summary>
		/// Chat ids already returned by the current GetItems call, keyed by chatid; it keeps
		/// sessions and contacts from yielding the same chat twice.
		/// </summary>
		private Dictionary<string, BaseWeChatChatRecord> chatsDict;

		#endregion


		#region Constructor

		/// <summary>
		/// Opens both databases in WAL journal mode with Unix-epoch UTC dates, and opens the
		/// contact store from contactpath. Dispose must be called to release all three.
		/// </summary>
		public WeChatMessage(string dbmsgpath, string chatdbpath, string contactpath, string wechataccdir, bool needCheckCreateDB)
		{
			msgPath = dbmsgpath;
			chatPath = chatdbpath;
			wechatAccountDir = wechataccdir;
			wechatbackupPath = System.IO.Path.GetDirectoryName(dbmsgpath);
			// When the message database sits in a folder with a two-character name, that folder is
			// a hash subfolder, so one more step up reaches the backup root. Lookups below try the
			// root first and then the two-character subfolder.
			if (System.IO.Path.GetFileName(wechatbackupPath).Length == 2)
			{
				wechatbackupPath = System.IO.Path.GetDirectoryName(wechatbackupPath);
			}

			msghelper = new SqliteHelper(msgPath, System.Data.SQLite.SQLiteDateFormats.UnixEpoch, System.DateTimeKind.Utc, System.Data.SQLite.SQLiteJournalModeEnum.Wal, System.Data.SQLite.SQLiteConnectionFlags.Default);
			chathelper = new SqliteHelper(chatPath, System.Data.SQLite.SQLiteDateFormats.UnixEpoch, System.DateTimeKind.Utc, System.Data.SQLite.SQLiteJournalModeEnum.Wal, System.Data.SQLite.SQLiteConnectionFlags.Default);
			chatContact = new WeChatContacts(contactpath, false, "");

			chatsDict = new Dictionary<string, BaseWeChatChatRecord>();
		}

		#endregion


		#region Public methods
		/// <summary>
		/// Releases the message helper, the session helper and the contact store, in that order.
		/// </summary>
		public void Dispose()
		{
			msghelper.Dispose();
			chathelper.Dispose();
			chatContact.Dispose();
		}
		#endregion

		#region Implementation of ISystemAppConversation
		public bool Exists {
			get {
				// True only when both database files are present; the contact file is not checked.
				return System.IO.File.Exists(msgPath) && System.IO.File.Exists(chatPath);
			}
		}

		/// <summary>
		/// Does nothing; writes go to the database as each statement runs.
		/// </summary>
		public void Commit() {
		}
		/// <summary>
		/// Highest MesLocalID in the chat's "Chat_" table; the table name is derived the same way
		/// as in every other method here.
		/// </summary>
		public int GetMaxLocalId(string chatid)
		{
			string hashID = string.Format ("Chat_{0}", ZALRELIN.Common.HashHelper.ComputeMD5 (chatid, System.Text.Encoding.UTF8, false));

			string sql = "select MAX(MesLocalID) from " + hashID;
			return msghelper.ExecuteIntScalar (sql);
		}

		public int GetWeChatMsgTotalCount()
		{
			int msgCount = 0;
			// Leaves out the "weixin" and "newsapp" sessions and any name that starts with "gh_".
			// The underscore is escaped because in LIKE a bare "_" matches any one character, so
			// 'gh_%' without the escape would also match names such as "ghx1".
			string chatlistsql = "select UsrName from SessionAbstract " +
				" where UsrName != 'weixin' and UsrName != 'newsapp' and UsrName not like 'gh\\_%' escape '\\'";
			List<string> contactlist = chathelper.ExecuteList<string>(chatlistsql);

			// Sums the per-chat counts; a chat with no message table, or one that fails to query,
			// adds 0.
			foreach (string chatid in contactlist) {
				msgCount += GetWeChatChatMsgCount (chatid);
			}

			return msgCount;
		}

		public int GetWeChatChatCount()
		{
			// Applies the same filter as GetWeChatMsgTotalCount, so the two methods count the same
			// set of sessions.
			string sql = "select count(*) from SessionAbstract " +
				" where UsrName != 'weixin'" +
				"and UsrName != 'newsapp' and UsrName not like 'gh\\_%' escape '\\'";
			return chathelper.ExecuteIntScalar (sql);
		}

		public int GetWeChatChatMsgCount(string wechatid)
		{
			// The "weixin" test ignores case but the "gh_" prefix test is case-sensitive; either
			// match returns 0 with no query.
			if (!wechatid.Equals ("weixin", StringComparison.InvariantCultureIgnoreCase) && !wechatid.StartsWith ("gh_")) {
				string hashID = string.Format ("Chat_{0}", ZALRELIN.Common.HashHelper.ComputeMD5 (wechatid, System.Text.Encoding.UTF8, false));
				if (msghelper.TableExists (hashID)) {
					try {
						string sql = "select count(*) from " + hashID;
						return msghelper.ExecuteIntScalar (sql);
					} catch (Exception e) {
						Loger.WriteLine (string.Format("GetWeChatChatMsgCount {0} failed: {1}", hashID, e), LogLevel.Error);
						return 0;
					}
				}
			}

			return 0;
		}

		private bool IsAnnouncement(string chatusrname, int localid)
		{
			bool bAnnouncement = false;
			if (chatusrname.EndsWith ("@chatroom")) {
				string chatuserhash = ZALRELIN.Common.HashHelper.ComputeMD5 (chatusrname, System.Text.Encoding.UTF8, false);
				string tablename1 = string.Format ("ChatExt2_{0}", chatuserhash);
				if (msghelper.TableExists(tablename1)) {
					string sql = string.Format("select MsgSource from {0} where MesLocalID = {1}",tablename1,localid);
					string msgsource = msghelper.ExecuteStringScalar (sql);
					if (!string.IsNullOrEmpty (msgsource) && msgsource.ToLower ().Contains ("announcement")) {
						bAnnouncement = true;
					}
				}
			}
			return bAnnouncement;
		}

        /// <summary>
        /// Loads every row of the chat's table ordered by createtime, so the last record in the
        /// list is the newest. Each row is filled into a record, given a sender name and head
        /// image, and given an attachment record when its type carries media.
        /// </summary>
        private List<BaseWeChatMsgRecord> GetWeChatMsgItems(string chatusrname)
        {
            string chatuserhash = ZALRELIN.Common.HashHelper.ComputeMD5(chatusrname, System.Text.Encoding.UTF8, false);
            string tablename = string.Format("Chat_{0}", chatuserhash);
            string sql = "select TableVer as tableid, " +
                        "MesLocalID as localid, " +
                        "MesSvrID as serverid, " +
                        "CreateTime as createtime, " +
                        "Message as msg, " +
                        "Status as status, " +
                        "ImgStatus as imgstatus, " +
                        "Type as type, " +
                        "Des as des  from " + tablename + "  order by createtime";

            // The column aliases in the query above match MsgInfo field names, which is how
            // ExecuteDataList maps each row.
            List<MsgInfo> msgitems = msghelper.ExecuteDataList<MsgInfo>(sql);
            List<BaseWeChatMsgRecord> list = new List<BaseWeChatMsgRecord>();
            foreach (MsgInfo chat in msgitems)
            {
                try
                {

                    BaseWeChatMsgRecord itemrecord = new BaseWeChatMsgRecord();
                    // Fill splits the "sender:" prefix off group messages and sets msgType; an
                    // announcement overrides the type that the type code would give.
                    chat.Fill(itemrecord, chatusrname, IsAnnouncement(chatusrname, (int)chat.localid));
                    if (!string.IsNullOrEmpty(itemrecord.sender))
                    {
                        // A known sender gets the contact alias as its name. Only the first head
                        // image file is kept; a null or empty image array is copied as is.
                        BaseWeChatContactItem<BaseWeChatContactRecord> contact = chatContact.GetContactInfo(itemrecord.sender, "");
                        if (contact != null)
                        {
                            itemrecord.sendername = contact.Alias;
                            if (contact.ContactHeadImage != null && (contact.ContactHeadImage.Length > 0))
                            {
                                itemrecord.sendheadimages = new string[] { contact.ContactHeadImage[0] };  // pick first file
                            }
                            else
                            {
                                itemrecord.sendheadimages = contact.ContactHeadImage;
                            }
                        }
                        else if (itemrecord.msgType != SocialAppWeChatAttachmentType.Notice)
                        {
                            string headimage = string.Format("share/{0}/session/headImg/{1}.pic", wechatAccountDir, chatuserhash);
                            // The backup stores files under hashed names; try the flat location
                            // first, then the subfolder named by the first two characters of that
                            // hashed name.
                            string headhashedFilename = BackupHelper.GetBackupFileName("AppDomainGroup-group.com.tencent.xin", headimage);
                            string headfilepath = System.IO.Path.Combine(wechatbackupPath, headhashedFilename);
                            if (!System.IO.File.Exists(headfilepath))
                            {
                                string headsubdir = headhashedFilename.Substring(0, 2);
                                headfilepath = System.IO.PathUtils.Combine(wechatbackupPath, headsubdir, headhashedFilename);
                            }
                            if (System.IO.File.Exists(headfilepath))
                            {
                                itemrecord.sendheadimages = new string[] { headfilepath };
                            }

                            itemrecord.sendername = itemrecord.sender;
                        }
                    }
                    else if (itemrecord.des == 0)
                    {
                        string headimage = string.Format("share/{0}/session/headImg/{0}.pic", wechatAccountDir);
                        string headhashedFilename = BackupHelper.GetBackupFileName("AppDomainGroup-group.com.tencent.xin", headimage);
                        string headfilepath = System.IO.Path.Combine(wechatbackupPath, headhashedFilename);
                        if (!System.IO.File.Exists(headfilepath))
                        {
                            string headsubdir = headhashedFilename.Substring(0, 2);
                            headfilepath = System.IO.PathUtils.Combine(wechatbackupPath, headsubdir, headhashedFilename);
                        }
                        if (System.IO.File.Exists(headfilepath))
                        {
                            itemrecord.sendheadimages = new string[] { headfilepath };
                        }

                        itemrecord.sendername = itemrecord.sender;
                    }
                    // Text, notices, locations, red packets, user notices and announcements carry
                    // no files; every other type, Unknown included, gets an attachment lookup.
                    if (itemrecord.msgType != SocialAppWeChatAttachmentType.Normal
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.Normal
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.Notice
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.RealtimeLocation
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.Location
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.RedPack
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.UserNotice
                        && itemrecord.msgType != SocialAppWeChatAttachmentType.Announcement)
                    {
                        string attachName = string.Empty;
                        if (itemrecord.msgType == SocialAppWeChatAttachmentType.File)
                        {
                            // The file extension sits between fileext tags. For example
                            // "a<fileext>pdf</fileext>b" splits into "a", "pdf" and "b", which is
                            // more than two pieces, so attachName becomes "pdf". With fewer pieces
                            // the name stays empty.
                            string[] splitflag = { "<fileext>", "</fileext>" };
                            string[] mysplit = itemrecord.msg.Split(splitflag, StringSplitOptions.RemoveEmptyEntries);
                            if (mysplit != null && mysplit.Length > 2)
                            {
                                attachName = mysplit[1];
                            }
                        }

                        BaseWeChatAttachmentRecord arecord = new BaseWeChatAttachmentRecord();
                        arecord.GetAttachmentInfo(wechatAccountDir, chatusrname, (int)chat.localid,
                                                       itemrecord.msgType, attachName);
                        itemrecord.attachmentRecord = arecord;
                    }

                    list.Add(itemrecord);
                }
                catch (System.Exception ee)
                {
                    // An exception drops only this message and is logged; the loop goes on with
                    // the next row.
                    Loger.WriteLine(ee.Message, LogLevel.Error);
                }
            }
            if (msgitems != null)
            {
                msgitems.Clear();
                msgitems = null;
            }

            return list;
        }

		/// <summary>
		/// A chat counts as present only if its "Chat_" table exists; null or empty ids are false
		/// before any hashing.
		/// </summary>
		private bool IsExsitChat(string chatusrname)
		{
            if (string.IsNullOrEmpty(chatusrname))
            {
                return false;
            }
			string hashID = string.Format("Chat_{0}", ZALRELIN.Common.HashHelper.ComputeMD5(chatusrname, System.Text.Encoding.UTF8, false));
			return msghelper.TableExists(hashID);
		}

		/// <summary>
		/// Reserved system and service account names, matched case-insensitively, plus any "gh_"
		/// prefix. Here the prefix test lowercases first, unlike the count methods. Null or empty
		/// gives false.
		/// </summary>
		private bool IsPublicApp(string username)
		{
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }
			if (username.ToLower().StartsWith("gh_")
				|| username.Equals("lbsapp", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("shakeapp", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("facebookapp", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("filehelper", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("floatbottle", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("medianote", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("fmessage", StringComparison.InvariantCultureIgnoreCase)
				|| username.Equals("brandsessionholder_weapp", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("iwatchholder", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("brandsessionholder", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase)
			    || username.Equals("voiceinputapp", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("blogapp", StringComparison.InvariantCultureIgnoreCase)
			    || username.Equals("masssendapp", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("feedsapp", StringComparison.InvariantCultureIgnoreCase)
			    || username.Equals("newsapp", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("qqmail", StringComparison.InvariantCultureIgnoreCase)
                || username.Equals("notification_messages", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null for a null item, a reserved account, a chat with no message table, or any
		/// exception. Otherwise it fills the chat fields, resolves the contact and head image, and
		/// loads the full message list.
		/// </summary>
		private BaseWeChatChatRecord GetChatRecord(ChatInfo item)
		{
			if (item != null && !IsPublicApp(item.username) && IsExsitChat(item.username))
			{
				try
				{
					BaseWeChatChatRecord record = new BaseWeChatChatRecord();
					item.Fill(record);

					//get chat user's head photo
					string headimagepath = System.IO.UnixPath.Combine("Documents", wechatAccountDir, record.strres);
					string headhashedFilename = BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", headimagepath);
					string headfilepath = System.IO.PathUtils.Combine(wechatbackupPath, headhashedFilename);
					if (!System.IO.File.Exists(headfilepath))
					{
						string subdir = headhashedFilename.Substring(0, 2);
						headfilepath = System.IO.PathUtils.Combine(wechatbackupPath, subdir, headhashedFilename);
					}
					record.chatidInfo = chatContact.GetContactInfo(record.chatid, headfilepath);
					// Only when a contact was found but has no head image, try the session head
					// image file keyed by the MD5 of the contact's WeChatId.
					if (  ( (record.chatidInfo != null) && (record.chatidInfo.ContactHeadImage == null) )
					   || (record.chatidInfo != null) && (record.chatidInfo.ContactHeadImage.Length == 0) 
                       )
                    {
                        // The hash needs an id; WeChatId falls back to UserName when empty, and
                        // this change stays on the contact record.
                        if (string.IsNullOrEmpty(record.chatidInfo.WeChatId) && !string.IsNullOrEmpty(record.chatidInfo.UserName))
                        {
                            record.chatidInfo.WeChatId = record.chatidInfo.UserName;
                        }
						//这份的头像在头像文件里
						string chatuserhash = ZALRELIN.Common.HashHelper.ComputeMD5(record.chatidInfo.WeChatId, System.Text.Encoding.UTF8, false);
						string headimage = string.Format("share/{0}/session/headImg/{1}.pic", wechatAccountDir, chatuserhash);
						string headhashedFilename1 = BackupHelper.GetBackupFileName("AppDomainGroup-group.com.tencent.xin", headimage);
						string headfilepath1 = System.IO.Path.Combine(wechatbackupPath, headhashedFilename1);
						if (!System.IO.File.Exists(headfilepath1))
						{
							string subdir = headhashedFilename1.Substring(0, 2);
							headfilepath1 = System.IO.PathUtils.Combine(wechatbackupPath, subdir, headhashedFilename1);
						}

						if (System.IO.File.Exists(headfilepath1))
						{
							record.chatidInfo.ContactHeadImage = new string[] { headfilepath1 };
						}
					}


					//get chat user's msglist
					record.msglist = GetWeChatMsgItems(record.chatid);

					return record;
				}
				catch (Exception e)
				{
					Loger.WriteLine("GetChatRecord failed: " + e, LogLevel.Error);
				}
			}
			return null;
		}

		/// <summary>
		/// Adds chats for non-public contacts not already in chatsDict, so it must run after the
		/// session pass to let session rows win. Each contact goes through GetChatRecord, so only
		/// contacts with a message table are returned. Any exception ends the pass and returns what
		/// was collected so far.
		/// </summary>
		private IList<BaseWeChatChatRecord> ConvertContactsToChats()
		{
			List<BaseWeChatChatRecord> list = new List<BaseWeChatChatRecord>();
			try
			{
				IList<BaseWeChatContactRecord> linklist = chatContact.GetItems();
				if (linklist != null && linklist.Count > 0)
				{
					foreach (BaseWeChatContactRecord record in linklist)
					{
						if (record.type != SocialAppWechatContactType.Public)
						{
							// A bare ChatInfo has zero time, zero unread count and empty strres,
							// so the record's modifytime starts at the 1970 epoch.
							ChatInfo info = new ChatInfo(record.username);
							if (chatsDict != null && !chatsDict.ContainsKey(record.username))
							{
								BaseWeChatChatRecord baseRecord = GetChatRecord(info);
								if (baseRecord != null)
								{
									// The deleted flag comes from the contact. modifytime becomes
									// the last, and therefore newest, message time because
									// messages are ordered by createtime.
									baseRecord.isdeleted = record.isdeleted;
									if (baseRecord.msglist != null && baseRecord.msglist.Count > 0)
									{
										baseRecord.modifytime = baseRecord.msglist[baseRecord.msglist.Count - 1].modifytime;
									}
									list.Add(baseRecord);
									chatsDict.Add(baseRecord.chatid, baseRecord);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Loger.WriteLine("ConvertContactsToChats failed: ", e);
			}
			return list;
		}

		/// <summary>
		/// Sessions come first, newest first, then contacts not already listed. chatsDict is
		/// cleared first, so a second call on the same object returns every chat again.
		/// </summary>
		public IList<BaseWeChatChatRecord> GetItems()
		{
			List<BaseWeChatChatRecord> list = new List<BaseWeChatChatRecord>();
			chatsDict.Clear();
			// Aliases match ChatInfo field names for ExecuteDataList; rows come newest first by
			// CreateTime.
			string sql = "select UsrName as username, " +
				"CreateTime as lmodifytime, " + "unreadcount, " +
				"ConStrRes1 as strres, " + "ConStrRes2 as byres from SessionAbstract order by CreateTime desc";
			List<ChatInfo> contactlist = chathelper.ExecuteDataList<ChatInfo>(sql);
			foreach (ChatInfo chat in contactlist)
			{
				BaseWeChatChatRecord record = GetChatRecord(chat);

				// If the same chat id appears twice in SessionAbstract, only the first, newest row
				// is kept.
				if (record != null && chatsDict != null && !chatsDict.ContainsKey(record.chatid))
				{
					list.Add(record);
					chatsDict.Add(record.chatid, record);
				}
			}

			// Contact-only chats are appended after all session chats, in contact order.
			list.AddRange(ConvertContactsToChats());

			return list;

		}

		/// <summary>
		/// Rebuilds every chat through GetItems, then keeps attachment records that have a device
		/// file path or a device thumbnail path.
		/// </summary>
		public IList<BaseWeChatAttachmentRecord> GetAttachments()
		{
			List<BaseWeChatAttachmentRecord> list = new List<BaseWeChatAttachmentRecord>();

			IList < BaseWeChatChatRecord > chatlist = GetItems();

			foreach (BaseWeChatChatRecord chat in chatlist)
			{
				foreach (BaseWeChatMsgRecord msgitem in chat.msglist)
				{
					if (msgitem.attachmentRecord != null)
						if (!String.IsNullOrEmpty(msgitem.attachmentRecord.devfilepath) || !String.IsNullOrEmpty(msgitem.attachmentRecord.devthumbpath))
						{
							list.Add(msgitem.attachmentRecord);
						}
				}
			}

			return list;
		}

        // make sure all chat and msg data added
        public int UpdateItem(BaseWeChatMessageThreadItem<BaseWeChatChatRecord> item)
        {
            // 0 is returned when item is null or when the table could not be created.
            int result = 0;

            if (item != null)
            {
                // Same "Chat_" plus MD5 naming that the read methods use, so written chats can be
                // read back.
                string hashtablename1 = string.Format("Chat_{0}", ZALRELIN.Common.HashHelper.ComputeMD5(item.Record.chatid, System.Text.Encoding.UTF8, false));

                string sql = "select count(*) from sqlite_master where type = 'table' and name = @tablename";

                // The name is bound as a parameter here; the CREATE and INSERT statements below
                // splice it in with string.Format.
                int val = msghelper.ExecuteIntScalar(sql, new SQLiteParameter("@tablename", hashtablename1));
                // if the table already exists, result == val, so the messages are still inserted
                if (val <= 0)
                {
                    // A new chat gets its session row before its table; ConIntRes1 and ConIntRes2
                    // are written as 0, and the time is stored in epoch seconds.
                    string sqlinsert1 = "insert into SessionAbstract(UsrName,CreateTime, unreadcount, ConIntRes1, ConIntRes2, ConStrRes1, ConStrRes2) values(@usrname, @createtime, @unreadcount, 0, 0, @strres, @byres)";
                    chathelper.ExecuteNonQuery(sqlinsert1,
                                                new SQLiteParameter("@usrname", item.Record.chatid),
                                                new SQLiteParameter("@createtime", (long)DateTimeUtils.ToEpoch1970(item.Record.modifytime)),
                                                new SQLiteParameter("@unreadcount", item.Record.unreadcount),
                                                new SQLiteParameter("@strres", item.Record.strres),
                                                new SQLiteParameter("@byres", item.Record.byres));
                    string sqlcreatetalbe1 = string.Format(CreateChatMsgTable, hashtablename1);
                    result = msghelper.ExecuteNonQuery(sqlcreatetalbe1);
                }
                else
                {
                    result = val;
                }

                if (result > 0)
                {
                    string sqlinsert2 = string.Format(InsertChatMsg, hashtablename1);

                    // Messages are appended with new local ids; nothing is checked for duplicates,
                    // so calling this twice for the same chat writes the messages twice.
                    foreach (BaseWeChatMsgRecord msg in item.Record.msglist)
                    {
                        string msgValStr = msg.msg;
                        // Incoming group messages get the "sender:" prefix put back, which is the
                        // form Fill splits apart when reading. For example sender "a" and text
                        // "hi" are stored as "a:hi". Incoming messages in one-to-one chats are
                        // stored unchanged.
                        if (msg.des != 0)
                        {
                            if (item.ChatId.Contains("@chatroom"))
                            {
                                msgValStr = msg.sender + ":" + msg.msg;
                            }
                        }

                        SQLiteParameter[] paramaters = {
                                                    new SQLiteParameter("@tablever", msg.tableid),
                                                    new SQLiteParameter("@svrid", msg.serverid),
                                                    new SQLiteParameter("@createtime", (long)DateTimeUtils.ToEpoch1970(msg.modifytime)),
                                                    new SQLiteParameter("@msg", msgValStr),
                                                    new SQLiteParameter("@status", msg.status),
                                                    new SQLiteParameter("@imgstatus", msg.imgstatus),
                                                    new SQLiteParameter("@type", msg.type),
                                                    new SQLiteParameter("@des", msg.des),
                                                  };
                        msghelper.ExecuteNonQuery(sqlinsert2, paramaters);
                    }
                }
                else
                {
                    Loger.WriteLine("Create chat table failed: " + item.Record.chatid, LogLevel.Error);
                }
            }


            return result;
        }

		/// <summary>
		/// Empties SessionAbstract and drops every table whose name matches LIKE 'Chat%'. SQLite's
		/// LIKE ignores ASCII case, and the pattern also matches the "ChatExt2_" tables. Returns 0
		/// in every case.
		/// </summary>
		public int ClearAll()
		{
			chathelper.ExecuteNonQuery("delete from SessionAbstract");
			List<string> chatTables = msghelper.ExecuteList<string>("select name from sqlite_master where type = 'table' and name like 'Chat%'");
			foreach (string  table in chatTables)
			{
				// Embedded double quotes are doubled so each name stays a single quoted
				// identifier.
				msghelper.ExecuteNonQuery("drop table \"" + table.Replace("\"", "\"\"") + "\"");
			}
			return 0;
		}
		#endregion

		#region IDeviceItemHelper implementation

		/// <summary>
		/// Does nothing; no batching is done around updates.
		/// </summary>
		public void BeginUpdate()
        {
        }

		/// <summary>
		/// Does nothing, like BeginUpdate.
		/// </summary>
		public void EndUpdate()
		{
		}
		#endregion
	}

	/// <summary>
	/// One message row; field names match the aliases in the message query so rows map onto these
	/// fields.
	/// </summary>
	class MsgInfo
	{
		[Obfuscation]
		public int tableid;

		[Obfuscation]
		public int localid;

		[Obfuscation]
		public long serverid;

		/// <summary>
		/// Creation time in Unix seconds, turned into a DateTime by DateTimeUtils.DateTimeFrom1970.
		/// </summary>
		[Obfuscation]
		public long createtime;

		[Obfuscation]
		public string msg;

		[Obfuscation]
		public int status;

		[Obfuscation]
		public int type;

		/// <summary>
		/// 0 marks a message sent by the account; any other value marks an incoming one. The Fill
		/// methods use it to pick a sender.
		/// </summary>
		[Obfuscation]
		public int des;

		[Obfuscation]
		public string talker;

		/// <summary>
		/// Marks the record deleted and always sets msgType to Normal. The sender is empty when
		/// talker equals currentAccount and is talker otherwise.
		/// </summary>
		public void Fill(BaseWeChatMsgRecord record, string chatid, string currentAccount, string talker)
		{
			record.tableid = tableid;
			record.localid = localid;
			record.des = des;
			record.msg = msg;
			record.serverid = serverid;
			record.type = type;
			record.status = status;
			record.chatid = chatid;
			record.isdeleted = true;
			record.modifytime = DateTimeUtils.DateTimeFrom1970(createtime);
			if (talker.Equals(currentAccount))
			{
				record.sender = "";
			}
			else
			{
				record.sender = talker;
			}
			record.msgType = SocialAppWeChatAttachmentType.Normal;
		}

		/// <summary>
		/// Same sender split as the iOS Fill, but with no announcement handling. Type codes above
		/// 10000 are not forced to Notice, so 10001 falls through to the text checks.
		/// </summary>
		public void FillAndroid(BaseWeChatMsgRecord record, string chatid)
		{
			record.tableid = tableid;
			record.localid = localid;
			record.des = des;
			record.msg = msg;
			record.serverid = serverid;
			record.type = type;
			record.status = status;
			record.chatid = chatid;
			record.modifytime = DateTimeUtils.DateTimeFrom1970(createtime);
			if (chatid.EndsWith("@chatroom") && des != 0)
			{
				// "wxid_a:hello" gives i = 6, sender "wxid_a", and newlen = 12 - 7 = 5, so msg
				// becomes "hello". A colon at position 0, or none at all, leaves msg whole and
				// sender unset.
				int i = msg.IndexOf(":");
				if (i > 0)
				{
					record.sender = msg.Substring(0, i);
					int newlen = msg.Length - (i + 1);
					record.msg = msg.Substring(i + 1, newlen);
				}
			}
			else if (des != 0) {
				// In one-to-one chats an incoming message's sender is the chat id itself.
				record.sender = chatid;
			}
			record.msgType = GetMsgType(type, msg,false);
		}

		public void Fill(BaseWeChatMsgRecord record, string chatid, bool IsAnnouncement = false)
		{
			record.tableid = tableid;
			record.localid = localid;
			record.des = des;
			record.msg = msg;
			record.serverid = serverid;
			record.type = type;
			record.status = status;
			record.chatid = chatid;
			record.modifytime = DateTimeUtils.DateTimeFrom1970(createtime);
			if (chatid.EndsWith("@chatroom") && des != 0)
			{
				int i = msg.IndexOf(":");
				if (i > 0)
				{
					record.sender = msg.Substring(0, i);
					int newlen = msg.Length - (i + 1);
					record.msg = msg.Substring(i + 1, newlen);
				}
			}
			else if (des != 0)
			{
				record.sender = chatid;
			}
			if (IsAnnouncement)
			{
				record.msgType = SocialAppWeChatAttachmentType.Announcement;
				record.msg = "@All " + record.msg;
			}
			else
			{
				record.msgType = GetMsgType(type, msg);
			}
		}

		/// <summary>
		/// On iOS any code above 10000 is a Notice; 10000 and 10002 are notices on both platforms.
		/// Code 49 and unlisted codes are classified from the message text.
		/// </summary>
		private SocialAppWeChatAttachmentType GetMsgType(int type, string msg, bool isIOSDevice = true)
		{
			SocialAppWeChatAttachmentType atttype = SocialAppWeChatAttachmentType.Normal;

			if (type > 10000 && isIOSDevice)
			{
				atttype = SocialAppWeChatAttachmentType.Notice;
			}
			else
			{
				switch (type)
				{
					case 1:
						atttype = SocialAppWeChatAttachmentType.Normal;
						break;
					case 3:
						atttype = SocialAppWeChatAttachmentType.Image;
						break;
					case 34:
						atttype = SocialAppWeChatAttachmentType.Audio;
						break;
					case 42:
						atttype = SocialAppWeChatAttachmentType.ContactCard;
						break;
					case 43:
						atttype = SocialAppWeChatAttachmentType.Video;
						break;
					case 47:
						atttype = SocialAppWeChatAttachmentType.Gif;
						break;
					case 48:
						atttype = SocialAppWeChatAttachmentType.Location;
						break;
					case 49:
						atttype = GetMsgTypeByText(msg);
						break;
					// Call messages: "<invitetype>0</invitetype>" in the text gives VideoMsg;
					// anything else gives AudioMsg.
					case 50:
						if (msg.Contains("<invitetype>0</invitetype>"))
						{
							atttype = SocialAppWeChatAttachmentType.VideoMsg;
						}
						else
						{
							atttype = SocialAppWeChatAttachmentType.AudioMsg;
						}
						break;
					case 64:
						atttype = SocialAppWeChatAttachmentType.UserNotice;
						break;
					case 10000:
					case 10002:
						atttype = SocialAppWeChatAttachmentType.Notice;
						break;
					default:
						atttype = GetMsgTypeByText(msg);
						break;

				}
			}

			return atttype;

		}

		/// <summary>
		/// Tags are tested in a fixed order and the first match wins, so text holding both type 17
		/// and type 6 tags is RealtimeLocation. No match gives Unknown.
		/// </summary>
		private SocialAppWeChatAttachmentType GetMsgTypeByText(string msg)
		{
			SocialAppWeChatAttachmentType atttype = SocialAppWeChatAttachmentType.Unknown;
			if (msg.Contains("<type>17</type>"))   //This is nearly the same with the location, so we think  <type>48</type> is the location
			{
				atttype = SocialAppWeChatAttachmentType.RealtimeLocation;
			}
			else if (msg.Contains("<type>6</type>"))
			{
				atttype = SocialAppWeChatAttachmentType.File;
			}
			else if (msg.Contains("<type>5</type>"))
			{
				atttype = SocialAppWeChatAttachmentType.ForwardPublicNews;
			}
			else if (msg.Contains("<type>4</type>"))
			{
				atttype = SocialAppWeChatAttachmentType.ForwardVideo;
			}
			else if (msg.Contains("<type>2000</type>"))
			{
				atttype = SocialAppWeChatAttachmentType.TransferMoney;
			}
			else if (msg.Contains("<type><![CDATA[2001]]></type>"))
			{
				atttype = SocialAppWeChatAttachmentType.RedPack;
			}

			return atttype;
		}
	}

	/// <summary>
	/// One SessionAbstract row; field names match the aliases in the session query.
	/// </summary>
	class ChatInfo
	{
		[Obfuscation]
		public string username;
		[Obfuscation]
		public long lmodifytime;
		[Obfuscation]
		public int unreadcount;
		[Obfuscation]
		public string strres;
		[Obfuscation]
		public byte[] byres;

		public ChatInfo()
		{

		}

		/// <summary>
		/// Builds a row for a contact with no session entry; time and unread count are zero and
		/// strres is empty.
		/// </summary>
		public ChatInfo(string username)
		{
			this.username = username;
			lmodifytime = 0;
			unreadcount = 0;
			strres = string.Empty;
			byres = null;
		}

		public void Fill(BaseWeChatChatRecord record)
		{
			record.chatid = username;
			record.strres = strres;
			record.byres = byres;
			record.unreadcount = unreadcount;
			record.modifytime = System.DateTimeUtils.DateTimeFrom1970((double)lmodifytime);
			if (username.Equals("newsapp", StringComparison.InvariantCultureIgnoreCase))
			{
				record.chattype = SocialAppWeChatThreadType.News;
			} else if (username.Equals ("weixin", StringComparison.InvariantCultureIgnoreCase) || username.StartsWith("gh_")) {
                record.chattype = SocialAppWeChatThreadType.Subscription;
			}
            else if (username.EndsWith("@chatroom")) {
				record.chattype = SocialAppWeChatThreadType.Room;
			}
			else {
				record.chattype = SocialAppWeChatThreadType.Normal;
			}
		}

		public void FillAndroid(BaseWeChatChatRecord record)
		{
			record.chatid = username;
			record.strres = strres;
			record.byres = byres;
			record.unreadcount = unreadcount;
			// The time is divided by 1000, so 1500000000000 milliseconds becomes 1500000000
			// seconds. Only Room and Normal are assigned here.
			record.modifytime = System.DateTimeUtils.DateTimeFrom1970((double)lmodifytime / 1000d);
			if (username.EndsWith("@chatroom")) {
				record.chattype = SocialAppWeChatThreadType.Room;
			}
			else {
				record.chattype = SocialAppWeChatThreadType.Normal;
			}
		}
	}
}
