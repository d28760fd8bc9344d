/*
 * Loads Snapchat conversations and messages from an Android database into the manager's thread
 * list as a background task. OnWork resets the list and resolves the database path. It reads the
 * live database and, when the load way includes Recovery, also a recovery database obtained
 * through AndroidWalRecoveryHelper, then sorts threads by time. Two id sets shared by both passes
 * make the live database win: a conversation or message already loaded is skipped when the
 * recovery database lists it again, so only rows unique to the recovery pass are marked Recovered.
 * Each message's content blob is parsed into text and a message kind. Attachments are linked to
 * cached media files found by hashing their media id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using ZALRELIN.Device.AppData.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    internal class LoadAndroidSnapchatThreadListTask : AsyncTask
    {
        readonly SnapchatManager manager;
        readonly MobileResLoadWay loadWay;
        /// <summary>
        /// Used as a set; the byte values are ignored. Keys compare ignoring case, like
        /// SnapchatThreadList.Find. The set belongs to one task, so each Load starts with it empty.
        /// </summary>
        readonly Dictionary<string, byte> loadedThreadIds = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by message id across all threads and both databases, so a message id seen in the
        /// live pass blocks the same id in the recovery pass.
        /// </summary>
        readonly Dictionary<long, byte> loadedItemIds = new Dictionary<long, byte>();

        public LoadAndroidSnapchatThreadListTask(SnapchatManager manager, MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
            this.loadWay = loadWay;
        }

        /// <summary>
        /// Returns true both on success and when no database exists, which yields an empty list. It
        /// returns false only when an exception escapes the load. SyncState ends as SyncCompleted
        /// or SyncError.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            ZALRELIN.Common.Loger.WriteLine("LoadAndroidSnapchatThreadListTask start. SourcePath=" + manager.SourcePath + ", LoadWay=" + loadWay, ZALRELIN.Common.LogLevel.All);
            // The list is emptied and its counters reset before anything is read, so a reload
            // never mixes with the results of an earlier one.
            manager.Threads.SyncState = SyncState.Syncing;
            manager.Threads.SyncVersion++;
            manager.Threads.Clear();
            manager.Threads.MsgCount = 0;

            try
            {
                string dbPath = manager.ResolveDbPath();
                if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
                {
                    ZALRELIN.Common.Loger.WriteLine("LoadAndroidSnapchatThreadListTask end. Result=True, Reason=DbNotFound, SourcePath=" + manager.SourcePath, ZALRELIN.Common.LogLevel.All);
                    manager.Threads.SyncState = SyncState.SyncCompleted;
                    return true;
                }

                // Only done for Recovery loads, and before the live database is opened by
                // LoadFromDb below.
                if (MobileResLoadWayHelper.IsInclude(loadWay, MobileResLoadWay.Recovery))
                    AndroidWalRecoveryHelper.Backup(AndroidWalRecoveryHelper.FromDbPath(dbPath));

                LoadFromDb(dbPath, false);
                if (MobileResLoadWayHelper.IsInclude(loadWay, MobileResLoadWay.Recovery))
                {
                    // Reuses an existing _walrec.db beside the database and calls Recover only
                    // when none exists. Recover's result is checked for empty and existence before
                    // it is loaded.
                    string recoveryDb = dbPath + "_walrec.db";
                    if (!File.Exists(recoveryDb))
                        recoveryDb = AndroidWalRecoveryHelper.Recover(AndroidWalRecoveryHelper.FromDbPath(dbPath));
                    if (!string.IsNullOrEmpty(recoveryDb) && File.Exists(recoveryDb))
                        LoadFromDb(recoveryDb, true);
                }
                // Sorting after both passes places recovered threads by time as well.
                manager.Threads.SortByTime();
            }
            catch (Exception ex)
            {
                ZALRELIN.Common.Loger.WriteLine("LoadAndroidSnapchatThreadListTask failed: " + ex.Message, ZALRELIN.Common.LogLevel.Error);
                ZALRELIN.Common.Loger.WriteLine("LoadAndroidSnapchatThreadListTask end. Result=False, SourcePath=" + manager.SourcePath, ZALRELIN.Common.LogLevel.All);
                manager.Threads.SyncState = SyncState.SyncError;
                return false;
            }

            manager.Threads.SyncState = SyncState.SyncCompleted;
            ZALRELIN.Common.Loger.WriteLine("LoadAndroidSnapchatThreadListTask end. Result=True, ThreadCount=" + manager.Threads.Count + ", MsgCount=" + manager.Threads.MsgCount + ", SourcePath=" + manager.SourcePath, ZALRELIN.Common.LogLevel.All);
            return true;
        }

        /// <summary>
        /// Adds threads first, then reads messages for every thread now in the manager's list, not
        /// only the threads from this database. In the recovery pass, live threads are therefore
        /// queried against the recovery database too, and recovered messages can join live threads.
        /// Each thread's items are re-sorted and its MessageCount re-set on every pass.
        /// </summary>
        void LoadFromDb(string dbPath, bool recovered)
        {
            using (SnapchatDB db = new SnapchatDB(dbPath, string.Empty, null))
            {
                // Returning here skips Recount, leaving MsgCount as it was.
                if (!db.Exists)
                    return;

                string myUserId = db.GetMyUserId();
                IEnumerable<BaseSnapchatThreadRecord> records = db.GetThreads();
                foreach (BaseSnapchatThreadRecord record in records)
                {
                    if (loadedThreadIds.ContainsKey(record.conversationId))
                        continue;

                    SnapchatThread snapThread = new SnapchatThread(manager, record);
                    // Only threads first seen in the recovery database get these marks.
                    if (recovered)
                    {
                        snapThread.RecoveryState = RecoveryDataItemState.Recovered;
                        snapThread.HasRecoveryMsg = true;
                    }
                    manager.Threads.Add(snapThread);
                    loadedThreadIds[record.conversationId] = 0;
                }

                foreach (SnapchatThread snapThread in manager.Threads.AllThreads)
                {
                    IEnumerable<BaseSnapchatMessageRecord> items = db.GetItems(snapThread, myUserId);
                    // A null result skips the sort, SyncState and MessageCount updates below for
                    // this thread.
                    if (items == null)
                        continue;

                    foreach (BaseSnapchatMessageRecord itemRecord in items)
                    {
                        if (loadedItemIds.ContainsKey(itemRecord.id))
                            continue;

                        // Runs before contentType and contentBlob are read below.
                        SnapchatProtoParser.ParseContentInfo(itemRecord);
                        // Content type 1 goes only to the plain text parser. Other types try the
                        // parsers in turn, and the first non-empty text wins. For example, if
                        // ParseGameCardText returns empty and ParseUnavailableFeatureText returns
                        // text, the emoji parser and the invite-link check never run.
                        if (itemRecord.contentType == 1 && itemRecord.contentBlob != null)
                            itemRecord.text = SnapchatProtoParser.ParseText(itemRecord.contentBlob);
                        else if (itemRecord.contentBlob != null)
                        {
                            string parsedText = SnapchatProtoParser.ParseGameCardText(itemRecord.contentBlob, itemRecord.contentType, snapThread.DisplayName);
                            if (string.IsNullOrEmpty(parsedText))
                                parsedText = SnapchatProtoParser.ParseUnavailableFeatureText(itemRecord.contentBlob, itemRecord.contentType);
                            if (string.IsNullOrEmpty(parsedText))
                                parsedText = SnapchatProtoParser.ParseInlineEmojiText(itemRecord.contentBlob, itemRecord.contentType);
                            if (string.IsNullOrEmpty(parsedText) && SnapchatProtoParser.IsGroupInviteLinkCreated(itemRecord.contentBlob, itemRecord.contentType))
                            {
                                parsedText = "Group invite link created";
                                itemRecord.snapMsgType = SnapchatMsgType.GroupInviteLinkCreated;
                                itemRecord.msgType = MsgType.GroupInviteLinkCreated;
                            }
                            itemRecord.text = parsedText;
                            // Type 10 becomes Chat, and type 6 becomes Friend for group invites or
                            // friend requests and Channel otherwise. Other types keep the
                            // snapMsgType the record already had.
                            if (itemRecord.contentType == 10)
                                itemRecord.snapMsgType = SnapchatMsgType.Chat;
                            else if (itemRecord.contentType == 6)
                                itemRecord.snapMsgType = itemRecord.msgType == MsgType.GroupInvite || itemRecord.msgType == MsgType.FriendRequest ? SnapchatMsgType.Friend : SnapchatMsgType.Channel;
                        }

                        // Only records whose snapMsgType is still Unknown become items. Any record
                        // given another kind above, or carrying one from the database, is not
                        // added, and its id is not recorded.
                        if (itemRecord.snapMsgType == SnapchatMsgType.Unknown)
                        {
                            SnapchatItem item = new SnapchatItem(snapThread, itemRecord);
                            if (recovered)
                            {
                                item.RecoveryState = RecoveryDataItemState.Recovered;
                                snapThread.HasRecoveryMsg = true;
                            }

                            // Media is parsed only for non-text content that has a blob.
                            if (itemRecord.contentBlob != null && itemRecord.contentType != 1)
                            {
                                SnapchatProtoParser.SnapchatMediaInfo[] mediaInfos = SnapchatProtoParser.ParseMediaInfos(itemRecord.contentBlob, itemRecord.contentType);
                                for (int i = 0; i < mediaInfos.Length; i++)
                                    AddAttachment(item, mediaInfos[i]);
                            }

                            snapThread.Items.Add(item);
                            // The id is recorded only after the item is added, so a skipped record
                            // does not block a later copy.
                            loadedItemIds[itemRecord.id] = 0;
                        }
                    }
                    // Recomputed per thread on each pass, so MessageCount covers items from both
                    // databases.
                    snapThread.Items.SortByTime();
                    snapThread.Items.SyncState = SyncState.SyncCompleted;
                    snapThread.MessageCount = snapThread.Items.Count;
                }
            }
            // Runs once per database after all threads are filled, replacing MsgCount with the sum
            // of item counts.
            manager.Threads.Recount();
        }

        /// <summary>
        /// The attachment id is the item's current attachment count plus one, so ids run 1, 2, 3
        /// within each item. Local path, storage medium and size are set only when a cached file is
        /// found. A failed size read leaves the record's default size. The attachment takes the
        /// item's recovery state.
        /// </summary>
        void AddAttachment(SnapchatItem item, SnapchatProtoParser.SnapchatMediaInfo info)
        {
            BaseSnapchatAttachmentRecord record = new BaseSnapchatAttachmentRecord();
            record.id = item.Attachments.Count + 1;
            record.title = info.Title;
            record.fileName = info.FileName;
            record.mimeType = info.MimeType;
            record.mediaType = info.MediaType;
            if (string.IsNullOrEmpty(record.fileName))
                record.fileName = "snap_attachment";

            string cachePath = ResolveMediaLocalPath(info.MediaIdBase);
            if (!string.IsNullOrEmpty(cachePath))
            {
                record.localpath = cachePath;
                record.path = cachePath;
                record.storeMedium = StoreMedium.LocalFile;
                try { record.fileSize = new FileInfo(cachePath).Length; } catch { }
            }

            SnapchatAttachment attachment = new SnapchatAttachment(item, record);
            attachment.RecoveryState = item.RecoveryState;
            item.Attachments.Add(attachment);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the media id with SHA-256 and keeps the first 16 bytes as
        /// lowercase hex. Each byte gives two characters, so the key is 32 characters long. The key
        /// is tried as a file name in each cache directory in order; the first existing file wins,
        /// and an empty string means none was found.
        /// </summary>
        string ResolveMediaLocalPath(string mediaIdBase)
        {
            if (string.IsNullOrEmpty(mediaIdBase))
                return string.Empty;

            byte[] input = Encoding.UTF8.GetBytes(mediaIdBase);
            byte[] hash;
            using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
                hash = sha256.ComputeHash(input);

            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < 16; i++)
                sb.Append(hash[i].ToString("x2"));
            string cacheKey = sb.ToString();

            string[] cacheDirs = manager.ResolveCacheDirectories();
            foreach (string cacheDir in cacheDirs)
            {
                string candidate = Path.Combine(cacheDir, cacheKey);
                if (File.Exists(candidate))
                    return candidate;
            }

            return string.Empty;
        }
    }
}
