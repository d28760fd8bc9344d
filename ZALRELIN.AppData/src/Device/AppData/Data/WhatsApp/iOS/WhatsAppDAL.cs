using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.AppData.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    /// <summary>
    /// Reads WhatsApp's ChatStorage.sqlite and ContactsV2.sqlite from an iOS backup folder (the
    /// business app's when isWB): chat sessions, messages, media items and group members. Core Data
    /// times count seconds from 2001-01-01.
    /// </summary>
    internal class WhatsAppDAL : IDisposable
    {
        private const string MessageColumns = "SELECT m.Z_PK AS id, m.ZDOCID AS docid, m.ZFLAGS AS flag, m.ZGROUPEVENTTYPE AS grouptype, m.ZISFROMME AS isfromme, "
            + "m.ZMESSAGESTATUS AS msgstatus, m.ZMESSAGETYPE AS msgtype, m.ZSORT AS sort, m.ZPARENTMESSAGE AS parentmsgid, "
            + "datetime(m.ZMESSAGEDATE + 978307200, 'unixepoch', 'localtime') AS msgtime, datetime(m.ZSENTDATE + 978307200, 'unixepoch', 'localtime') AS sendtime, "
            + "m.ZFROMJID AS fromJID, m.ZPUSHNAME AS msgname, m.ZSTANZAID AS stanzaid, m.ZTEXT AS text, m.ZTOJID AS toJID, "
            + "g.ZMEMBERJID AS memberJID, g.ZCONTACTNAME AS memberName, m.ZGROUPMEMBER AS memberid, m.ZCHATSESSION AS chatid "
            + "FROM ZWAMESSAGE m LEFT JOIN ZWAGROUPMEMBER g ON m.ZGROUPMEMBER = g.Z_PK ";
        private const string AttachmentColumns = "SELECT a.Z_PK AS id, a.ZFILESIZE AS filesize, a.ZMEDIAORIGIN AS origin, a.ZMOVIEDURATION AS duration, "
            + "a.ZLATITUDE AS latitude, a.ZLONGITUDE AS longitude, datetime(m.ZMESSAGEDATE + 978307200, 'unixepoch', 'localtime') AS createtime, "
            + "a.ZAUTHORNAME AS authorname, a.ZMEDIALOCALPATH AS attachmentpath, a.ZMEDIAURL AS attachmenturl, a.ZTITLE AS title, "
            + "a.ZVCARDNAME AS vcardname, a.ZVCARDSTRING AS vcardstring, a.ZXMPPTHUMBPATH AS thumbpath, m.Z_PK AS msgid, m.ZCHATSESSION AS chatid, m.ZMESSAGETYPE AS msgtype "
            + "FROM ZWAMEDIAITEM a JOIN ZWAMESSAGE m ON a.ZMESSAGE = m.Z_PK ";
        private const string SelectChats = "SELECT Z_PK AS id, ZFLAGS AS flag, ZGROUPINFO AS groupid, ZLASTMESSAGE AS lastmsgid, "
            + "datetime(ZLASTMESSAGEDATE + 978307200, 'unixepoch', 'localtime') AS time, ZCONTACTIDENTIFIER AS contactId, ZCONTACTJID AS contactJID, "
            + "ZPARTNERNAME AS chatname, ZLASTMESSAGETEXT AS snippet, ZHIDDEN AS hidden, "
            + "(SELECT COUNT(*) FROM ZWAMESSAGE WHERE ZCHATSESSION = s.Z_PK) AS msgcount FROM ZWACHATSESSION s ORDER BY ZLASTMESSAGEDATE DESC";

        private readonly string backupDir;
        private readonly string domain;
        private readonly string dbPath;
        private readonly SqliteHelper helper;
        private readonly ContactDAL contactDAL;

        public WhatsAppDAL(string backupDir, bool isWB)
        {
            this.backupDir = backupDir;
            this.domain = isWB ? "AppDomainGroup-group.net.whatsapp.WhatsAppSMB.shared" : "AppDomainGroup-group.net.whatsapp.WhatsApp.shared";
            this.dbPath = this.GetLocalPath("ChatStorage.sqlite");
            this.helper = new SqliteHelper(this.dbPath);
            this.contactDAL = ContactDAL.GetInstance(this.dbPath, this.GetLocalPath("ContactsV2.sqlite"));
        }

        public bool Exists
        {
            get { return File.Exists(this.dbPath); }
        }

        public void LoadContacts(AccountInfo account)
        {
            this.contactDAL.Load(account);
        }

        /// <summary>A one-to-one chat's member is its partner; a group's are its group members.</summary>
        public List<BaseWhatsappMsgThreadRecord> GetThreads()
        {
            List<BaseWhatsappMsgThreadRecord> list = new List<BaseWhatsappMsgThreadRecord>();
            foreach (WhatsappChat item in this.helper.ExecuteDataList<WhatsappChat>(SelectChats))
            {
                BaseWhatsappMsgThreadRecord record = new BaseWhatsappMsgThreadRecord();
                item.Fill(record);
                if (record.chatType == SmsChatType.SingleChat)
                {
                    MsgNumber member = this.contactDAL.GetContact(item.contactJID);
                    if (member != null)
                    {
                        record.numberInfos.Add(member);
                    }
                }
                else
                {
                    record.numberInfos.AddRange(this.contactDAL.GetChatMembers(item.id));
                }
                list.Add(record);
            }
            return list;
        }

        /// <summary>The thread's messages; the value is 1 for a message that may hold media.</summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetItems(WhatsAppThread thread)
        {
            return this.ReadMessages(MessageColumns + "WHERE m.ZCHATSESSION = @id ORDER BY m.ZSORT, m.Z_PK", false, new SQLiteParameter("@id", thread.Id));
        }

        /// <summary>Starred messages, newest first; the value is the chat id.</summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetStarredMsgList()
        {
            return this.ReadMessages(MessageColumns + "WHERE m.ZSTARRED = 1 ORDER BY m.ZMESSAGEDATE DESC", true);
        }

        public int GetStarredMsgCount()
        {
            return this.helper.ExecuteIntScalar("SELECT COUNT(*) FROM ZWAMESSAGE WHERE ZSTARRED = 1");
        }

        /// <summary>Messages whose text holds the words; the value is the chat id.</summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetSearchItems(string searchContent)
        {
            return this.ReadMessages(MessageColumns + "WHERE m.ZTEXT LIKE @text ORDER BY m.ZCHATSESSION, m.ZSORT", true, new SQLiteParameter("@text", "%" + searchContent + "%"));
        }

        public List<int> GetAttachmentIdList(WhatsAppMsgItem msg)
        {
            return this.helper.ExecuteIntList("SELECT Z_PK FROM ZWAMEDIAITEM WHERE ZMESSAGE = @id ORDER BY Z_PK", new SQLiteParameter("@id", msg.Id));
        }

        public BaseWhatsappMsgAttachmentRecord GetAttachmentByAttachId(int id, ref string caption)
        {
            return this.ReadAttachment(AttachmentColumns + "WHERE a.Z_PK = @id", id, ref caption);
        }

        public BaseWhatsappMsgAttachmentRecord GetAttachmentByMsgId(int msgId, ref string caption)
        {
            return this.ReadAttachment(AttachmentColumns + "WHERE m.Z_PK = @id", msgId, ref caption);
        }

        public int GetAttachmentTotalCountByKind(AttachmentKind kind)
        {
            return this.helper.ExecuteIntScalar("SELECT COUNT(*) FROM ZWAMEDIAITEM a JOIN ZWAMESSAGE m ON a.ZMESSAGE = m.Z_PK WHERE " + KindCondition(kind));
        }

        /// <summary>count attachments of the kind from the startIndex-th on, newest first.</summary>
        public IList<iOSMsgAttchmentRecord> GetKindAttachmentsRangeList(AttachmentKind kind, int startIndex, int count)
        {
            List<iOSMsgAttchmentRecord> list = new List<iOSMsgAttchmentRecord>();
            string sql = AttachmentColumns + "WHERE " + KindCondition(kind) + " ORDER BY m.ZMESSAGEDATE DESC LIMIT @count OFFSET @start";
            foreach (WhatsappAttachment item in this.helper.ExecuteDataList<WhatsappAttachment>(sql, new SQLiteParameter("@count", count), new SQLiteParameter("@start", startIndex)))
            {
                list.Add(new iOSMsgAttchmentRecord { record = this.ToRecord(item), chatid = item.chatid, caption = Caption(item) });
            }
            return list;
        }

        /// <summary>Who sent the message: the account for its own messages, else the member or partner.</summary>
        public MsgNumber GetSender(int msgId, AccountInfo account)
        {
            foreach (WhatsappMsg item in this.helper.ExecuteDataList<WhatsappMsg>(MessageColumns + "WHERE m.Z_PK = @id", new SQLiteParameter("@id", msgId)))
            {
                if (item.isfromme)
                {
                    return account == null ? this.contactDAL.Owner : new MsgNumber(-1, account.PhoneNumber, account.FullUserName);
                }
                return item.memberid != 0 ? this.contactDAL.GetContactByMemberId(item.memberid) : this.contactDAL.GetContact(item.fromJID);
            }
            return null;
        }

        /// <summary>Closes the database, so a query that is running fails and its load stops.</summary>
        public void Cancel()
        {
            this.helper.Close();
        }

        public void Dispose()
        {
            this.helper.Dispose();
        }

        private Dictionary<BaseWhatsappMessageRecord, int> ReadMessages(string sql, bool valueIsChat, params SQLiteParameter[] parameters)
        {
            Dictionary<BaseWhatsappMessageRecord, int> result = new Dictionary<BaseWhatsappMessageRecord, int>();
            foreach (WhatsappMsg item in this.helper.ExecuteDataList<WhatsappMsg>(sql, parameters))
            {
                BaseWhatsappMessageRecord record = new BaseWhatsappMessageRecord();
                item.Fill(record);
                MsgNumber sender = item.isfromme ? null : item.memberid != 0 ? this.contactDAL.GetContactByMemberId(item.memberid) : this.contactDAL.GetContact(item.fromJID);
                if (sender != null)
                {
                    record.number = sender.Number;
                    record.contactName = sender.ContactName;
                }
                result.Add(record, valueIsChat ? item.chatid : (item.msgtype != (int)WhatsappMsgType.Text ? 1 : 0));
            }
            return result;
        }

        private BaseWhatsappMsgAttachmentRecord ReadAttachment(string sql, int id, ref string caption)
        {
            foreach (WhatsappAttachment item in this.helper.ExecuteDataList<WhatsappAttachment>(sql, new SQLiteParameter("@id", id)))
            {
                caption = Caption(item);
                return this.ToRecord(item);
            }
            return null;
        }

        /// <summary>The media file and its thumbnail sit in the backup under the app's Message folder.</summary>
        private BaseWhatsappMsgAttachmentRecord ToRecord(WhatsappAttachment item)
        {
            BaseWhatsappMsgAttachmentRecord record = new BaseWhatsappMsgAttachmentRecord();
            item.Fill(record);
            if (!string.IsNullOrEmpty(item.attachmentpath))
            {
                record.localpath = this.GetLocalPath("Message/" + item.attachmentpath);
            }
            if (!string.IsNullOrEmpty(item.thumbpath))
            {
                record.localthumb = this.GetLocalPath("Message/" + item.thumbpath);
            }
            record.storeMedium = StoreMedium.WhatsappMsg;
            return record;
        }

        /// <summary>A picture's or video's title is its caption.</summary>
        private static string Caption(WhatsappAttachment item)
        {
            return item.msgtype == WhatsappMsgType.Image || item.msgtype == WhatsappMsgType.Video ? item.title ?? string.Empty : string.Empty;
        }

        private static string KindCondition(AttachmentKind kind)
        {
            switch (kind)
            {
                case AttachmentKind.Photo:
                    return "m.ZMESSAGETYPE = 1";
                case AttachmentKind.Video:
                    return "m.ZMESSAGETYPE = 2";
                case AttachmentKind.Audio:
                    return "m.ZMESSAGETYPE = 3";
                case AttachmentKind.Others:
                    return "m.ZMESSAGETYPE NOT IN (1, 2, 3)";
            }
            return "1 = 1";
        }

        private string GetLocalPath(string relativePath)
        {
            return BackupHelper.GetLocalPath(this.backupDir, BackupHelper.GetBackupFileName(this.domain, relativePath));
        }
    }
}
