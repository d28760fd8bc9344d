using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    /// <summary>
    /// Reads one Gmail database: the account (table account), threads (items), their messages
    /// (item_messages) and the messages' attachments (item_message_attachments). Labels are kept
    /// as a comma list of label ids, Gmail's own being ^i, ^f, ^r, ^t, ^io_im, ^u, ^s and ^k.
    /// </summary>
    internal class GmailDB : IDisposable
    {
        private static readonly string[,] knownLabelIds =
        {
            { "^i", "Inbox" }, { "^f", "Sent" }, { "^r", "Draft" }, { "^t", "Starred" },
            { "^io_im", "Important" }, { "^u", "Unread" }, { "^s", "Spam" }, { "^k", "Trash" }
        };

        private readonly string dbPath;
        private readonly SqliteHelper helper;

        public GmailDB(string dbPath)
        {
            this.dbPath = dbPath;
            this.helper = new SqliteHelper(dbPath);
        }

        /// <summary>Whether the file is there and holds threads.</summary>
        public bool Exists
        {
            get { return File.Exists(this.dbPath) && this.helper.TableExists("items"); }
        }

        /// <summary>The signed-in account's address; empty when the database names none.</summary>
        public string GetAccountEmail()
        {
            return this.helper.TableExists("account") ? this.helper.ExecuteStringScalar("select email from account limit 1") ?? string.Empty : string.Empty;
        }

        public IList<BaseGmailThreadRecord> GetThreads()
        {
            List<BaseGmailThreadRecord> result = new List<BaseGmailThreadRecord>();
            const string sql = "select row_id, thread_id, subject, snippet, from_name, from_email, labels, timestamp from items order by timestamp desc";
            using (SQLiteDataReader reader = this.helper.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    BaseGmailThreadRecord record = new BaseGmailThreadRecord();
                    record.itemsRowId = reader.GetInt64(0);
                    record.id = (int)record.itemsRowId;
                    record.threadId = reader.GetString(1, null);
                    record.subject = reader.GetString(2, null);
                    record.snippet = reader.GetString(3, null);
                    record.fromName = reader.GetString(4, null);
                    record.fromEmail = reader.GetString(5, null);
                    record.time = DateTimeUtils.DateTimeFrom1970M(reader.IsDBNull(7) ? 0 : reader.GetInt64(7));
                    SetLabels(record, reader.GetString(6, null));
                    result.Add(record);
                }
            }
            return result;
        }

        /// <summary>
        /// A message without a sender is taken as from the thread's sender (fromEmail); one from
        /// accountEmail is the account's own.
        /// </summary>
        public IList<BaseGmailMessageRecord> GetMessages(long itemsRowId, string fromEmail, string accountEmail)
        {
            List<BaseGmailMessageRecord> result = new List<BaseGmailMessageRecord>();
            const string sql = "select row_id, message_id, from_name, from_email, to_email, body, body_html, timestamp, is_read from item_messages where items_row_id = @id order by timestamp";
            using (SQLiteDataReader reader = this.helper.ExecuteReader(sql, new SQLiteParameter("@id", itemsRowId)))
            {
                while (reader.Read())
                {
                    BaseGmailMessageRecord record = new BaseGmailMessageRecord();
                    record.rowId = reader.GetInt64(0);
                    record.id = (int)record.rowId;
                    record.msgId = reader.GetString(1, null);
                    record.contactName = reader.GetString(2, null);
                    record.number = string.IsNullOrEmpty(reader.GetString(3, null)) ? fromEmail : reader.GetString(3, null);
                    record.tonumber = reader.GetString(4, null);
                    record.text = record.ownBody = reader.GetString(5, null);
                    record.htmlBody = reader.GetString(6, null);
                    record.isMissing = reader.IsDBNull(5) && reader.IsDBNull(6);
                    record.time = DateTimeUtils.DateTimeFrom1970M(reader.IsDBNull(7) ? 0 : reader.GetInt64(7));
                    record.read = !reader.IsDBNull(8) && reader.GetInt64(8) != 0;
                    record.isfromme = !string.IsNullOrEmpty(accountEmail) && string.Equals(record.number, accountEmail, StringComparison.OrdinalIgnoreCase);
                    record.sendstate = record.isfromme ? SmsSendState.Sent : SmsSendState.Received;
                    record.msgType = MsgType.Text;
                    record.attachments = this.GetAttachments(record.rowId, record.msgId);
                    result.Add(record);
                }
            }
            return result;
        }

        private List<BaseGmailAttachmentRecord> GetAttachments(long messageRowId, string messageId)
        {
            List<BaseGmailAttachmentRecord> result = new List<BaseGmailAttachmentRecord>();
            if (!this.helper.TableExists("item_message_attachments"))
            {
                return result;
            }
            const string sql = "select row_id, file_name, mime_type, size, url, local_path, doc_id, resource_key, cache_key, hash from item_message_attachments where message_row_id = @id order by row_id";
            using (SQLiteDataReader reader = this.helper.ExecuteReader(sql, new SQLiteParameter("@id", messageRowId)))
            {
                while (reader.Read())
                {
                    BaseGmailAttachmentRecord record = new BaseGmailAttachmentRecord();
                    record.id = reader.GetInt32(0);
                    record.From(reader.GetString(1, null), reader.GetString(1, null), reader.GetString(2, null), MediaTypeHelper.MediaTypeByMimeType(reader.GetString(2, null)));
                    record.fileSize = reader.IsDBNull(3) ? 0 : reader.GetInt64(3);
                    record.url = reader.GetString(4, null);
                    string localPath = reader.GetString(5, null);
                    if (!string.IsNullOrEmpty(localPath))
                    {
                        // A relative path is taken from the database's folder.
                        localPath = Path.Combine(Path.GetDirectoryName(this.dbPath), localPath);
                        if (File.Exists(localPath))
                        {
                            record.localpath = record.path = localPath;
                            record.storeMedium = StoreMedium.LocalFile;
                        }
                    }
                    record.docId = reader.GetString(6, null);
                    record.resourceKey = reader.GetString(7, null);
                    record.cacheKey = reader.GetString(8, null);
                    record.hash = reader.GetString(9, null);
                    record.messageServerPermId = messageId;
                    result.Add(record);
                }
            }
            return result;
        }

        /// <summary>
        /// The folder a thread shows in goes by its labels: trash, spam, drafts, inbox, sent, else
        /// the archive.
        /// </summary>
        private static void SetLabels(BaseGmailThreadRecord record, string labels)
        {
            record.labels = string.IsNullOrEmpty(labels) ? new string[0] : labels.Split(',');
            record.labelDisplayNames = new Dictionary<string, string>();
            List<string> views = new List<string>();
            foreach (string label in record.labels)
            {
                string name = label;
                for (int i = 0; i < knownLabelIds.GetLength(0); i++)
                {
                    if (knownLabelIds[i, 0] == label)
                    {
                        name = knownLabelIds[i, 1];
                        record.knownLabels |= (GmailKnownLabel)Enum.Parse(typeof(GmailKnownLabel), name);
                        views.Add(name);
                    }
                }
                record.labelDisplayNames[label] = name;
            }
            GmailKnownLabel known = record.knownLabels;
            record.isStarred = (known & GmailKnownLabel.Starred) != 0;
            record.isImportant = (known & GmailKnownLabel.Important) != 0;
            record.viewTypes = string.Join(",", views.ToArray());
            record.viewType = (known & GmailKnownLabel.Trash) != 0 ? GmailViewType.Trash
                : (known & GmailKnownLabel.Spam) != 0 ? GmailViewType.Spam
                : (known & GmailKnownLabel.Draft) != 0 ? GmailViewType.Draft
                : (known & GmailKnownLabel.Inbox) != 0 ? GmailViewType.Inbox
                : (known & GmailKnownLabel.Sent) != 0 ? GmailViewType.Sent
                : GmailViewType.Archive;
        }

        public void Dispose()
        {
            this.helper.Dispose();
        }
    }
}
