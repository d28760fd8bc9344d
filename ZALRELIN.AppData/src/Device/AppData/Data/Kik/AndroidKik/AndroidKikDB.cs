/*
 * Reads an Android messaging app's extracted data (a SQLite database plus a shared-preferences XML
 * file) and turns it into account, chat-thread, message and attachment records. The constructor
 * resolves the database, app-root and preference paths from one source path, opens the database
 * when it exists, and caches every contact and group member in memory. GetAccount merges
 * preference values with the matching or guessed owner contact. GetThreads and GetMessages query
 * chats and messages, using the cached contacts for display names and group rosters. GetMessages
 * also resolves attachment files on disk under the app root. Dispose closes the connection, and
 * any query made afterwards returns an empty result.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik.AndroidKik
{
    /// <summary>
    /// Owns one SQLite helper for its lifetime. Build it with a file or folder path, read from it,
    /// then dispose it.
    /// </summary>
    internal class AndroidKikDB : IDisposable
    {
        /// <summary>
        /// Kept as passed in. The database, root and preference paths below are all derived from it
        /// once, in the constructor.
        /// </summary>
        private readonly string sourcePath;
        /// <summary>
        /// Either the source folder itself or the folder holding the resolved database file.
        /// </summary>
        private readonly string dbRoot;
        /// <summary>
        /// Folder that holds "shared_prefs". Relative attachment paths and file-name searches are
        /// resolved against it; null when it cannot be determined.
        /// </summary>
        private readonly string appRoot;
        private readonly string dbPath;
        private readonly string prefPath;
        /// <summary>
        /// Part of the database file name before ".kikDatabase", used to pick the matching
        /// "&lt;prefix&gt;.KikPreferences.xml" file.
        /// </summary>
        private readonly string prefPrefix;
        /// <summary>
        /// Contacts keyed by jid, ignoring case, filled once by LoadContacts. Every contact and
        /// display-name lookup reads from this cache rather than the database.
        /// </summary>
        private readonly Dictionary<string, AndroidKikContactRow> contactDic;
        /// <summary>
        /// Group member rows keyed by memberTable.group_id, ignoring case. FillNumberInfos looks
        /// them up by the chat's bin id, so a group only gets a roster when those two values match.
        /// </summary>
        private readonly Dictionary<string, List<AndroidKikMemberRow>> memberDic;
        /// <summary>
        /// Memoizes FindFileByName per file name, including misses stored as null, so repeated
        /// names do not trigger another recursive directory scan.
        /// </summary>
        private readonly Dictionary<string, string> resolvedFileDic;

        /// <summary>
        /// Null when no database file was found or after Dispose. Exists reports this, and every
        /// query method checks it before touching the database.
        /// </summary>
        private ZALRELIN.Common.Data.SqliteHelper helper;

        public AndroidKikDB(string sourcePath)
        {
            this.sourcePath = sourcePath;
            // dbPath must be resolved first, because the root, prefix and preference path are all
            // derived from it. appRoot must also exist before prefPath.
            this.dbPath = ResolveDbPath(sourcePath);
            this.dbRoot = ResolveDbRoot(sourcePath, dbPath);
            this.appRoot = ResolveAppRoot(sourcePath, dbPath);
            this.prefPrefix = ResolvePrefPrefix(dbPath);
            this.prefPath = ResolvePrefPath(appRoot, prefPrefix);
            this.contactDic = new Dictionary<string, AndroidKikContactRow>(StringComparer.OrdinalIgnoreCase);
            this.memberDic = new Dictionary<string, List<AndroidKikMemberRow>>(StringComparer.OrdinalIgnoreCase);
            this.resolvedFileDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Without a database file, no helper is created and the caches stay empty. GetAccount
            // can still read the preferences file.
            if (!string.IsNullOrEmpty(dbPath) && File.Exists(dbPath))
            {
                // Dates are stored as Unix epoch values in UTC, and the connection is opened in
                // WAL journal mode.
                this.helper = new ZALRELIN.Common.Data.SqliteHelper(dbPath, SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc, SQLiteJournalModeEnum.Wal, SQLiteConnectionFlags.Default);
                // Contacts are loaded before members and before any query, because thread, message
                // and account lookups depend on the cache.
                LoadContacts();
                LoadMembers();
            }
        }

        /// <summary>
        /// Builds the account in two layers. Preference values come first, then any still-empty
        /// Jid, UserName and FirstName are filled from the owner's contact row. Preference values
        /// are never overwritten. The result is never null; with neither source available it is an
        /// empty KikAccountData.
        /// </summary>
        public KikAccountData GetAccount()
        {
            KikAccountData accountData = LoadAccountFromPreferences();
            if (accountData == null)
            {
                accountData = new KikAccountData();
            }

            // With no database, only preference data is returned. FullName in that case was
            // already derived inside LoadAccountFromPreferences.
            if (!Exists)
            {
                return accountData;
            }

            AndroidKikContactRow ownerContact = null;
            if (!string.IsNullOrEmpty(accountData.Jid))
            {
                // The jid is normalized again here, so a stored "user@host/resource" is still
                // looked up as "user@host".
                ownerContact = GetContact(NormalizeJid(accountData.Jid));
            }

            if (ownerContact == null)
            {
                // Used when the preferences lack a jid or that jid has no contact row.
                ownerContact = GetOwnerContactFallback();
            }

            if (ownerContact != null)
            {
                if (string.IsNullOrEmpty(accountData.Jid))
                {
                    accountData.Jid = ownerContact.jid;
                }

                if (string.IsNullOrEmpty(accountData.UserName))
                {
                    // Uses the username, falling back to the display name when the contact has no
                    // username.
                    accountData.UserName = string.IsNullOrEmpty(ownerContact.username)
                        ? ownerContact.displayname
                        : ownerContact.username;
                }

                if (string.IsNullOrEmpty(accountData.FirstName))
                {
                    accountData.FirstName = ownerContact.displayname;
                }
            }

            // Runs after the contact fill, so a FirstName just taken from the contact can feed
            // BuildFullName.
            if (string.IsNullOrEmpty(accountData.FullName))
            {
                accountData.FullName = BuildFullName(accountData.FirstName, accountData.LastName, accountData.UserName);
            }

            return accountData;
        }

        public bool Exists
        {
            get { return this.helper != null; }
        }

        /// <summary>
        /// Calling it twice does nothing the second time. After it runs, Exists is false and the
        /// query methods return empty lists.
        /// </summary>
        public void Dispose()
        {
            if (this.helper != null)
            {
                this.helper.Dispose();
                this.helper = null;
            }
        }

        /// <summary>
        /// Returns one entry per row of chatMetaInfTable, newest sort order first. Each entry has
        /// its message and unread counts, the last message as time and snippet, a display name, a
        /// single or group type, and the participant list.
        /// </summary>
        public IList<AndroidKikThreadData> GetThreads()
        {
            List<AndroidKikThreadData> items = new List<AndroidKikThreadData>();
            if (!Exists)
            {
                return items;
            }

            // The left join keeps chats with no messages; count(m._id) then gives 0 for them.
            // Unread counts rows whose read_state is 0 or null. For example, messages with
            // read_state 1, 0 and null give msgcount 3 and unreadcount 2.
            List<AndroidKikChatRow> rows = this.helper.ExecuteDataList<AndroidKikChatRow>(
                "select c._id as id, c.bin_id as binid, c.sort_order as sortorder, " +
                "count(m._id) as msgcount, " +
                "count(case when m._id is not null and ifnull(m.read_state, 0) = 0 then 1 end) as unreadcount " +
                "from chatMetaInfTable c " +
                "left join messagesTable m on m.bin_id = c.bin_id " +
                "group by c._id, c.bin_id, c.sort_order " +
                "order by c.sort_order desc");

            if (rows == null)
            {
                return items;
            }

            foreach (AndroidKikChatRow row in rows)
            {
                BaseKikChatRecord thread = new BaseKikChatRecord();
                // Runs one extra query per chat, on top of the grouped query above.
                AndroidKikMessageRow lastMessage = GetLastMessage(row.binid);
                AndroidKikContactRow contact = GetContact(row.binid);
                bool isGroup = IsGroupContact(row.binid, contact);

                thread.id = row.id;
                thread.flag = 0;
                thread.msgcount = row.msgcount;
                thread.unreadcount = row.unreadcount;
                thread.lastmsgid = lastMessage != null ? lastMessage.id : 0;
                // Uses the last message's timestamp. A chat with no messages falls back to its
                // sort_order, read as Unix milliseconds.
                thread.time = lastMessage != null ? UnixMsToLocalTime(lastMessage.timestamp) : UnixMsToLocalTime(row.sortorder);
                thread.chatName = GetDisplayName(row.binid, contact);
                thread.chatType = isGroup ? SmsChatType.Group : SmsChatType.Single;
                thread.snippet = DescribeMessage(lastMessage);
                FillNumberInfos(thread, row.binid, isGroup);

                AndroidKikThreadData item = new AndroidKikThreadData();
                item.BinId = row.binid;
                item.Record = thread;
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Returns the messages of one chat in time order, with ties broken by _id, together with
        /// their attachments. A missing database or an empty bin id gives an empty list.
        /// </summary>
        public IList<AndroidKikMessageData> GetMessages(string binId)
        {
            List<AndroidKikMessageData> items = new List<AndroidKikMessageData>();
            if (!Exists || string.IsNullOrEmpty(binId))
            {
                return items;
            }

            List<AndroidKikMessageRow> rows = this.helper.ExecuteDataListWithNoCache<AndroidKikMessageRow>(
                "select _id as id, body, partner_jid as partnerjid, was_me as wasme, read_state as readstate, uid, timestamp, bin_id as binid, sys_msg as sysmsg, stat_msg as statmsg, stat_user_jid as statuserjid, content_id as contentid, app_id as appid " +
                "from messagesTable where bin_id = @binid order by timestamp, _id",
                new SQLiteParameter("@binid", binId));

            if (rows == null)
            {
                return items;
            }

            // The chat name is resolved once and used as both sender and recipient name on every
            // message of the chat.
            AndroidKikContactRow contact = GetContact(binId);
            string chatName = GetDisplayName(binId, contact);
            foreach (AndroidKikMessageRow row in rows)
            {
                BaseKikMessageRecord message = new BaseKikMessageRecord();
                message.id = row.id;
                message.flag = 0;
                // read_state is copied as the status. Any non-zero value counts as read; was_me
                // non-zero marks the message as sent.
                message.status = row.readstate;
                message.recvtime = UnixMsToLocalTime(row.timestamp);
                message.time = message.recvtime;
                message.systemstate = row.wasme;
                message.uid = row.uid;
                message.read = row.readstate != 0;
                message.sendstate = row.wasme != 0 ? SmsSendState.Sent : SmsSendState.Received;
                // partner_jid fills both the number and tonumber fields, whatever the message's
                // direction.
                message.number = row.partnerjid;
                message.tonumber = row.partnerjid;
                message.contactName = chatName;
                message.toname = chatName;

                // Attachments are built first because ApplyMessageContent takes the message type
                // and text from the first attachment.
                List<BaseKikMsgAttachmentRecord> attachments = GetAttachments(row);
                ApplyMessageContent(message, row, attachments);

                AndroidKikMessageData item = new AndroidKikMessageData();
                item.Record = message;
                item.Attachments = attachments;
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Sets msgType and text in priority order: a system or status message, then the first
        /// attachment, then a bare content id, then plain body text. A notice wins even when the
        /// row also has a body or content.
        /// </summary>
        private void ApplyMessageContent(BaseKikMessageRecord message, AndroidKikMessageRow row, List<BaseKikMsgAttachmentRecord> attachments)
        {
            if (!string.IsNullOrEmpty(row.sysmsg) || !string.IsNullOrEmpty(row.statmsg))
            {
                message.msgType = MsgType.NOTICE_MSG;
                message.noticeType = MsgNoticeType.Other;
                // When both are set, the system message text is used instead of the status message
                // text.
                message.text = !string.IsNullOrEmpty(row.sysmsg) ? row.sysmsg : row.statmsg;
                return;
            }

            if (attachments != null && attachments.Count > 0)
            {
                BaseKikMsgAttachmentRecord attachment = attachments[0];
                message.msgType = MsgTypeByMediaType(attachment.mediaType);
                message.text = GetAttachmentPlaceholder(attachment);
                return;
            }

            // Covers a content id with a null or empty attachment list. The type then comes from
            // the app id alone, with no file name or MIME type.
            if (!string.IsNullOrEmpty(row.contentid))
            {
                message.msgType = MsgTypeByMediaType(DetectMediaType(row.appid, null, null));
                message.text = GetAttachmentPlaceholder(message.msgType, null);
                return;
            }

            message.msgType = MsgType.TEXT;
            message.text = !string.IsNullOrEmpty(row.body) ? row.body : string.Empty;
        }

        /// <summary>
        /// A non-empty file name wins over the title. The type-based placeholder is used only when
        /// both are empty.
        /// </summary>
        private string GetAttachmentPlaceholder(BaseKikMsgAttachmentRecord attachment)
        {
            string title = !string.IsNullOrEmpty(attachment.fileName) ? attachment.fileName : attachment.title;
            return GetAttachmentPlaceholder(MsgTypeByMediaType(attachment.mediaType), title);
        }

        /// <summary>
        /// Returns the title when there is one, otherwise a bracketed label for the message type.
        /// MsgType.FILE gives "[Document]", and any type not listed gives "[Attachment]".
        /// </summary>
        private string GetAttachmentPlaceholder(MsgType msgType, string title)
        {
            if (!string.IsNullOrEmpty(title))
            {
                return title;
            }

            switch (msgType)
            {
                case MsgType.IMAGE:
                    return "[Image]";
                case MsgType.VIDEO:
                    return "[Video]";
                case MsgType.VOICE:
                    return "[Audio]";
                case MsgType.GIF:
                    return "[GIF]";
                case MsgType.FILE:
                    return "[Document]";
                default:
                    return "[Attachment]";
            }
        }

        /// <summary>
        /// Builds at most one attachment record from the name/value rows stored for the message's
        /// content id. The rows supply the file name, internal path, preview, size and app name;
        /// the URI rows supply a preview fallback and the MIME type. An empty content id gives an
        /// empty list.
        /// </summary>
        private List<BaseKikMsgAttachmentRecord> GetAttachments(AndroidKikMessageRow row)
        {
            List<BaseKikMsgAttachmentRecord> items = new List<BaseKikMsgAttachmentRecord>();
            if (string.IsNullOrEmpty(row.contentid))
            {
                return items;
            }

            List<AndroidKikContentRow> contentRows = this.helper.ExecuteDataListWithNoCache<AndroidKikContentRow>(
                "select _id as id, content_id as contentid, content_type as contenttype, content_name as contentname, content_string as contentstring " +
                "from KIKContentTable where content_id = @contentid order by _id",
                new SQLiteParameter("@contentid", row.contentid));

            List<AndroidKikContentUriRow> contentUriRows = this.helper.ExecuteDataListWithNoCache<AndroidKikContentUriRow>(
                "select _id as id, content_id as contentid, content_uri as contenturi, file_content_type as filecontenttype " +
                "from KIKContentURITable where content_id = @contentid order by _id",
                new SQLiteParameter("@contentid", row.contentid));

            string fileName = null;
            string internalPath = null;
            string previewPath = null;
            string fileSizeText = null;
            string appName = null;
            string mimeType = null;
            MediaType mediaType;
            BaseKikMsgAttachmentRecord item;

            if (contentRows != null)
            {
                foreach (AndroidKikContentRow contentRow in contentRows)
                {
                    // Matching ignores case. When a name repeats, the later row overwrites the
                    // earlier value. A "preview" row always replaces a "file-url" value, whatever
                    // order the rows come in.
                    switch (contentRow.contentname != null ? contentRow.contentname.ToLowerInvariant() : string.Empty)
                    {
                        case "file-name":
                            fileName = contentRow.contentstring;
                            break;
                        case "int-file-url-local":
                            internalPath = contentRow.contentstring;
                            break;
                        case "preview":
                            previewPath = contentRow.contentstring;
                            break;
                        case "file-size":
                            fileSizeText = contentRow.contentstring;
                            break;
                        case "app-name":
                            appName = contentRow.contentstring;
                            break;
                        case "file-url":
                            if (string.IsNullOrEmpty(previewPath))
                            {
                                previewPath = contentRow.contentstring;
                            }
                            break;
                    }
                }
            }

            if (contentUriRows != null)
            {
                foreach (AndroidKikContentUriRow contentUriRow in contentUriRows)
                {
                    // URI rows only fill the preview when the content rows gave none. The MIME
                    // type comes from the first URI row that has one.
                    if (string.IsNullOrEmpty(previewPath) && !string.IsNullOrEmpty(contentUriRow.contenturi))
                    {
                        previewPath = contentUriRow.contenturi;
                    }

                    if (string.IsNullOrEmpty(mimeType) && !string.IsNullOrEmpty(contentUriRow.filecontenttype))
                    {
                        mimeType = contentUriRow.filecontenttype;
                    }
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
                // With no file-name row, the content id stands in as the file name for type
                // detection, the file search and the placeholder text.
                fileName = row.contentid;
            }

            mediaType = DetectMediaType(row.appid, fileName, mimeType);
            item = new BaseKikMsgAttachmentRecord();
            // Uses the first content row's id, or the message id when the content id has no
            // content rows.
            item.id = contentRows != null && contentRows.Count > 0 ? contentRows[0].id : row.id;
            item.From(!string.IsNullOrEmpty(appName) ? appName : fileName, fileName, mimeType, mediaType);
            item.createTime = UnixMsToLocalTime(row.timestamp);
            item.modifiedTime = item.createTime;
            item.previewPath = previewPath;
            // Tries the stored internal path first, then a search for the file name under the app
            // root.
            item.localpath = ResolveExtractedPath(internalPath, fileName);

            if (!string.IsNullOrEmpty(item.localpath))
            {
                // For images, videos and GIFs, the local file itself serves as the thumbnail.
                if (item.mediaType == MediaType.IMAGE || item.mediaType == MediaType.VIDEO || item.mediaType == MediaType.GIF)
                {
                    item.localthumb = item.localpath;
                }
            }

            long fileSize;
            // A parsable "file-size" value wins. Otherwise the on-disk length is used when the
            // file was found. If neither is available, fileSize stays unset.
            if (long.TryParse(fileSizeText, out fileSize))
            {
                item.fileSize = fileSize;
            }
            else if (!string.IsNullOrEmpty(item.localpath) && File.Exists(item.localpath))
            {
                FileInfo info = new FileInfo(item.localpath);
                item.fileSize = info.Length;
            }

            // path prefers the local file and falls back to the thumbnail.
            if (!string.IsNullOrEmpty(item.localpath))
            {
                item.path = item.localpath;
            }
            else if (!string.IsNullOrEmpty(item.localthumb))
            {
                item.path = item.localthumb;
            }

            items.Add(item);
            return items;
        }

        /// <summary>
        /// Checks the MIME type first, then the file-name extension, then keywords in the app id,
        /// in that order. For example, a null MIME type and a name without a known extension, with
        /// app id "x.gallery", give IMAGE. If nothing matches, the result is TEXT, which
        /// MsgTypeByMediaType turns into FILE and a "[Document]" placeholder.
        /// </summary>
        private MediaType DetectMediaType(string appId, string fileName, string mimeType)
        {
            MediaType mediaType = MediaType.Unknown;
            if (!string.IsNullOrEmpty(mimeType))
            {
                mediaType = MediaTypeHelper.MediaTypeByMimeType(mimeType);
            }

            if (mediaType == MediaType.Unknown && !string.IsNullOrEmpty(fileName))
            {
                mediaType = MediaTypeHelper.MediaTypeByFileName(fileName);
            }

            if (mediaType != MediaType.Unknown)
            {
                return mediaType;
            }

            string normalizedAppId = appId != null ? appId.ToLowerInvariant() : string.Empty;
            // Keyword checks are ordered, so an app id containing both "gif" and "video" is
            // classed as GIF.
            if (normalizedAppId.IndexOf("gif") >= 0)
            {
                return MediaType.GIF;
            }

            if (normalizedAppId.IndexOf("video") >= 0)
            {
                return MediaType.VIDEO;
            }

            if (normalizedAppId.IndexOf("gallery") >= 0 || normalizedAppId.IndexOf("camera") >= 0)
            {
                return MediaType.IMAGE;
            }

            return MediaType.TEXT;
        }

        /// <summary>
        /// Everything other than image, video, audio and GIF, including TEXT and Unknown, maps to
        /// FILE.
        /// </summary>
        private MsgType MsgTypeByMediaType(MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.IMAGE:
                    return MsgType.IMAGE;
                case MediaType.VIDEO:
                    return MsgType.VIDEO;
                case MediaType.AUDIO:
                    return MsgType.VOICE;
                case MediaType.GIF:
                    return MsgType.GIF;
                default:
                    return MsgType.FILE;
            }
        }

        /// <summary>
        /// Builds the thread snippet in priority order: body, then system message, then status
        /// message, then an attachment placeholder. This order differs from ApplyMessageContent,
        /// where a notice wins over the body. A null row (a chat with no messages) gives an empty
        /// string.
        /// </summary>
        private string DescribeMessage(AndroidKikMessageRow row)
        {
            if (row == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(row.body))
            {
                return row.body;
            }

            if (!string.IsNullOrEmpty(row.sysmsg))
            {
                return row.sysmsg;
            }

            if (!string.IsNullOrEmpty(row.statmsg))
            {
                return row.statmsg;
            }

            if (!string.IsNullOrEmpty(row.contentid))
            {
                return GetAttachmentPlaceholder(MsgTypeByMediaType(DetectMediaType(row.appid, null, null)), null);
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills the chat's participant list. A group with cached member rows gets one entry per
        /// member, each with an admin or member role. Any other chat, including a group with no
        /// member rows, gets a single entry for the bin id itself.
        /// </summary>
        private void FillNumberInfos(BaseKikChatRecord record, string binId, bool isGroup)
        {
            if (record == null || string.IsNullOrEmpty(binId))
            {
                return;
            }

            List<AndroidKikMemberRow> members;
            if (isGroup && memberDic.TryGetValue(binId, out members) && members != null && members.Count > 0)
            {
                foreach (AndroidKikMemberRow member in members)
                {
                    AndroidKikContactRow contact = GetContact(member.memberjid);
                    string displayName = GetDisplayName(member.memberjid, contact);
                    // A member with no contact row gets contact id 0 and its jid as name. The role
                    // is only set when Add returns a MsgNumber.
                    MsgNumber item = record.numberInfos.Add(contact != null ? contact.id : 0, member.memberjid, member.memberjid, displayName) as MsgNumber;
                    if (item != null)
                    {
                        item.Role = member.isadmin != 0 ? ChatMemberRole.Admin : ChatMemberRole.Member;
                    }
                }

                return;
            }

            AndroidKikContactRow singleContact = GetContact(binId);
            string chatName = GetDisplayName(binId, singleContact);
            record.numberInfos.Add(singleContact != null ? singleContact.id : 0, binId, binId, chatName);
        }

        /// <summary>
        /// Reads only the in-memory cache, ignoring case. An empty jid or an unknown jid gives
        /// null.
        /// </summary>
        private AndroidKikContactRow GetContact(string jid)
        {
            if (string.IsNullOrEmpty(jid))
            {
                return null;
            }

            AndroidKikContactRow item;
            if (contactDic.TryGetValue(jid, out item))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// A chat counts as a group when its contact row has the group flag or its bin id contains
        /// the group host string, so groups missing from the contacts table are still detected.
        /// </summary>
        private bool IsGroupContact(string binId, AndroidKikContactRow contact)
        {
            if (contact != null && contact.isgroup != 0)
            {
                return true;
            }

            return !string.IsNullOrEmpty(binId) && binId.IndexOf("groups.kik.com", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Falls back from display name to local name to username, then to the raw jid when the
        /// contact is null or all three are empty.
        /// </summary>
        private string GetDisplayName(string jid, AndroidKikContactRow contact)
        {
            if (contact != null)
            {
                if (!string.IsNullOrEmpty(contact.displayname))
                {
                    return contact.displayname;
                }

                if (!string.IsNullOrEmpty(contact.localname))
                {
                    return contact.localname;
                }

                if (!string.IsNullOrEmpty(contact.username))
                {
                    return contact.username;
                }
            }

            return jid;
        }

        /// <summary>
        /// Uses the reverse of GetMessages' ordering with limit 1, so the result is the same row
        /// GetMessages would list last.
        /// </summary>
        private AndroidKikMessageRow GetLastMessage(string binId)
        {
            List<AndroidKikMessageRow> rows = this.helper.ExecuteDataListWithNoCache<AndroidKikMessageRow>(
                "select _id as id, body, partner_jid as partnerjid, was_me as wasme, read_state as readstate, uid, timestamp, " +
                "bin_id as binid, sys_msg as sysmsg, stat_msg as statmsg, stat_user_jid as statuserjid, content_id as contentid, app_id as appid " +
                "from messagesTable where bin_id = @binid order by timestamp desc, _id desc limit 1",
                new SQLiteParameter("@binid", binId));

            if (rows != null && rows.Count > 0)
            {
                return rows[0];
            }

            return null;
        }

        /// <summary>
        /// Reads the account from the Android shared-preferences XML. Returns null when the file is
        /// missing or any parse error occurs, and GetAccount then falls back to contact data.
        /// </summary>
        private KikAccountData LoadAccountFromPreferences()
        {
            if (string.IsNullOrEmpty(prefPath) || !File.Exists(prefPath))
            {
                return null;
            }

            try
            {
                XmlDocument document = new XmlDocument();
                // With the resolver cleared, external DTDs or entities referenced by the file are
                // not fetched during loading.
                document.XmlResolver = null;
                document.Load(prefPath);

                KikAccountData accountData = new KikAccountData();
                // The stored jid may carry a "/resource" suffix. NormalizeJid strips it so the
                // value matches contact jids.
                accountData.Jid = NormalizeJid(GetPreferenceValue(document, "CredentialData.jid"));
                accountData.UserName = GetPreferenceValue(document, "user_profile_username");
                accountData.Email = GetPreferenceValue(document, "user_profile_email");
                accountData.PhoneNumber = GetPreferenceValue(document, "user_profile_phone");
                accountData.FirstName = GetPreferenceValue(document, "user_profile_firstName");
                accountData.LastName = GetPreferenceValue(document, "user_profile_lastName");
                accountData.FullName = GetPreferenceValue(document, "user_profile_fullName");
                accountData.LoginTime = GetPreferenceTime(document, "kik.logintime");
                accountData.IsLoggedIn = GetPreferenceBool(document, "kik.android.util.session.login");

                if (string.IsNullOrEmpty(accountData.FullName))
                {
                    accountData.FullName = BuildFullName(accountData.FirstName, accountData.LastName, accountData.UserName);
                }

                return accountData;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "AndroidKik LoadAccountFromPreferences");
                Trace.WriteLine(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Expects the shared-preferences layout of a root &lt;map&gt; with children named by a
        /// "name" attribute. String entries keep the value as trimmed text, and typed entries such
        /// as long or boolean keep it in a "value" attribute. Returns null when the key is absent.
        /// </summary>
        private string GetPreferenceValue(XmlDocument document, string key)
        {
            if (document == null || string.IsNullOrEmpty(key))
            {
                return null;
            }

            XmlNode node = document.SelectSingleNode("/map/*[@name='" + key + "']");
            if (node == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(node.InnerText))
            {
                return node.InnerText.Trim();
            }

            XmlAttribute valueAttribute = node.Attributes != null ? node.Attributes["value"] : null;
            if (valueAttribute == null)
            {
                return null;
            }

            return valueAttribute.Value;
        }

        /// <summary>
        /// Only "true" in any case, or "1", gives true. A missing key or any other value gives
        /// false.
        /// </summary>
        private bool GetPreferenceBool(XmlDocument document, string key)
        {
            string value = GetPreferenceValue(document, key);
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        /// <summary>
        /// Reads the value as Unix milliseconds. A missing, unparsable, zero or negative value
        /// gives DateTime.MinValue.
        /// </summary>
        private DateTime GetPreferenceTime(XmlDocument document, string key)
        {
            string value = GetPreferenceValue(document, key);
            long timestamp;
            if (long.TryParse(value, out timestamp))
            {
                return UnixMsToLocalTime(timestamp);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Cuts at the first '/'. For example, "user@host/res" becomes "user@host"; a jid without
        /// '/', or a null or empty one, is returned unchanged.
        /// </summary>
        private string NormalizeJid(string jid)
        {
            if (string.IsNullOrEmpty(jid))
            {
                return jid;
            }

            int index = jid.IndexOf('/');
            if (index >= 0)
            {
                return jid.Substring(0, index);
            }

            return jid;
        }

        /// <summary>
        /// Picks the first non-group contact, by _id, whose jid never appears as a message partner.
        /// Returns null when every such contact has been a partner.
        /// </summary>
        private AndroidKikContactRow GetOwnerContactFallback()
        {
            if (!Exists)
            {
                return null;
            }

            List<AndroidKikContactRow> rows = this.helper.ExecuteDataList<AndroidKikContactRow>(
                "select _id as id, jid, display_name as displayname, local_name as localname, user_name as username, is_group as isgroup " +
                "from KIKcontactsTable where is_group = 0 and jid not in (select distinct partner_jid from messagesTable where ifnull(partner_jid, '') <> '') order by _id");

            if (rows != null && rows.Count > 0)
            {
                return rows[0];
            }

            return null;
        }

        /// <summary>
        /// Joins first and last name with one space, or uses whichever one is present. For example,
        /// ("A", null, "u") gives "A" and (null, null, "u") gives "u". With all three empty, the
        /// userName value (possibly null) is returned.
        /// </summary>
        private string BuildFullName(string firstName, string lastName, string userName)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
            {
                result = firstName + " " + lastName;
            }
            else if (!string.IsNullOrEmpty(firstName))
            {
                result = firstName;
            }
            else if (!string.IsNullOrEmpty(lastName))
            {
                result = lastName;
            }

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return userName;
        }

        /// <summary>
        /// Caches every contact with a non-empty jid. A repeated jid, compared ignoring case, keeps
        /// the last row read. Errors are traced, and the cache keeps whatever was added before the
        /// failure.
        /// </summary>
        private void LoadContacts()
        {
            try
            {
                List<AndroidKikContactRow> rows = this.helper.ExecuteDataList<AndroidKikContactRow>(
                    "select _id as id, jid, display_name as displayname, local_name as localname, user_name as username, is_group as isgroup from KIKcontactsTable");

                if (rows == null)
                {
                    return;
                }

                foreach (AndroidKikContactRow row in rows)
                {
                    if (!string.IsNullOrEmpty(row.jid))
                    {
                        this.contactDic[row.jid] = row;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "AndroidKik LoadContacts");
                Trace.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Groups member rows by group id, skipping rows without a group id or member jid. Errors
        /// are traced, and the partial result stays in the cache.
        /// </summary>
        private void LoadMembers()
        {
            try
            {
                List<AndroidKikMemberRow> rows = this.helper.ExecuteDataList<AndroidKikMemberRow>(
                    "select _id as id, group_id as groupid, member_jid as memberjid, is_admin as isadmin from memberTable");

                if (rows == null)
                {
                    return;
                }

                foreach (AndroidKikMemberRow row in rows)
                {
                    if (string.IsNullOrEmpty(row.groupid) || string.IsNullOrEmpty(row.memberjid))
                    {
                        continue;
                    }

                    List<AndroidKikMemberRow> items;
                    if (!this.memberDic.TryGetValue(row.groupid, out items))
                    {
                        items = new List<AndroidKikMemberRow>();
                        this.memberDic[row.groupid] = items;
                    }

                    items.Add(row);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "AndroidKik LoadMembers");
                Trace.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Treats the value as milliseconds since the Unix epoch in UTC and converts it to local
        /// time. For example, 1500 is 1.5 seconds after the epoch. A value of 0 or less gives
        /// DateTime.MinValue.
        /// </summary>
        private DateTime UnixMsToLocalTime(long timestamp)
        {
            if (timestamp <= 0)
            {
                return DateTime.MinValue;
            }

            DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return utcTime.AddMilliseconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// Tries three ways in order: the raw path as-is after turning '/' into the platform
        /// separator, the same path re-rooted under appRoot, and finally a search for the file name
        /// under appRoot.
        /// </summary>
        private string ResolveExtractedPath(string rawPath, string fileName)
        {
            if (!string.IsNullOrEmpty(rawPath))
            {
                string normalized = rawPath.Replace('/', Path.DirectorySeparatorChar);
                if (File.Exists(normalized))
                {
                    return normalized;
                }

                string relative = ToRelativeAndroidPath(normalized);
                if (!string.IsNullOrEmpty(relative) && !string.IsNullOrEmpty(appRoot))
                {
                    string item = Path.Combine(appRoot, relative);
                    if (File.Exists(item))
                    {
                        return item;
                    }
                }
            }

            return FindFileByName(fileName);
        }

        /// <summary>
        /// Strips everything up to and including a known package data folder. For example,
        /// "\data\data\kik.android\files\x.jpg" becomes "files\x.jpg". A path without either marker
        /// only loses its leading separators.
        /// </summary>
        private string ToRelativeAndroidPath(string rawPath)
        {
            if (string.IsNullOrEmpty(rawPath))
            {
                return null;
            }

            // Both markers use '\', so they match only after ResolveExtractedPath has converted
            // separators on a platform whose separator is '\'.
            string[] markers = { @"\data\data\kik.android\", @"\data\user\0\kik.android\" };
            string lower = rawPath.ToLowerInvariant();

            foreach (string marker in markers)
            {
                int index = lower.IndexOf(marker, StringComparison.Ordinal);
                if (index >= 0)
                {
                    return rawPath.Substring(index + marker.Length).TrimStart(Path.DirectorySeparatorChar);
                }
            }

            return rawPath.TrimStart(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Searches appRoot recursively, using the file name as the search pattern, and returns the
        /// first match. Hits and misses are both memoized, so a failed search is not repeated.
        /// </summary>
        private string FindFileByName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(appRoot) || !Directory.Exists(appRoot))
            {
                return null;
            }

            string resolved;
            if (resolvedFileDic.TryGetValue(fileName, out resolved))
            {
                return resolved;
            }

            try
            {
                string[] files = Directory.GetFiles(appRoot, fileName, SearchOption.AllDirectories);
                if (files != null && files.Length > 0)
                {
                    resolvedFileDic[fileName] = files[0];
                    return files[0];
                }
            }
            catch (Exception ex)
            {
                // Directory errors are traced and then cached as a miss, like a search that found
                // nothing.
                Trace.WriteLine(ex.Message, "AndroidKik FindFileByName");
            }

            resolvedFileDic[fileName] = null;
            return null;
        }

        /// <summary>
        /// Prefers the source path when it is a folder, otherwise uses the folder of the database
        /// file. Returns null when neither is available.
        /// </summary>
        private static string ResolveDbRoot(string sourcePath, string resolvedDbPath)
        {
            if (!string.IsNullOrEmpty(sourcePath) && Directory.Exists(sourcePath))
            {
                return sourcePath;
            }

            if (!string.IsNullOrEmpty(resolvedDbPath))
            {
                return Path.GetDirectoryName(resolvedDbPath);
            }

            return null;
        }

        /// <summary>
        /// Returns the parent of the database root when the root has no "shared_prefs". Otherwise
        /// returns the source folder when it contains "shared_prefs", or null.
        /// </summary>
        private static string ResolveAppRoot(string sourcePath, string resolvedDbPath)
        {
            string dbRoot = ResolveDbRoot(sourcePath, resolvedDbPath);
            if (!string.IsNullOrEmpty(dbRoot) && !Directory.Exists(Path.Combine(dbRoot, "shared_prefs")))
            {
                // The app root is taken as the parent of the database root. This matches a
                // "databases" folder sitting next to "shared_prefs". A database root that holds
                // "shared_prefs" itself is the app folder, taken below.
                DirectoryInfo parent = Directory.GetParent(dbRoot);
                if (parent != null)
                {
                    return parent.FullName;
                }
            }

            if (!string.IsNullOrEmpty(sourcePath) && Directory.Exists(sourcePath) && Directory.Exists(Path.Combine(sourcePath, "shared_prefs")))
            {
                return sourcePath;
            }

            return null;
        }

        /// <summary>
        /// For example, "abc.kikDatabase.db" loses its extension to become "abc.kikDatabase", which
        /// gives the prefix "abc". A plain "kikDatabase.db" has no leading dot before
        /// "kikDatabase", so it gives null.
        /// </summary>
        private static string ResolvePrefPrefix(string resolvedDbPath)
        {
            if (string.IsNullOrEmpty(resolvedDbPath))
            {
                return null;
            }

            string fileName = Path.GetFileNameWithoutExtension(resolvedDbPath);
            if (!string.IsNullOrEmpty(fileName) && fileName.EndsWith(".kikDatabase", StringComparison.OrdinalIgnoreCase))
            {
                return fileName.Substring(0, fileName.Length - ".kikDatabase".Length);
            }

            return null;
        }

        /// <summary>
        /// Prefers "&lt;prefix&gt;.KikPreferences.xml" in appRoot\shared_prefs. Otherwise it takes
        /// the first file in that folder matching "*.KikPreferences.xml". Returns null when the
        /// folder or any match is missing.
        /// </summary>
        private static string ResolvePrefPath(string appRoot, string prefPrefix)
        {
            if (string.IsNullOrEmpty(appRoot))
            {
                return null;
            }

            string prefDir = Path.Combine(appRoot, "shared_prefs");
            if (!Directory.Exists(prefDir))
            {
                return null;
            }

            if (!string.IsNullOrEmpty(prefPrefix))
            {
                string preferred = Path.Combine(prefDir, prefPrefix + ".KikPreferences.xml");
                if (File.Exists(preferred))
                {
                    return preferred;
                }
            }

            string[] matches = Directory.GetFiles(prefDir, "*.KikPreferences.xml", SearchOption.TopDirectoryOnly);
            if (matches != null && matches.Length > 0)
            {
                return matches[0];
            }

            return null;
        }

        /// <summary>
        /// Accepts a database file directly. For a folder, it checks "kikDatabase.db" in the folder
        /// and then in its "databases" subfolder, and finally searches recursively for any name
        /// ending in "kikDatabase.db", such as a prefixed "abc.kikDatabase.db".
        /// </summary>
        private static string ResolveDbPath(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                return null;
            }

            if (File.Exists(sourcePath))
            {
                return sourcePath;
            }

            if (!Directory.Exists(sourcePath))
            {
                return null;
            }

            string[] candidates =
            {
                Path.Combine(sourcePath, "kikDatabase.db"),
                Path.Combine(Path.Combine(sourcePath, "databases"), "kikDatabase.db")
            };

            foreach (string candidate in candidates)
            {
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            try
            {
                // The first match is used. Search errors, such as an unreadable subfolder, are
                // traced and give null.
                string[] matches = Directory.GetFiles(sourcePath, "*kikDatabase.db", SearchOption.AllDirectories);
                if (matches != null && matches.Length > 0)
                {
                    return matches[0];
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "AndroidKik ResolveDbPath");
            }

            return null;
        }
    }
}
