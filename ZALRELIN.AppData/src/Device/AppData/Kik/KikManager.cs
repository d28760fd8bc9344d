using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Common.Data;
using System.Data.SQLite;


namespace ZALRELIN.Device.AppData.Kik
{
    /// <summary>
    /// Reads and deletes chats, messages and attachments in a Kik Core Data SQLite store.
    /// </summary>
    internal class KikDB
    {
        private string BackupPath;
        private SqliteHelper helper;

        /// <summary>
        /// Both entity numbers stay 0 until InitPrimarykey looks them up; 0 is taken to mean not
        /// yet read.
        /// </summary>
        private int chatSign;
        private int msgSign;
        public KikDB(string BackupPath, string dbPath)
        {
            this.BackupPath = BackupPath;
            helper = new SqliteHelper(dbPath);
        }

        /// <summary>
        /// Looks up the Z_ENT numbers of KikChat and KikMessage in Z_PRIMARYKEY. The join table and
        /// its columns are named from these numbers, so they must be set before any join-table SQL
        /// is formatted.
        /// </summary>
        private void InitPrimarykey()
        {
            if (this.chatSign == 0)
            {
                this.chatSign = helper.ExecuteIntScalar(KikSql.selectKikSign, new SQLiteParameter("@name", "KikChat"));
            }
            if (this.msgSign == 0)
            {
                this.msgSign = helper.ExecuteIntScalar(KikSql.selectKikSign, new SQLiteParameter("@name", "KikMessage"));
            }

        }

        private List<KikChat> GetKikChats()
        {
            return helper.ExecuteDataList<KikChat>(KikSql.selectKikChats);

        }

        private List<KikContacts> GetKikContacts()
        {
            return helper.ExecuteDataList<KikContacts>(KikSql.selectKikContacts);

        }

        private List<KikMsg> GetKikMessages(int chatid)
        {
            InitPrimarykey();

            // The chat entity number goes into {0} and the message number into {1} to build the
            // join-table and column names.
            string sql = string.Format(KikSql.selectKikMsgFromChatId, this.chatSign, this.msgSign);

            return helper.ExecuteDataList<KikMsg>(sql, new SQLiteParameter("@id", chatid));
        }

        private List<KikAttachment> GetKikAttachments(int msgid)
        {
            return helper.ExecuteDataList<KikAttachment>(KikSql.selectKikMsgAttachment, new SQLiteParameter("@msgid", msgid));

        }

        private List<KikId> GetChatMsgIds(int chatid)
        {
            InitPrimarykey();

            string sql = string.Format(KikSql.selectChatMsgIds, this.chatSign, this.msgSign);

            return helper.ExecuteDataList<KikId>(sql, new SQLiteParameter("@chatid", chatid));

        }

        private List<KikId> GetMsgAttachmentIds(int msgid)
        {
            return helper.ExecuteDataList<KikId>(KikSql.selectKikMsgAttachmentIds, new SQLiteParameter("@msgid", msgid));

        }

        /// <summary>
        /// Deletes every message of the chat, then the chat's join-table rows. The message ids are
        /// read from the join table before its rows are removed; reversing this order would lose
        /// them.
        /// </summary>
        private bool DeleteChat(int chatid)
        {
            InitPrimarykey();

            List<KikId> msgIds = this.GetChatMsgIds(chatid);
            if ((msgIds != null) && (msgIds.Count > 0))
            {
                foreach (KikId msgid in msgIds)
                {
                    this.DeleteMsg(msgid.id);
                }
            }

            string sql = string.Format(KikSql.deletedKikChatMsg, this.chatSign);
            // Any row count, 0 included, counts as success.
            return helper.ExecuteNonQuery(sql, new SQLiteParameter("@chatid", chatid)) >= 0;
        }

        /// <summary>
        /// Deletes the message row and its extra row, then its attachments by id. Always returns
        /// true, whatever the statements affected.
        /// </summary>
        private bool DeleteMsg(int msgid)
        {
            helper.ExecuteNonQuery(KikSql.deletedKikMsg, new SQLiteParameter("@msgid", msgid));

            helper.ExecuteNonQuery(KikSql.deletedKikMsgExtra, new SQLiteParameter("@msgid", msgid));


            List<KikId> attachIds = this.GetMsgAttachmentIds(msgid);
            if ((attachIds != null) && (attachIds.Count > 0))
            {
                foreach (KikId attachid in attachIds)
                {
                    this.DeleteAttachment(attachid.id);
                }
            }

            return true;

        }

