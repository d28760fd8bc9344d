/*
 * Reads a Chrome history SQLite database into the owner's history list. OnWork resolves the
 * database path from the owner's source path and queries visits joined to urls, newest first. Each
 * row is converted through the Read helpers, filtered with ShouldIncludeRecord, and kept only if
 * its BuildVisitDayUrlKey key is new. Because rows arrive newest first, the entry kept for a given
 * day and URL is its latest visit. Each return in OnWork is true, so a missing database or missing
 * tables end with an empty list rather than a failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
	internal class LoadChromeHistoryTask : AsyncTask
	{
		public LoadChromeHistoryTask(ChromeHistoryManager owner, SyncCompletedHandler completed, object userState) : base(completed, userState)
		{
			this.owner = owner;
		}

		protected override bool OnWork(object workUserState)
		{
			// The path comes from ChromePathHelper, and an empty result is treated the same as a
			// missing file below.
			string text = ChromePathHelper.ResolveHistoryPath(this.owner.SourcePath);
			Loger.WriteLine("LoadChromeHistoryTask start. SourcePath=" + this.owner.SourcePath + ", DbPath=" + text, LogLevel.iPhoneAppLoad);
			if (string.IsNullOrEmpty(text) || !File.Exists(text))
			{
				Loger.WriteLine("LoadChromeHistoryTask end. Result=True, Reason=DbNotFound, SourcePath=" + this.owner.SourcePath, LogLevel.iPhoneAppLoad);
				return true;
			}
			// Holds the keys already seen, for de-duplication. Comparison ignores case, so URLs
			// that differ only in letter case count as one.
			Dictionary<string, byte> dictionary = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
			using (SqliteHelper sqliteHelper = new SqliteHelper(text, SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc, SQLiteJournalModeEnum.Wal, SQLiteConnectionFlags.Default))
			{
				// The query needs both tables; without them the task ends successfully with
				// nothing added.
				if (!sqliteHelper.TableExists("urls") || !sqliteHelper.TableExists("visits"))
				{
					Loger.WriteLine("LoadChromeHistoryTask end. Result=True, Reason=RequiredTablesMissing, DbPath=" + text, LogLevel.iPhoneAppLoad);
					return true;
				}
				// Hidden URLs, visits without a time and rows with an empty URL are filtered out
				// in SQL. Sorting by visit time descending, then by visit id descending, decides
				// which duplicate survives: the first one read.
				using (SQLiteDataReader sqliteDataReader = sqliteHelper.ExecuteReader("SELECT\r\nIFNULL(v.id, 0) AS id,\r\nIFNULL(u.title, '') AS title,\r\nIFNULL(u.url, '') AS url,\r\nIFNULL(v.visit_time, 0) AS visit_time,\r\nIFNULL(u.visit_count, 0) AS visit_count\r\nFROM visits v\r\nLEFT JOIN urls u ON u.id = v.url\r\nWHERE IFNULL(u.hidden, 0) = 0\r\n  AND IFNULL(v.visit_time, 0) > 0\r\n  AND LENGTH(IFNULL(u.url, '')) > 0\r\nORDER BY CAST(IFNULL(v.visit_time, 0) AS INTEGER) DESC, v.id DESC", new SQLiteParameter[0]))
				{
					while (sqliteDataReader.Read())
					{
						BaseBrowserHistoryRecord baseBrowserHistoryRecord = new BaseBrowserHistoryRecord();
						// The id is the visit id, not the URL id, so one URL can appear under
						// several ids on different days. NextId is used only if the column cannot
						// be converted.
						baseBrowserHistoryRecord.id = LoadChromeHistoryTask.ReadInt(sqliteDataReader, 0, this.owner.Histories.NextId);
						baseBrowserHistoryRecord.title = LoadChromeHistoryTask.ReadString(sqliteDataReader, 1);
						baseBrowserHistoryRecord.url = LoadChromeHistoryTask.ReadString(sqliteDataReader, 2);
						baseBrowserHistoryRecord.visittime = ChromePathHelper.ChromeTimeToLocalTime(LoadChromeHistoryTask.ReadLong(sqliteDataReader, 3));
						baseBrowserHistoryRecord.visitcount = LoadChromeHistoryTask.ReadInt(sqliteDataReader, 4, 0);
						// Given the SQL filter on URL length, this is true for every row that
						// reaches here.
						baseBrowserHistoryRecord.loadsuccessful = !string.IsNullOrEmpty(baseBrowserHistoryRecord.url);
						// An empty title falls back to the URL so the item has text to show. This
						// happens before filtering, so the title check in ShouldIncludeRecord may
						// see the URL instead.
						if (string.IsNullOrEmpty(baseBrowserHistoryRecord.title))
						{
							baseBrowserHistoryRecord.title = baseBrowserHistoryRecord.url;
						}
						if (LoadChromeHistoryTask.ShouldIncludeRecord(baseBrowserHistoryRecord))
						{
							string text2 = LoadChromeHistoryTask.BuildVisitDayUrlKey(baseBrowserHistoryRecord);
							// Only the first item per day and URL is kept; later, older rows with
							// the same key are skipped.
							if (!dictionary.ContainsKey(text2))
							{
								dictionary[text2] = 0;
								ChromeHistory chromeHistory = new ChromeHistory(this.owner, baseBrowserHistoryRecord);
								// ListAdd followed by AcceptChanges places the item in the list as
								// loaded data rather than as a pending change.
								this.owner.Histories.ListAdd(chromeHistory);
								((DataItem<BaseBrowserHistoryRecord>)chromeHistory).AcceptChanges();
							}
						}
					}
				}
			}
			Loger.WriteLine(string.Concat(new object[]
			{
				"LoadChromeHistoryTask end. Result=True, ItemCount=",
				this.owner.Histories.Count,
				", SourcePath=",
				this.owner.SourcePath,
				", DbPath=",
				text
			}), LogLevel.iPhoneAppLoad);
			return true;
		}

		/// <summary>
		/// Returns defaultValue for a DB null or for any value that Convert.ToInt32 rejects, such
		/// as non-numeric text or a number beyond the int range, instead of throwing.
		/// </summary>
		private static int ReadInt(SQLiteDataReader reader, int index, int defaultValue)
		{
			if (reader.IsDBNull(index))
			{
				return defaultValue;
			}
			try
			{
				return Convert.ToInt32(reader.GetValue(index));
			}
			catch
			{
			}
			return defaultValue;
		}

		/// <summary>
		/// Uses the same pattern as ReadInt with 0 as the fallback; a zero still goes through
		/// ChromeTimeToLocalTime.
		/// </summary>
		private static long ReadLong(SQLiteDataReader reader, int index)
		{
			if (reader.IsDBNull(index))
			{
				return 0L;
			}
			try
			{
				return Convert.ToInt64(reader.GetValue(index));
			}
			catch
			{
			}
			return 0L;
		}

		/// <summary>
		/// A DB null or a null value gives an empty string; anything else is converted with
		/// ToString.
		/// </summary>
		private static string ReadString(SQLiteDataReader reader, int index)
		{
			if (reader.IsDBNull(index))
			{
				return string.Empty;
			}
			object value = reader.GetValue(index);
			if (value != null)
			{
				return value.ToString();
			}
			return string.Empty;
		}

		private static bool ShouldIncludeRecord(BaseBrowserHistoryRecord record)
		{
			if (record == null || string.IsNullOrEmpty(record.url))
			{
				return false;
			}
			Uri uri;
			if (!Uri.TryCreate(record.url, UriKind.Absolute, out uri))
			{
				return true;
			}
			string text = (uri.Host == null) ? string.Empty : uri.Host.ToLowerInvariant();
			string text2 = (uri.AbsolutePath == null) ? string.Empty : uri.AbsolutePath.ToLowerInvariant();
			string text3 = (record.title == null) ? string.Empty : record.title.ToLowerInvariant();
			if (text == "accounts.google.com" && (text2.IndexOf("/addsession") >= 0 || text2.IndexOf("/signoutoptions") >= 0))
			{
				return false;
			}
			if (text == "www.google.com" && text2.IndexOf("/interests/saved/list/") >= 0)
			{
				return false;
			}
			if (text == "help.snapchat.com")
			{
				return false;
			}
			if (text == "guce.yahoo.com" && (text2.IndexOf("/consent") >= 0 || text2.IndexOf("/copyconsent") >= 0))
			{
				return false;
			}
			if ((text == "www.yahoo.com" || text == "uk.yahoo.com") && text3 == "your privacy choices")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the key from the visit date as yyyyMMdd, a bar, then the normalized URL, so two
		/// visits to the same page on one calendar day share a key. MinValue gets the same text its
		/// own yyyyMMdd form would give.
		/// </summary>
		private static string BuildVisitDayUrlKey(BaseBrowserHistoryRecord record)
		{
			string text;
			if (record.visittime == DateTime.MinValue)
			{
				text = "00010101";
			}
			else
			{
				text = record.visittime.ToString("yyyyMMdd");
			}
			return text + "|" + LoadChromeHistoryTask.NormalizeUrlForDisplay(record.url);
		}

		/// <summary>
		/// Collapses some URL variants to one key. Desktop and mobile YouTube watch pages become
		/// youtube-watch plus the v parameter, so both forms of one video on one day count once.
		/// The saved-interests page maps to a single constant. Watch pages without v, other URLs
		/// and URLs that do not parse are returned unchanged.
		/// </summary>
		private static string NormalizeUrlForDisplay(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return string.Empty;
			}
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return url;
			}
			string text = (uri.Host == null) ? string.Empty : uri.Host.ToLowerInvariant();
			string text2 = (uri.AbsolutePath == null) ? string.Empty : uri.AbsolutePath.ToLowerInvariant();
			string text3 = (uri.Query == null) ? string.Empty : uri.Query;
			if (text == "www.youtube.com" || text == "m.youtube.com")
			{
				if (text2 == "/watch")
				{
					string queryValue = LoadChromeHistoryTask.GetQueryValue(text3, "v");
					if (!string.IsNullOrEmpty(queryValue))
					{
						return "youtube-watch|" + queryValue;
					}
				}
			}
			if (text == "www.google.com" && text2 == "/interests/saved")
			{
				return "google-interests-saved";
			}
			return url;
		}

		/// <summary>
		/// Strips a leading ?, splits on &amp; and then on =, and compares each unescaped name to
		/// the key without regard to case. For ?v=abc&amp;t=10 and key v it returns abc. A bare v
		/// gives an empty string, and only the text between the first and second = is returned.
		/// </summary>
		private static string GetQueryValue(string query, string key)
		{
			if (string.IsNullOrEmpty(query) || string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}
			string text = query;
			if (text.StartsWith("?"))
			{
				text = text.Substring(1);
			}
			string[] array = text.Split(new char[]
			{
				'&'
			});
			for (int i = 0; i < array.Length; i++)
			{
				string[] array2 = array[i].Split(new char[]
				{
					'='
				});
				if (array2.Length != 0 && string.Equals(Uri.UnescapeDataString(array2[0]), key, StringComparison.OrdinalIgnoreCase))
				{
					if (array2.Length == 1)
					{
						return string.Empty;
					}
					return Uri.UnescapeDataString(array2[1]);
				}
			}
			return string.Empty;
		}

		private readonly ChromeHistoryManager owner;
	}
}
