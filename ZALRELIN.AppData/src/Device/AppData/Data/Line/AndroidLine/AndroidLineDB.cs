/*
 * Reads a chat app's SQLite message database and an optional contact database from an extracted
 * device folder, and turns their rows into thread, message and attachment records. The constructor
 * finds both database files and a media folder by probing fixed candidate paths, and every later
 * call relies on those resolved paths. GetThreads and GetMessages query the message database. On
 * first use, each loads the contact name map and the account's own id, and caches them for all
 * later calls. Each message row passes through ApplyMessageType and then BuildAttachments, which
 * looks for the media file on disk and derives its name, extension and MIME type. Query errors are
 * logged, and the records read before the error are returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Line.AndroidLine
{
    /// <summary>
    /// Holds two SQLite helpers and several lazily filled caches, so one instance should serve
    /// every read from the same source folder and must be disposed to release both helpers.
    /// </summary>
    internal class AndroidLineDB : IDisposable
    {
        /// <summary>
        /// Base for converting the millisecond timestamps stored in the database into DateTime
        /// values.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Upper bound on milliseconds since the epoch that DateTimeFromMs will pass to
        /// AddMilliseconds, so that the conversion stays within DateTime's range.
        /// </summary>
        private static readonly long MaxUnixMilliseconds = (DateTime.MaxValue.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond;

        /// <summary>
        /// Empty when no message database file was found. In that case helper stays null and Exists
        /// returns false, which turns every query method into a no-op.
        /// </summary>
        private readonly string dbPath;
        private readonly SqliteHelper helper;
        private readonly string mediaRoot;
        private readonly string contactDbPath;
        /// <summary>
        /// Null when no contact database was found. Contact name lookups then return empty, and
        /// thread and message names fall back to the raw ids.
        /// </summary>
        private readonly SqliteHelper contactHelper;
        /// <summary>
        /// Maps each id to a display name and is filled once by EnsureContactNamesLoaded. For an id
        /// that appears more than once, the first row read wins.
        /// </summary>
        private Dictionary<string, string> contactNames;
        /// <summary>
        /// Set before loading starts, so a failed or partial load is not retried on later lookups.
        /// </summary>
        private bool contactNamesLoaded;
        /// <summary>
        /// Cached result of GetAccountMid. accountMidLoaded marks that the query has already run,
        /// whatever it returned.
        /// </summary>
        private string accountMid;
        private bool accountMidLoaded;
        /// <summary>
        /// Thread ids come from this counter instead of the database, and it is never reset. A
        /// second GetThreads call on the same instance therefore numbers its threads after the
        /// first call's ids, for example 4, 5, 6 after an earlier run returned 1 to 3.
        /// </summary>
        private int nextThreadId = 1;

        public AndroidLineDB(string sourcePath)
        {
            // The database path is resolved first because ResolveMediaRoot uses it to search three
            // directory levels above the database file.
            dbPath = ResolveDbPath(sourcePath);
            if (!string.IsNullOrEmpty(dbPath))
            {
                // The helper is created only when a database file was found. Every method that
                // uses it checks Exists first, so a null helper is never touched.
                helper = new SqliteHelper(dbPath,
                    SQLiteDateFormats.UnixEpoch,
                    DateTimeKind.Utc,
                    SQLiteJournalModeEnum.Wal,
                    SQLiteConnectionFlags.Default);
            }

            mediaRoot = ResolveMediaRoot(sourcePath, dbPath);
            contactDbPath = ResolveContactDbPath(sourcePath);
            if (!string.IsNullOrEmpty(contactDbPath))
            {
                contactHelper = new SqliteHelper(contactDbPath,
                    SQLiteDateFormats.UnixEpoch,
                    DateTimeKind.Utc,
                    SQLiteJournalModeEnum.Wal,
                    SQLiteConnectionFlags.Default);
            }
        }

        public bool Exists
        {
            // Checks the disk on each call, so it turns false if the file is removed after
            // construction.
            get { return !string.IsNullOrEmpty(dbPath) && File.Exists(dbPath); }
        }

        public string DBPath
        {
            get { return dbPath; }
        }

        /// <summary>
        /// Returns one entry per chat row, excluding the row whose chat id equals its own owner id,
        /// newest first. Names come from the group table for chat type 3, from the contact database
        /// for other chats, and otherwise from the chat id itself.
        /// </summary>
        public IList<AndroidLineThreadData> GetThreads()
        {
            var result = new List<AndroidLineThreadData>();
            if (!Exists)
            {
                return result;
            }

            try
            {
                helper.Open();
                // The time falls back from last_created_time to last_message_display_time to '0'.
                // It is cast to INTEGER for sorting so that values stored as text order
                // numerically. chat_id breaks ties so the order is stable.
                const string sql = @"
SELECT c.chat_id,
       c.type,
       IFNULL(c.read_message_count, 0),
       IFNULL(c.last_message, ''),
       IFNULL(c.last_created_time, IFNULL(c.last_message_display_time, '0')),
            IFNULL(CASE WHEN c.type = 3 THEN g.name ELSE c.chat_name END, ''),
       IFNULL(c.message_count, 0)
FROM chat c
LEFT JOIN groups g ON g.id = c.chat_id
WHERE c.chat_id <> IFNULL(c.owner_mid, '')
ORDER BY CAST(IFNULL(c.last_created_time, IFNULL(c.last_message_display_time, '0')) AS INTEGER) DESC, c.chat_id ASC;";

                using (SQLiteDataReader reader = helper.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        BaseLineChatRecord record = new BaseLineChatRecord();
                        // Uses the instance-wide counter rather than a database key, so these ids
                        // are only unique within one instance.
                        record.id = nextThreadId++;
                        record.mid = ReadString(reader, 0);
                        // Only chat type 3 is treated as a group. Every other type value becomes a
                        // plain chat.
                        record.chatType = ReadInt(reader, 1) == 3 ? SmsChatType.Group : SmsChatType.Chat;
                        record.unreadcount = ReadInt(reader, 2);
                        record.snippet = ReadString(reader, 3);
                        // The time column may be stored as text or as an integer. ReadLongString
                        // handles both, and DateTimeFromMs turns zero or out-of-range values into
                        // DateTime.MinValue.
                        record.time = DateTimeFromMs(ReadLongString(reader, 4));
                        record.chatName = ReadString(reader, 5);
                        record.msgcount = ReadInt(reader, 6);
                        // For chats that are not groups, a name from the contact database replaces
                        // chat_name whenever one exists. Groups keep the name from the groups
                        // table.
                        if (record.chatType != SmsChatType.Group)
                        {
                            string contactName = GetContactName(record.mid);
                            if (!string.IsNullOrEmpty(contactName))
                            {
                                record.chatName = contactName;
                            }
                        }
                        // The final fallback is the chat id, so the name is never left empty when
                        // the id is not empty.
                        if (string.IsNullOrEmpty(record.chatName))
                        {
                            record.chatName = record.mid;
                        }

                        AndroidLineThreadData data = new AndroidLineThreadData();
                        data.ChatId = record.mid;
                        data.Record = record;
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad cast in ReadInt, ends the loop. The threads read
                // before the failure are still returned.
                Loger.WriteLine("AndroidLineDB.GetThreads failed: " + ex.Message, LogLevel.Error);
            }

            return result;
        }

        /// <summary>
        /// Returns the messages of one chat, oldest first, with their send state, message type and
        /// any attachment record. It returns an empty list when the database is missing or chatId
        /// is empty.
        /// </summary>
        public IList<AndroidLineMessageData> GetMessages(string chatId)
        {
            var result = new List<AndroidLineMessageData>();
            if (!Exists || string.IsNullOrEmpty(chatId))
            {
                return result;
            }

            try
            {
                helper.Open();
                // The chat id is bound as a parameter, not concatenated. Rows are sorted by
                // created_time as an integer, and ties are broken by the row id. The IFNULL
                // defaults mean that NULL columns reach the reader as 0 or an empty string.
                const string sql = @"
SELECT h.id,
       h.chat_id,
       IFNULL(h.from_mid, ''),
       IFNULL(h.content, ''),
       IFNULL(h.created_time, '0'),
       IFNULL(h.status, 0),
       IFNULL(h.read_count, 0),
       IFNULL(h.attachement_type, 0),
       IFNULL(h.attachement_local_uri, ''),
       IFNULL(h.parameter, ''),
       IFNULL(h.location_latitude, 0),
       IFNULL(h.location_longitude, 0)
FROM chat_history h
WHERE h.chat_id = @chatId
ORDER BY CAST(IFNULL(h.created_time, '0') AS INTEGER) ASC, h.id ASC;";

                using (SQLiteDataReader reader = helper.ExecuteReader(sql, new SQLiteParameter("@chatId", chatId)))
                {
                    while (reader.Read())
                    {
                        BaseLineMessageRecord record = new BaseLineMessageRecord();
                        record.id = ReadInt(reader, 0);
                        record.number = ReadString(reader, 2);
                        record.text = ReadString(reader, 3);
                        record.time = DateTimeFromMs(ReadLongString(reader, 4));
                        record.status = ReadInt(reader, 5);
                        record.readcount = ReadInt(reader, 6);
                        int attachmentType = ReadInt(reader, 7);
                        // The attachment id is the message row id as text. ResolveFileName and the
                        // per-chat media lookup both build file names from it, for example
                        // "42.jpg" or "voice_42.aac" for row 42.
                        record.attachmentid = record.id.ToString();
                        // The sender id is looked up in the contact map. Unknown or empty ids give
                        // an empty name.
                        record.contactName = GetContactName(record.number);
                        record.latitude = ReadDouble(reader, 10);
                        record.longitude = ReadDouble(reader, 11);
                        // A message counts as read once any read count is recorded. A count of 0
                        // or NULL leaves it unread.
                        record.read = record.readcount > 0;

                        string localUri = ReadString(reader, 8);
                        string parameter = ReadString(reader, 9);
                        // Rows with attachment type 18 are dropped here, before any type mapping
                        // or attachment work, so they never appear in the result.
                        if (attachmentType == 18)
                        {
                            continue;
                        }

                        // GetAccountMid runs its query only on the first row and returns the
                        // cached id for every later row and call.
                        ApplyMessageType(record, attachmentType, parameter, chatId, GetAccountMid());
                        AndroidLineMessageData data = new AndroidLineMessageData();
                        data.Record = record;
                        data.ChatId = chatId;
                        data.LocalUri = localUri;
                        data.Parameter = parameter;
                        // The type must be applied first, because BuildAttachments reads
                        // record.isAttachment and record.msgType, both of which ApplyMessageType
                        // sets.
                        data.Attachments = BuildAttachments(record, attachmentType, localUri, parameter, chatId, mediaRoot);
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("AndroidLineDB.GetMessages failed: " + ex.Message, LogLevel.Error);
            }

            return result;
        }

        /// <summary>
        /// Infers the device owner's id from the message table and caches it after the first call,
        /// including when the result is empty or the query fails.
        /// </summary>
        public string GetAccountMid()
        {
            if (accountMidLoaded)
            {
                return accountMid;
            }

            accountMidLoaded = true;
            if (!Exists)
            {
                return string.Empty;
            }

            try
            {
                helper.Open();
                // Takes the first sender found in a chat whose id begins with 'u' where the sender
                // differs from the chat id. Such a sender is taken to be the account itself.
                // SQLite's LIKE ignores ASCII case, so chat ids beginning with 'U' match too.
                // Without ORDER BY, any matching row may be the one returned.
                object value = helper.ExecuteScalar(@"
SELECT h.from_mid
FROM chat_history h
WHERE h.chat_id LIKE 'u%'
  AND IFNULL(h.from_mid, '') <> ''
  AND h.from_mid <> h.chat_id
LIMIT 1;");
                // A query with no matching row yields null, which is stored as an empty string.
                // ApplyMessageType then cannot match senders against the account in group chats.
                accountMid = value == null ? string.Empty : value.ToString();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("AndroidLineDB.GetAccountMid failed: " + ex.Message, LogLevel.Error);
                accountMid = string.Empty;
            }

            return accountMid;
        }

        /// <summary>
        /// Releases whichever helpers were created. Either one can be null when its database file
        /// was not found.
        /// </summary>
        public void Dispose()
        {
            if (helper != null)
            {
                helper.Dispose();
            }

            if (contactHelper != null)
            {
                contactHelper.Dispose();
            }
        }

        /// <summary>
        /// Returns an empty string for an empty id, for a missing contact database, or for an id
        /// with no named contact. It never returns null.
        /// </summary>
        private string GetContactName(string mid)
        {
            if (string.IsNullOrEmpty(mid))
            {
                return string.Empty;
            }

            // The first lookup triggers the whole contact load. Every later lookup is a dictionary
            // read.
            EnsureContactNamesLoaded();
            if (contactNames == null)
            {
                return string.Empty;
            }

            string value;
            if (!contactNames.TryGetValue(mid, out value))
            {
                return string.Empty;
            }

            return value;
        }

        /// <summary>
        /// Builds the id-to-name map from the contact database by probing for a known table, an id
        /// column and any name columns, so the load adapts to differing schemas. When any step
        /// finds nothing, the map is left empty.
        /// </summary>
        private void EnsureContactNamesLoaded()
        {
            if (contactNamesLoaded)
            {
                return;
            }

            contactNamesLoaded = true;
            // The dictionary exists before any early return or exception, so GetContactName always
            // sees an empty map rather than a failed load.
            contactNames = new Dictionary<string, string>();
            if (contactHelper == null)
            {
                return;
            }

            try
            {
                contactHelper.Open();
                // "contacts" is tried before "contact". Only the first table found is used.
                string tableName = GetFirstExistingTable(contactHelper, new string[] { "contacts", "contact" });
                if (string.IsNullOrEmpty(tableName))
                {
                    return;
                }

                // The first column present, in the order m_id, mid, id, is taken as the contact
                // key.
                string midColumn = GetFirstExistingColumn(contactHelper, tableName, new string[] { "m_id", "mid", "id" });
                if (string.IsNullOrEmpty(midColumn))
                {
                    return;
                }

                // Name columns are kept in this priority order. BuildCoalesce then prefers the
                // earliest non-NULL one for each row.
                List<string> nameColumns = GetExistingColumns(contactHelper, tableName, new string[] { "custom_name", "name", "server_name", "overridden_name", "profile_name", "address_book_name" });
                if (nameColumns.Count == 0)
                {
                    return;
                }

                // Names are concatenated into the SQL, but every one comes from the fixed
                // candidate lists above. With custom_name and name present in a contacts table
                // keyed by m_id, this gives "SELECT m_id, IFNULL(COALESCE(custom_name, name), '')
                // FROM contacts".
                string sql = "SELECT " + midColumn + ", " + BuildCoalesce(nameColumns) + " FROM " + tableName;

                using (SQLiteDataReader reader = contactHelper.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        string mid = ReadString(reader, 0);
                        string displayName = ReadString(reader, 1);
                        // Rows with an empty id or an empty resolved name are skipped. For a
                        // repeated id, the first row read is kept.
                        if (!string.IsNullOrEmpty(mid) && !string.IsNullOrEmpty(displayName) && !contactNames.ContainsKey(mid))
                        {
                            contactNames.Add(mid, displayName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through keeps the names already added. The loaded flag is
                // already set, so the load is not retried.
                Loger.WriteLine("AndroidLineDB.EnsureContactNamesLoaded failed: " + ex.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns the first candidate that names a table in sqlite_master, or an empty string when
        /// none of them does.
        /// </summary>
        private static string GetFirstExistingTable(SqliteHelper dbHelper, string[] candidateTableNames)
        {
            for (int i = 0; i < candidateTableNames.Length; i++)
            {
                string tableName = candidateTableNames[i];
                object count = dbHelper.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@name", new SQLiteParameter("@name", tableName));
                if (count != null && Convert.ToInt32(count) > 0)
                {
                    return tableName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first candidate column present in the table, in candidate order, or an empty
        /// string when none is present.
        /// </summary>
        private static string GetFirstExistingColumn(SqliteHelper dbHelper, string tableName, string[] candidateColumnNames)
        {
            List<string> columns = GetExistingColumns(dbHelper, tableName, candidateColumnNames);
            if (columns.Count <= 0)
            {
                return string.Empty;
            }

            return columns[0];
        }

        /// <summary>
        /// Lists the table's actual column names and returns the candidates that exist. Matching
        /// ignores case, and the result keeps the candidate order and the candidate spelling.
        /// </summary>
        private static List<string> GetExistingColumns(SqliteHelper dbHelper, string tableName, string[] candidateColumnNames)
        {
            Dictionary<string, bool> tableColumns = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            using (SQLiteDataReader reader = dbHelper.ExecuteReader("PRAGMA table_info(" + tableName + ")"))
            {
                while (reader.Read())
                {
                    string columnName = ReadString(reader, 1);
                    if (!string.IsNullOrEmpty(columnName) && !tableColumns.ContainsKey(columnName))
                    {
                        tableColumns.Add(columnName, true);
                    }
                }
            }

            List<string> result = new List<string>();
            for (int i = 0; i < candidateColumnNames.Length; i++)
            {
                if (tableColumns.ContainsKey(candidateColumnNames[i]))
                {
                    result.Add(candidateColumnNames[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// SQLite's COALESCE needs at least two arguments, so a single column gets a plain IFNULL.
        /// For example, one column "name" gives "IFNULL(name, '')", while two columns give
        /// "IFNULL(COALESCE(custom_name, name), '')". COALESCE passes over NULL values, not empty
        /// strings.
        /// </summary>
        private static string BuildCoalesce(List<string> columns)
        {
            if (columns == null || columns.Count == 0)
            {
                return "''";
            }

            if (columns.Count == 1)
            {
                return "IFNULL(" + columns[0] + ", '')";
            }

            return "IFNULL(COALESCE(" + string.Join(", ", columns.ToArray()) + "), '')";
        }

        /// <summary>
        /// Sets isAttachment, the send state and the message type from the raw attachment type and
        /// status. The send state is decided before the type because it applies to every kind of
        /// message.
        /// </summary>
        private static void ApplyMessageType(BaseLineMessageRecord record, int attachmentType, string parameter, string chatId, string accountMid)
        {
            if (record == null)
            {
                return;
            }

            bool isGroupNotice = attachmentType == 18;
            // Any non-zero attachment type except 18 marks the message as an attachment.
            // BuildAttachments builds a record only for such messages.
            record.isAttachment = attachmentType != 0 && !isGroupNotice;

            // A status of 4 marks the message as failed, ahead of any sender comparison.
            if (record.status == 4)
            {
                record.sendstate = SmsSendState.Failed;
            }
            else if (chatId.StartsWith("u", StringComparison.OrdinalIgnoreCase))
            {
                record.sendstate = string.Equals(record.number, chatId, StringComparison.OrdinalIgnoreCase)
                    ? SmsSendState.Received
                    : SmsSendState.Sent;
            }
            else
            {
                // For other chats, an empty sender or a sender equal to the account id counts as
                // sent. When the account id is unknown, every message with a sender counts as
                // received.
                record.sendstate = string.IsNullOrEmpty(record.number) || (!string.IsNullOrEmpty(accountMid) && string.Equals(record.number, accountMid, StringComparison.OrdinalIgnoreCase))
                    ? SmsSendState.Sent
                    : SmsSendState.Received;
            }

            if (isGroupNotice)
            {
                record.msgType = MsgType.Notice;
                record.noticeType = GetGroupNoticeType(parameter);
                return;
            }

            // Attachment types 1, 2, 3, 7, 13 and 15 map directly. Type 14 becomes Video or
            // Document depending on its file name. Type 0 is text, and every other value falls
            // back to Document.
            switch (attachmentType)
            {
                case 1:
                    record.msgType = MsgType.Image;
                    break;
                case 2:
                    record.msgType = MsgType.Video;
                    break;
                case 3:
                    record.msgType = MsgType.Voice;
                    break;
                case 7:
                    record.msgType = MsgType.Emoji;
                    break;
                case 13:
                    record.msgType = MsgType.Document;
                    break;
                case 15:
                    record.msgType = MsgType.Location;
                    break;
                case 14:
                    record.msgType = IsVideoDocument(parameter) ? MsgType.Video : MsgType.Document;
                    break;
                default:
                    record.msgType = attachmentType == 0 ? MsgType.Text : MsgType.Document;
                    break;
            }
        }

        /// <summary>
        /// True when the FILE_NAME parameter's MIME type, as found by the shared MIME helpers, maps
        /// to video. A missing FILE_NAME passes an empty name to those helpers.
        /// </summary>
        private static bool IsVideoDocument(string parameter)
        {
            return MediaTypeHelper.MediaTypeByMimeType(MimeTypes.MimeTypeByFileName(TryReadParameterValue(parameter, "FILE_NAME"))) == MediaType.Video;
        }

        /// <summary>
        /// Only a LOC_KEY value of "A_MC", compared without regard to case, gives Greetings.
        /// Anything else, or a missing key, gives Normal.
        /// </summary>
        private static MsgNoticeType GetGroupNoticeType(string parameter)
        {
            if (string.Equals(TryReadParameterValue(parameter, "LOC_KEY"), "A_MC", StringComparison.OrdinalIgnoreCase))
            {
                return MsgNoticeType.Greetings;
            }

            return MsgNoticeType.Normal;
        }

        /// <summary>
        /// Builds at most one attachment for an attachment message and returns an empty list
        /// otherwise. The file name is taken in this order: the FILE_NAME parameter, then the vCard
        /// display name for type 13, then a name derived from the path or the message type. Its
        /// extension is then made to agree with the extension resolved from the path, the name or
        /// the MIME type.
        /// </summary>
        private static IList<BaseLineAttachmentRecord> BuildAttachments(BaseLineMessageRecord record, int attachmentType, string localUri, string parameter, string chatId, string mediaRoot)
        {
            List<BaseLineAttachmentRecord> attachments = new List<BaseLineAttachmentRecord>();
            if (record == null || !record.isAttachment)
            {
                return attachments;
            }

            BaseLineAttachmentRecord attachment = new BaseLineAttachmentRecord();
            attachment.id = record.id;
            attachment.attachmentId = record.attachmentid;
            attachment.createTime = record.time;
            attachment.modifiedTime = record.time;

            // The path is resolved before the name so that ResolveFileName can use the found
            // file's own name.
            string localPath = ResolveAttachmentPath(localUri, mediaRoot, chatId, record.id, attachmentType, parameter);
            string fileName = TryReadParameterValue(parameter, "FILE_NAME");
            if (attachmentType == 13 && string.IsNullOrEmpty(fileName))
            {
                fileName = GetVCardDisplayName(parameter);
            }
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = ResolveFileName(record, attachmentType, localPath, parameter);
            }

            // The title is the file name without its extension, or the message text when no name
            // could be derived.
            string title = string.IsNullOrEmpty(fileName) ? record.text : Path.GetFileNameWithoutExtension(fileName);
            MediaType mediaType = MediaTypeByMsgType(record.msgType);
            // Type 13 is mapped to Document by ApplyMessageType, but its attachment is given the
            // VCard media type here.
            if (attachmentType == 13)
            {
                mediaType = MediaType.VCard;
            }

            string mimeType = ResolveAttachmentMimeType(fileName, localPath);
            string extension = ResolveAttachmentExtension(fileName, localPath, mimeType);
            // Renames the file when the resolved extension differs, ignoring case. For example, a
            // FILE_NAME of "report" with a local file "x.pdf" becomes "report.pdf", while "42.jpg"
            // with an extensionless local file keeps "jpg" and stays unchanged.
            if (!string.IsNullOrEmpty(extension) && !string.Equals(Path.GetExtension(fileName).TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase))
            {
                fileName = Path.GetFileNameWithoutExtension(fileName) + "." + extension;
            }

            attachment.From(title, fileName, mimeType, mediaType);
            // The local path and size are set only when the file is really on disk. Otherwise the
            // attachment carries just its name, MIME type and media type.
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                attachment.localpath = localPath;
                attachment.path = localPath;
                attachment.storeMedium = StoreMedium.Device;
                try
                {
                    attachment.fileSize = new FileInfo(localPath).Length;
                }
                catch
                {
                }
            }

            attachments.Add(attachment);
            return attachments;
        }

        /// <summary>
        /// Looks up the MIME type by the local file's extension first, then by the file's header
        /// bytes, then by the file name, and returns the first non-empty result.
        /// </summary>
        private static string ResolveAttachmentMimeType(string fileName, string path)
        {
            string extension = GetLocalPathExtension(path);
            if (!string.IsNullOrEmpty(extension))
            {
                string mimeType = MimeTypes.MimeTypeByExtension(extension);
                if (!string.IsNullOrEmpty(mimeType))
                {
                    return mimeType;
                }
            }

            string detectedMimeType = MimeTypes.MimeTypeByFileHeader(path);
            if (!string.IsNullOrEmpty(detectedMimeType))
            {
                return detectedMimeType;
            }

            return MimeTypes.MimeTypeByFileName(fileName);
        }

        /// <summary>
        /// Prefers the local file's extension, then the file name's extension, then the extension
        /// that belongs to the MIME type. It returns an empty string when all three are empty, and
        /// then no rename happens.
        /// </summary>
        private static string ResolveAttachmentExtension(string fileName, string path, string mimeType)
        {
            string extension = GetLocalPathExtension(path);
            if (!string.IsNullOrEmpty(extension))
            {
                return extension;
            }

            extension = Path.GetExtension(fileName).TrimStart('.');
            if (!string.IsNullOrEmpty(extension))
            {
                return extension;
            }

            extension = MimeTypes.ExtensionByMimeType(mimeType);
            if (!string.IsNullOrEmpty(extension))
            {
                return extension;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the extension without its dot, for example "jpg" for ".../a.jpg", or an empty
        /// string for an empty path or one with no extension.
        /// </summary>
        private static string GetLocalPathExtension(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return Path.GetExtension(path).TrimStart('.');
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first existing file among the path in the row, then sticker files for type
        /// 7, then per-chat message files named after the message id. It returns an empty string
        /// when none exists or when the media root or chat id is unknown.
        /// </summary>
        private static string ResolveAttachmentPath(string localUri, string mediaRoot, string chatId, int messageId, int attachmentType, string parameter)
        {
            string path = NormalizeLocalPath(localUri);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                return path;
            }

            if (string.IsNullOrEmpty(mediaRoot) || string.IsNullOrEmpty(chatId))
            {
                return string.Empty;
            }

            // Sticker files live under files/stickers/<package id> and are tried with the suffix
            // "_ani", then "_key", then no suffix.
            if (attachmentType == 7)
            {
                string packageId = TryReadStickerParameterValue(parameter, "STKPKGID");
                string stickerId = TryReadStickerParameterValue(parameter, "STKID");
                if (!string.IsNullOrEmpty(packageId) && !string.IsNullOrEmpty(stickerId))
                {
                    string stickerDir = Path.Combine(Path.Combine(Path.Combine(mediaRoot, "files"), "stickers"), packageId);
                    foreach (string fileName in new[] { stickerId + "_ani", stickerId + "_key", stickerId })
                    {
                        path = Path.Combine(stickerDir, fileName);
                        if (File.Exists(path))
                        {
                            return path;
                        }
                    }
                }
            }

            // For message 42 of type 3, the names tried are "voice_42.aac", "42" and "42.thumb".
            // Every other type tries "42" first and the voice file last.
            string messagesDir = Path.Combine(Path.Combine(Path.Combine(Path.Combine(mediaRoot, "files"), "chats"), chatId), "messages");
            string idValue = messageId.ToString();
            string[] candidates = attachmentType == 3
                ? new string[] { "voice_" + idValue + ".aac", idValue, idValue + ".thumb" }
                : new string[] { idValue, idValue + ".thumb", "voice_" + idValue + ".aac" };

            foreach (string candidate in candidates)
            {
                path = Path.Combine(messagesDir, candidate);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the file name of the resolved path when there is one. Otherwise it builds
        /// "&lt;attachment id&gt;&lt;extension&gt;" from the message type, for example "42.jpg" for
        /// an image. Types with no listed extension get just the id.
        /// </summary>
        private static string ResolveFileName(BaseLineMessageRecord record, int attachmentType, string localUri, string parameter)
        {
            string path = NormalizeLocalPath(localUri);
            if (!string.IsNullOrEmpty(path))
            {
                string fileName = Path.GetFileName(path);
                if (!string.IsNullOrEmpty(fileName))
                {
                    return fileName;
                }
            }

            string extension = string.Empty;
            switch (record.msgType)
            {
                case MsgType.Image:
                    extension = ".jpg";
                    break;
                case MsgType.Video:
                    extension = ".mp4";
                    break;
                case MsgType.Voice:
                    extension = ".m4a";
                    break;
                case MsgType.Location:
                    extension = ".txt";
                    break;
                case MsgType.Emoji:
                    extension = ".webp";
                    break;
                case MsgType.Document:
                    // Documents prefer the FILE_NAME parameter and fall back to "<id>.bin" when it
                    // is empty.
                    string fileNameParam = TryReadParameterValue(parameter, "FILE_NAME");
                    if (!string.IsNullOrEmpty(fileNameParam))
                    {
                        return fileNameParam;
                    }
                    extension = ".bin";
                    break;
                default:
                    break;
            }

            return record.attachmentid + extension;
        }

        /// <summary>
        /// Reads a tab-separated list of alternating keys and values and compares keys without
        /// regard to case. For "FILE_NAME\ta.pdf\tFILE_SIZE\t10", the key FILE_NAME gives "a.pdf".
        /// Only even positions are checked as keys, and a trailing key with no value is ignored.
        /// </summary>
        private static string TryReadParameterValue(string parameter, string key)
        {
            if (string.IsNullOrEmpty(parameter) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string[] parts = parameter.Split(new[] { '\t' }, StringSplitOptions.None);
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                if (string.Equals(parts[i], key, StringComparison.OrdinalIgnoreCase))
                {
                    return parts[i + 1];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Tries a tab-separated displayName value first. It then scans the text line by line for
        /// the first key beginning with "FN" before a colon, so "FN:Sample Card" and
        /// "FN;CHARSET=UTF-8:Sample Card" both give "Sample Card".
        /// </summary>
        private static string GetVCardDisplayName(string parameter)
        {
            string displayName = TryReadParameterValue(parameter, "displayName");
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }

            string[] lines = parameter.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string trimmed = line.Trim();
                int separatorIndex = trimmed.IndexOf(':');
                // A line with no colon, or one that starts with a colon, has no key and is
                // skipped.
                if (separatorIndex <= 0)
                {
                    continue;
                }

                string key = trimmed.Substring(0, separatorIndex);
                if (key.StartsWith("FN", StringComparison.OrdinalIgnoreCase))
                {
                    return trimmed.Substring(separatorIndex + 1).Trim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Falls back to a loose scan when the tab-separated lookup finds nothing. It finds the key
        /// anywhere in the text, skips whitespace, and returns the digits that follow, so "STKID
        /// 123" gives "123". Any character other than whitespace between the key and the digits
        /// gives an empty string.
        /// </summary>
        private static string TryReadStickerParameterValue(string parameter, string key)
        {
            string value = TryReadParameterValue(parameter, key);
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            int index = parameter.IndexOf(key, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return string.Empty;
            }

            int valueStart = index + key.Length;
            while (valueStart < parameter.Length && char.IsWhiteSpace(parameter[valueStart]))
            {
                valueStart++;
            }

            int valueEnd = valueStart;
            while (valueEnd < parameter.Length && char.IsDigit(parameter[valueEnd]))
            {
                valueEnd++;
            }

            if (valueEnd <= valueStart)
            {
                return string.Empty;
            }

            return parameter.Substring(valueStart, valueEnd - valueStart);
        }

        /// <summary>
        /// Voice and CallHistory both map to Audio, and every type not listed maps to Others.
        /// </summary>
        private static MediaType MediaTypeByMsgType(MsgType msgType)
        {
            switch (msgType)
            {
                case MsgType.Image:
                    return MediaType.Image;
                case MsgType.Video:
                    return MediaType.Video;
                case MsgType.Voice:
                case MsgType.CallHistory:
                    return MediaType.Audio;
                case MsgType.Emoji:
                    return MediaType.Sticker;
                case MsgType.Location:
                    return MediaType.Location;
                case MsgType.Document:
                    return MediaType.Document;
                default:
                    return MediaType.Others;
            }
        }

        private static string NormalizeLocalPath(string localUri)
        {
            if (string.IsNullOrEmpty(localUri))
            {
                return string.Empty;
            }

            if (localUri.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return localUri.Substring(7);
            }

            return localUri;
        }

        /// <summary>
        /// Returns the first existing directory among these three: "media" under the source path,
        /// "media" next to a source file, and "media" three levels above the database file. For a
        /// database at /x/data/databases/db, the third candidate is /x/media.
        /// </summary>
        private static string ResolveMediaRoot(string sourcePath, string databasePath)
        {
            List<string> candidates = new List<string>();
            if (!string.IsNullOrEmpty(sourcePath))
            {
                candidates.Add(Path.Combine(sourcePath, "media"));
                if (File.Exists(sourcePath))
                {
                    string dir = Path.GetDirectoryName(sourcePath);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        candidates.Add(Path.Combine(dir, "media"));
                    }
                }
            }

            if (!string.IsNullOrEmpty(databasePath))
            {
                string parent = Path.GetDirectoryName(databasePath);
                string grandParent = string.IsNullOrEmpty(parent) ? string.Empty : Path.GetDirectoryName(parent);
                string root = string.IsNullOrEmpty(grandParent) ? string.Empty : Path.GetDirectoryName(grandParent);
                if (!string.IsNullOrEmpty(root))
                {
                    candidates.Add(Path.Combine(root, "media"));
                }
            }

            for (int i = 0; i < candidates.Count; i++)
            {
                if (Directory.Exists(candidates[i]))
                {
                    return candidates[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts either the database file itself, a file beside it, or a folder. Folder paths are
        /// tried in order: the folder itself, databases, data/databases, databases_backup, and
        /// data/databases_backup.
        /// </summary>
        private static string ResolveDbPath(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                return string.Empty;
            }

            // When the source is a file with a different name, a sibling with the database's name
            // is tried before the folder candidates. Those candidates are built from the file path
            // and so simply fail the existence check.
            if (File.Exists(sourcePath))
            {
                if (string.Equals(Path.GetFileName(sourcePath), "naver_line", StringComparison.OrdinalIgnoreCase))
                {
                    return sourcePath;
                }

                string dir = Path.GetDirectoryName(sourcePath);
                string candidateFile = string.IsNullOrEmpty(dir) ? string.Empty : Path.Combine(dir, "naver_line");
                if (!string.IsNullOrEmpty(candidateFile) && File.Exists(candidateFile))
                {
                    return candidateFile;
                }
            }

            string[] candidates = new string[]
            {
                Path.Combine(sourcePath, "naver_line"),
                Path.Combine(Path.Combine(sourcePath, "databases"), "naver_line"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases"), "naver_line"),
                Path.Combine(Path.Combine(sourcePath, "databases_backup"), "naver_line"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases_backup"), "naver_line")
            };

            for (int i = 0; i < candidates.Length; i++)
            {
                if (File.Exists(candidates[i]))
                {
                    return candidates[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same search order as ResolveDbPath, but for the file named "contact".
        /// </summary>
        private static string ResolveContactDbPath(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                return string.Empty;
            }

            if (File.Exists(sourcePath))
            {
                if (string.Equals(Path.GetFileName(sourcePath), "contact", StringComparison.OrdinalIgnoreCase))
                {
                    return sourcePath;
                }

                string dir = Path.GetDirectoryName(sourcePath);
                string candidateFile = string.IsNullOrEmpty(dir) ? string.Empty : Path.Combine(dir, "contact");
                if (!string.IsNullOrEmpty(candidateFile) && File.Exists(candidateFile))
                {
                    return candidateFile;
                }
            }

            string[] candidates = new string[]
            {
                Path.Combine(sourcePath, "contact"),
                Path.Combine(Path.Combine(sourcePath, "databases"), "contact"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases"), "contact"),
                Path.Combine(Path.Combine(sourcePath, "databases_backup"), "contact"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases_backup"), "contact")
            };

            for (int i = 0; i < candidates.Length; i++)
            {
                if (File.Exists(candidates[i]))
                {
                    return candidates[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts any non-NULL value to its string form, so numeric ids are returned as text.
        /// NULL gives an empty string, never null.
        /// </summary>
        private static string ReadString(SQLiteDataReader reader, int index)
        {
            if (!reader.IsDBNull(index))
            {
                return reader.GetValue(index).ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// NULL gives 0. Text that is not a number, or a value beyond the Int32 range, throws, and
        /// the caller's catch then ends the whole read.
        /// </summary>
        private static int ReadInt(SQLiteDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
            {
                return 0;
            }

            return Convert.ToInt32(reader.GetValue(index));
        }

        private static double ReadDouble(SQLiteDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
            {
                return 0;
            }

            return Convert.ToDouble(reader.GetValue(index));
        }

        /// <summary>
        /// Accepts a timestamp stored as an integer or as text. NULL, or text that does not parse
        /// as a long such as "abc", gives 0, which DateTimeFromMs turns into DateTime.MinValue.
        /// </summary>
        private static long ReadLongString(SQLiteDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
            {
                return 0;
            }

            object value = reader.GetValue(index);
            if (value is long)
            {
                return (long)value;
            }

            long result;
            if (!long.TryParse(value.ToString(), out result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Treats the value as milliseconds since the epoch and returns local time. Zero, negative
        /// values, values past one year from now and values past MaxUnixMilliseconds all give
        /// DateTime.MinValue. A value stored in seconds, such as 1,600,000,000, is read as
        /// milliseconds and lands about 18.5 days after the epoch.
        /// </summary>
        private static DateTime DateTimeFromMs(long ms)
        {
            if (ms <= 0)
            {
                return DateTime.MinValue;
            }

            // The one-year bound screens out values on a finer scale than milliseconds, such as
            // microseconds, which would otherwise give far-future dates.
            if (ms <= MaxUnixMilliseconds && ms <= DateTime.UtcNow.AddYears(1).Subtract(UnixEpoch).TotalMilliseconds)
            {
                try
                {
                    return UnixEpoch.AddMilliseconds(ms).ToLocalTime();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return DateTime.MinValue;
                }
            }

            return DateTime.MinValue;
        }
    }
}