        private bool DeleteAttachment(int attachid)
        {
            return helper.ExecuteNonQuery(KikSql.deletedKikAttachment, new SQLiteParameter("@attachid", attachid)) >= 0;
        }


    }

    /// <summary>
    /// Core Data timestamps count seconds from 2001-01-01; adding 978307200 moves them to the Unix
    /// epoch. Example: 0 becomes 2001-01-01 00:00:00 UTC, then local time.
    /// </summary>
    internal static class KikSql
    {
        public static string selectKikSign = "select Z_ENT as id from Z_PRIMARYKEY where Z_NAME = @name";
        /// <summary>
        /// {0} and {1} are the entity numbers from Z_PRIMARYKEY. For example, chat 5 and message 7
        /// give Z_5MESSAGES and column Z_7MESSAGES.
        /// </summary>
        public static string selectChatMsgIds = "select Z_{0}MESSAGES as id from Z_{1}MESSAGES where Z_{1}CHAT = @chatid";
        /// <summary>
        /// contactid is aliased three times; only one of the values can fill the field of that
        /// name.
        /// </summary>
        public static string selectKikChats = @"select a.Z_PK as id, a.ZFLAGS as flags, a.ZLASTMESSAGE as lastmsgid, a.ZUSER as contactid, 
                                                DATETIME(a.ZDATEUPDATED + 978307200, 'unixepoch', 'localtime') as modifyTime, a.ZUSER as contactid, 
                                                b.ZJID as contactid, b.ZDISPLAYNAME as chatname 
                                                from ZKIKCHAT as a left join ZKIKUSER as b on a.ZUSER = b.Z_PK order by a.ZDATEUPDATED desc";

        public static string selectKikMsgFromChatId = @"select a.Z_PK as id, a.ZINTERNALID as internalid, a.ZSTATE as state, a.ZSYSTEMSTATE as systemstate, a.ZTYPE as type, 
                                                        a.ZUSER as userid, DATETIME(a.ZRECEIVEDTIMESTAMP + 978307200, 'unixepoch', 'localtime') as recvTime,
                                                         DATETIME(a.ZTIMESTAMP + 978307200, 'unixepoch', 'localtime') as createTime,
                                                         a.ZBODY as text, a.ZSTANZAID as uid, c.ZJID as contactid, c.ZDISPLAYNAME as contactname
                                                         from ZKIKMESSAGE as a left join ZKIKUSER as c on a.ZUSER = c.Z_PK 
                                                         left join Z_{0}MESSAGES as d on a.[Z_PK] = d.Z_{1}MESSAGES
                                                         where d.Z_{0}CHAT = @id order by a.ZRECEIVEDTIMESTAMP";
        public static string selectKikContacts = @"select Z_PK as id, ZFLAGS as flags, ZEXTRA as extraid, ZDISPLAYNAME as displayname, ZDISPLAYNAMEASCII as nameascii, 
                                                   ZEMAIL as email, ZFIRSTNAME as firstname, ZLASTNAME as lastname, ZJID as contactJID, ZPPURL as url, 
                                                   ZUSERNAME as username from ZKIKUSER";

        public static string selectKikMsgAttachment = @"select Z_PK as id, ZMESSAGE as msgid, ZFLAGS as flags, ZRETRYCOUNT as retrycount, ZSTATE as state, ZTYPE as type,
                                                        DATETIME(ZTIMESTAMP + 978307200, 'unixepoch', 'localtime') as createtime, ZCONTENT as filename
                                                        from ZKIKATTACHMENT where ZMESSAGE = @msgid";

        public static string selectKikMsgAttachmentIds = "select Z_PK as id from ZKIKATTACHMENT where ZMESSAGE = @msgid";


