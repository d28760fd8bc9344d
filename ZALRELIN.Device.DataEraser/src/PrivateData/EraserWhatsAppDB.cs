/*
 * Deletes chat threads and single attachments from a chat SQLite database through SqliteHelper,
 * and lists a thread's attachment files. Media rows are matched through the message ids of a chat
 * session, so DeleteThread removes the media and message-data rows before the messages they point
 * to. Once the messages are gone, those subqueries would match nothing. AttachmentInfo receives
 * rows from the attachment query, with fields named after its id and path column aliases.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using ZALRELIN.Common.Data;
using ZALRELIN;


namespace ZALRELIN.Device.DataEraser.PrivateData
{
    // Whatsapp
    internal class EraserWhatsAppDB : IDisposable
    {
        private SqliteHelper helper;
        private string dbPath;

        /// <summary>
        /// Rows without a local media path are left out, so only attachments that have a file are
        /// returned.
        /// </summary>
        private const string selectChatAttachments = "select Z_PK as id, ZMEDIALOCALPATH as path from ZWAMEDIAITEM where ZMESSAGE in (select Z_PK from ZWAMESSAGE where ZCHATSESSION = @chatid) and ZMEDIALOCALPATH is not null";

        private const string deleteChat = "delete from ZWACHATSESSION where Z_PK = @chatid";
        private const string deleteMessage = "delete from ZWAMESSAGE where ZCHATSESSION = @chatid";
        private const string deleteGroupMember = "delete from ZWAGROUPMEMBER where ZCHATSESSION  = @chatid";
        private const string deleteGroup = "delete from ZWAGROUPINFO where ZCHATSESSION  = @chatid";

        private const string deleteChatAttachment = "delete from ZWAMEDIAITEM where ZMESSAGE in (select Z_PK from ZWAMESSAGE where ZCHATSESSION = @chatid)";
        private const string deleteChatAttachmentUrl = "delete from ZWAMESSAGEDATAITEM where ZMESSAGE in (select Z_PK from ZWAMESSAGE where ZCHATSESSION = @chatid)";

        private const string deleteAttachment = "delete from  ZWAMEDIAITEM where Z_PK = @id";


        public EraserWhatsAppDB(string dbpath)
        {
            dbPath = dbpath;
            helper = new SqliteHelper(dbPath);
        }

        public void Dispose()
        {
            if (helper != null)
            {
                helper.Dispose();
            }
        }

        /// <summary>
        /// Call this before DeleteThread, because afterwards the message rows this query joins
        /// through are gone and the list would be empty.
        /// </summary>
        public List<AttachmentInfo> GetThreadAttachments(IWhatsappThread thread)
        {
            return helper.ExecuteDataList<AttachmentInfo>(selectChatAttachments,
                new SQLiteParameter("@chatid", thread.Id));
        }

        /// <summary>
        /// Order matters: the media and message-data deletes select by message, so they must run
        /// while the messages still exist. The group, member and session rows follow. The method
        /// returns true whenever no query throws.
        /// </summary>
        public bool DeleteThread(IWhatsappThread thread)
        {
            SQLiteParameter chatidPara = new SQLiteParameter("@chatid", thread.Id);

            helper.ExecuteNonQuery(deleteChatAttachment, chatidPara);

            helper.ExecuteNonQuery(deleteChatAttachmentUrl, chatidPara);

            helper.ExecuteNonQuery(deleteMessage, chatidPara);
            helper.ExecuteNonQuery(deleteGroup, chatidPara);
            helper.ExecuteNonQuery(deleteGroupMember, chatidPara);
            helper.ExecuteNonQuery(deleteChat, chatidPara);
            return true;
        }


        /// <summary>
        /// Removes only the media row and does not touch the file on disk. It returns true whenever
        /// the query does not throw.
        /// </summary>
        public bool DeleteAttachment(IWhatsappAttachment item)
        {
            helper.ExecuteNonQuery(deleteAttachment,
                new SQLiteParameter("@id", item.Id));
            return true;
        }
    }

    internal class AttachmentInfo
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string path;

    }
}
