/*
 * Builds the owner's bookmark list from a Chrome profile: the JSON bookmarks file becomes a tree
 * of records, and reading-list entries are recovered by scanning LevelDB sync files for a key
 * prefix and decoding the protobuf-style bytes near each hit. OnWork loads the bookmark_bar, other
 * and synced roots depth-first, then LoadReadingList appends a preset group with one child per
 * recovered entry. Hits that cannot be decoded fully become partial title-and-status guesses,
 * completed from the history database by title or URL match. Every record goes through AddRecord,
 * which takes ids from the shared nextId counter that OnWork resets first.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.AppData.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
    /// <summary>
    /// Holds per-run state only in nextId; every decoding helper is static and works solely on the
    /// byte arrays, lists and maps passed to it.
    /// </summary>
    internal class LoadChromeBookmarksTask : AsyncTask
    {
        /// <summary>
        /// One reading-list item, either decoded from sync bytes or guessed from nearby text;
        /// MergeEntry and ResolveEntriesFromHistory change instances in place rather than copying
        /// them.
        /// </summary>
        private sealed class ChromeReadingListEntry
        {
            /// <summary>
            /// Text of length-delimited field 1; when present, ParseReadingListEntry requires it to
            /// equal Url or the entry is rejected.
            /// </summary>
            public string EntryId;
            public string Title;
            public string Url;
            /// <summary>
            /// Derived, not read: true when Status is Read or FirstReadTimeUs is positive; partial
            /// entries set it from Status alone.
            /// </summary>
            public bool Read;
            /// <summary>
            /// Varint field 5, clamped by ToLong; it decides which copy MergeEntry prefers and
            /// drives the newest-first sort, and stays 0 for partial entries, which therefore sort
            /// after every entry with a positive time.
            /// </summary>
            public long UpdateTimeUs;
            /// <summary>
            /// Varint field 11; any positive value marks the entry read, and MergeEntry copies it
            /// over when the preferred entry has 0.
            /// </summary>
            public long FirstReadTimeUs;
            /// <summary>
            /// Varint field 6 through ParseStatus, or for partial entries the byte found by
            /// FindNearbyStatus.
            /// </summary>
            public ReadingListStatus Status;
        }

        /// <summary>
        /// A history row reduced to what title matching needs; NormalizedTitle is
        /// NormalizeLookupText of Title and is the dedup key in LoadHistoryLookupItems.
        /// </summary>
        private sealed class HistoryLookupItem
        {
            public string Url;
            public string Title;
            public string NormalizedTitle;
        }

        /// <summary>
        /// Values 0, 1 and 2 equal the wire values that ParseStatus maps; Unknown covers any other
        /// value and ranks lowest in GetStateRank.
        /// </summary>
        private enum ReadingListStatus
        {
            Unknown = -1,
            Unread = 0,
            Read = 1,
            Unseen = 2
        }

        /// <summary>
        /// ASCII key prefix searched for in the raw sync file bytes; the printable text right after
        /// it is read by ReadKeyUrl as the key's URL.
        /// </summary>
        private static readonly byte[] ReadingListKeyBytes = Encoding.ASCII.GetBytes("reading_list-dt-");

        /// <summary>
        /// Manager whose SourcePath locates the profile files and whose Bookmarks list receives
        /// every record built here.
        /// </summary>
        private readonly ChromeBookmarksManager owner;
        /// <summary>
        /// Last id handed out; AddRecord pre-increments it, so ids start at 1 and 0 is never a
        /// record id, which is why the parentId 0 given to roots and the reading-list group refers
        /// to no record.
        /// </summary>
        private int nextId;

        public LoadChromeBookmarksTask(ChromeBookmarksManager owner, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns true on every path here, including a missing bookmarks file or a missing roots
        /// object, which add no records; malformed JSON makes JObject.Parse throw, and that
        /// exception is not caught in this method.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            string bookmarksPath = ChromePathHelper.ResolveBookmarksPath(owner.SourcePath);
            Loger.WriteLine("LoadChromeBookmarksTask start. SourcePath=" + owner.SourcePath + ", BookmarksPath=" + bookmarksPath, LogLevel.Debug);
            if (string.IsNullOrEmpty(bookmarksPath) || !File.Exists(bookmarksPath))
            {
                Loger.WriteLine("LoadChromeBookmarksTask end. Result=True, Reason=BookmarksNotFound, SourcePath=" + owner.SourcePath, LogLevel.Debug);
                return true;
            }

            // If roots is missing or not an object, the reading list is not loaded either, because
            // this early return comes before LoadReadingList.
            JObject roots = JObject.Parse(File.ReadAllText(bookmarksPath))["roots"] as JObject;
            if (roots == null)
            {
                Loger.WriteLine("LoadChromeBookmarksTask end. Result=True, Reason=BookmarkRootsMissing, BookmarksPath=" + bookmarksPath, LogLevel.Debug);
                return true;
            }

            // Reset before the first AddRecord so this run's ids start at 1 and the ids returned
            // as parents stay consistent.
            nextId = 0;
            // Call order fixes id order: bookmark bar subtree, then other, then synced, then the
            // reading-list group and its items; only bookmark_bar gets a special type, the other
            // two roots are preset with None.
            LoadRoot(roots, "bookmark_bar", BookmarkSpecialType.BookmarkBar);
            LoadRoot(roots, "other", BookmarkSpecialType.None);
            LoadRoot(roots, "synced", BookmarkSpecialType.None);
            LoadReadingList(bookmarksPath);

            Loger.WriteLine("LoadChromeBookmarksTask end. Result=True, ItemCount=" + owner.Bookmarks.Count + ", SourcePath=" + owner.SourcePath + ", BookmarksPath=" + bookmarksPath, LogLevel.Debug);
            return true;
        }

        /// <summary>
        /// Works only when the folder Sync Data/LevelDB exists beside the bookmarks file; it adds
        /// nothing when that folder is absent or no entry survives decoding, so an empty reading
        /// list never creates a group record.
        /// </summary>
        private void LoadReadingList(string bookmarksPath)
        {
            string profilePath = Path.GetDirectoryName(bookmarksPath);
            if (string.IsNullOrEmpty(profilePath))
            {
                return;
            }

            string syncDataPath = Path.Combine(Path.Combine(profilePath, "Sync Data"), "LevelDB");
            if (!Directory.Exists(syncDataPath))
            {
                return;
            }

            // The history path is resolved separately; a null, empty or missing path only makes
            // ReadReadingListEntries skip the history step.
            string historyPath = ChromePathHelper.ResolveHistoryPath(owner.SourcePath);
            List<ChromeReadingListEntry> entries = ReadReadingListEntries(syncDataPath, historyPath);
            if (entries.Count == 0)
            {
                return;
            }

            // The group sits at parent 0, position 3, with childrenCount taken from the entry
            // count before any item is added; its returned id becomes the parent of every item
            // below.
            int groupId = AddRecord("Reading List", string.Empty, 0, 3, entries.Count, BookmarkType.Dirent, BookmarkKind.Preset, BookmarkSpecialType.ReadingList, false);
            // Item positions follow the sorted order, newest update first: entries with times 300,
            // 200 and 0 get positions 0, 1 and 2.
            for (int i = 0; i < entries.Count; i++)
            {
                ChromeReadingListEntry entry = entries[i];
                AddRecord(
                    entry.Title,
                    entry.Url,
                    groupId,
                    i,
                    0,
                    BookmarkType.ReadingListItem,
                    BookmarkKind.System,
                    BookmarkSpecialType.None,
                    entry.Read);
            }
        }

        /// <summary>
        /// Collects entries from every .log and .ldb file in the folder, keyed case-insensitively
        /// by URL. Fully decoded entries are merged while scanning; partial ones wait in
        /// pendingEntries because their URL may only become known after the history lookup, and are
        /// folded in afterwards.
        /// </summary>
        private static List<ChromeReadingListEntry> ReadReadingListEntries(string syncDataPath, string historyPath)
        {
            Dictionary<string, ChromeReadingListEntry> entryMap = new Dictionary<string, ChromeReadingListEntry>(StringComparer.OrdinalIgnoreCase);
            List<ChromeReadingListEntry> pendingEntries = new List<ChromeReadingListEntry>();
            // Sorting by name makes the scan order repeatable, and with it which of two equally
            // ranked duplicates MergeEntry keeps, since the first one seen wins ties.
            string[] files = Directory.GetFiles(syncDataPath, "*", SearchOption.TopDirectoryOnly);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < files.Length; i++)
            {
                string extension = Path.GetExtension(files[i]);
                if (!string.Equals(extension, ".log", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(extension, ".ldb", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A file that cannot be read yields null and is skipped, so one failing file does
                // not stop the scan.
                byte[] content = ReadFileBytes(files[i]);
                if (content == null || content.Length == 0)
                {
                    continue;
                }

                MergeReadingListEntries(content, entryMap, pendingEntries);
            }

            // Runs before the merge below so pending entries can gain a URL; any still lacking one
            // afterwards is dropped.
            ResolveEntriesFromHistory(pendingEntries, historyPath);

            for (int i = 0; i < pendingEntries.Count; i++)
            {
                ChromeReadingListEntry pending = pendingEntries[i];
                if (pending == null || string.IsNullOrEmpty(pending.Url))
                {
                    continue;
                }

                ChromeReadingListEntry current;
                // A pending entry's UpdateTimeUs is 0, so it is preferred only over an entry with
                // time 0 and a lower status rank; otherwise it just supplies a missing title,
                // first-read time or Read status.
                if (entryMap.TryGetValue(pending.Url, out current))
                {
                    entryMap[pending.Url] = MergeEntry(current, pending);
                    continue;
                }

                entryMap[pending.Url] = pending;
            }

            List<ChromeReadingListEntry> result = new List<ChromeReadingListEntry>(entryMap.Values);
            result.Sort(CompareReadingListEntries);
            return result;
        }

        /// <summary>
        /// Returns null instead of throwing for any read failure; the caller treats null like an
        /// empty file.
        /// </summary>
        private static byte[] ReadFileBytes(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Visits each occurrence of the key prefix in order. For each it looks for a full encoded
        /// record within 640 bytes either side; a found record is merged into entryMap by URL,
        /// otherwise a partial entry built from nearby text goes to pendingEntries. A hit that
        /// yields neither a record nor a title or valid URL adds nothing.
        /// </summary>
        private static void MergeReadingListEntries(byte[] content, Dictionary<string, ChromeReadingListEntry> entryMap, List<ChromeReadingListEntry> pendingEntries)
        {
            int offset = 0;
            while (offset < content.Length)
            {
                int keyIndex = IndexOf(content, ReadingListKeyBytes, offset);
                if (keyIndex < 0)
                {
                    break;
                }

                string keyUrl = ReadKeyUrl(content, keyIndex + ReadingListKeyBytes.Length);
                int startIndex = FindProtoStart(content, keyIndex, keyUrl, 640, 640);
                // FindProtoStart returns -1 when nothing matched; a start at byte 0 also takes the
                // partial path because only a positive start counts.
                if (startIndex > 0)
                {
                    ChromeReadingListEntry entry = ParseReadingListEntry(content, startIndex);
                    if (entry != null && !string.IsNullOrEmpty(entry.Url))
                    {
                        ChromeReadingListEntry current;
                        if (entryMap.TryGetValue(entry.Url, out current))
                        {
                            entryMap[entry.Url] = MergeEntry(current, entry);
                        }
                        else
                        {
                            entryMap[entry.Url] = entry;
                        }
                    }
                }
                else
                {
                    ChromeReadingListEntry fallback = ParsePartialReadingListEntry(content, keyIndex, keyUrl);
                    if (fallback != null)
                    {
                        pendingEntries.Add(fallback);
                    }
                }

                // Resumes just past the prefix, not past the decoded record, so a record near two
                // keys may be decoded twice; the second copy merges with the first by URL.
                offset = keyIndex + ReadingListKeyBytes.Length;
            }
        }

        private static string ReadKeyUrl(byte[] content, int startIndex)
        {
            if (content == null || startIndex < 0 || startIndex >= content.Length)
            {
                return string.Empty;
            }

            int end = startIndex;
            while (end < content.Length)
            {
                byte current = content[end];
                if (current < 32 || current > 126)
                {
                    break;
                }

                end++;
            }

            if (end <= startIndex)
            {
                return string.Empty;
            }

            return Encoding.ASCII.GetString(content, startIndex, end - startIndex);
        }

        /// <summary>
        /// Prefers the entry with the later UpdateTimeUs, or on equal times the higher status rank;
        /// on a full tie current is kept. The preferred object is changed in place: it takes a
        /// missing title and first-read time from the other, then Read is recomputed. Example:
        /// current time 100 Unread, candidate time 100 Read; candidate wins on rank 2 over 1 and is
        /// returned.
        /// </summary>
        private static ChromeReadingListEntry MergeEntry(ChromeReadingListEntry current, ChromeReadingListEntry candidate)
        {
            if (current == null)
            {
                return candidate;
            }

            if (candidate == null)
            {
                return current;
            }

            ChromeReadingListEntry preferred = current;
            ChromeReadingListEntry secondary = candidate;
            if (candidate.UpdateTimeUs > current.UpdateTimeUs)
            {
                preferred = candidate;
                secondary = current;
            }
            else if (candidate.UpdateTimeUs == current.UpdateTimeUs && GetStateRank(candidate.Status) > GetStateRank(current.Status))
            {
                preferred = candidate;
                secondary = current;
            }

            if (string.IsNullOrEmpty(preferred.Title) && !string.IsNullOrEmpty(secondary.Title))
            {
                preferred.Title = secondary.Title;
            }
            if (preferred.FirstReadTimeUs == 0 && secondary.FirstReadTimeUs > 0)
            {
                preferred.FirstReadTimeUs = secondary.FirstReadTimeUs;
            }
            // Read is sticky across copies: once any copy says Read, the merged entry does too,
            // even if the preferred copy said Unread.
            if (preferred.Status != ReadingListStatus.Read && secondary.Status == ReadingListStatus.Read)
            {
                preferred.Status = secondary.Status;
            }

            preferred.Read = preferred.Status == ReadingListStatus.Read || preferred.FirstReadTimeUs > 0;
            return preferred;
        }

        /// <summary>
        /// Fallback for a key with no decodable record nearby. The URL is kept only if it passes
        /// IsResolvedUrl, the title is the best text run within 900 bytes from the key, and status
        /// comes from FindNearbyStatus within 640 bytes either side. Returns null when neither
        /// title nor URL was found; both time fields stay 0.
        /// </summary>
        private static ChromeReadingListEntry ParsePartialReadingListEntry(byte[] content, int keyIndex, string keyUrl)
        {
            ChromeReadingListEntry entry = new ChromeReadingListEntry();
            entry.Url = IsResolvedUrl(keyUrl) ? keyUrl : string.Empty;

            entry.Title = ExtractReadableTitle(content, keyIndex, 900);
            entry.Status = FindNearbyStatus(content, keyIndex, 640);
            entry.Read = entry.Status == ReadingListStatus.Read;
            if (string.IsNullOrEmpty(entry.Title) && string.IsNullOrEmpty(entry.Url))
            {
                return null;
            }

            return entry;
        }

        /// <summary>
        /// Orders newest UpdateTimeUs first, then higher status rank (Read, Unread, Unseen,
        /// Unknown), then title ascending ignoring case; e.g. of two entries with time 50, the Read
        /// one precedes the Unseen one.
        /// </summary>
        private static int CompareReadingListEntries(ChromeReadingListEntry left, ChromeReadingListEntry right)
        {
            int updateTimeCompare = right.UpdateTimeUs.CompareTo(left.UpdateTimeUs);
            if (updateTimeCompare != 0)
            {
                return updateTimeCompare;
            }

            int statusCompare = GetStateRank(right.Status).CompareTo(GetStateRank(left.Status));
            if (statusCompare != 0)
            {
                return statusCompare;
            }

            return string.Compare(left.Title, right.Title, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ranks for tie-breaking in MergeEntry and in sorting: Read 2, Unread 1, Unseen 0,
        /// anything else -1.
        /// </summary>
        private static int GetStateRank(ReadingListStatus status)
        {
            switch (status)
            {
                case ReadingListStatus.Read:
                    return 2;
                case ReadingListStatus.Unread:
                    return 1;
                case ReadingListStatus.Unseen:
                    return 0;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// For each entry with a non-empty normalized title, takes the first history row, most
        /// recently visited first, whose normalized title equals, contains or is contained in the
        /// entry's, or whose URL is a prefix of the entry's or the reverse. The entry then gets
        /// that row's URL, and its title too if the row's title is longer. Unmatched entries are
        /// left as they are.
        /// </summary>
        private static void ResolveEntriesFromHistory(List<ChromeReadingListEntry> entries, string historyPath)
        {
            if (entries == null || entries.Count == 0 || string.IsNullOrEmpty(historyPath) || !File.Exists(historyPath))
            {
                return;
            }

            List<HistoryLookupItem> historyItems = LoadHistoryLookupItems(historyPath);
            if (historyItems.Count == 0)
            {
                return;
            }

            for (int i = 0; i < entries.Count; i++)
            {
                ChromeReadingListEntry entry = entries[i];
                if (entry == null || string.IsNullOrEmpty(entry.Title))
                {
                    continue;
                }

                // Matching ignores case, whitespace and control characters, e.g. 'My  Page' and
                // 'my page' both become 'mypage'.
                string normalizedTitle = NormalizeLookupText(entry.Title);
                if (string.IsNullOrEmpty(normalizedTitle))
                {
                    continue;
                }

                HistoryLookupItem matched = null;
                for (int j = 0; j < historyItems.Count; j++)
                {
                    HistoryLookupItem candidate = historyItems[j];
                    string candidateTitle = candidate.NormalizedTitle;
                    if (string.IsNullOrEmpty(candidateTitle))
                    {
                        continue;
                    }

                    // Containment is checked both ways, so a short title such as 'news' matches
                    // the most recently visited row whose title contains it.
                    if (string.Equals(normalizedTitle, candidateTitle, StringComparison.Ordinal)
                        || candidateTitle.IndexOf(normalizedTitle) >= 0
                        || normalizedTitle.IndexOf(candidateTitle) >= 0
                        || IsUrlPrefixMatch(entry.Url, candidate.Url))
                    {
                        matched = candidate;
                        break;
                    }
                }

                if (matched == null)
                {
                    continue;
                }

                // The URL is replaced even when the entry already had one, since the match may
                // have come from the title alone.
                entry.Url = matched.Url;
                if (string.IsNullOrEmpty(entry.Title) || matched.Title.Length > entry.Title.Length)
                {
                    entry.Title = matched.Title;
                }
            }
        }

        /// <summary>
        /// Reads non-empty url and title pairs from the urls table, most recently visited first,
        /// keeping only the first row for each normalized title. A missing urls table returns an
        /// empty list, and any exception ends reading and returns the rows gathered so far.
        /// </summary>
        private static List<HistoryLookupItem> LoadHistoryLookupItems(string historyPath)
        {
            List<HistoryLookupItem> result = new List<HistoryLookupItem>();
            try
            {
                using (SqliteHelper sqliteHelper = new SqliteHelper(
                    historyPath,
                    SQLiteDateFormats.UnixEpoch,
                    System.DateTimeKind.Utc,
                    SQLiteJournalModeEnum.Wal,
                    SQLiteConnectionFlags.Default))
                {
                    if (!sqliteHelper.TableExists("urls"))
                    {
                        return result;
                    }

                    // The ORDER BY puts the most recent visits first, so the dedup below keeps the
                    // newest row per title; a NULL last_visit_time counts as 0 and sorts last.
                    using (SQLiteDataReader reader = sqliteHelper.ExecuteReader(@"SELECT IFNULL(url, ''), IFNULL(title, '')
FROM urls
WHERE LENGTH(IFNULL(url, '')) > 0 AND LENGTH(IFNULL(title, '')) > 0
ORDER BY CAST(IFNULL(last_visit_time, 0) AS INTEGER) DESC", new SQLiteParameter[0]))
                    {
                        // Used as a set: only the keys, the normalized titles already taken, are
                        // ever checked.
                        Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.Ordinal);
                        while (reader.Read())
                        {
                            string url = reader.IsDBNull(0) ? string.Empty : reader.GetValue(0).ToString();
                            string title = reader.IsDBNull(1) ? string.Empty : reader.GetValue(1).ToString();
                            string normalizedTitle = NormalizeLookupText(title);
                            if (string.IsNullOrEmpty(url)
                                || string.IsNullOrEmpty(normalizedTitle)
                                || seen.ContainsKey(normalizedTitle))
                            {
                                continue;
                            }

                            HistoryLookupItem item = new HistoryLookupItem();
                            item.Url = url;
                            item.Title = title;
                            item.NormalizedTitle = normalizedTitle;
                            result.Add(item);
                            seen[normalizedTitle] = 0;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        private static bool IsResolvedUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (url.EndsWith("%", StringComparison.Ordinal))
            {
                return false;
            }

            if (url.IndexOf(' ') >= 0)
            {
                return false;
            }

            return HasValidPercentEncoding(url);
        }

        /// <summary>
        /// Walks the string and, at each '%', requires two hex digits and then jumps past them;
        /// empty input is false, and a string without '%' is true.
        /// </summary>
        private static bool HasValidPercentEncoding(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            for (int i = 0; i < url.Length; i++)
            {
                if (url[i] != '%')
                {
                    continue;
                }

                // A '%' in either of the last two positions cannot have two characters after it.
                if (i + 2 >= url.Length)
                {
                    return false;
                }

                if (!IsHexDigit(url[i + 1]) || !IsHexDigit(url[i + 2]))
                {
                    return false;
                }

                i += 2;
            }

            return true;
        }

        private static bool IsHexDigit(char value)
        {
            return (value >= '0' && value <= '9')
                || (value >= 'a' && value <= 'f')
                || (value >= 'A' && value <= 'F');
        }

        /// <summary>
        /// Scans from distance bytes before to distance bytes after centerIndex for the earliest
        /// position matching a fixed byte pattern at offsets 0, 2, 3 and 4, and passes the byte at
        /// offset 1 to ParseStatus. The end is capped at Length - 6 so every compared offset stays
        /// in range; with fewer than 6 bytes no position is checked and Unknown is returned.
        /// </summary>
        private static ReadingListStatus FindNearbyStatus(byte[] content, int centerIndex, int distance)
        {
            int start = centerIndex - distance;
            if (start < 0)
            {
                start = 0;
            }

            int end = centerIndex + distance;
            if (end > content.Length - 6)
            {
                end = content.Length - 6;
            }

            for (int i = start; i <= end; i++)
            {
                if (content[i] != 0x30 || content[i + 2] != 0x38 || content[i + 4] != 0x48 || content[i + 3] != 0x00)
                {
                    continue;
                }

                return ParseStatus(content[i + 1]);
            }

            return ReadingListStatus.Unknown;
        }

        /// <summary>
        /// Decodes up to maxLength bytes from startIndex as UTF-8 and finds runs of at least 8
        /// characters drawn from CJK ideographs, ASCII letters and digits, whitespace and common
        /// ASCII and full-width punctuation. Runs containing 'http', 'reading_list',
        /// 'saved_tab_group' or '%' are skipped; the rest are trimmed at both ends and the one with
        /// the most ideographs wins, ties going to the longer. Returns empty if nothing qualifies.
        /// </summary>
        private static string ExtractReadableTitle(byte[] content, int startIndex, int maxLength)
        {
            if (content == null || startIndex < 0 || startIndex >= content.Length)
            {
                return string.Empty;
            }

            int length = maxLength;
            if (startIndex + length > content.Length)
            {
                length = content.Length - startIndex;
            }
            if (length <= 0)
            {
                return string.Empty;
            }

            // Starting at an arbitrary byte may split a multi-byte character; the resulting
            // replacement characters are outside the allowed set, so they only break runs.
            string text = DecodeUtf8(content, startIndex, length);
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(
                text,
                @"[\u4e00-\u9fffA-Za-z0-9\s！!？?，,。:：;；“”""'‘’·$\-()|]{8,}");
            string best = string.Empty;
            int bestCjkCount = -1;
            for (int i = 0; i < matches.Count; i++)
            {
                string value = NormalizeTitle(matches[i].Value);
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                string lower = value.ToLowerInvariant();
                // Lower-casing first makes these checks case-insensitive, so key text and URLs
                // near the key are not picked as titles.
                if (lower.IndexOf("http") >= 0 || lower.IndexOf("reading_list") >= 0 || lower.IndexOf("saved_tab_group") >= 0)
                {
                    continue;
                }

                if (value.IndexOf('%') >= 0)
                {
                    continue;
                }

                // Trimming happens before counting, so a run like 'abc 新闻标题 xyz' is judged as
                // '新闻标题'.
                value = TrimAfterLastCjk(value);
                value = TrimLeadingNoise(value);
                int cjkCount = CountCjkCharacters(value);
                // bestCjkCount starts at -1 so the first surviving run is taken even with no
                // ideographs; a later run replaces it only with more ideographs or, at an equal
                // count, more characters.
                if (bestCjkCount < 0 || cjkCount > bestCjkCount || (cjkCount == bestCjkCount && value.Length > best.Length))
                {
                    best = value;
                    bestCjkCount = cjkCount;
                }
            }

            return best;
        }

        private static int CountCjkCharacters(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            int count = 0;
            for (int i = 0; i < value.Length; i++)
            {
                if (IsCjk(value[i]))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// With no ideographs it only trims whitespace; otherwise it drops every character before
        /// the first ideograph or digit, e.g. 'ab: 标题' becomes '标题' and 'x 12 标题' becomes '12 标题'.
        /// </summary>
        private static string TrimLeadingNoise(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (CountCjkCharacters(value) == 0)
            {
                return value.Trim();
            }

            int index = 0;
            while (index < value.Length)
            {
                char ch = value[index];
                if (IsCjk(ch) || char.IsDigit(ch))
                {
                    break;
                }

                index++;
            }

            return index > 0 ? value.Substring(index).Trim() : value.Trim();
        }

        private static bool IsUrlPrefixMatch(string left, string right)
        {
            if (string.IsNullOrEmpty(left) || string.IsNullOrEmpty(right))
            {
                return false;
            }

            return left.StartsWith(right, StringComparison.OrdinalIgnoreCase)
                || right.StartsWith(left, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Cuts the string after the last character that is an ideograph, digit, space or one of
        /// the listed punctuation marks, then trims; ASCII letters are not in that set. Example:
        /// '标题 abc' keeps up to the space and returns '标题', and 'Hello World' returns 'Hello'. With
        /// no such character the value comes back untouched.
        /// </summary>
        private static string TrimAfterLastCjk(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            int lastCjk = -1;
            for (int i = 0; i < value.Length; i++)
            {
                char current = value[i];
                if (IsCjk(current)
                    || char.IsDigit(current)
                    || current == ' '
                    || current == '！'
                    || current == '!'
                    || current == '？'
                    || current == '?'
                    || current == '，'
                    || current == ','
                    || current == '。'
                    || current == ':'
                    || current == '：'
                    || current == ';'
                    || current == '；'
                    || current == '“'
                    || current == '”'
                    || current == '\''
                    || current == '‘'
                    || current == '’'
                    || current == '·'
                    || current == '$'
                    || current == '-'
                    || current == '('
                    || current == ')')
                {
                    lastCjk = i;
                }
            }

            return lastCjk >= 0 ? value.Substring(0, lastCjk + 1).Trim() : value;
        }

        /// <summary>
        /// Tests only the CJK Unified Ideographs block U+4E00 to U+9FFF; extension blocks and other
        /// scripts count as non-CJK.
        /// </summary>
        private static bool IsCjk(char ch)
        {
            return ch >= '\u4e00' && ch <= '\u9fff';
        }

        /// <summary>
        /// Removes every control and whitespace character and lower-cases the rest invariantly,
        /// e.g. 'Foo Bar\n' becomes 'foobar'; used on both sides of history matching and as the
        /// dedup key.
        /// </summary>
        private static string NormalizeLookupText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (char.IsControl(ch) || char.IsWhiteSpace(ch))
                {
                    continue;
                }

                builder.Append(char.ToLowerInvariant(ch));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Decodes a protobuf-style record from startIndex: each tag is a varint whose high bits
        /// give the field number and low three bits the wire type. Varint fields 5, 6 and 11 and
        /// length-delimited fields 1, 2 and 3 are kept, fixed 64- and 32-bit fields are skipped,
        /// and any other wire type or a truncated value returns null. At most 32 fields are read.
        /// </summary>
        private static ChromeReadingListEntry ParseReadingListEntry(byte[] content, int startIndex)
        {
            int offset = startIndex;
            ChromeReadingListEntry entry = new ChromeReadingListEntry();
            int fieldCount = 0;
            while (offset < content.Length && fieldCount < 32)
            {
                ulong tag;
                if (!TryReadVarint(content, ref offset, out tag))
                {
                    break;
                }

                // Example: tag byte 0x1a gives field 3 (0x1a >> 3) and wire type 2 (0x1a & 7),
                // which is the URL text.
                int fieldNumber = (int)(tag >> 3);
                int wireType = (int)(tag & 7);
                fieldCount++;

                switch (wireType)
                {
                    case 0:
                    {
                        ulong value;
                        if (!TryReadVarint(content, ref offset, out value))
                        {
                            return null;
                        }

                        switch (fieldNumber)
                        {
                            case 5:
                                entry.UpdateTimeUs = ToLong(value);
                                break;
                            case 6:
                                entry.Status = ParseStatus(value);
                                break;
                            case 11:
                                entry.FirstReadTimeUs = ToLong(value);
                                break;
                        }

                        break;
                    }
                    case 2:
                    {
                        ulong size;
                        if (!TryReadVarint(content, ref offset, out size))
                        {
                            return null;
                        }

                        // The length must fit in the remaining bytes, which also keeps the cast to
                        // int below within range.
                        if ((ulong)(content.Length - offset) < size)
                        {
                            return null;
                        }

                        int textLength = (int)size;
                        // Every length-delimited field is decoded, including ones not kept, and
                        // its bytes are then skipped by textLength.
                        string text = DecodeUtf8(content, offset, textLength);
                        switch (fieldNumber)
                        {
                            case 1:
                                entry.EntryId = text;
                                break;
                            case 2:
                                entry.Title = NormalizeTitle(text);
                                break;
                            case 3:
                                entry.Url = text;
                                break;
                        }

                        offset += textLength;
                        break;
                    }
                    case 1:
                        if (offset + 8 > content.Length)
                        {
                            return null;
                        }
                        offset += 8;
                        break;
                    case 5:
                        if (offset + 4 > content.Length)
                        {
                            return null;
                        }
                        offset += 4;
                        break;
                    default:
                        return null;
                }

                // Stops early once id, URL and a positive update time are known and at least 10
                // fields were read; otherwise reading continues to 32 fields, a bad tag or the end
                // of content.
                if (!string.IsNullOrEmpty(entry.EntryId)
                    && !string.IsNullOrEmpty(entry.Url)
                    && entry.UpdateTimeUs > 0
                    && fieldCount >= 10)
                {
                    break;
                }
            }

            // A tag-read failure only breaks the loop, so a record cut short after its URL is
            // still returned.
            if (string.IsNullOrEmpty(entry.Url))
            {
                return null;
            }

            if (!string.IsNullOrEmpty(entry.EntryId) && !string.Equals(entry.EntryId, entry.Url, StringComparison.Ordinal))
            {
                return null;
            }

            entry.Read = entry.Status == ReadingListStatus.Read || entry.FirstReadTimeUs > 0;
            return entry;
        }

        /// <summary>
        /// Maps wire values 0, 1 and 2 to Unread, Read and Unseen; every other value, including any
        /// other byte from FindNearbyStatus, becomes Unknown.
        /// </summary>
        private static ReadingListStatus ParseStatus(ulong value)
        {
            switch (value)
            {
                case 0:
                    return ReadingListStatus.Unread;
                case 1:
                    return ReadingListStatus.Read;
                case 2:
                    return ReadingListStatus.Unseen;
                default:
                    return ReadingListStatus.Unknown;
            }
        }

        private static int FindProtoStart(byte[] content, int keyIndex, string keyUrl, int backwardDistance, int forwardDistance)
        {
            if (content == null || keyIndex < 0 || keyIndex >= content.Length)
            {
                return -1;
            }

            int start = keyIndex - backwardDistance;
            if (start < 0)
            {
                start = 0;
            }

            int end = keyIndex + forwardDistance;
            if (end > content.Length)
            {
                end = content.Length;
            }

            int bestStart = -1;
            int bestScore = int.MaxValue;
            // Each passing candidate triggers a full decode, so cost grows with the number of 0x0a
            // bytes in the window.
            for (int i = start; i < end; i++)
            {
                if (content[i] != 0x0a)
                {
                    continue;
                }

                int offset = i + 1;
                ulong size;
                // The length must fit in the remaining bytes before HasHttpPrefix reads the
                // payload.
                if (!TryReadVarint(content, ref offset, out size) || (ulong)(content.Length - offset) < size)
                {
                    continue;
                }

                if (!HasHttpPrefix(content, offset, (int)size))
                {
                    continue;
                }

                ChromeReadingListEntry entry = ParseReadingListEntry(content, i);
                if (entry == null || string.IsNullOrEmpty(entry.Url))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(keyUrl) && !string.Equals(entry.Url, keyUrl, StringComparison.Ordinal))
                {
                    continue;
                }

                int score = Math.Abs(keyIndex - i);
                if (score < bestScore)
                {
                    bestScore = score;
                    bestStart = i;
                }
            }

            return bestStart;
        }

        private static bool HasHttpPrefix(byte[] content, int offset, int length)
        {
            if (length < 8)
            {
                return false;
            }

            return MatchAscii(content, offset, "http://") || MatchAscii(content, offset, "https://");
        }

        /// <summary>
        /// Compares the low byte of each char with content; returns false if the text would run
        /// past the end.
        /// </summary>
        private static bool MatchAscii(byte[] content, int offset, string value)
        {
            if (string.IsNullOrEmpty(value) || offset + value.Length > content.Length)
            {
                return false;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (content[offset + i] != (byte)value[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Byte-by-byte search from startIndex; when value is longer than the rest of content, last
        /// falls below startIndex, the loop does not run and -1 is returned.
        /// </summary>
        private static int IndexOf(byte[] content, byte[] value, int startIndex)
        {
            if (content == null || value == null || value.Length == 0 || startIndex >= content.Length)
            {
                return -1;
            }

            int last = content.Length - value.Length;
            for (int i = startIndex; i <= last; i++)
            {
                bool matched = true;
                for (int j = 0; j < value.Length; j++)
                {
                    if (content[i + j] != value[j])
                    {
                        matched = false;
                        break;
                    }
                }

                if (matched)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Decodes a little-endian base-128 varint, seven bits per byte with the low group first,
        /// ending at a byte without the 0x80 bit; e.g. 0xAC 0x02 gives 0x2C + (0x02 &lt;&lt; 7) =
        /// 300. Returns false if content ends first or after 10 bytes that all carry the
        /// continuation bit; offset has moved past the consumed bytes either way.
        /// </summary>
        private static bool TryReadVarint(byte[] content, ref int offset, out ulong value)
        {
            value = 0;
            for (int shift = 0; offset < content.Length && shift <= 63; shift += 7)
            {
                byte current = content[offset++];
                value |= ((ulong)(current & 0x7f)) << shift;
                if ((current & 0x80) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns empty on any exception rather than propagating it; invalid byte sequences do not
        /// throw with the default UTF8 encoding but decode to replacement characters.
        /// </summary>
        private static string DecodeUtf8(byte[] content, int offset, int length)
        {
            try
            {
                return Encoding.UTF8.GetString(content, offset, length);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Values above long.MaxValue clamp to long.MaxValue instead of wrapping negative, so the
        /// time fields are never negative.
        /// </summary>
        private static long ToLong(ulong value)
        {
            return value <= long.MaxValue ? unchecked((long)value) : long.MaxValue;
        }

        /// <summary>
        /// Collapses each run of control and whitespace characters into one space and trims the
        /// ends, e.g. 'A\t\n  B ' becomes 'A B'; used on decoded titles, title candidates and every
        /// record title in AddRecord.
        /// </summary>
        private static string NormalizeTitle(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            bool lastWhitespace = false;
            for (int i = 0; i < value.Length; i++)
            {
                char current = value[i];
                if (char.IsControl(current))
                {
                    if (!lastWhitespace)
                    {
                        builder.Append(' ');
                        lastWhitespace = true;
                    }
                    continue;
                }

                if (char.IsWhiteSpace(current))
                {
                    if (!lastWhitespace)
                    {
                        builder.Append(' ');
                        lastWhitespace = true;
                    }

                    continue;
                }

                builder.Append(current);
                lastWhitespace = false;
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Counts the children array when one is present; a token without one gives 0.
        /// </summary>
        private static int ReadChildrenCount(JToken token)
        {
            if (token["children"] is JArray children)
            {
                return children.Count;
            }

            return 0;
        }

        /// <summary>
        /// A missing key gives an empty string; any other value is turned into text by
        /// JToken.ToString.
        /// </summary>
        private static string ReadString(JToken token, string key)
        {
            return token[key]?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Adds the named root as a preset record at parent 0, position 0, then its children at
        /// positions 0, 1, 2 and so on; a root that is absent or has an empty children array adds
        /// no record, not even the root itself.
        /// </summary>
        private void LoadRoot(JObject roots, string name, BookmarkSpecialType specialType)
        {
            JToken rootToken = roots[name];
            if (rootToken == null)
            {
                return;
            }

            JArray children = rootToken["children"] as JArray;
            if (children == null || children.Count == 0)
            {
                return;
            }

            int rootParentId = AddNode(rootToken, 0, 0, true, specialType);
            for (int i = 0; i < children.Count; i++)
            {
                LoadNode(children[i], rootParentId, i);
            }
        }

        /// <summary>
        /// Adds the node, then recurses into its children only when type is 'folder', ignoring
        /// case. This pre-order walk gives a parent its id before any child, so every parentId
        /// points to a record already added; position is the index within the parent's children
        /// array.
        /// </summary>
        private void LoadNode(JToken token, int parentId, int position)
        {
            if (token == null)
            {
                return;
            }

            int id = AddNode(token, parentId, position, false, BookmarkSpecialType.None);
            if (!string.Equals(ReadString(token, "type"), "folder", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            JArray children = token["children"] as JArray;
            if (children == null)
            {
                return;
            }

            for (int i = 0; i < children.Count; i++)
            {
                LoadNode(children[i], id, i);
            }
        }

        /// <summary>
        /// Folders become Dirent and everything else Item; only roots, passed with isPreset, are
        /// Preset and keep specialType, while all other nodes are System with None.
        /// </summary>
        private int AddNode(JToken token, int parentId, int position, bool isPreset, BookmarkSpecialType specialType)
        {
            BookmarkType type = string.Equals(ReadString(token, "type"), "folder", StringComparison.OrdinalIgnoreCase)
                ? BookmarkType.Dirent
                : BookmarkType.Item;
            BookmarkKind kind = isPreset ? BookmarkKind.Preset : BookmarkKind.System;
            BookmarkSpecialType bookmarkSpecialType = isPreset ? specialType : BookmarkSpecialType.None;

            return AddRecord(
                ReadString(token, "name"),
                ReadString(token, "url"),
                parentId,
                position,
                ReadChildrenCount(token),
                type,
                kind,
                bookmarkSpecialType,
                false);
        }

        /// <summary>
        /// Creates one record with the next id, normalizes its title and adds it to
        /// owner.Bookmarks, returning the id for use as a parent. A title that is empty after
        /// normalization falls back to the URL; if both are empty the title stays empty.
        /// </summary>
        private int AddRecord(
            string title,
            string url,
            int parentId,
            int position,
            int childrenCount,
            BookmarkType type,
            BookmarkKind kind,
            BookmarkSpecialType specialType,
            bool read)
        {
            BaseBookmarkRecord record = new BaseBookmarkRecord();
            record.id = ++nextId;
            record.parentid = parentId;
            record.position = position;
            record.title = NormalizeTitle(title);
            record.url = url;
            record.childrencount = childrenCount;
            record.type = type;
            record.kind = kind;
            record.specialtype = specialType;
            record.read = read;
            if (string.IsNullOrEmpty(record.title) && !string.IsNullOrEmpty(record.url))
            {
                record.title = record.url;
            }

            ChormeBookmark item = new ChormeBookmark(owner, record);
            owner.Bookmarks.ListAdd(item);
            item.AcceptChanges();
            return record.id;
        }
    }
}
