/*
 * Builds the owner's Google history list from several on-device artifacts: search request URLs in
 * WebView cache files, query strings in query blobs, URLs found in .hprof files, and saved-page
 * entries in raw blobs or a SQLite cache table. OnWork runs the four loaders in a fixed order.
 * Each loader scans raw bytes or decoded text for URLs, queries and timestamps, filters them, and
 * passes every survivor to AddOrMergeRecord. That method shares one dictionary across all loaders,
 * keyed by URL, or by URL plus time for precisely timed searches. Repeated hits from different
 * sources therefore merge into one record whose count, time, title, URL and saved-page details are
 * upgraded by priority and scoring rules. A running id counter, passed by reference, gives each
 * new record a distinct id starting at the owner's NextId, and each new record is appended to the
 * owner's Histories list as soon as it is created.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.AppData.Data.Google
{
    /// <summary>
    /// The only instance state is the owner. The per-run dictionaries and the id counter are locals
    /// of OnWork that are passed down to each loader, and nearly all helpers are static.
    /// </summary>
    internal class LoadGoogleHistoryTask : AsyncTask
    {
        /// <summary>
        /// Byte pattern that ExtractUrlCandidates searches for with IndexOf; the position of a
        /// match is where ReadUrl starts copying a candidate URL.
        /// </summary>
        private static readonly byte[] HttpBytes = new byte[] { 0x68, 0x74, 0x74, 0x70, 0x3a, 0x2f, 0x2f };
        /// <summary>
        /// Longer companion pattern searched alongside HttpBytes; ExtractUrlCandidates takes
        /// whichever of the two is found first from the current position.
        /// </summary>
        private static readonly byte[] HttpsBytes = new byte[] { 0x68, 0x74, 0x74, 0x70, 0x73, 0x3a, 0x2f, 0x2f };
        /// <summary>
        /// Matches text that starts with a CJK ideograph, Latin letter or digit, followed by 2 to
        /// 120 more characters from that set plus whitespace and common punctuation. Each match is
        /// therefore 3 to 121 characters long. ExtractReadableTitle scores every match found in a
        /// byte window.
        /// </summary>
        private static readonly Regex TitleRegex = new Regex("[\\u4e00-\\u9fffA-Za-z0-9][\\u4e00-\\u9fffA-Za-z0-9\\s\\-\\|:&',\\./()]{2,120}", RegexOptions.Compiled);
        private static readonly Regex GoogleSearchUrlRegex = new Regex("https?://(?:www\\.)?google(?:\\.com(?:\\.hk)?|\\.com\\.hk)/search\\?[^\\s\\x00\"'<>]{1,1500}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private readonly GoogleHistoryManager owner;

        public LoadGoogleHistoryTask(GoogleHistoryManager owner, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns true whenever the loaders finish. An unreadable file makes ReadFileBytes return
        /// null, and that file is skipped rather than failing the task.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            Loger.WriteLine("LoadGoogleHistoryTask start. SourcePath=" + owner.SourcePath);

            // Shared by every loader. It maps a record key (and, for saved pages, also a merge
            // key) to the merge state of one record. Keys compare case-insensitively, so URLs that
            // differ only in letter case collapse together.
            Dictionary<string, GoogleHistoryRecordState> historyMap = new Dictionary<string, GoogleHistoryRecordState>(StringComparer.OrdinalIgnoreCase);
            // Used as a set of normalized search URLs seen in WebView cache files.
            // LoadWebViewSearchHistory fills it and LoadQueryHistory reads it, which is why the
            // WebView loader has to run first.
            Dictionary<string, byte> webViewSearchUrls = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
            // Ids continue from the owner's NextId and are incremented through the ref parameter
            // in AddOrMergeRecord. Records from every loader thus get distinct consecutive ids, in
            // the order they are first created.
            int nextId = owner.Histories.NextId;

            // Order matters. WebView searches go first so their URLs are in webViewSearchUrls
            // before the query blobs are read. Later sources mostly merge into records that
            // already exist, and their times win only when GetVisitTimePriority ranks them higher.
            LoadWebViewSearchHistory(historyMap, webViewSearchUrls, ref nextId);
            LoadQueryHistory(historyMap, webViewSearchUrls, ref nextId);
            LoadHeapDumpHistory(historyMap, ref nextId);
            LoadSavedPageHistory(historyMap, ref nextId);

            Loger.WriteLine("LoadGoogleHistoryTask end. Result=True, ItemCount=" + owner.Histories.Count + ", SourcePath=" + owner.SourcePath);
            return true;
        }

        /// <summary>
        /// Feeds each query file resolved from SourcePath through LoadQueryBlob; it relies on
        /// webViewSearchUrls having already been filled by the WebView pass.
        /// </summary>
        private void LoadQueryHistory(
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            Dictionary<string, byte> webViewSearchUrls,
            ref int nextId)
        {
            List<string> filePaths = GoogleQuickSearchBoxPathHelper.ResolveQueryFiles(owner.SourcePath);
            for (int i = 0; i < filePaths.Count; i++)
            {
                LoadQueryBlob(filePaths[i], historyMap, webViewSearchUrls, ref nextId);
            }
        }

        /// <summary>
        /// Reads every WebView cache file resolved from SourcePath. Each search found there becomes
        /// a record, and its normalized URL is added to webViewSearchUrls.
        /// </summary>
        private void LoadWebViewSearchHistory(
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            Dictionary<string, byte> webViewSearchUrls,
            ref int nextId)
        {
            List<string> filePaths = GoogleQuickSearchBoxPathHelper.ResolveWebViewCacheFiles(owner.SourcePath);
            for (int i = 0; i < filePaths.Count; i++)
            {
                LoadWebViewSearchCacheFile(filePaths[i], historyMap, webViewSearchUrls, ref nextId);
            }
        }

        /// <summary>
        /// Pulls search queries out of one query blob and dates each one from the nearest plausible
        /// timestamp in the same bytes. Queries and timestamps are extracted independently and are
        /// linked only by offset. When no timestamp lies within 180 days of the file's write time,
        /// the write time itself is used and the record is marked imprecise.
        /// </summary>
        private void LoadQueryBlob(
            string filePath,
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            Dictionary<string, byte> webViewSearchUrls,
            ref int nextId)
        {
            // Returns before reading any bytes for the one file name that ShouldSkipQueryBlob
            // excludes.
            if (ShouldSkipQueryBlob(filePath)) return;

            byte[] content = ReadFileBytes(filePath);
            if (content == null || content.Length == 0) return;

            // The file's last write time is both the filter anchor in FindBestQueryTimestamp and
            // the visit time of last resort; it is DateTime.MinValue when the time can't be read.
            DateTime fallbackTime = SafeGetFileTime(filePath);
            List<GoogleTimestampCandidate> timestamps = ExtractTimestampCandidates(content);
            List<GoogleQueryCandidate> queries = ExtractQueryCandidates(content);

            for (int i = 0; i < queries.Count; i++)
            {
                string query = queries[i].Query;
                // Each query becomes a canonical search URL, so the same query from a WebView
                // request and from this blob produces an identical key. A query that can't be
                // escaped yields an empty string and is dropped.
                string normalizedUrl = BuildSearchUrl(query);
                if (string.IsNullOrEmpty(normalizedUrl)) continue;
                if (webViewSearchUrls != null && webViewSearchUrls.ContainsKey(normalizedUrl))
                {
                    // WebView request history can contain the same query, but its timestamp is often the
                    // submit time while COS.pb may only contain an index timestamp. Prefer WebView.
                    continue;
                }

                // Example: a query at offset 500, with candidates at offsets 480 and 530 that are
                // both within 180 days of the write time, gets the time found at 480 because it is
                // closer.
                DateTime visitTime = FindBestQueryTimestamp(timestamps, queries[i].Offset, fallbackTime);
                // A found timestamp counts as precise. GetRecordKey then gives this search its own
                // time-qualified key instead of merging it with other searches for the same query.
                bool hasPreciseVisitTime = visitTime != DateTime.MinValue;
                if (visitTime == DateTime.MinValue)
                {
                    visitTime = fallbackTime;
                }

                // No saved-page info is passed here. The QueryCache kind drives both the record
                // key and the visit-time priority of this hit.
                AddOrMergeRecord(
                    historyMap,
                    ref nextId,
                    normalizedUrl,
                    query,
                    visitTime,
                    GoogleHistorySourceKinds.QueryCache,
                    filePath,
                    null,
                    hasPreciseVisitTime);
            }
        }

        /// <summary>
        /// Extracts search requests from one WebView cache file. Each request's time comes from a
        /// timestamp parameter in its URL, or from the file's write time when no parameter parses.
        /// </summary>
        private void LoadWebViewSearchCacheFile(
            string filePath,
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            Dictionary<string, byte> webViewSearchUrls,
            ref int nextId)
        {
            byte[] content = ReadFileBytes(filePath);
            if (content == null || content.Length == 0) return;

            DateTime fallbackTime = SafeGetFileTime(filePath);
            List<GoogleSearchRequestCandidate> searches = ExtractWebViewSearchCandidates(content, fallbackTime);
            for (int i = 0; i < searches.Count; i++)
            {
                string query = searches[i].Query;
                string normalizedUrl = BuildSearchUrl(query);
                if (string.IsNullOrEmpty(normalizedUrl)) continue;

                if (webViewSearchUrls != null)
                {
                    // Added even when the record below ends up merged, so that LoadQueryHistory
                    // can skip the same query. Only the key matters here; the dictionary serves as
                    // a set.
                    webViewSearchUrls[normalizedUrl] = 0;
                }

                DateTime visitTime = searches[i].VisitTime;
                bool hasPreciseVisitTime = visitTime != DateTime.MinValue;
                if (visitTime == DateTime.MinValue)
                {
                    visitTime = fallbackTime;
                }

                AddOrMergeRecord(
                    historyMap,
                    ref nextId,
                    normalizedUrl,
                    query,
                    visitTime,
                    GoogleHistorySourceKinds.WebViewSearch,
                    filePath,
                    null,
                    hasPreciseVisitTime);
            }
        }

        /// <summary>
        /// Scans every .hprof file directly inside the resolved directory for embedded URLs. All
        /// URLs from one file share that file's write time and are marked imprecise. They never get
        /// time-qualified keys and merge by URL with any other source.
        /// </summary>
        private void LoadHeapDumpHistory(Dictionary<string, GoogleHistoryRecordState> historyMap, ref int nextId)
        {
            string dir = GoogleQuickSearchBoxPathHelper.ResolveHeapDumpDirectory(owner.SourcePath);
            // A missing or unresolved directory simply contributes no records.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;

            string[] files = Directory.GetFiles(dir, "*.hprof", SearchOption.TopDirectoryOnly);
            // Newest files come first, as ordered by CompareHeapDumpFiles. A URL first seen in the
            // dumps takes the newest dump's time. Older dumps can't replace that time, because at
            // equal priority and precision ShouldReplaceVisitTime accepts only a later time.
            Array.Sort(files, CompareHeapDumpFiles);

            for (int i = 0; i < files.Length; i++)
            {
                // A dump that can't be read is skipped without stopping the remaining files.
                byte[] content = ReadFileBytes(files[i]);
                if (content == null || content.Length == 0) continue;

                DateTime visitTime = SafeGetFileTime(files[i]);
                List<GoogleUrlCandidate> urls = ExtractUrlCandidates(content);
                for (int j = 0; j < urls.Count; j++)
                {
                    string normalizedUrl = NormalizeUrl(urls[j].Url);
                    // ShouldIncludeUrl drops static assets, infrastructure hosts and malformed
                    // values, so that only page-like URLs become records.
                    if (!ShouldIncludeUrl(normalizedUrl)) continue;

                    AddOrMergeRecord(
                        historyMap,
                        ref nextId,
                        normalizedUrl,
                        BuildTitle(normalizedUrl),
                        visitTime,
                        GoogleHistorySourceKinds.HeapDump,
                        files[i],
                        null,
                        false);
                }
            }
        }

        /// <summary>
        /// Dispatches each resolved saved-page file by extension. '.db' files are read as a SQLite
        /// cache; anything else is scanned as a raw blob of nested length-delimited messages.
        /// </summary>
        private void LoadSavedPageHistory(Dictionary<string, GoogleHistoryRecordState> historyMap, ref int nextId)
        {
            List<string> filePaths = GoogleQuickSearchBoxPathHelper.ResolveSavedPageFiles(owner.SourcePath);
            for (int i = 0; i < filePaths.Count; i++)
            {
                string filePath = filePaths[i];
                if (string.Equals(Path.GetExtension(filePath), ".db", StringComparison.OrdinalIgnoreCase))
                {
                    LoadSavedPageCacheDb(filePath, historyMap, ref nextId);
                }
                else
                {
                    LoadSavedPageBlob(filePath, historyMap, ref nextId);
                }
            }
        }

        /// <summary>
        /// Scans a raw saved-page blob. Timestamps come from walking the blob's nested message
        /// structure, and each URL takes the time of the item message whose byte range contains it.
        /// A URL outside every item gets DateTime.MinValue, because no fallback time is passed in
        /// here.
        /// </summary>
        private void LoadSavedPageBlob(string filePath, Dictionary<string, GoogleHistoryRecordState> historyMap, ref int nextId)
        {
            byte[] content = ReadFileBytes(filePath);
            if (content == null || content.Length == 0) return;

            List<GoogleTimestampCandidate> timestamps = ExtractSavedPageTimestamps(content);
            List<GoogleUrlCandidate> urls = ExtractSavedPageUrlCandidates(content);
            for (int i = 0; i < urls.Count; i++)
            {
                string normalizedUrl = NormalizeUrl(urls[i].Url);
                // Saved pages also reject favicon and static-map URLs, on top of the general URL
                // filter.
                if (!ShouldIncludeSavedPageUrl(normalizedUrl)) continue;

                GoogleSavedPageInfo savedPage = BuildSavedPageInfo(
                    filePath,
                    urls[i].Url,
                    content,
                    urls[i].Offset,
                    timestamps,
                    DateTime.MinValue);

                // Title fallback chain: first, text found near the URL in the blob. Next, a title
                // derived from the URL path (a decoded wiki title, a map place name or the last
                // path segment). Last, host plus path.
                string title = savedPage.Title;
                if (string.IsNullOrEmpty(title))
                {
                    title = BuildSavedPageFallbackTitle(normalizedUrl);
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = BuildTitle(normalizedUrl);
                }

                if (string.IsNullOrEmpty(savedPage.Title))
                {
                    savedPage.Title = title;
                }

                // Blobs pass allowUntitled as false, so a record with neither a title nor a label
                // is dropped; the database path passes true.
                if (!IsLikelySavedPageRecord(savedPage, normalizedUrl, false)) continue;

                AddOrMergeRecord(
                    historyMap,
                    ref nextId,
                    normalizedUrl,
                    title,
                    savedPage.SavedTime,
                    GoogleHistorySourceKinds.SavedPage,
                    filePath,
                    savedPage,
                    savedPage.SavedTime != DateTime.MinValue);
            }
        }

        /// <summary>
        /// Reads the valid rows of cache_table and scans both the request and the response blob of
        /// each row. Any exception is swallowed, including one from opening or querying the
        /// database. Records already added from earlier rows stay in the list.
        /// </summary>
        private void LoadSavedPageCacheDb(string dbPath, Dictionary<string, GoogleHistoryRecordState> historyMap, ref int nextId)
        {
            try
            {
                using (SqliteHelper sqlite = new SqliteHelper(dbPath))
                {
                    // A database without cache_table contributes nothing; the using block still
                    // disposes the helper.
                    if (!sqlite.TableExists("cache_table")) return;

                    // IFNULL treats a missing invalid_flag as 0, so only rows explicitly flagged
                    // with a non-zero value are skipped.
                    using (SQLiteDataReader reader = sqlite.ExecuteReader(
                        "SELECT request_data, response_data, write_ms, access_ms\r\n" +
                        "FROM cache_table\r\n" +
                        "WHERE IFNULL(invalid_flag, 0) = 0",
                        new SQLiteParameter[0]))
                    {
                        while (reader.Read())
                        {
                            byte[] request_data = ReadBytes(reader, 0);
                            byte[] response_data = ReadBytes(reader, 1);
                            long write_ms = ReadLong(reader, 2);
                            long access_ms = ReadLong(reader, 3);
                            // Access time wins over write time when it is positive. If both are 0
                            // or null, the row's fallback time becomes DateTime.MinValue.
                            DateTime visitTime = DateTimeFromUnixMs(access_ms > 0 ? access_ms : write_ms);

                            // Both blobs share the row time as fallback, which is used only when
                            // no item timestamp inside the blob covers a URL.
                            LoadSavedPageCacheBlob(request_data, dbPath, visitTime, historyMap, ref nextId);
                            LoadSavedPageCacheBlob(response_data, dbPath, visitTime, historyMap, ref nextId);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pipeline as LoadSavedPageBlob, but for one database blob. It uses the row time as
        /// fallback and passes allowUntitled as true. Untitled records are kept as long as their
        /// title or label is neither generic nor rejected by IsUsefulSavedPageTitle.
        /// </summary>
        private void LoadSavedPageCacheBlob(
            byte[] content,
            string sourcePath,
            DateTime visitTime,
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            ref int nextId)
        {
            if (content == null || content.Length == 0) return;

            List<GoogleTimestampCandidate> timestamps = ExtractSavedPageTimestamps(content);
            List<GoogleUrlCandidate> urls = ExtractSavedPageUrlCandidates(content);
            for (int i = 0; i < urls.Count; i++)
            {
                string normalizedUrl = NormalizeUrl(urls[i].Url);
                if (!ShouldIncludeSavedPageUrl(normalizedUrl)) continue;

                GoogleSavedPageInfo savedPage = BuildSavedPageInfo(
                    sourcePath,
                    urls[i].Url,
                    content,
                    urls[i].Offset,
                    timestamps,
                    visitTime);

                string title = savedPage.Title;
                if (string.IsNullOrEmpty(title))
                {
                    title = BuildSavedPageFallbackTitle(normalizedUrl);
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = BuildTitle(normalizedUrl);
                }

                if (string.IsNullOrEmpty(savedPage.Title))
                {
                    savedPage.Title = title;
                }

                if (!IsLikelySavedPageRecord(savedPage, normalizedUrl, true)) continue;

                AddOrMergeRecord(
                    historyMap,
                    ref nextId,
                    normalizedUrl,
                    title,
                    savedPage.SavedTime,
                    GoogleHistorySourceKinds.SavedPage,
                    sourcePath,
                    savedPage,
                    savedPage.SavedTime != DateTime.MinValue);
            }
        }

        /// <summary>
        /// Assembles saved-page details for a URL found at urlOffset. Title and label are both read
        /// from text around that offset. SavedTime is the first timestamp candidate whose item
        /// range contains the offset, or fallbackTime if none does.
        /// </summary>
        private GoogleSavedPageInfo BuildSavedPageInfo(
            string sourcePath,
            string url,
            byte[] content,
            int urlOffset,
            List<GoogleTimestampCandidate> timestamps,
            DateTime fallbackTime)
        {
            GoogleSavedPageInfo savedPage = new GoogleSavedPageInfo();
            savedPage.SourceFile = sourcePath;
            savedPage.AccountId = GoogleQuickSearchBoxPathHelper.GetAccountIdFromPath(sourcePath);
            savedPage.OriginalUrl = url;
            savedPage.Title = ExtractSavedPageTitle(content, urlOffset);
            // The label uses a fixed ±320-byte window. It is replaced by the title when it is
            // empty, generic, or rejected by IsUsefulSavedPageTitle, so a kept label is either
            // readable text or equal to the title.
            savedPage.Label = ExtractSavedPageLabel(content, urlOffset, 320);
            if (string.IsNullOrEmpty(savedPage.Label) || IsGenericSavedPageText(savedPage.Label) || !IsUsefulSavedPageTitle(savedPage.Label))
            {
                savedPage.Label = savedPage.Title;
            }

            savedPage.SavedTime = DateTime.MinValue;
            for (int i = 0; i < timestamps.Count; i++)
            {
                // URL offsets and item ranges come from the same byte array, so containment means
                // the URL bytes lie inside that item message. Offset is inclusive and EndOffset
                // exclusive.
                if (urlOffset >= timestamps[i].Offset && urlOffset < timestamps[i].EndOffset)
                {
                    savedPage.SavedTime = timestamps[i].Time;
                    break;
                }
            }

            if (savedPage.SavedTime == DateTime.MinValue)
            {
                savedPage.SavedTime = fallbackTime;
            }

            return savedPage;
        }

        /// <summary>
        /// Central merge point for every source. An unknown key creates a record, appends it to the
        /// owner's Histories and stores its merge state. A known key upgrades the existing record
        /// instead: visitcount grows by one per hit and source kinds accumulate as flags. Time,
        /// title and URL change only when the priority and scoring helpers prefer the new value.
        /// </summary>
        private void AddOrMergeRecord(
            Dictionary<string, GoogleHistoryRecordState> historyMap,
            ref int nextId,
            string normalizedUrl,
            string title,
            DateTime visitTime,
            GoogleHistorySourceKinds sourceKinds,
            string sourcePath,
            GoogleSavedPageInfo savedPage,
            bool hasPreciseVisitTime)
        {
            // Precise search hits get a key that includes their time, so one query searched at
            // different moments stays as separate records. Everything else is keyed on the URL
            // alone.
            string recordKey = GetRecordKey(normalizedUrl, visitTime, sourceKinds, hasPreciseVisitTime);
            // Only saved pages get a merge key (host plus simplified path, or title). It lets two
            // differently encoded URLs of the same saved page join one record.
            string mergeKey = GetSavedPageMergeKey(normalizedUrl, title, sourceKinds, savedPage);
            GoogleHistoryRecordState state;
            // The merge key is consulted only when the record key is the plain URL; time-qualified
            // search keys never merge through it.
            if (historyMap.TryGetValue(recordKey, out state)
                || (recordKey == normalizedUrl && !string.IsNullOrEmpty(mergeKey) && historyMap.TryGetValue(mergeKey, out state)))
            {
                state.Record.visitcount++;
                // Source kinds are OR-ed together, so a URL seen in both a heap dump and a saved
                // page carries both flags. Visit-time priority instead follows
                // VisitTimeSourceKinds, the kind that supplied the current time.
                state.Record.sourceKinds = state.Record.sourceKinds | sourceKinds;
                if (ShouldReplaceVisitTime(state, visitTime, hasPreciseVisitTime, sourceKinds))
                {
                    state.Record.visittime = visitTime;
                    state.HasPreciseVisitTime = hasPreciseVisitTime;
                    state.VisitTimeSourceKinds = sourceKinds;
                }

                if (IsBetterTitle(title, state.Record.title))
                {
                    state.Record.title = title;
                }

                // Only saved-page hits can change the URL. They pick the cleaner of two variants
                // that share a merge key.
                if (IsBetterSavedPageUrl(normalizedUrl, state.Record.url, sourceKinds, savedPage))
                {
                    state.Record.url = normalizedUrl;
                }

                if (savedPage != null)
                {
                    if (state.Record.savedPage == null)
                    {
                        state.Record.savedPage = savedPage;
                    }
                    else
                    {
                        MergeSavedPageInfo(state.Record.savedPage, savedPage);
                    }
                }

                // The first non-empty source path sticks; later hits never overwrite it.
                if (string.IsNullOrEmpty(state.Record.sourcePath))
                {
                    state.Record.sourcePath = sourcePath;
                }

                // Stores the state under the record key and, when it applies, the merge key too,
                // so later hits through either key reach the same record.
                historyMap[recordKey] = state;
                if (recordKey == normalizedUrl && !string.IsNullOrEmpty(mergeKey))
                {
                    historyMap[mergeKey] = state;
                }
                return;
            }

            GoogleHistoryRecord record = new GoogleHistoryRecord();
            // nextId advances only here, when a record is created; merged hits consume no id.
            record.id = nextId++;
            // An empty title falls back to host plus path from BuildTitle.
            record.title = string.IsNullOrEmpty(title) ? BuildTitle(normalizedUrl) : title;
            record.url = normalizedUrl;
            record.visittime = visitTime;
            record.visitcount = 1;
            record.loadsuccessful = true;
            record.sourceKinds = sourceKinds;
            record.sourcePath = sourcePath;
            record.savedPage = savedPage;

            // Each new record is appended to owner.Histories right away, and AcceptChanges is then
            // called on its wrapper. Later merges in this run modify the record held in the state.
            GoogleHistory history = new GoogleHistory(owner, record);
            owner.Histories.ListAdd(history);
            history.AcceptChanges();

            state = new GoogleHistoryRecordState();
            state.Record = record;
            state.HasPreciseVisitTime = hasPreciseVisitTime;
            state.VisitTimeSourceKinds = sourceKinds;
            historyMap[recordKey] = state;
            if (recordKey == normalizedUrl && !string.IsNullOrEmpty(mergeKey))
            {
                historyMap[mergeKey] = state;
            }
        }

        private static string GetRecordKey(
            string normalizedUrl,
            DateTime visitTime,
            GoogleHistorySourceKinds sourceKinds,
            bool hasPreciseVisitTime)
        {
            if (!IsSearchHistorySource(sourceKinds) || !hasPreciseVisitTime || visitTime == DateTime.MinValue)
            {
                return normalizedUrl;
            }

            return "search|" + normalizedUrl + "|" + visitTime.Ticks;
        }

        /// <summary>
        /// True when either search flag is set, even when it is combined with other kinds.
        /// </summary>
        private static bool IsSearchHistorySource(GoogleHistorySourceKinds sourceKinds)
        {
            return (sourceKinds & (GoogleHistorySourceKinds.QueryCache | GoogleHistorySourceKinds.WebViewSearch)) != 0;
        }

        /// <summary>
        /// Only the file name is compared, case-insensitively; any other path, including an empty
        /// one, is processed.
        /// </summary>
        private static bool ShouldSkipQueryBlob(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return false;

            // OneSearchCache.pb duplicates COS suggestion responses. Keep COS.pb as the quick-search
            // WebView history source and let COS.pb2/dmp heap dumps provide user-query evidence.
            return string.Equals(Path.GetFileName(filePath), "OneSearchCache.pb", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Decides whether a new hit's time replaces the stored one. A stored MinValue is always
        /// replaced by a real time, and a MinValue candidate never wins otherwise. Then the higher
        /// priority wins, precision breaks a tie, and between equals the later time wins. Example:
        /// a stored heap-dump time (priority 1) yields to a precise QueryCache time (12), while a
        /// precise WebView time (14) survives an imprecise saved-page time (3).
        /// </summary>
        private static bool ShouldReplaceVisitTime(
            GoogleHistoryRecordState state,
            DateTime visitTime,
            bool hasPreciseVisitTime,
            GoogleHistorySourceKinds sourceKinds)
        {
            if (state == null || state.Record == null) return visitTime != DateTime.MinValue;
            if (state.Record.visittime == DateTime.MinValue) return visitTime != DateTime.MinValue;
            if (visitTime == DateTime.MinValue) return false;

            int currentPriority = GetVisitTimePriority(state.HasPreciseVisitTime, state.VisitTimeSourceKinds);
            int candidatePriority = GetVisitTimePriority(hasPreciseVisitTime, sourceKinds);
            if (candidatePriority > currentPriority)
            {
                return true;
            }

            if (candidatePriority < currentPriority)
            {
                return false;
            }

            if (hasPreciseVisitTime && !state.HasPreciseVisitTime)
            {
                return true;
            }

            if (!hasPreciseVisitTime && state.HasPreciseVisitTime)
            {
                return false;
            }

            return visitTime > state.Record.visittime;
        }

        /// <summary>
        /// Precision adds 10, which outweighs any source bonus of at most 4, so a precise time
        /// always ranks above an imprecise one. Within one precision class the order is WebView,
        /// then SavedPage, then QueryCache, then HeapDump. With combined flags, the highest-ranked
        /// flag that is set decides.
        /// </summary>
        private static int GetVisitTimePriority(bool hasPreciseVisitTime, GoogleHistorySourceKinds sourceKinds)
        {
            int preciseBias = hasPreciseVisitTime ? 10 : 0;
            if ((sourceKinds & GoogleHistorySourceKinds.WebViewSearch) != 0)
            {
                return preciseBias + 4;
            }

            if ((sourceKinds & GoogleHistorySourceKinds.SavedPage) != 0)
            {
                return preciseBias + 3;
            }

            if ((sourceKinds & GoogleHistorySourceKinds.QueryCache) != 0)
            {
                return preciseBias + 2;
            }

            if ((sourceKinds & GoogleHistorySourceKinds.HeapDump) != 0)
            {
                return preciseBias + 1;
            }

            return preciseBias;
        }

        /// <summary>
        /// Fills only the fields the target lacks, so the first non-empty title, label, file,
        /// account and URL are kept. SavedTime instead moves to the later of the two times, and a
        /// MinValue target is overwritten even by a MinValue source.
        /// </summary>
        private static void MergeSavedPageInfo(GoogleSavedPageInfo target, GoogleSavedPageInfo source)
        {
            if (target == null || source == null) return;

            if (string.IsNullOrEmpty(target.Title) && !string.IsNullOrEmpty(source.Title))
            {
                target.Title = source.Title;
            }

            if (string.IsNullOrEmpty(target.Label) && !string.IsNullOrEmpty(source.Label))
            {
                target.Label = source.Label;
            }

            if (string.IsNullOrEmpty(target.SourceFile) && !string.IsNullOrEmpty(source.SourceFile))
            {
                target.SourceFile = source.SourceFile;
            }

            if (string.IsNullOrEmpty(target.AccountId) && !string.IsNullOrEmpty(source.AccountId))
            {
                target.AccountId = source.AccountId;
            }

            if (string.IsNullOrEmpty(target.OriginalUrl) && !string.IsNullOrEmpty(source.OriginalUrl))
            {
                target.OriginalUrl = source.OriginalUrl;
            }

            if (target.SavedTime == DateTime.MinValue
                || (source.SavedTime != DateTime.MinValue && source.SavedTime > target.SavedTime))
            {
                target.SavedTime = source.SavedTime;
            }
        }

        /// <summary>
        /// Sorts by newest write time first. Equal times fall back to case-insensitive path order,
        /// which makes the result deterministic. Files whose time can't be read get MinValue and
        /// sort last.
        /// </summary>
        private static int CompareHeapDumpFiles(string left, string right)
        {
            DateTime leftTime = SafeGetFileTime(left);
            DateTime rightTime = SafeGetFileTime(right);
            int compare = rightTime.CompareTo(leftTime);
            if (compare != 0) return compare;
            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null on any read error; every caller treats null and empty alike and skips the
        /// file.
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
        /// Returns the local last write time, or DateTime.MinValue if reading it throws. MinValue
        /// doubles as 'no time' throughout this class.
        /// </summary>
        private static DateTime SafeGetFileTime(string path)
        {
            try
            {
                return File.GetLastWriteTime(path);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Collects distinct URLs found in raw bytes, each with the offset where it begins. The
        /// scan resumes one byte after every match, so a URL nested inside another is also found on
        /// its own. Duplicates, compared case-insensitively after NormalizeEmbeddedUrl, keep only
        /// their first offset.
        /// </summary>
        private static List<GoogleUrlCandidate> ExtractUrlCandidates(byte[] content)
        {
            List<GoogleUrlCandidate> results = new List<GoogleUrlCandidate>();
            Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

            int startIndex = 0;
            while (startIndex < content.Length)
            {
                int httpIndex = IndexOf(content, HttpBytes, startIndex);
                int httpsIndex = IndexOf(content, HttpsBytes, startIndex);
                int index = -1;

                if (httpIndex >= 0 && httpsIndex >= 0)
                {
                    // Both patterns are searched from the same position and the earlier hit is
                    // used, so neither kind of URL is stepped over.
                    index = httpIndex < httpsIndex ? httpIndex : httpsIndex;
                }
                else if (httpIndex >= 0)
                {
                    index = httpIndex;
                }
                else if (httpsIndex >= 0)
                {
                    index = httpsIndex;
                }
                else
                {
                    break;
                }

                // ReadUrl caps each candidate at 400 bytes. NormalizeEmbeddedUrl then trims noise,
                // cuts at a second scheme and unwraps redirect links.
                string raw = NormalizeEmbeddedUrl(ReadUrl(content, index, 400));
                startIndex = index + 1;
                if (string.IsNullOrEmpty(raw)) continue;
                if (seen.ContainsKey(raw)) continue;

                seen[raw] = 0;
                GoogleUrlCandidate candidate = new GoogleUrlCandidate();
                candidate.Url = raw;
                candidate.Offset = index;
                results.Add(candidate);
            }

            return results;
        }

        /// <summary>
        /// Runs the general extraction, then the saved-page cleanup on each URL. It de-duplicates
        /// again because different raw URLs often normalize to the same value, and keeps the first
        /// raw offset for the timestamp and title lookups.
        /// </summary>
        private static List<GoogleUrlCandidate> ExtractSavedPageUrlCandidates(byte[] content)
        {
            List<GoogleUrlCandidate> raw = ExtractUrlCandidates(content);
            List<GoogleUrlCandidate> results = new List<GoogleUrlCandidate>();
            Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < raw.Count; i++)
            {
                string normalized = NormalizeSavedPageUrl(raw[i].Url);
                if (string.IsNullOrEmpty(normalized)) continue;
                if (seen.ContainsKey(normalized)) continue;

                seen[normalized] = 0;
                GoogleUrlCandidate candidate = new GoogleUrlCandidate();
                candidate.Url = normalized;
                candidate.Offset = raw[i].Offset;
                results.Add(candidate);
            }

            return results;
        }

        /// <summary>
        /// Decodes the whole blob as text and collects the values that follow 'delq=' and then
        /// 'q='. Because 'q=' also matches the tail of 'delq=', the same value is read twice at the
        /// same offset, and the shared seen set keeps one copy.
        /// </summary>
        private static List<GoogleQueryCandidate> ExtractQueryCandidates(byte[] content)
        {
            List<GoogleQueryCandidate> results = new List<GoogleQueryCandidate>();
            Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

            string text;
            try
            {
                // Invalid UTF-8 sequences become U+FFFD instead of throwing, and
                // ShouldIncludeQuery later rejects any query that contains that character.
                text = Encoding.UTF8.GetString(content);
            }
            catch
            {
                text = Encoding.ASCII.GetString(content);
            }

            if (string.IsNullOrEmpty(text)) return results;

            ExtractQueryCandidates(results, seen, text, "delq=");
            ExtractQueryCandidates(results, seen, text, "q=");
            return results;
        }

        /// <summary>
        /// Finds search URLs in the decoded text and keeps the decoded q parameter when
        /// ShouldIncludeQuery accepts it, together with the time parsed from the URL. The
        /// de-duplication key is query plus time ticks, so repeated requests for one query at
        /// different times all survive.
        /// </summary>
        private static List<GoogleSearchRequestCandidate> ExtractWebViewSearchCandidates(byte[] content, DateTime fallbackTime)
        {
            List<GoogleSearchRequestCandidate> results = new List<GoogleSearchRequestCandidate>();
            Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

            string text;
            try
            {
                text = Encoding.UTF8.GetString(content);
            }
            catch
            {
                text = Encoding.ASCII.GetString(content);
            }

            if (string.IsNullOrEmpty(text)) return results;

            MatchCollection matches = GoogleSearchUrlRegex.Matches(text);
            for (int i = 0; i < matches.Count; i++)
            {
                string value = matches[i].Value;
                Uri uri;
                // Regex matches that don't parse as absolute URIs are skipped.
                if (string.IsNullOrEmpty(value) || !Uri.TryCreate(value, UriKind.Absolute, out uri)) continue;

                string query = NormalizeQueryText(GetQueryValue(uri.Query, "q"));
                if (!ShouldIncludeQuery(query)) continue;

                DateTime visitTime = ParseSearchRequestTime(uri, fallbackTime);
                string key = query + "|" + visitTime.Ticks;
                if (seen.ContainsKey(key)) continue;

                seen[key] = 0;
                GoogleSearchRequestCandidate candidate = new GoogleSearchRequestCandidate();
                candidate.Query = query;
                candidate.Offset = matches[i].Index;
                candidate.VisitTime = visitTime;
                results.Add(candidate);
            }

            return results;
        }

        /// <summary>
        /// Scans text for every occurrence of marker and reads the value up to a control character,
        /// '&amp;', a quote or an angle bracket. Example: in 'x?q=red+shoes&amp;hl=en', the value
        /// 'red+shoes' is decoded to 'red shoes' and recorded at the offset just after 'q='. These
        /// offsets are char indexes in the decoded text, and they equal byte offsets only for ASCII
        /// content.
        /// </summary>
        private static void ExtractQueryCandidates(
            List<GoogleQueryCandidate> results,
            Dictionary<string, byte> seen,
            string text,
            string marker)
        {
            int startIndex = 0;
            while (startIndex >= 0 && startIndex < text.Length)
            {
                int markerIndex = text.IndexOf(marker, startIndex, StringComparison.OrdinalIgnoreCase);
                if (markerIndex < 0) break;

                int valueStart = markerIndex + marker.Length;
                int valueEnd = valueStart;
                while (valueEnd < text.Length)
                {
                    char ch = text[valueEnd];
                    if (ch <= 31 || ch == '&' || ch == '"' || ch == '\'' || ch == '<' || ch == '>')
                    {
                        break;
                    }

                    valueEnd++;
                }

                string raw = text.Substring(valueStart, valueEnd - valueStart);
                string query = DecodeQueryText(raw);
                AddQueryCandidate(results, seen, query, valueStart);
                // Resuming at the value end keeps the same marker from being found again. An empty
                // value still advances, because valueStart already lies past the marker.
                startIndex = valueEnd;
            }
        }

        /// <summary>
        /// Normalizes first, so filtering and de-duplication see the cleaned text. Only the first
        /// offset of each distinct query, ignoring case, is kept.
        /// </summary>
        private static void AddQueryCandidate(
            List<GoogleQueryCandidate> results,
            Dictionary<string, byte> seen,
            string query,
            int offset)
        {
            query = NormalizeQueryText(query);
            if (!ShouldIncludeQuery(query) || seen.ContainsKey(query)) return;

            seen[query] = 0;
            GoogleQueryCandidate candidate = new GoogleQueryCandidate();
            candidate.Query = query;
            candidate.Offset = offset;
            results.Add(candidate);
        }

        /// <summary>
        /// Plus signs become spaces before percent-decoding, as in form encoding. If unescaping
        /// throws, the original raw value, '+' included, is returned.
        /// </summary>
        private static string DecodeQueryText(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            try
            {
                value = Uri.UnescapeDataString(value.Replace("+", " "));
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Strips &lt;b&gt; tags and three JSON-style escapes, then peels off trailing ASCII
        /// characters that are not letters or digits, trimming spaces after each one. Example: '
        /// &lt;b&gt;red shoes&lt;/b&gt;?! ' becomes 'red shoes'. Non-ASCII endings, such as CJK
        /// text, are kept.
        /// </summary>
        private static string NormalizeQueryText(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            value = value.Trim();
            value = value.Replace("<b>", string.Empty).Replace("</b>", string.Empty);
            value = value.Replace("\\u003d", "=");
            value = value.Replace("\\u0026", "&");
            value = value.Replace("\\u0025", "%");
            while (value.Length > 0)
            {
                char ch = value[value.Length - 1];
                if (char.IsLetterOrDigit(ch) || ch > 127)
                {
                    break;
                }

                value = value.Substring(0, value.Length - 1).TrimEnd();
            }

            return value;
        }

        /// <summary>
        /// Accepts only short, plain queries of 1 to 80 characters. It rejects U+FFFD, URL schemes,
        /// slashes, braces, '*', the 'client=' and 'deltok=' fragments and the 'gsa-googleapp'
        /// marker. Besides letters, digits and non-ASCII characters, only space, '-', '_' and '.'
        /// are allowed, and at least one letter, digit or non-ASCII character is required. So '--'
        /// fails, 'iphone 15' passes, and 'what's up' fails on its apostrophe.
        /// </summary>
        private static bool ShouldIncludeQuery(string query)
        {
            if (string.IsNullOrEmpty(query)) return false;
            if (query.Length < 1 || query.Length > 80) return false;
            if (query.IndexOf('\uFFFD') >= 0) return false;
            if (query.IndexOf("http://", StringComparison.OrdinalIgnoreCase) >= 0
                || query.IndexOf("https://", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }

            if (query.IndexOf('/') >= 0 || query.IndexOf('\\') >= 0)
            {
                return false;
            }

            if (query.IndexOf('{') >= 0 || query.IndexOf('}') >= 0 || query.IndexOf('*') >= 0)
            {
                return false;
            }

            if (query.IndexOf("client=", StringComparison.OrdinalIgnoreCase) >= 0
                || query.IndexOf("deltok=", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }

            if (query.IndexOf("gsa-googleapp", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }

            bool hasVisibleGlyph = false;
            for (int i = 0; i < query.Length; i++)
            {
                char ch = query[i];
                if (char.IsLetterOrDigit(ch) || ch > 127)
                {
                    hasVisibleGlyph = true;
                    continue;
                }

                if (ch == ' ' || ch == '-' || ch == '_' || ch == '.')
                {
                    continue;
                }

                return false;
            }

            return hasVisibleGlyph;
        }

        /// <summary>
        /// Tries the three parameters in order and returns the first one that parses as a plausible
        /// millisecond or microsecond timestamp; otherwise it returns fallbackTime. A value counted
        /// in seconds falls outside TryConvertTimestamp's ranges and is ignored.
        /// </summary>
        private static DateTime ParseSearchRequestTime(Uri uri, DateTime fallbackTime)
        {
            if (uri == null) return DateTime.MinValue;

            string[] names = new string[] { "qsubts", "qsbts", "subts" };
            for (int i = 0; i < names.Length; i++)
            {
                DateTime value = ParseSearchRequestTimeValue(GetQueryValue(uri.Query, names[i]));
                if (value != DateTime.MinValue) return value;
            }

            return fallbackTime;
        }

        /// <summary>
        /// Non-numeric, zero and negative values give MinValue; positive values are range-checked
        /// by TryConvertTimestamp.
        /// </summary>
        private static DateTime ParseSearchRequestTimeValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return DateTime.MinValue;

            long parsed;
            if (!long.TryParse(value, out parsed) || parsed <= 0) return DateTime.MinValue;
            return TryConvertTimestamp((ulong)parsed);
        }

        private static string BuildSearchUrl(string query)
        {
            if (string.IsNullOrEmpty(query)) return string.Empty;

            try
            {
                return "https://www.google.com/search?q=" + Uri.EscapeDataString(query);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Rejects a saved page when its title or label is a generic collection name, or when a
        /// non-empty title or label fails IsUsefulSavedPageTitle. Unless allowUntitled is set, at
        /// least one of the two must be non-empty.
        /// </summary>
        private static bool IsLikelySavedPageRecord(GoogleSavedPageInfo savedPage, string normalizedUrl, bool allowUntitled)
        {
            if (savedPage == null) return false;
            if (string.IsNullOrEmpty(normalizedUrl)) return false;

            string title = savedPage.Title;
            string label = savedPage.Label;
            if (IsGenericSavedPageText(title) || IsGenericSavedPageText(label))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(title) && !IsUsefulSavedPageTitle(title))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(label) && !IsUsefulSavedPageTitle(label))
            {
                return false;
            }

            if (allowUntitled) return true;

            return !string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(label);
        }

        private static bool IsUsefulSavedPageTitle(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            string normalized = NormalizeTitle(value);
            if (string.IsNullOrEmpty(normalized)) return false;

            string lower = normalized.ToLowerInvariant();
            if (lower.IndexOf("http", StringComparison.Ordinal) >= 0 || lower.IndexOf("www.", StringComparison.Ordinal) >= 0)
            {
                return false;
            }

            if (lower.IndexOf("tbn:", StringComparison.Ordinal) >= 0
                || lower.IndexOf("agsa_", StringComparison.Ordinal) >= 0)
            {
                return false;
            }

            if (lower.IndexOf("connect_token", StringComparison.Ordinal) >= 0
                || lower.IndexOf("postid=", StringComparison.Ordinal) >= 0)
            {
                return false;
            }

            if (ContainsCjk(normalized)) return true;
            if (normalized.IndexOf(' ') >= 0) return true;
            if (normalized.IndexOf(" - ", StringComparison.Ordinal) >= 0) return true;
            return false;
        }

        /// <summary>
        /// First tries a ±320-byte window and accepts its best match only if it reads as a useful,
        /// non-generic title. Otherwise it widens to ±768 bytes and returns that best match even if
        /// it isn't useful, blanking it only when it is generic.
        /// </summary>
        private static string ExtractSavedPageTitle(byte[] content, int centerOffset)
        {
            string title = ExtractReadableTitle(content, centerOffset, 320);
            if (IsUsefulSavedPageTitle(title) && !IsGenericSavedPageText(title))
            {
                return title;
            }

            title = ExtractReadableTitle(content, centerOffset, 768);
            if (IsGenericSavedPageText(title)) return string.Empty;
            return title;
        }

        /// <summary>
        /// An exact, case-insensitive match against the collection names, optionally followed by a
        /// colon. 'Reading list:' is generic, 'My reading list' is not, and null or empty text is
        /// not generic.
        /// </summary>
        private static bool IsGenericSavedPageText(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            string normalized = value.Trim().ToLowerInvariant();
            string[] genericValues = new string[]
            {
                "saved for later",
                "favorite places",
                "images",
                "favorite itineraries",
                "favorite jobs",
                "cookbook",
                "products i like",
                "favorite screenshots",
                "search watchlist",
                "google tv watchlist",
                "want to go",
                "offers",
                "reading list",
                "selected content",
                "generated images",
                "uploaded images"
            };

            for (int i = 0; i < genericValues.Length; i++)
            {
                if (normalized == genericValues[i] || normalized == genericValues[i] + ":")
                {
                    return true;
                }
            }

            return false;
        }

        private static string GetSavedPageMergeKey(
            string normalizedUrl,
            string title,
            GoogleHistorySourceKinds sourceKinds,
            GoogleSavedPageInfo savedPage)
        {
            if ((sourceKinds & GoogleHistorySourceKinds.SavedPage) == 0) return string.Empty;
            if (string.IsNullOrEmpty(normalizedUrl)) return string.Empty;

            Uri uri;
            if (!Uri.TryCreate(normalizedUrl, UriKind.Absolute, out uri))
            {
                return string.Empty;
            }

            string host = uri.Host == null ? string.Empty : uri.Host.ToLowerInvariant();
            if (string.IsNullOrEmpty(host)) return string.Empty;

            string path = GetSavedPagePathIdentity(uri);
            if (!string.IsNullOrEmpty(path))
            {
                return "saved|" + host + "|" + path;
            }

            if (!string.IsNullOrEmpty(title))
            {
                return "saved|" + host + "|" + NormalizeTitle(title).ToLowerInvariant();
            }

            return "saved|" + host;
        }

        /// <summary>
        /// Decodes and simplifies each path segment, joins the segments with '/' and lower-cases
        /// the result. A path with no segments, such as '/', is returned as is.
        /// </summary>
        private static string GetSavedPagePathIdentity(Uri uri)
        {
            if (uri == null) return string.Empty;

            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath;
            if (string.IsNullOrEmpty(path)) return string.Empty;

            string[] segments = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0) return path.ToLowerInvariant();

            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = SimplifySavedPagePathSegment(segments[i]);
            }

            return string.Join("/", segments).ToLowerInvariant();
        }

        /// <summary>
        /// Percent-decodes up to twice to undo double encoding ('%2520' to '%20' to a space),
        /// stopping early once decoding changes nothing. If CJK ideographs are present, only the
        /// first contiguous run of them is kept, so surrounding Latin words and punctuation are
        /// dropped. Whitespace is then collapsed.
        /// </summary>
        private static string SimplifySavedPagePathSegment(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            string current = value;
            for (int i = 0; i < 2; i++)
            {
                string decoded = current;
                try
                {
                    decoded = Uri.UnescapeDataString(current);
                }
                catch
                {
                }

                if (string.Equals(decoded, current, StringComparison.Ordinal))
                {
                    break;
                }

                current = decoded;
            }

            if (ContainsCjk(current))
            {
                int start = -1;
                int end = -1;
                for (int i = 0; i < current.Length; i++)
                {
                    char ch = current[i];
                    if (ch >= '\u4e00' && ch <= '\u9fff')
                    {
                        if (start < 0) start = i;
                        end = i + 1;
                    }
                    else if (start >= 0)
                    {
                        break;
                    }
                }

                if (start >= 0 && end > start)
                {
                    current = current.Substring(start, end - start);
                }
            }

            return NormalizeTitle(current);
        }

        /// <summary>
        /// Equal URLs, ignoring case, are left alone; otherwise the candidate replaces the current
        /// URL only when it scores strictly higher in ScoreSavedPageUrl.
        /// </summary>
        private static bool IsBetterSavedPageUrl(
            string candidate,
            string current,
            GoogleHistorySourceKinds sourceKinds,
            GoogleSavedPageInfo savedPage)
        {
            if ((sourceKinds & GoogleHistorySourceKinds.SavedPage) == 0) return false;
            if (string.IsNullOrEmpty(candidate)) return false;
            if (string.IsNullOrEmpty(current)) return true;
            if (string.Equals(candidate, current, StringComparison.OrdinalIgnoreCase)) return false;

            int candidateScore = ScoreSavedPageUrl(candidate);
            int currentScore = ScoreSavedPageUrl(current);
            return candidateScore > currentScore;
        }

        /// <summary>
        /// Shorter URLs score higher (200 minus the length). Penalties apply for a double-encoded
        /// '%25', for '@@', and for the listed endings. Example: a 60-character URL scores 140, or
        /// 100 if it contains '%25'.
        /// </summary>
        private static int ScoreSavedPageUrl(string value)
        {
            if (string.IsNullOrEmpty(value)) return int.MinValue;

            int score = 200 - value.Length;
            if (value.IndexOf("%25", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                score -= 40;
            }

            if (value.IndexOf("@@", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                score -= 20;
            }

            if (value.EndsWith("J0", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("JF", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("jj", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("jMjM", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("L", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("R", StringComparison.OrdinalIgnoreCase))
            {
                score -= 60;
            }

            return score;
        }

        /// <summary>
        /// Copies bytes from startIndex while they are printable ASCII (0x21 to 0x7E) and not
        /// quotes, angle brackets or backslash, up to maxLength bytes. Returns empty when
        /// startIndex is out of range or its byte already ends the run.
        /// </summary>
        private static string ReadUrl(byte[] content, int startIndex, int maxLength)
        {
            if (content == null || startIndex < 0 || startIndex >= content.Length) return string.Empty;

            int end = startIndex;
            int endLimit = startIndex + maxLength;
            if (endLimit > content.Length)
            {
                endLimit = content.Length;
            }

            while (end < endLimit)
            {
                byte current = content[end];
                if (current < 0x21 || current > 0x7e || current == '"' || current == '\'' || current == '<' || current == '>' || current == '\\')
                {
                    break;
                }

                end++;
            }

            if (end <= startIndex) return string.Empty;

            try
            {
                return Encoding.ASCII.GetString(content, startIndex, end - startIndex);
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string NormalizeEmbeddedUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;

            string normalized = TrimTrailingNoise(url);
            int nextHttpIndex = FindNextHttpIndex(normalized);
            if (nextHttpIndex > 0)
            {
                normalized = normalized.Substring(0, nextHttpIndex);
            }

            Uri uri;
            if (!Uri.TryCreate(normalized, UriKind.Absolute, out uri))
            {
                return normalized;
            }

            string host = uri.Host == null ? string.Empty : uri.Host.ToLowerInvariant();
            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath;
            if (host == "www.google.com" || host == "google.com")
            {
                if (string.Equals(path, "/url", StringComparison.OrdinalIgnoreCase))
                {
                    string embedded = GetQueryValue(uri.Query, "q");
                    if (!string.IsNullOrEmpty(embedded))
                    {
                        return NormalizeEmbeddedUrl(embedded);
                    }
                }
            }

            return normalized;
        }

        /// <summary>
        /// Saved-page cleanup applied after NormalizeEmbeddedUrl. It cuts known trailing markers,
        /// then junk after a static-file extension, trims trailing punctuation again, and finally
        /// canonicalizes wiki and map-place URLs.
        /// </summary>
        private static string NormalizeSavedPageUrl(string url)
        {
            string normalized = NormalizeEmbeddedUrl(url);
            if (string.IsNullOrEmpty(normalized)) return string.Empty;

            normalized = TrimEncodedUrlSuffix(normalized);
            normalized = TrimUrlAfterKnownExtension(normalized);
            normalized = TrimTrailingNoise(normalized);
            normalized = CanonicalizeSavedPageUrl(normalized);
            return normalized;
        }

        private static string TrimEncodedUrlSuffix(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            int index = value.IndexOf("?usg=", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("&usg=", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("J0", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("zf d/url?q=", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("Rhttps://", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("*https://", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            index = value.IndexOf("JFhttps://", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index);
            }

            return value;
        }

        private static string CanonicalizeSavedPageUrl(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            Uri uri;
            if (!Uri.TryCreate(value, UriKind.Absolute, out uri))
            {
                return value;
            }

            string host = uri.Host == null ? string.Empty : uri.Host.ToLowerInvariant();
            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath;

            // EndsWith accepts any subdomain of the wiki host.
            if (host.EndsWith("wikipedia.org") && path.StartsWith("/wiki/", StringComparison.OrdinalIgnoreCase))
            {
                string wikiTitle = SimplifySavedPagePathSegment(path.Substring(6));
                if (!string.IsNullOrEmpty(wikiTitle))
                {
                    return uri.Scheme + "://" + uri.Host + "/wiki/" + Uri.EscapeDataString(wikiTitle);
                }
            }

            if (host == "www.google.com" || host == "google.com")
            {
                if (path.StartsWith("/maps/place/", StringComparison.OrdinalIgnoreCase))
                {
                    string mapPath = path.Substring("/maps/place/".Length);
                    int slash = mapPath.IndexOf('/');
                    string placeName = SimplifySavedPagePathSegment(slash >= 0 ? mapPath.Substring(0, slash) : mapPath);
                    if (!string.IsNullOrEmpty(placeName))
                    {
                        return uri.Scheme + "://" + uri.Host + "/maps/place/" + Uri.EscapeDataString(placeName);
                    }
                }
            }

            return value;
        }

        private static string TrimUrlAfterKnownExtension(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            string lower = value.ToLowerInvariant();
            string[] extensions = new string[] { ".png", ".jpg", ".jpeg", ".gif", ".webp", ".svg", ".ico", ".css", ".js" };
            for (int i = 0; i < extensions.Length; i++)
            {
                int index = lower.IndexOf(extensions[i], StringComparison.Ordinal);
                if (index >= 0)
                {
                    int end = index + extensions[i].Length;
                    if (end >= value.Length) return value;

                    char next = value[end];
                    if (next == '?' || next == '#' || next == '&' || next == '/' || next == '%')
                    {
                        return value;
                    }

                    return value.Substring(0, end);
                }
            }

            return value;
        }

        private static int FindNextHttpIndex(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length < 12) return -1;

            int httpIndex = value.IndexOf("http://", 7, StringComparison.OrdinalIgnoreCase);
            int httpsIndex = value.IndexOf("https://", 8, StringComparison.OrdinalIgnoreCase);
            if (httpIndex < 0) return httpsIndex;
            if (httpsIndex < 0) return httpIndex;
            return httpIndex < httpsIndex ? httpIndex : httpsIndex;
        }

        private static string TrimTrailingNoise(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            int end = value.Length;
            while (end > 0)
            {
                char ch = value[end - 1];
                if (char.IsLetterOrDigit(ch) || ch == '/' || ch == '=' || ch == '_' || ch == '-' || ch == '%')
                {
                    break;
                }

                end--;
            }

            if (end <= 0) return string.Empty;
            return value.Substring(0, end);
        }

        private static string NormalizeUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;

            string normalized = NormalizeEmbeddedUrl(url).Trim();

            Uri uri;
            if (Uri.TryCreate(normalized, UriKind.Absolute, out uri))
            {
                string basePart = uri.GetLeftPart(UriPartial.Path);
                if (!string.IsNullOrEmpty(uri.Query))
                {
                    normalized = basePart + uri.Query;
                }
                else
                {
                    normalized = basePart;
                }
            }

            while (normalized.EndsWith("/", StringComparison.Ordinal) && normalized.Length > 8)
            {
                normalized = normalized.Substring(0, normalized.Length - 1);
            }

            return normalized;
        }

        /// <summary>
        /// Keeps only page-like URLs. A URL needs at least 12 characters and no '!', '*', braces or
        /// brackets. It must be an absolute URI whose host contains a dot and is not on the deny
        /// lists. It must also lack the listed service path fragments and not end in a
        /// static-resource extension.
        /// </summary>
        private static bool ShouldIncludeUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            if (url.Length < 12) return false;
            if (url.IndexOf('!') >= 0 || url.IndexOf('*') >= 0)
            {
                return false;
            }

            if (url.IndexOf('{') >= 0 || url.IndexOf('}') >= 0 || url.IndexOf('[') >= 0 || url.IndexOf(']') >= 0)
            {
                return false;
            }

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }

            string host = uri.Host == null ? string.Empty : uri.Host.ToLowerInvariant();
            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath.ToLowerInvariant();
            string fullLower = url.ToLowerInvariant();
            if (host.IndexOf('.') < 0) return false;

            // Keep the visible history list focused on user-tappable pages.
            if (host.EndsWith("googleapis.com") || host.EndsWith("pki.goog"))
            {
                return false;
            }

            if (host == "www.gstatic.com" || host == "ssl.gstatic.com" || host == "app-measurement.com" || host == "dl.google.com")
            {
                return false;
            }

            // Matches any host under .google.com whose name begins with 'clients'.
            if (host.StartsWith("clients") && host.EndsWith(".google.com"))
            {
                return false;
            }

            if (host == "notifications-pa.googleapis.com" || host == "geller-pa.googleapis.com")
            {
                return false;
            }

            if (host == "screenshot.googleplex.com" || host == "content.ucp.usercontent.goog")
            {
                return false;
            }

            if (host.StartsWith("encrypted-tbn") && host.EndsWith(".gstatic.com"))
            {
                return false;
            }

            if (host.EndsWith("googleusercontent.com") || host.EndsWith("ggpht.com"))
            {
                return false;
            }

            if (host == "xml.org" || host == "xmlpull.org" || host == "www.w3.org" || host == "www.android.com")
            {
                return false;
            }

            if (host == "schemas.android.com" || host == "www.ccil.org" || host == "ns.adobe.com" || host == "goto.google.com")
            {
                return false;
            }

            if (fullLower.IndexOf("/auth/") >= 0 || fullLower.IndexOf("/gen204") >= 0 || fullLower.IndexOf("/rtv/") >= 0 || fullLower.IndexOf("/sw/") >= 0)
            {
                return false;
            }

            if (fullLower.IndexOf("/embed/") >= 0)
            {
                return false;
            }

            if (fullLower.IndexOf("/httpservice/") >= 0)
            {
                return false;
            }

            if (fullLower.IndexOf("/local/content/rap/report") >= 0)
            {
                return false;
            }

            if (HasIgnoredExtension(path) || HasIgnoredExtension(fullLower))
            {
                return false;
            }

            return true;
        }

        private static bool ShouldIncludeSavedPageUrl(string url)
        {
            // Substring checks run on the lower-cased URL, so a URL mentioning favicon or
            // staticmap anywhere is dropped.
            if (!ShouldIncludeUrl(url)) return false;

            string lower = url.ToLowerInvariant();
            if (lower.IndexOf("favicon") >= 0 || lower.IndexOf("staticmap") >= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A suffix check only. The input must already be lower-case, because matching is ordinal.
        /// </summary>
        private static bool HasIgnoredExtension(string lowerUrl)
        {
            string[] ignored = new string[]
            {
                ".js", ".css", ".png", ".jpg", ".jpeg", ".gif", ".webp", ".svg", ".ico", ".woff", ".woff2", ".ttf", ".map", ".json", ".xml", ".bin", ".data"
            };

            for (int i = 0; i < ignored.Length; i++)
            {
                if (lowerUrl.EndsWith(ignored[i], StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the host alone for a root path and host plus path otherwise; the query is never
        /// included. Values that don't parse are returned unchanged.
        /// </summary>
        private static string BuildTitle(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return url;
            }

            string host = uri.Host == null ? string.Empty : uri.Host;
            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath;
            if (string.IsNullOrEmpty(path) || path == "/")
            {
                return host;
            }

            return host + path;
        }

        /// <summary>
        /// Derives a readable title from the URL path: the decoded wiki title, the map place name,
        /// or the last path segment, each passed through SimplifySavedPagePathSegment. Returns
        /// empty when the URL doesn't parse or has no path segments.
        /// </summary>
        private static string BuildSavedPageFallbackTitle(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return string.Empty;
            }

            string host = uri.Host == null ? string.Empty : uri.Host.ToLowerInvariant();
            string path = uri.AbsolutePath == null ? string.Empty : uri.AbsolutePath;
            if (string.IsNullOrEmpty(path)) return string.Empty;

            if (host.EndsWith("wikipedia.org") && path.StartsWith("/wiki/", StringComparison.OrdinalIgnoreCase))
            {
                string wikiSegment = path.Substring(6);
                return SimplifySavedPagePathSegment(wikiSegment);
            }

            if (host == "www.google.com" || host == "google.com")
            {
                if (path.StartsWith("/maps/place/", StringComparison.OrdinalIgnoreCase))
                {
                    string mapPath = path.Substring("/maps/place/".Length);
                    int slash = mapPath.IndexOf('/');
                    return SimplifySavedPagePathSegment(slash >= 0 ? mapPath.Substring(0, slash) : mapPath);
                }
            }

            string[] segments = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0) return string.Empty;

            string last = segments[segments.Length - 1];
            return SimplifySavedPagePathSegment(last);
        }

        /// <summary>
        /// Returns the value of the first parameter whose unescaped name equals key, ignoring case,
        /// with '+' turned into a space and the value unescaped. A leading '?' is tolerated. A
        /// missing key, a key without '=' and a key with an empty value all give an empty string.
        /// </summary>
        private static string GetQueryValue(string query, string key)
        {
            if (string.IsNullOrEmpty(query) || string.IsNullOrEmpty(key)) return string.Empty;

            string input = query;
            if (input.StartsWith("?"))
            {
                input = input.Substring(1);
            }

            string[] parts = input.Split('&');
            for (int i = 0; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                string currentKey = Uri.UnescapeDataString(eq >= 0 ? parts[i].Substring(0, eq) : parts[i]);
                if (!string.Equals(currentKey, key, StringComparison.OrdinalIgnoreCase)) continue;

                if (eq < 0 || eq >= parts[i].Length - 1) return string.Empty;
                return Uri.UnescapeDataString(parts[i].Substring(eq + 1).Replace("+", " "));
            }

            return string.Empty;
        }

        /// <summary>
        /// DBNull, a non-blob value and a read error all give null, and LoadSavedPageCacheBlob then
        /// does nothing with that column.
        /// </summary>
        private static byte[] ReadBytes(SQLiteDataReader reader, int index)
        {
            if (reader.IsDBNull(index)) return null;

            try
            {
                object value = reader.GetValue(index);
                return value as byte[];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Null or unconvertible values read as 0, which DateTimeFromUnixMs turns into MinValue.
        /// </summary>
        private static long ReadLong(SQLiteDataReader reader, int index)
        {
            if (reader.IsDBNull(index)) return 0;

            try
            {
                object value = reader.GetValue(index);
                return Convert.ToInt64(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Treats the value as milliseconds since the Unix epoch in UTC and returns local time.
        /// Zero, negative or out-of-range values give DateTime.MinValue.
        /// </summary>
        private static DateTime DateTimeFromUnixMs(long unixMs)
        {
            if (unixMs <= 0) return DateTime.MinValue;

            try
            {
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime value = epoch.AddMilliseconds(unixMs);
                return value.ToLocalTime();
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Walks the saved-page blob from its top level and collects item timestamps, each with the
        /// byte range of its item message.
        /// </summary>
        private static List<GoogleTimestampCandidate> ExtractSavedPageTimestamps(byte[] content)
        {
            List<GoogleTimestampCandidate> results = new List<GoogleTimestampCandidate>();
            ReadSavedPageTimestampEntries(content, 0, content.Length, 0, results);
            return results;
        }

        /// <summary>
        /// Descends a fixed path of length-delimited fields: field 3 at the top level, field 1
        /// inside it, then field 2, whose contents are read as items. Fields that don't match are
        /// skipped, because TryReadSavedPageField moves past them. The first malformed field ends
        /// the current level but keeps what was found before it. Example: tag 0x1A (field 3, wire
        /// 2) is entered at depth 0, 0x0A at depth 1 and 0x12 at depth 2.
        /// </summary>
        private static void ReadSavedPageTimestampEntries(byte[] content, int start, int end, int depth, List<GoogleTimestampCandidate> results)
        {
            int offset = start;
            while (offset < end)
            {
                int field;
                int wire;
                ulong value;
                int valueStart;
                int valueEnd;
                if (!TryReadSavedPageField(content, ref offset, end, out field, out wire, out value, out valueStart, out valueEnd))
                {
                    return;
                }

                int expectedField = (depth == 0) ? 3 : ((depth == 1) ? 1 : 2);
                if (wire == 2 && field == expectedField)
                {
                    if (depth < 2)
                    {
                        ReadSavedPageTimestampEntries(content, valueStart, valueEnd, depth + 1, results);
                    }
                    else
                    {
                        DateTime time = ReadSavedPageItemTime(content, valueStart, valueEnd);
                        if (time != DateTime.MinValue)
                        {
                            GoogleTimestampCandidate candidate = new GoogleTimestampCandidate();
                            candidate.Offset = valueStart;
                            candidate.EndOffset = valueEnd;
                            candidate.Time = time;
                            results.Add(candidate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for length-delimited fields 5 and 6 and parses each one as a timestamp message.
        /// Field 5 is preferred, and field 6 is used only when field 5 is absent or invalid. Any
        /// malformed field makes the whole item MinValue.
        /// </summary>
        private static DateTime ReadSavedPageItemTime(byte[] content, int start, int end)
        {
            DateTime added = DateTime.MinValue;
            DateTime updated = DateTime.MinValue;
            int offset = start;
            while (offset < end)
            {
                int field;
                int wire;
                ulong value;
                int valueStart;
                int valueEnd;
                if (!TryReadSavedPageField(content, ref offset, end, out field, out wire, out value, out valueStart, out valueEnd))
                {
                    return DateTime.MinValue;
                }

                if (wire == 2 && (field == 5 || field == 6))
                {
                    DateTime time = ReadSavedPageTimestamp(content, valueStart, valueEnd);
                    if (field == 5)
                    {
                        added = time;
                    }
                    else
                    {
                        updated = time;
                    }
                }
            }

            return added != DateTime.MinValue ? added : updated;
        }

        /// <summary>
        /// Reads a seconds-and-nanos message: field 1 holds seconds and field 2 nanos, both as
        /// varints, and any other field rejects it. Seconds must lie between 1262304000 and
        /// 2208988800, and nanos must be below one billion. Nanos are added as 100-ns ticks; for
        /// example, 500000000 nanos adds 5000000 ticks, half a second.
        /// </summary>
        private static DateTime ReadSavedPageTimestamp(byte[] content, int start, int end)
        {
            ulong seconds = 0;
            ulong nanos = 0;
            bool hasSeconds = false;
            int offset = start;
            while (offset < end)
            {
                int field;
                int wire;
                ulong value;
                int valueStart;
                int valueEnd;
                if (!TryReadSavedPageField(content, ref offset, end, out field, out wire, out value, out valueStart, out valueEnd))
                {
                    return DateTime.MinValue;
                }

                if (field == 1 && wire == 0)
                {
                    seconds = value;
                    hasSeconds = true;
                }
                else if (field == 2 && wire == 0)
                {
                    nanos = value;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }

            if (!hasSeconds || seconds < 1262304000UL || seconds > 2208988800UL || nanos >= 1000000000UL)
            {
                return DateTime.MinValue;
            }

            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime utcTime = epoch.AddSeconds((double)seconds);
            utcTime = utcTime.AddTicks((long)(nanos / 100UL));
            return utcTime.ToLocalTime();
        }

        /// <summary>
        /// Reads one field header and the bounds of its value. The tag must be at least 8 (field
        /// number 1 or more) and fit in 32 bits. Wire type 0 reads a varint into value and leaves
        /// the range at 0. Type 2 reads a length that must fit before end, and types 1 and 5 cover
        /// 8 and 4 bytes. Any other wire type fails. On success, offset points past the value; for
        /// example, tag 0x12 means field 2, wire type 2.
        /// </summary>
        private static bool TryReadSavedPageField(
            byte[] content,
            ref int offset,
            int end,
            out int field,
            out int wire,
            out ulong value,
            out int valueStart,
            out int valueEnd)
        {
            field = 0;
            wire = 0;
            value = 0;
            valueStart = 0;
            valueEnd = 0;
            ulong tag;
            if (!TryReadSavedPageVarint(content, ref offset, end, out tag) || tag < 8 || tag > 0xffffffffUL)
            {
                return false;
            }

            field = (int)(tag >> 3);
            wire = (int)(tag & 7UL);
            if (wire == 0)
            {
                return TryReadSavedPageVarint(content, ref offset, end, out value);
            }

            int length;
            if (wire == 2)
            {
                ulong rawLength;
                if (!TryReadSavedPageVarint(content, ref offset, end, out rawLength)
                    || rawLength > (ulong)(end - offset))
                {
                    return false;
                }

                length = (int)rawLength;
            }
            else if (wire == 1 || wire == 5)
            {
                length = wire == 1 ? 8 : 4;
            }
            else
            {
                return false;
            }

            if (length > end - offset)
            {
                return false;
            }

            valueStart = offset;
            offset += length;
            valueEnd = offset;
            return true;
        }

        /// <summary>
        /// Reads a little-endian base-128 varint of at most ten bytes without going past end. The
        /// tenth byte may only be 0 or 1, so the value fits in 64 bits, and data ending mid-varint
        /// fails. Example: the bytes 0xAC 0x02 give 44 + 2×128 = 300.
        /// </summary>
        private static bool TryReadSavedPageVarint(byte[] content, ref int offset, int end, out ulong value)
        {
            value = 0;
            for (int shift = 0; shift <= 63 && offset < end; shift += 7)
            {
                byte current = content[offset++];
                if (shift == 63 && current > 1)
                {
                    return false;
                }

                value |= ((ulong)(current & 0x7f)) << shift;
                if ((current & 0x80) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to read a varint at every byte offset and keeps the values that
        /// TryConvertTimestamp accepts, so timestamps are found without knowing the blob's
        /// structure. Each distinct time is kept once, with its first offset.
        /// </summary>
        private static List<GoogleTimestampCandidate> ExtractTimestampCandidates(byte[] content)
        {
            List<GoogleTimestampCandidate> results = new List<GoogleTimestampCandidate>();
            Dictionary<long, byte> seen = new Dictionary<long, byte>();

            for (int i = 0; i < content.Length; i++)
            {
                int offset = i;
                ulong value;
                if (!TryReadVarint(content, ref offset, out value)) continue;
                // A one-byte varint can't exceed 127, far below any accepted range, so it is
                // skipped before conversion.
                if (offset - i <= 1) continue;

                DateTime time = TryConvertTimestamp(value);
                if (time == DateTime.MinValue) continue;
                if (seen.ContainsKey(time.Ticks)) continue;

                seen[time.Ticks] = 0;
                GoogleTimestampCandidate candidate = new GoogleTimestampCandidate();
                candidate.Offset = i;
                candidate.Time = time;
                results.Add(candidate);
            }

            return results;
        }

        /// <summary>
        /// Decodes the same way as TryReadSavedPageVarint, but is bounded only by the array length
        /// and has no tenth-byte check.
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
        /// Accepts milliseconds between 1262304000000 and 2208988800000, or microseconds within the
        /// same bounds times 1000, which are divided down to milliseconds; anything else is
        /// MinValue. Example: 1600000000000 is read as milliseconds and 1600000000000000 as
        /// microseconds.
        /// </summary>
        private static DateTime TryConvertTimestamp(ulong value)
        {
            if (value >= 1262304000000UL && value <= 2208988800000UL)
            {
                return DateTimeFromUnixMs((long)value);
            }

            if (value >= 1262304000000000UL && value <= 2208988800000000UL)
            {
                return DateTimeFromUnixMs((long)(value / 1000UL));
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the time of the candidate whose offset is closest to centerOffset. On equal
        /// distance the earlier list entry wins, because only a strictly smaller distance replaces
        /// the best.
        /// </summary>
        private static DateTime FindNearestTimestamp(List<GoogleTimestampCandidate> timestamps, int centerOffset)
        {
            if (timestamps == null || timestamps.Count == 0) return DateTime.MinValue;

            int bestDistance = int.MaxValue;
            DateTime best = DateTime.MinValue;
            for (int i = 0; i < timestamps.Count; i++)
            {
                int distance = timestamps[i].Offset - centerOffset;
                if (distance < 0) distance = -distance;
                if (distance >= bestDistance) continue;

                bestDistance = distance;
                best = timestamps[i].Time;
            }

            return best;
        }

        /// <summary>
        /// When fallbackTime is known, candidates more than 180 days away from it are dropped
        /// before choosing by offset. Only times near the file's write time can be chosen, and
        /// MinValue is returned if none remain.
        /// </summary>
        private static DateTime FindBestQueryTimestamp(List<GoogleTimestampCandidate> timestamps, int centerOffset, DateTime fallbackTime)
        {
            if (timestamps == null || timestamps.Count == 0) return DateTime.MinValue;

            List<GoogleTimestampCandidate> candidates = timestamps;
            if (fallbackTime != DateTime.MinValue)
            {
                candidates = new List<GoogleTimestampCandidate>();
                for (int i = 0; i < timestamps.Count; i++)
                {
                    TimeSpan delta = (timestamps[i].Time - fallbackTime).Duration();
                    if (delta <= TimeSpan.FromDays(180))
                    {
                        candidates.Add(timestamps[i]);
                    }
                }
            }

            return FindNearestTimestamp(candidates, centerOffset);
        }

        /// <summary>
        /// A thin wrapper around ExtractReadableTitle with a window chosen by the caller; it
        /// returns empty when nothing matches.
        /// </summary>
        private static string ExtractSavedPageLabel(byte[] content, int centerOffset, int distance)
        {
            string title = ExtractReadableTitle(content, centerOffset, distance);
            if (!string.IsNullOrEmpty(title)) return title;

            return string.Empty;
        }

        /// <summary>
        /// Decodes the bytes within ±distance of centerOffset, clamped to the array, as UTF-8,
        /// scores every TitleRegex match and returns the best one; the first match wins ties.
        /// Match.Index counts characters of the decoded window while localCenter counts bytes, so
        /// for multi-byte text the distance is approximate.
        /// </summary>
        private static string ExtractReadableTitle(byte[] content, int centerOffset, int distance)
        {
            if (content == null || content.Length == 0) return string.Empty;

            int start = centerOffset - distance;
            if (start < 0) start = 0;
            int end = centerOffset + distance;
            if (end > content.Length) end = content.Length;
            if (end <= start) return string.Empty;

            string text = DecodeUtf8(content, start, end - start);
            if (string.IsNullOrEmpty(text)) return string.Empty;

            MatchCollection matches = TitleRegex.Matches(text);
            string best = string.Empty;
            int bestScore = int.MinValue;
            int localCenter = centerOffset - start;
            for (int i = 0; i < matches.Count; i++)
            {
                string candidate = NormalizeTitle(matches[i].Value);
                int score = ScoreTitleCandidate(candidate, matches[i].Index, localCenter);
                if (score <= bestScore) continue;

                best = candidate;
                bestScore = score;
            }

            return best;
        }

        /// <summary>
        /// Rejects URL-like or service text outright. Otherwise the score is the length, plus 40
        /// for CJK, 10 for a space and 20 for ' - ', minus 20 for a leading non-letter, minus one
        /// point per 8 units from the center. Example: 'Best pasta - Recipes' (20 characters), 80
        /// units from the center, scores 20 + 10 + 20 - 10 = 40.
        /// </summary>
        private static int ScoreTitleCandidate(string candidate, int candidateIndex, int centerOffset)
        {
            if (string.IsNullOrEmpty(candidate)) return int.MinValue;
            string lower = candidate.ToLowerInvariant();
            if (lower.IndexOf("http") >= 0
                || lower.IndexOf("www.") >= 0
                || lower.IndexOf("gstatic") >= 0
                || lower.IndexOf("googleusercontent") >= 0
                || lower.IndexOf("type.googleapis.com") >= 0
                || lower.IndexOf("agsa_") >= 0
                || lower.IndexOf("save_plugin") >= 0)
            {
                return int.MinValue;
            }

            int score = candidate.Length;
            if (ContainsCjk(candidate)) score += 40;
            if (candidate.IndexOf(' ') >= 0) score += 10;
            if (candidate.IndexOf(" - ", StringComparison.Ordinal) >= 0) score += 20;
            if (StartsWithNoise(candidate)) score -= 20;

            int distance = candidateIndex - centerOffset;
            if (distance < 0) distance = -distance;
            score -= distance / 8;
            return score;
        }

        /// <summary>
        /// True if any character lies in U+4E00 to U+9FFF, the CJK Unified Ideographs block; other
        /// CJK blocks and kana don't count.
        /// </summary>
        private static bool ContainsCjk(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] >= '\u4e00' && value[i] <= '\u9fff')
                {
                    return true;
                }
            }
            return false;
        }

        private static bool StartsWithNoise(string value)
        {
            // Empty text counts as noise; otherwise the first character must be a letter, a digit
            // or a CJK ideograph.
            if (string.IsNullOrEmpty(value)) return true;
            char first = value[0];
            return !char.IsLetterOrDigit(first) && (first < '\u4e00' || first > '\u9fff');
        }

        /// <summary>
        /// Scores both titles at zero distance, so only their content counts. An empty current
        /// title is always replaced, an empty candidate never wins, and ties keep the current
        /// title.
        /// </summary>
        private static bool IsBetterTitle(string candidate, string current)
        {
            if (string.IsNullOrEmpty(candidate)) return false;
            if (string.IsNullOrEmpty(current)) return true;
            return ScoreTitleCandidate(candidate, 0, 0) > ScoreTitleCandidate(current, 0, 0);
        }

        /// <summary>
        /// Returns empty if decoding throws.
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
        /// Turns each run of control or whitespace characters into a single space and trims the
        /// ends. Example: ' Foo\r\n\tBar ' becomes 'Foo Bar'.
        /// </summary>
        private static string NormalizeTitle(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            StringBuilder sb = new StringBuilder(value.Length);
            bool lastWasSpace = false;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (char.IsControl(ch) || char.IsWhiteSpace(ch))
                {
                    if (!lastWasSpace)
                    {
                        sb.Append(' ');
                        lastWasSpace = true;
                    }
                    continue;
                }

                sb.Append(ch);
                lastWasSpace = false;
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// A plain forward byte-pattern search from startIndex. Returns -1 when there is no match,
        /// the pattern is empty, or startIndex is at or past the end.
        /// </summary>
        private static int IndexOf(byte[] content, byte[] value, int startIndex)
        {
            if (content == null || value == null || value.Length == 0 || startIndex >= content.Length) return -1;

            int end = content.Length - value.Length;
            for (int i = startIndex; i <= end; i++)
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

                if (matched) return i;
            }

            return -1;
        }
    }
}