        public static string deletedKikChat = "delete from ZKIKCHAT where Z_PK = @chatid";
        public static string deletedKikChatExtra = "delete from ZKIKCHATEXTRA where ZCHAT = @chatid";
        public static string deletedKikMsg = "delete from ZKIKMESSAGE where Z_PK = @msgid";
        public static string deletedKikMsgExtra = "delete from ZKIKMESSAGEEXTRA where ZMESSAGE = @msgid";
        public static string deletedKikAttachment = "delete from ZKIKATTACHMENT where Z_PK = @attachid";
        public static string deletedKikAttachmentExtra = "delete from ZKIKATTACHMENTEXTRA where ZATTACHMENT = @attachid";
        /// <summary>
        /// Removes only the chat-to-message links; the ZKIKCHAT row itself is left in place.
        /// </summary>
        public static string deletedKikChatMsg = "delete from Z_{0}MESSAGES where Z_{0}CHAT = @chatid";

    }

    /// <summary>
    /// Field names match the SQL column aliases, because ExecuteDataList fills the fields by those
    /// names.
    /// </summary>
    internal class KikContacts
    {
        [System.Reflection.ObfuscationAttribute()]
        public int id;
        [System.Reflection.ObfuscationAttribute()]
        public int flags;
        [System.Reflection.ObfuscationAttribute()]
        public int extraid;
        [System.Reflection.ObfuscationAttribute()]
        public string displayname;
        [System.Reflection.ObfuscationAttribute()]
        public string nameascii;
        [System.Reflection.ObfuscationAttribute()]
        public string firstname;
        [System.Reflection.ObfuscationAttribute()]
        public string lastname;
        [System.Reflection.ObfuscationAttribute()]
        public string email;
        [System.Reflection.ObfuscationAttribute()]
        public string contactJID;
        [System.Reflection.ObfuscationAttribute()]
        public string url;
        [System.Reflection.ObfuscationAttribute()]
        public string username;

    }

    internal class KikChat
    {
        [System.Reflection.ObfuscationAttribute()]

        public int id;
        [System.Reflection.ObfuscationAttribute()]
        public int flags;
        [System.Reflection.ObfuscationAttribute()]
        public int lastmsgid;
        [System.Reflection.ObfuscationAttribute()]
        public int userid;
        [System.Reflection.ObfuscationAttribute()]
        public DateTime modifyTime;
        [System.Reflection.ObfuscationAttribute()]
        public string chatname;
        [System.Reflection.ObfuscationAttribute()]
        public string contactid;
        /// <summary>
        /// Not filled by any query; it has no matching column alias.
        /// </summary>
        public bool IsGroup;

    }

    internal class KikMsg
    {
        [System.Reflection.ObfuscationAttribute()]
        public int id;

        [System.Reflection.ObfuscationAttribute()]
        public int internalid;

        [System.Reflection.ObfuscationAttribute()]
        public int state;

        [System.Reflection.ObfuscationAttribute()]
        public int systemstate;
        [System.Reflection.ObfuscationAttribute()]
        public int type;
        [System.Reflection.ObfuscationAttribute()]
        public int userid;
        [System.Reflection.ObfuscationAttribute()]
        public DateTime recvTime;
        [System.Reflection.ObfuscationAttribute()]
        public DateTime createTime;
        [System.Reflection.ObfuscationAttribute()]
        public string text;
        [System.Reflection.ObfuscationAttribute()]
        public string uid;
        [System.Reflection.ObfuscationAttribute()]
        public string contactname;
        [System.Reflection.ObfuscationAttribute()]
        public string contactid;
    }

    internal class KikAttachment
    { 
       [System.Reflection.ObfuscationAttribute()]
        public int id;

       [System.Reflection.ObfuscationAttribute()]
       public int msgid;

       [System.Reflection.ObfuscationAttribute()]
       public int flags;

       [System.Reflection.ObfuscationAttribute()]
       public int retrycount;

       [System.Reflection.ObfuscationAttribute()]
       public int state;

       [System.Reflection.ObfuscationAttribute()]
       public int type;

       [System.Reflection.ObfuscationAttribute()]
       public DateTime createtime;

       [System.Reflection.ObfuscationAttribute()]
       public string filename;
    }


    /// <summary>
    /// Holds a single id column from the id-list queries.
    /// </summary>
    internal class KikId
    {
        [System.Reflection.ObfuscationAttribute()]
        public int id;
    }
}
