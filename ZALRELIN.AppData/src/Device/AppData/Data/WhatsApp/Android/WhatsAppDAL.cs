/*
 * Reads an Android WhatsApp backup folder through SQLite and turns its rows into the app's chat
 * thread, message and attachment record types. The constructor picks the message database under
 * the backup's Databases folder, diff.db when isScandel is true and msgstore.db otherwise, and
 * opens ws_app.db and wa.db only if those files exist. The query methods then run against these
 * helpers: GetMember resolves sender names from wa.db with a per-instance cache, and
 * ParseAttachRecord resolves attachment paths through ws_app.db and the backup folder. Paging
 * lists of attachment message ids are static and shared by every instance until the folder or
 * database choice changes. Dispose closes only the instance's own helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Diagnostics;

using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    /// <summary>
    /// Holds one helper per database file plus static paging state; the instance must be disposed
    /// to release the SQLite helpers it opened.
    /// </summary>
    class WhatsAppDAL : IDisposable
    {
        /// <summary>
        /// Backup folder that the static id lists were loaded for. GetAttachLocalPath also joins it
        /// with p_path, so it always reflects the most recently constructed instance.
        /// </summary>
        static string backupDirPath;
        /// <summary>
        /// Database choice (diff.db or msgstore.db) that the static id lists were loaded for,
        /// compared in the constructor together with backupDirPath.
        /// </summary>
        static bool listIsScandel;
        //database helper
        SqliteHelper helper;
        /// <summary>
        /// Helper for ws_app.db, null when that file is absent; GetAttachLocalPath then returns
        /// false, so attachments get no local path from it.
        /// </summary>
        SqliteHelper attachHelper;
        /// <summary>
        /// Helper for wa.db, null when that file is absent, in which case GetMember builds every
        /// member from the jid alone.
        /// </summary>
        SqliteHelper contactHelper;
        string dbPath;
        string attachDBPath;
		/// <summary>
		/// Per-instance cache of GetMember results keyed by jid, including fallback members, so a
		/// cached jid is not queried again; Dispose clears it.
		/// </summary>
		Dictionary<string, MsgNumber> dic = new Dictionary<string, MsgNumber>();
        //tables being exist or not
        bool IsMediahashthumbTableExist;
        /// <summary>
        /// Both flags stay false when the message database is missing. ParseAttachRecord needs both
        /// to try the hash-based thumbnail query, and the attachment readers need message_media to
        /// fetch file_path.
        /// </summary>
        bool IsMessageMediaTableExist;
        /// <summary>
        /// Shared contact source obtained from ContactDAL.GetInstance; GetThreads uses it for chat
        /// members and LoadContacts forwards to it.
        /// </summary>
        ContactDAL contactDAL;

        #region apply LinqMultiChat
        /// <summary>
        /// Each list holds the message _id values for one attachment kind. It is loaded on the
        /// first page request and then reused, so repeated startIndex/count calls page over the
        /// same ordering.
        /// </summary>
        static List<int> photoIdList;
        static List<int> audioIdList;
        static List<int> videoIdList;
        static List<int> otherIdList;
        static List<int> allIdList;
        /// <summary>
        /// Copied into IsRecovered on every thread, message and attachment record this instance
        /// builds.
        /// </summary>
        bool isScandel;
        #endregion

        /// <summary>
        /// Opening a helper depends only on its file existing, so any of helper, attachHelper and
        /// contactHelper may stay null and later calls must cope with that.
        /// </summary>
        public WhatsAppDAL(string backupDirPath, bool isScandel)
        {
            this.isScandel = isScandel;

            // The id lists are static and shared by every instance. They are only dropped when an
            // instance is built for a different backup folder or message database, so instances
            // on the same database reuse ids already loaded.
            if (WhatsAppDAL.backupDirPath != backupDirPath || WhatsAppDAL.listIsScandel != isScandel)
            {
                DisposeList(); //dispose list
            }
            WhatsAppDAL.backupDirPath = backupDirPath;
            WhatsAppDAL.listIsScandel = isScandel;

            string dirPath = Path.Combine(backupDirPath, "Databases");
            if (isScandel)
            {
                // Only the file name differs between the two modes; every query below runs
                // unchanged against whichever database is chosen.
                this.dbPath = Path.Combine(dirPath, "diff.db");
            }
            else
            {
                this.dbPath = Path.Combine(dirPath, "msgstore.db");
            }
            // ws_app.db supplies media_info rows that map device paths to files inside the backup
            // folder.
            this.attachDBPath = Path.Combine(dirPath, "ws_app.db");
           
            // ws_app.db is opened only when that file is present.
            if (File.Exists(attachDBPath))
            {
                this.attachHelper = new SqliteHelper(attachDBPath);
            }
            if (File.Exists(dbPath))
            {
                this.helper = new SqliteHelper(dbPath);
            }

            string waDBPath = Path.Combine(dirPath, "wa.db");
            if (File.Exists(waDBPath))
            {
                this.contactHelper = new SqliteHelper(waDBPath);
            }

            if (this.helper != null)
            {
                // Checked once here because the thumbnail and attachment-path lookups depend on
                // these tables being present.
                IsMediahashthumbTableExist = this.helper.TableExists("media_hash_thumbnail");
                IsMessageMediaTableExist = this.helper.TableExists("message_media");
            }

            // Called even when the files are missing; both paths are passed as built above.
            contactDAL = ContactDAL.GetInstance(this.dbPath, waDBPath);
        }

        #region IDisposable
        /// <summary>
        /// Releases only this instance's helpers and member cache. The static id lists stay loaded
        /// for the next instance on the same database.
        /// </summary>
        public void Dispose()
        {
            if (this.helper != null)
            {
                this.helper.Dispose();
            }
            if (this.attachHelper != null)
            {
                this.attachHelper.Dispose();
            }
            if (this.contactHelper != null)
            {
                this.contactHelper.Dispose();
            }
            if (this.dic != null)
            {
                this.dic.Clear();
            }
        }

        /// <summary>
        /// Clears and nulls every static id list so the next page request reloads ids from the
        /// current database.
        /// </summary>
        private void DisposeList()
        {
            if (allIdList != null)
            {
                allIdList.Clear();
                allIdList = null;
            }
            if (photoIdList != null)
            {
                photoIdList.Clear();
                photoIdList = null;
            }
            if (audioIdList != null)
            {
                audioIdList.Clear();
                audioIdList = null;
            }
            if (videoIdList != null)
            {
                videoIdList.Clear();
                videoIdList = null;
            }
            if (otherIdList != null)
            {
                otherIdList.Clear();
                otherIdList = null;
            }
        }
        #endregion

        #region Load Data from Database
        /// <summary>
        /// Checks the message database file on each read rather than whether the helper was opened.
        /// </summary>
        public bool Exists
        {
            get
            {
                return File.Exists(dbPath);
            }
        }

        /// <summary>
        /// Returns 0 without querying when the message database was not opened; media_wa_type 36
        /// rows are left out, matching the thread and message queries.
        /// </summary>
        public int GetMsgCount(string chatid)
        {
            if (this.helper == null)
            {
                return 0;
            }
            string sql = "select count(*) from messages where key_remote_jid = @chatid AND media_wa_type!=36";
            return this.helper.ExecuteIntScalar(sql, new SQLiteParameter("@chatid", chatid));
        }

        /// <summary>
        /// Builds one thread record per chat_list row, adds its members and hidden flag, and
        /// returns an empty list if the message database is absent.
        /// </summary>
        public List<BaseWhatsappMsgThreadRecord> GetThreads()
        {
            Trace.WriteLine("<dal> begin GetThreads");
            List<BaseWhatsappMsgThreadRecord> list = new List<BaseWhatsappMsgThreadRecord>();
            const string sql = WhatsappMsgSql.selectWhatsappChats;
            if (this.helper == null)
            {
                return list;
            }

            // Each row carries the chat id, jid, subject, times, last message text and a message
            // count that excludes media_wa_type 36.
            var query = this.helper.ExecuteDataReader<WhatsappChat>(sql);

            foreach (WhatsappChat item in query)
            {
                var newItem = new BaseWhatsappMsgThreadRecord();
                item.Fill(newItem);

                newItem.IsRecovered = this.isScandel;
                var mbrs = newItem.numberInfos;
                if(this.contactDAL != null)
                {
                    // Chats that are not one-to-one get all members from contactDAL; a one-to-one
                    // chat gets its single contact, and a null result adds nothing.
                    if (newItem.chatType != SmsChatType.OneToOne)
                    {
                        var chatMembers = this.contactDAL.GetChatMembers(item.jid);
                        if (chatMembers != null)
                        {
                            foreach (MsgNumber member in chatMembers)
                            {
                                mbrs.Add(member);
                            }
                        }
                    }
                    else
                    {
                        var member = this.contactDAL.GetContact(item.jid);

                        if (member != null)
                        {
                            mbrs.Add(member);
                        }
                    }
                }
                
                // The hidden lookup reads the chat and jid tables. Any failure, such as those
                // tables being absent, is ignored and hidden keeps its default.
                try
                {
                    int hidden = this.helper.ExecuteIntScalar(WhatsappMsgSql.IsThreadHidden,
                        new SQLiteParameter("@jid", item.jid));

                    // Only a stored value of exactly 1 counts as hidden.
                    newItem.hidden = hidden == 1;
                }
                catch
                {
                }
                list.Add(newItem);
            }
            Trace.WriteLine("<dal> end GetThreads: " + list.Count);
            return list;
        }

        public void LoadContacts()
        {
            if (this.contactDAL != null)
                this.contactDAL.Load();
        }

        /// <summary>
        /// Resolves a jid to a MsgNumber. It returns null for an empty jid or on any exception, and
        /// caches every result it builds.
        /// </summary>
        public MsgNumber GetMember(string jid)
        {
            try
            {
                if (string.IsNullOrEmpty(jid))
                {
                    return null;
                }
                if (this.dic.ContainsKey(jid))
                {
                    return this.dic[jid];
                }

                WhatsappMember record = null;
                const string sql = WhatsappMsgSql.ContactSql;
                if (this.contactHelper != null)
                {
                    record = this.contactHelper.ExecuteDataItem<WhatsappMember>(sql, new
                                                                        SQLiteParameter("@jid", jid));
                }

                MsgNumber mb = null;
                // A missing wa_contacts row, or one with neither number nor name, falls back to a
                // member with id 0 whose number and name are both derived from the jid.
                if (record == null || (record.number == null && record.name == null))
                {
                    // LastIndexOf("@") > 0 needs an '@' after the first character. In that case
                    // the number is "+" plus the text TrimAfter('@') returns; otherwise the whole
                    // jid is used as the number.
                    string number = jid.LastIndexOf("@") > 0 ? ("+" + jid.TrimAfter('@')) : jid;
                    mb = new MsgNumber(0, jid, number, number);
                }
                else
                {
                    mb = new MsgNumber(record.id, jid, record.number, record.name);
                }

                this.dic[jid] = mb;

                return mb;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message, "GetMember");
                Trace.WriteLine(exc.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Extracts a sender jid from the thumb_image text by locating a three-byte marker and
        /// taking the bytes after it. It returns an empty string when the marker is absent or on
        /// error.
        /// </summary>
        string GetJID(string thumb_image)
        {
            try
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(thumb_image);
                if (bytes == null)
                {
                    return string.Empty;
                }

                var sb = new StringBuilder();

                int i = 0;
                // Scans backwards, so the marker nearest the end wins. A marker at k = 0 still
                // gives i = 3, which passes the i > 0 test.
                for (int k = bytes.Length - 3; k >= 0; k--)
                {
                    if (bytes[k] == 0x74 && bytes[k + 1] == 0x00 && bytes[k + 2] == 0x1C)
                    {
                        i = k + 3;
                        break;
                    }
                }
                if (i > 0)
                {
                    // Copies from just after the marker up to, but not including, the last byte.
                    // Each byte becomes one char, so multi-byte UTF-8 sequences are not rebuilt.
                    for (int j = i; j < bytes.Length - 1; j++)
                    {
                        sb.Append((char)bytes[j]);
                    }
                    return sb.ToString();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("<HexPath> error: " + exc.Message);
            }
            return "";
        }

        /// <summary>
        /// Reads every message of one chat, newest first, and maps each record to its
        /// media_wa_type. It queries helper directly, so it needs the message database to be open.
        /// </summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetItems(WhatsAppThread thread)
        {
            Trace.WriteLine("<dal> begin GetItems: " + thread.Record.contactwhatsappid);
            Dictionary<BaseWhatsappMessageRecord, int> list = new Dictionary<BaseWhatsappMessageRecord, int>();
            const string sql1 = WhatsappMsgSql.selectWhatsappMsgFromChatid;
            var query = this.helper.ExecuteDataReader<WhatsappMsg>(sql1, new SQLiteParameter("@gjid",
                thread.Record.contactwhatsappid));

            foreach (WhatsappMsg item in query)
            {
                // For a type 0, status 6 row with no text but a thumb_image, the sender jid is
                // read from thumb_image; an empty result leaves fromJID as stored.
                if (item.msgtype == 0 && item.msgstatus == 6 && string.IsNullOrEmpty(item.text) &&
                    !string.IsNullOrEmpty(item.thumb_image))
                {
                    var jid = GetJID(item.thumb_image);
                    if (!string.IsNullOrEmpty(jid))
                    {
                        item.fromJID = jid;
                    }
                }

                var newItem = new BaseWhatsappMessageRecord();
                item.Fill(newItem);

                newItem.IsRecovered = isScandel;

                // The sender's name and number come from GetMember, so wa.db is consulted at most
                // once per distinct jid for this instance.
                if (!string.IsNullOrEmpty(item.fromJID))
                {
                    var mb = GetMember(item.fromJID);
                    if (mb != null)
                    {
                        newItem.contactName = mb.ContactName;
                        newItem.number = mb.Number;
                    }
                }
                // The dictionary value is the raw media_wa_type, which callers can pass to
                // GetMsgType.
                list.Add(newItem, item.msgtype);
            }

            Trace.WriteLine("<dal> end GetItems: " + list.Count);
            return list;
        }

        /// <summary>
        /// Runs a full-text MATCH over messages_fts restricted to media_wa_type 0, then maps each
        /// record to the row id of its chat in chat_list.
        /// </summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetSearchItems(string searchContent)
        {
            Trace.WriteLine("<dal> begin GetSearchItems: " + searchContent);
            var list = new Dictionary<BaseWhatsappMessageRecord, int>();
            const string sql1 = WhatsappMsgSql.SearchContentSql;
            var query =
                helper.ExecuteDataReader<WhatsappMsg>(sql1,
                                                      new SQLiteParameter("@content", searchContent));
            foreach (WhatsappMsg item in query)
            {
                // Rows are filtered again in memory: a row is kept when its text is empty or
                // contains searchContent as an exact, case-sensitive substring.
                if (string.IsNullOrEmpty(item.text) || item.text.Contains(searchContent))
                {
                    if (item.msgtype == 0 && item.msgstatus == 6 && string.IsNullOrEmpty(item.text) &&
                        !string.IsNullOrEmpty(item.thumb_image))
                    {
                        var jid = GetJID(item.thumb_image);
                        if (!string.IsNullOrEmpty(jid))
                        {
                            item.fromJID = jid;
                        }
                    }
                    var newItem = new BaseWhatsappMessageRecord();
                    item.Fill(newItem);

                    newItem.IsRecovered = isScandel;
                    // Unlike GetItems, this method does not resolve sender names through
                    // GetMember.
                    list.Add(newItem, item.chatid);
                }
            }

            return list;

        }

        /// <summary>
        /// Counts rows with starred = 1 across all chats; helper must be open.
        /// </summary>
        public int GetStarredMsgCount()
        {
            return helper.ExecuteIntScalar("SELECT COUNT(_id) from messages WHERE starred=1 ");       
        }

        /// <summary>
        /// Returns every starred message, newest first, keyed to the chat_list _id found through a
        /// left join on the chat jid.
        /// </summary>
        public Dictionary<BaseWhatsappMessageRecord, int> GetStarredMsgList()
        {
            Trace.WriteLine("<dal> begin GetStarredMsgs... ");
            Dictionary<BaseWhatsappMessageRecord, int> list = new Dictionary<BaseWhatsappMessageRecord,int>();
            const string sql1 = WhatsappMsgSql.SelectStarredMsg;
            var query = helper.ExecuteDataReader<WhatsappMsg>(sql1);
            foreach (WhatsappMsg item in query)
            {
                var newItem = new BaseWhatsappMessageRecord();
                item.Fill(newItem);

                newItem.IsRecovered = this.isScandel;

                // Sender names are resolved the same way as in GetItems, through the cached
                // GetMember lookup.
                if (!string.IsNullOrEmpty(item.fromJID))
                {
                    var mb = GetMember(item.fromJID);
                    if (mb != null)
                    {
                        newItem.contactName = mb.ContactName;
                        newItem.number = mb.Number;
                    }
                }
                list.Add(newItem, item.chatid);
            }
            Trace.WriteLine("<dal> end GetStarredMsgs.");
            return list;
        }
        #endregion

        /// <summary>
        /// Get the attachment from the record
        /// </summary>
        /// <param name="item">the record from msgstore.db of table messages</param>
        /// <returns>Attachment entity</returns>
        private BaseWhatsappMsgAttachmentRecord ParseAttachRecord(WhatsappAttachment item,
            int msgid, string chatid, MsgType msgType)
        {
            var attachment = new BaseWhatsappMsgAttachmentRecord();
            
            //get path
            string localPath = string.Empty;
            // devPath starts as path2, so if no media_info match and no thumb_image path are
            // found, the message_media file_path is kept as the device path.
            string devPath = item.path2;
            // Path resolution tries ws_app.db with path2 first, then with media_name, and only
            // then a device path decoded from thumb_image; the first media_info match sets both
            // localPath and devPath.
            if (!GetAttachLocalPath(item.path2, ref localPath, ref devPath) &&
                !GetAttachLocalPath(item.attachmentpath, ref localPath, ref devPath))
            {
                string tmpPath = GetDevPath(item.thumb_image);
                if (!string.IsNullOrEmpty(tmpPath))
                {
                    devPath = tmpPath;
                    GetAttachLocalPath(tmpPath, ref localPath, ref devPath);
                }
            }
            // Media_name is the last fallback, used only when every earlier source left devPath
            // empty.
            if (string.IsNullOrEmpty(devPath) && !string.IsNullOrEmpty(item.attachmentpath))
            {
                devPath = item.attachmentpath;
            }
            attachment.From(devPath);
            
            item.Fill(attachment);
            //path
            attachment.path = localPath;
            attachment.localpath = localPath;
            attachment.storeMedium = StoreMedium.WhatsappMsg;

            if (!string.IsNullOrEmpty(devPath))
            {
                string fileName = string.Empty;
                try
                {
                    fileName = Path.GetFileName(devPath);
                    string newtmp = string.Empty;
                    // A media_name with an extension overrides the name taken from devPath. For
                    // example devPath ".../IMG-1" with media_name "IMG-1.jpg" gives fileName
                    // "IMG-1.jpg".
                    if (!string.IsNullOrEmpty(item.attachmentpath))
                    {
                        newtmp= Path.GetExtension(item.attachmentpath); 
                    }
                    if(!string.IsNullOrEmpty(newtmp))
                    {
                        fileName = Path.GetFileName(item.attachmentpath);
                        Trace.WriteLine(fileName, "ParseAttachRecord_Android");
                    }
                    else if (fileName.EndsWith("."))
                    {
                        // Only a name ending in "." gets an extension, chosen by message type. For
                        // example "VID-7." for a Video becomes "VID-7.mp4"; other types keep the
                        // trailing dot.
                        switch (msgType)
                        {
                            case MsgType.Photo:
                                fileName += "jpg";
                                break;
                            case MsgType.Audio:
                                fileName += "opus";
                                break;
                            case MsgType.Video:
                                fileName += "mp4";
                                break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc.Message, devPath);
                }
                attachment.fileName = fileName;
                // The title is the file name without its extension, and GetDocumentType later
                // classifies Document and Text attachments from it.
                attachment.title = Path.GetFileNameWithoutExtension(fileName);
            }

            //thumbnail data
            if (item.raw_data == null)
            {
                // Thumbnails are queried only when the row has no raw_data. A failure here is
                // logged and leaves thumbnaildata unset without aborting the attachment.
                try
                {
                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    //get thumbnail
                    parameters.Add(new SQLiteParameter("@msgid", msgid));
                    parameters.Add(new SQLiteParameter("@threadid", chatid));
                    
                    // The first lookup matches message_thumbnails by chat jid and the message's
                    // key_id. The hash-based table is tried only when this returns nothing and
                    // both tables exist.
                    object obj = helper.ExecuteScalar(WhatsappMsgSql.GetAttachThumbnail,parameters.ToArray());

                    if (obj != null)
                    {
                        attachment.thumbnaildata = new BaseThumbnailImage((byte[])obj);
                    }
                    else if(this.IsMediahashthumbTableExist && this.IsMessageMediaTableExist)
                    {
                        obj = helper.ExecuteScalar(WhatsappMsgSql.GetAttachThumbnail2,
                                                   new SQLiteParameter("@msgid", msgid));
                        if (obj != null)
                        {
                            attachment.thumbnaildata = new BaseThumbnailImage((byte[])obj);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc.Message, "GetAttachments");
                    Trace.WriteLine(exc.StackTrace);
                }
            }

            // Media type follows the MsgType from GetMsgType. Any type not listed here keeps
            // whatever mediaType item.Fill or From set.
            switch (msgType)
            {
                case MsgType.Audio:
                    attachment.mediaType = MediaType.Audio;
                    break;
                case MsgType.Document:
                    GetDocumentType(attachment);
                    break;
                case MsgType.GIF:
                    attachment.mediaType = MediaType.Animation;
                    break;
                case MsgType.Photo:
                    attachment.mediaType = MediaType.Image;
                    break;
                case MsgType.SharedLocation:
                    attachment.mediaType = MediaType.Location;
                    if (!string.IsNullOrEmpty(item.attachmentpath) && item.msgtype != 16)
                    {
                        attachment.title = item.attachmentpath;
                    }
                    else
                    {
                        // For example latitude 1.5 and longitude 2.5 give the title "(1.5_2.5)".
                        // This form is also used for every type 16 row, even when media_name is
                        // set.
                        attachment.title = string.Format("({0}_{1})", item.latitude, item.longitude);
                    }
                    attachment.fileName = attachment.title;
                    // Location entries carry no file, so fileSize is forced to 0 and fileName
                    // repeats the title.
                    attachment.fileSize = 0;
                    break;
                case MsgType.Text:
                    GetDocumentType(attachment);
                    break;
                case MsgType.VCard:
                    attachment.mediaType = MediaType.VCard;
                    if (!string.IsNullOrEmpty(item.attachmentpath))
                    {
                        // For contact cards the title is media_name cut at the separator marker,
                        // falling back to the media caption when media_name is empty.
                        attachment.title = filterchars(item.attachmentpath);
                    }
                    else
                    {
                        attachment.title = item.title;
                    }
                    attachment.fileName = attachment.title;
                    break;
                case MsgType.Video:
                    attachment.mediaType = MediaType.Video;
                    break;
            }
            attachment.IsRecovered = this.isScandel;
            return attachment;
        }

        /// <summary>
        /// Returns the text before the separator marker. For example
        /// "abc_$!&lt;Name-Separator&gt;!$_def" gives "abc", and a marker at position 0 leaves the
        /// name unchanged because pos must be above 0.
        /// </summary>
        private string filterchars(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            int pos = name.IndexOf("_$!<Name-Separator>!$_");
            if (pos > 0)
            {
                name = name.Substring(0, pos);
            }
            return name;
        }

        /// <summary>
        /// Classifies an attachment from its title. APK results become Flash, and only when the
        /// helper finds no media type do the extension checks below apply.
        /// </summary>
        private void GetDocumentType(BaseWhatsappMsgAttachmentRecord newItem)
        {
            newItem.mediaType = MediaTypeHelper.MediaTypeByFileName(newItem.title);
            if (newItem.mediaType == MediaType.APK)
            {
                newItem.mediaType = MediaType.Flash;
            }
            if (newItem.mediaType == MediaType.NoMedia)
            {
                string ext = string.Empty;
                try
                {
                    // A null title or an invalid path makes GetExtension or ToLower throw; the
                    // empty catch then leaves ext empty and mediaType stays NoMedia.
                    ext = Path.GetExtension(newItem.title).ToLower();
                    if (!string.IsNullOrEmpty(ext))
                    {
                        Trace.WriteLine(ext);
                    }
                }
                catch
                {
                }
                // In this branch ".apk" gives APK, ".dat" and ".txt" give PCAudio, and ".opus"
                // gives Audio.
                if (ext == ".apk")
                {
                    newItem.mediaType = MediaType.APK;
                }
                else if (ext == ".dat" || ext == ".txt")
                {
                    newItem.mediaType = MediaType.PCAudio;
                }
                else if(ext == ".opus")
                {
                	newItem.mediaType = MediaType.Audio;
                }
            }
        }

        /// <summary>
        /// Decodes a device path embedded in thumb_image between a start marker and an end marker,
        /// returning an empty string for short input, missing markers or an error.
        /// </summary>
        private string GetDevPath(string thumb_image)
        {
            try
            {
                if (string.IsNullOrEmpty(thumb_image))
                {
                    return string.Empty;
                }

                var bytes = System.Text.Encoding.UTF8.GetBytes(thumb_image);
                // Inputs shorter than 20 bytes are rejected before scanning.
                if (bytes == null || bytes.Length < 20)
                {
                    return string.Empty;
                }

                var sb = new StringBuilder();
                int start = 0;
                int end = 0;
                // Scans backwards. Each end marker seen before the start marker updates end, so
                // end finishes just before the end marker nearest the start; the first start
                // marker found stops the scan.
                for (int k = bytes.Length - 3; k >= 0; k--)
                {
                    if (bytes[k] == 0x77 && bytes[k + 1] == 0x02 && bytes[k + 2] == 0x00)
                    {
                        end = k - 1;
                    }

                    if (bytes[k] == 0x78 && bytes[k + 1] == 0x70 && bytes[k + 2] == 0x74 && bytes[k + 3] == 0x00)
                    {
                        start = k + 5;
                        break;
                    }
                }
                // Bytes from start to end inclusive are copied only when the start marker lies
                // before the end marker.
                if (start > 0 && start < end)
                {
                    for (int j = start; j <= end; j++)
                    {
                        sb.Append((char)bytes[j]);
                    }
                    string ret = sb.ToString();
                    int pos = ret.IndexOf("//");
                    if (pos > 0)
                    {
                        ret = ret.Substring(pos + 2);
                    }
                    return ret;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("<HexPath> error: " + exc.Message);
            }
            return "";
        }

        /// <summary>
        /// Looks up a path in ws_app.db media_info with a LIKE match. It returns false for an empty
        /// path, a missing ws_app.db or no match, and leaves both ref values unchanged in those
        /// cases.
        /// </summary>
        private bool GetAttachLocalPath(string a_path, ref string localPath, ref string devPath)
        {
            if (string.IsNullOrEmpty(a_path) || this.attachHelper == null)
            {
                return false;
            }
            var record = attachHelper.ExecuteDataItem<WhatsappMember>(WhatsappMsgSql.GetAttachLocalPath,
                new SQLiteParameter("@a_path", "%" + a_path + "%"));
            if (record != null)
            {
                // The query aliases p_path as number and a_path as name, so number is the file's
                // path inside the backup folder and name is the device path.
                localPath = Path.Combine(backupDirPath, record.number);
                devPath = record.name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a raw media_wa_type to a MsgType. For example 1 and 23 are Photo, 3 and 13 Video, 4
        /// and 14 VCard, 5 and 16 SharedLocation, and any unlisted value falls back to Text.
        /// </summary>
        public static MsgType GetMsgType(int msgtype)
        {
            switch (msgtype)
            {
                case 0:
                    return MsgType.Text;
                case 1:
                    return MsgType.Photo;
                case 23:
                    return MsgType.Photo;
                case 2:
                    return MsgType.Audio;
                case 3:
                case 13:
                    return MsgType.Video;
                case 4:
                case 14:
                    return MsgType.VCard;
                case 5:
                case 16:
                    return MsgType.SharedLocation;
                case 9:
                    return MsgType.Document;
                case 20:
                    return MsgType.GIF;
            }
            return MsgType.Text;
        }

        #region apply LinqMultiChat
        /// <summary>
        /// Counts messages of one attachment kind with the same media_wa_type filters as the
        /// matching id lists, so the total agrees with the paging over those lists.
        /// </summary>
        public int GetAttachmentTotalCountByKind(AttachmentKind kind)
        {
            string sql = string.Empty;
            switch (kind)
            {
                case AttachmentKind.Photo:
                    sql = WhatsAppDAL.WhatsappMsgSql.SelectAllPhotoAttachmentTotalCount;
                    break;
                case AttachmentKind.Audio:
                    sql = WhatsAppDAL.WhatsappMsgSql.SelectAllAudioAttachmentTotalCount;
                    break;
                case AttachmentKind.Video:
                    sql = WhatsAppDAL.WhatsappMsgSql.SelectAllVideoAttachmentTotalCount;
                    break;
                case AttachmentKind.Others:
                    sql = WhatsAppDAL.WhatsappMsgSql.SelectAllOthersAttachmentTotalCount;
                    break;
                case AttachmentKind.All:
                default:
                    sql = WhatsAppDAL.WhatsappMsgSql.SelectAllWhatsAppAttachmentTotalCount;
                    break;
            }
            return helper.ExecuteIntScalar(sql);
        }

        /// <summary>
        /// Returns one page of attachments of a kind, with captions, by slicing the cached id list
        /// and loading those rows in a single IN query.
        /// </summary>
        public List<AndroidMsgAttchmentRecord> GetKindAttachmentRangeList(AttachmentKind kind, int startIndex, int count)
        {
            List<int> idList = null;
            switch (kind)
            {
                case AttachmentKind.Photo:
                    if (photoIdList == null)
                    {
                        photoIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectPhotoMsgIds, (SQLiteParameter[])null);
                    }
                    idList = photoIdList;
                    break;
                case AttachmentKind.Audio:
                    if (audioIdList == null)
                    {
                        audioIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectAudioMsgIds, (SQLiteParameter[])null);
                    }
                    idList = audioIdList;
                    break;
                case AttachmentKind.Others:
                    if (otherIdList == null)
                    {
                        otherIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectOtherMsgIds, (SQLiteParameter[])null);
                    }
                    idList = otherIdList;
                    break;
                case AttachmentKind.Video:
                    if (videoIdList == null)
                    {
                        videoIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectVideoMsgIds, (SQLiteParameter[])null);
                    }
                    idList = videoIdList;
                    break;
                case AttachmentKind.All:
                default:
                    if (allIdList == null)
                    {
                        allIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectAllMsgIds, (SQLiteParameter[])null);
                    }
                    idList = allIdList;
                    break;
            }
            List<AndroidMsgAttchmentRecord> results = new List<AndroidMsgAttchmentRecord>();
            if (idList != null)
            {
                #region apply LinqMultiChat
                StringBuilder content = new StringBuilder();
                // Takes at most count ids starting at startIndex. For example startIndex 10, count
                // 5 and 12 ids give "id10,id11".
                for (int i = startIndex; i < idList.Count; i++)
                {
                    if (i - startIndex >= count)
                    {
                        break;
                    }
                    if (i != startIndex)
                    {
                        content.Append(",");
                    }
                    content.Append(idList[i].ToString());
                }

                var sql = WhatsAppDAL.WhatsappMsgSql.SelectWhatsAppAttachmentsByIds;
                // The ids are integers from the database joined into the IN list, and the constant
                // ends with "in " so the parenthesised list completes the query.
                var query = helper.ExecuteDataReader<WhatsappAttachment>(sql + string.Format("({0})", content.ToString()), null);

                foreach (WhatsappAttachment item in query)
                {
                    try
                    {
                        // When message_media exists, its file_path becomes path2, the first
                        // candidate ParseAttachRecord tries.
                        if (this.IsMessageMediaTableExist)
                        {
                            item.path2 = helper.ExecuteStringScalar(WhatsappMsgSql.SelectAttachPathById,
                                                                               new SQLiteParameter("@msgid", item.id));
                        }
                        var attachment = ParseAttachRecord(item, item.id, item.chat_id, WhatsAppDAL.GetMsgType(item.msgtype));

                        var newAttachment = new AndroidMsgAttchmentRecord();
                        newAttachment.record = attachment;
                        if (!string.IsNullOrEmpty(item.title))
                        {
                            // A caption is kept only for images and videos; for other types the
                            // media caption is ignored here.
                            if (attachment.mediaType == MediaType.Image || attachment.mediaType == MediaType.Video)
                            {
                                newAttachment.caption = item.title;
                            }
                        }
                        newAttachment.chatid = item.chat_id;
                        results.Add(newAttachment);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine(exc.Message, "GetKindAttachmentsByRange Error");
                        Trace.WriteLine(exc.StackTrace);
                    }
                }
                #endregion
            }
            return results;
        }

        /// <summary>
        /// Pages through attachments like GetKindAttachmentRangeList but returns each attachment
        /// keyed to its chat jid, without a caption.
        /// </summary>
        public Dictionary<BaseWhatsappMsgAttachmentRecord, string> GetKindAttachmentsByRange(AttachmentKind kind, int startIndex, int count)
        {
            List<int> idList = null;
            switch (kind)
            {
                case AttachmentKind.Photo:
                    if (photoIdList == null)
                    {
                        photoIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectPhotoMsgIds, (SQLiteParameter[])null);
                    }
                    idList = photoIdList;
                    break;
                case AttachmentKind.Audio:
                    if (audioIdList == null)
                    {
                        audioIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectAudioMsgIds, (SQLiteParameter[])null);
                    }
                    idList = audioIdList;
                    break;
                case AttachmentKind.Others:
                    if (otherIdList == null)
                    {
                        otherIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectOtherMsgIds, (SQLiteParameter[])null);
                    }
                    idList = otherIdList;
                    break;
                case AttachmentKind.Video:
                    if (videoIdList == null)
                    {
                        videoIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectVideoMsgIds, (SQLiteParameter[])null);
                    }
                    idList = videoIdList;
                    break;
                case AttachmentKind.All:
                default:
                    if (allIdList == null)
                    {
                        allIdList = helper.ExecuteIntList(WhatsAppDAL.WhatsappMsgSql.SelectAllMsgIds, (SQLiteParameter[])null);
                    }
                    idList = allIdList;
                    break;
            }
            Dictionary<BaseWhatsappMsgAttachmentRecord, string> results =
                new Dictionary<BaseWhatsappMsgAttachmentRecord, string>();
            if (idList != null)
            {
                #region apply LinqMultiChat
                StringBuilder content = new StringBuilder();
                for (int i = startIndex; i < idList.Count; i++)
                {
                    if (i - startIndex >= count)
                    {
                        break;
                    }
                    if (i != startIndex)
                    {
                        content.Append(",");
                    }
                    content.Append(idList[i].ToString());
                }

                var sql = WhatsAppDAL.WhatsappMsgSql.SelectWhatsAppAttachmentsByIds;
                var query = helper.ExecuteDataReader<WhatsappAttachment>(sql + string.Format("({0})", content.ToString()), null);

                foreach (WhatsappAttachment item in query)
                {
                    try
                    {
                        if (this.IsMessageMediaTableExist)
                        {
                            item.path2 = helper.ExecuteStringScalar(WhatsappMsgSql.SelectAttachPathById,
                                                                               new SQLiteParameter("@msgid", item.id));
                        }
                        var attachment = ParseAttachRecord(item, item.id, item.chat_id, WhatsAppDAL.GetMsgType(item.msgtype));

                        // The value is the message's key_remote_jid, not the chat_list row id used
                        // by the message readers.
                        results.Add(attachment, item.chat_id);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine(exc.Message, "GetKindAttachmentsByRange Error");
                        Trace.WriteLine(exc.StackTrace);
                    }
                }
                #endregion
            }
            return results;
        }

        /// <summary>
        /// Loads one attachment by message _id and returns null when no row parses. The caption is
        /// written through the ref only when the media caption is non-empty.
        /// </summary>
        public BaseWhatsappMsgAttachmentRecord GetAttachmentById(int id, ref string caption)
        {
            #region apply LinqMultiChat

            var sql = WhatsAppDAL.WhatsappMsgSql.SelectWhatsAppAttachmentById;
            var query = helper.ExecuteDataReader<WhatsappAttachment>(sql, new SQLiteParameter("@id", id));

            foreach (WhatsappAttachment item in query)
            {
                try
                {
                    if (this.IsMessageMediaTableExist)
                    {
                        item.path2 = helper.ExecuteStringScalar(WhatsappMsgSql.SelectAttachPathById,
                                                                           new SQLiteParameter("@msgid", item.id));
                    }
                    var attachment = ParseAttachRecord(item, item.id, item.chat_id, GetMsgType(item.msgtype));

                    if (!string.IsNullOrEmpty(item.title))
                    {
                        // Beyond images and videos, type 16 rows also pass their caption out, even
                        // though their attachment title is built from the coordinates.
                        if (attachment.mediaType == MediaType.Image || attachment.mediaType == MediaType.Video || item.msgtype == 16)
                        {
                            caption = item.title;
                        }
                    }
                    return attachment;
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc.Message, "GetAttachmentById Error");
                    Trace.WriteLine(exc.StackTrace);
                }
            }
            #endregion
            return null;
        }
        #endregion

        #region multichat

        /// <summary>
        /// SQL text shared by the query methods. Column aliases are the names the mapped record
        /// types read, as the media_info aliases show in GetAttachLocalPath.
        /// </summary>
        static class WhatsappMsgSql
        {
            /// <summary>
            /// Left-joins the last message for the snippet and all messages except media_wa_type 36
            /// for the count; grouping by chat _id gives one row per chat, newest sort_timestamp
            /// first.
            /// </summary>
            public const string selectWhatsappChats = "SELECT a._id AS id, a.key_remote_jid AS jid, a.subject AS chatname, a.creation AS creation, a.sort_timestamp AS time, b.[data] AS snippet, a.unseen_message_count AS unreadcount, COUNT(a._id) AS msgcount from chat_list AS a left join messages AS b on a.message_table_id=b._id LEFT JOIN messages AS c ON a.key_remote_jid = c.key_remote_jid AND c.media_wa_type != 36 GROUP BY a._id order by a.sort_timestamp DESC";

            /// <summary>
            /// Maps the chat jid to its jid-table row first, so a jid missing from that table gives
            /// no hidden value.
            /// </summary>
            public const string IsThreadHidden = "SELECT hidden FROM chat WHERE jid_row_id=(SELECT _id FROM jid WHERE raw_string=@jid)";

            public const string selectChatMembers = "select distinct _id as id, jid as number from group_participants WHERE gjid=@jid";


            /// <summary>
            /// Selects one chat's messages, excluding media_wa_type 36, newest first; thumb_image
            /// is included so GetItems can recover a sender jid.
            /// </summary>
            public const string selectWhatsappMsgFromChatid =
                "SELECT distinct a._id as id, key_from_me as isfromme, status as msgstatus, media_wa_type as msgtype, timestamp as msgtime, send_timestamp as sendtime, media_size, a.remote_resource as fromJID, starred, a.[data] as text, thumb_image from messages as a WHERE key_remote_jid=@gjid AND media_wa_type!=36 ORDER BY a.timestamp DESC";

            public const string SelectStarredMsg="SELECT distinct a._id as id, key_from_me as isfromme, status as msgstatus, media_wa_type as msgtype, timestamp as msgtime, send_timestamp as sendtime, media_size, a.remote_resource as fromJID, starred, a.[data] as text, b._id as chatid from messages as a left join chat_list as b on a.key_remote_jid=b.key_remote_jid WHERE a.starred=1 ORDER BY a.timestamp DESC";

            //for table message_thumbnails
            public const string GetAttachThumbnail = "SELECT thumbnail FROM message_thumbnails WHERE key_remote_jid=@threadid and key_id = (SELECT key_id FROM messages WHERE key_remote_jid=@threadid and _id=@msgid)";

            //for table media_hash_thumbnail
            public const string GetAttachThumbnail2 = "SELECT thumbnail FROM media_hash_thumbnail WHERE media_hash = (SELECT file_hash FROM message_media WHERE message_row_id=@msgid)";

            /// <summary>
            /// Reuses WhatsappMember: p_path is read back as number and a_path as name.
            /// </summary>
            public const string GetAttachLocalPath = "SELECT p_path as number, a_path as name FROM media_info WHERE a_path LIKE @a_path";

            public const string ContactSql = "SELECT raw_contact_id as id, display_name as name, number, given_name, family_name, wa_name FROM wa_contacts WHERE jid=@jid";

            /// <summary>
            /// Joins the full-text table back to messages by rowid and to chat_list by jid; only
            /// media_wa_type 0 rows are returned.
            /// </summary>
            public const string SearchContentSql =
                "SELECT a._id AS id, a.key_from_me AS isfromme, a.status AS msgstatus, a.media_wa_type AS msgtype, a.timestamp AS msgtime, a.send_timestamp AS sendtime, a.media_size, a.remote_resource AS fromJID, a.starred, a.data AS text, a.thumb_image, c._id AS chatid  FROM messages_fts AS b LEFT JOIN messages AS a ON a.rowid = b.rowid LEFT JOIN chat_list AS c ON a.key_remote_jid=c.key_remote_jid WHERE content MATCH @content AND a.media_wa_type = 0  ORDER BY a.timestamp DESC";

            /// <summary>
            /// The count constants use the same media_wa_type filters as the id-list constants
            /// below; Others excludes every type that the other kinds cover.
            /// </summary>
            public const string SelectAllWhatsAppAttachmentTotalCount = "select COUNT(_id) from messages where media_wa_type not in (0 ,-1)";
            public const string SelectAllPhotoAttachmentTotalCount = "select COUNT(_id) from messages where media_wa_type in (1, 23)";
            public const string SelectAllAudioAttachmentTotalCount = "select COUNT(_id) from messages where media_wa_type=2";
            public const string SelectAllVideoAttachmentTotalCount = "select COUNT(_id) from messages where media_wa_type in (3, 13)";
            public const string SelectAllOthersAttachmentTotalCount = "select COUNT(_id) from messages where media_wa_type not in (0, -1, 1, 2, 3, 13, 23)";

            private const string SelectAttachmentInfoPrefix = "select a._id as id, a.key_remote_jid as chat_id, media_wa_type as msgtype, a.media_size as filesize, a.origin as origin, a.media_duration as duration, a.timestamp as createtime, a.remote_resource as authorname, a.media_name as attachmentpath, a.media_url as attachmenturl, a.media_caption as title, a.thumb_image as thumb_image, a.raw_data as raw_data, a.latitude, a.longitude from messages as a";

            /// <summary>
            /// These id lists fill the static paging caches; no ORDER BY is given, so the row order
            /// is whatever SQLite returns.
            /// </summary>
            public const string SelectAllMsgIds = "SELECT _id as id from messages where media_wa_type not in (0, -1)";
            public const string SelectPhotoMsgIds = "SELECT _id as id from messages where media_wa_type in (1, 23)";
            public const string SelectAudioMsgIds = "SELECT _id as id from messages where media_wa_type=2";
            public const string SelectVideoMsgIds = "SELECT _id as id from messages where media_wa_type in (3, 13)";
            public const string SelectOtherMsgIds = "SELECT _id as id from messages where media_wa_type not in (0, -1, 1, 2, 3, 13, 23)";

            public const string SelectWhatsAppAttachmentById = "select a._id as id, a.key_remote_jid as chat_id, media_wa_type as msgtype, a.media_size as filesize, a.origin as origin, a.media_duration as duration, a.timestamp as createtime, a.remote_resource as authorname, a.media_name as attachmentpath, a.media_url as attachmenturl, a.media_caption as title, a.thumb_image as thumb_image, a.raw_data as raw_data, a.latitude, a.longitude from messages as a where  a._id = @id";

            /// <summary>
            /// Ends with "in " so callers append a parenthesised id list.
            /// </summary>
            public const string SelectWhatsAppAttachmentsByIds = "select a._id as id, a.key_remote_jid as chat_id, media_wa_type as msgtype, a.media_size as filesize, a.origin as origin, a.media_duration as duration, a.timestamp as createtime, a.remote_resource as authorname, a.media_name as attachmentpath, a.media_url as attachmenturl, a.media_caption as title, a.thumb_image as thumb_image, a.raw_data as raw_data, a.latitude, a.longitude from messages as a where  a._id in ";

            /// <summary>
            /// Gives the file_path stored for a message row, which becomes path2 before
            /// ParseAttachRecord runs.
            /// </summary>
            public const string SelectAttachPathById = "SELECT file_path FROM message_media WHERE message_row_id=@msgid";
        }
        #endregion
    }
}
