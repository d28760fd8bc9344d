using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    /// <summary>
    /// Reads Snapchat's arroyo.db: the signed-in user (required_values key USERID), conversations
    /// and their messages (conversation_message) and who takes part (user_conversation). The
    /// message content stays a blob for SnapchatProtoParser.
    /// </summary>
    internal class SnapchatDB : IDisposable
    {
        private readonly string dbPath;
        private readonly string myUserId;
        private readonly IDictionary<string, string> displayNames;
        private readonly SqliteHelper helper;

        /// <summary>
        /// myUserId, when not empty, stands for the one in the database; displayNames, when given,
        /// names users by id.
        /// </summary>
        public SnapchatDB(string dbPath, string myUserId, IDictionary<string, string> displayNames)
        {
            this.dbPath = dbPath;
            this.myUserId = myUserId;
            this.displayNames = displayNames ?? new Dictionary<string, string>();
            this.helper = new SqliteHelper(dbPath);
        }

        public bool Exists
        {
            get { return File.Exists(this.dbPath) && this.helper.TableExists("conversation_message"); }
        }

        public string GetMyUserId()
        {
            if (!string.IsNullOrEmpty(this.myUserId) || !this.helper.TableExists("required_values"))
            {
                return this.myUserId;
            }
            return this.helper.ExecuteStringScalar("select value from required_values where key = 'USERID'");
        }

        /// <summary>
        /// One record a conversation, newest first; it is named after the other users in it, or by
        /// its id when none is known.
        /// </summary>
        public IList<BaseSnapchatThreadRecord> GetThreads()
        {
            List<BaseSnapchatThreadRecord> result = new List<BaseSnapchatThreadRecord>();
            string me = this.GetMyUserId();
            const string sql = "select client_conversation_id, count(*), max(creation_timestamp) from conversation_message group by client_conversation_id order by max(creation_timestamp) desc";
            using (SQLiteDataReader reader = this.helper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    BaseSnapchatThreadRecord record = new BaseSnapchatThreadRecord();
                    record.conversationId = reader.GetString(0);
                    record.msgcount = reader.GetInt32(1);
                    record.time = DateTimeUtils.DateTimeFrom1970M(reader.IsDBNull(2) ? 0 : reader.GetInt64(2));
                    result.Add(record);
                }
            }
            foreach (BaseSnapchatThreadRecord record in result)
            {
                List<string> names = new List<string>();
                foreach (string user in this.GetMembers(record.conversationId))
                {
                    if (user != me)
                    {
                        string name;
                        names.Add(this.displayNames.TryGetValue(user, out name) ? name : user);
                        record.numberInfos.Add(0, user, user, name ?? user);
                    }
                }
                record.chatType = names.Count > 1 ? SmsChatType.GroupChat : SmsChatType.SingleChat;
                record.chatName = names.Count > 0 ? string.Join(", ", names.ToArray()) : record.conversationId;
            }
            return result;
        }

        /// <summary>The thread's messages in time order, each with its content blob and type.</summary>
        public IList<BaseSnapchatMessageRecord> GetItems(SnapchatThread thread, string myUserId)
        {
            List<BaseSnapchatMessageRecord> result = new List<BaseSnapchatMessageRecord>();
            const string sql = "select rowid, sender_id, content_type, message_content, creation_timestamp, read_timestamp from conversation_message where client_conversation_id = @id order by creation_timestamp, rowid";
            using (SQLiteDataReader reader = this.helper.ExecuteReader(sql, new SQLiteParameter("@id", thread.ConversationId)))
            {
                while (reader.Read())
                {
                    BaseSnapchatMessageRecord record = new BaseSnapchatMessageRecord();
                    record.id = reader.GetInt32(0);
                    record.number = reader.IsDBNull(1) ? null : reader.GetString(1);
                    record.contactName = record.number != null && this.displayNames.ContainsKey(record.number) ? this.displayNames[record.number] : record.number;
                    record.contentType = reader.IsDBNull(2) ? -1 : reader.GetInt32(2);
                    record.contentBlob = reader.IsDBNull(3) ? null : (byte[])reader.GetValue(3);
                    record.time = DateTimeUtils.DateTimeFrom1970M(reader.IsDBNull(4) ? 0 : reader.GetInt64(4));
                    record.read = !reader.IsDBNull(5) && reader.GetInt64(5) > 0;
                    record.isfromme = !string.IsNullOrEmpty(myUserId) && record.number == myUserId;
                    record.sendstate = record.isfromme ? SmsSendState.Sent : SmsSendState.Received;
                    result.Add(record);
                }
            }
            return result;
        }

        private List<string> GetMembers(string conversationId)
        {
            if (!this.helper.TableExists("user_conversation"))
            {
                return new List<string>();
            }
            return this.helper.ExecuteList<string>("select user_id from user_conversation where client_conversation_id = @id order by rowid", new SQLiteParameter("@id", conversationId));
        }

        public void Dispose()
        {
            this.helper.Dispose();
        }
    }
}
