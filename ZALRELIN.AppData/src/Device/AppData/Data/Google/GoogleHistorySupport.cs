/*
 * Defines small carrier types for Google history extraction and a helper that finds the source
 * files on disk. Each resolver accepts either a directory or a file, replacing a file with its
 * parent folder, then probes a fixed set of subfolders under it. The file lists keep probe order
 * and drop repeats through a case-insensitive seen set, so a path reached from two roots is listed
 * once.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Google
{
	/// <summary>
	/// Pairs a record with a flag and the source kinds that describe its visit time.
	/// </summary>
	internal sealed class GoogleHistoryRecordState
	{
		public GoogleHistoryRecordState()
		{
		}

		public GoogleHistoryRecord Record;

		public bool HasPreciseVisitTime;

		public GoogleHistorySourceKinds VisitTimeSourceKinds;
	}

	/// <summary>
	/// Each candidate class pairs an extracted value with an Offset; the timestamp candidate also
	/// keeps an end offset and the parsed time.
	/// </summary>
	internal sealed class GoogleUrlCandidate
	{
		public GoogleUrlCandidate()
		{
		}

		public string Url;

		public int Offset;
	}

	internal sealed class GoogleQueryCandidate
	{
		public GoogleQueryCandidate()
		{
		}

		public string Query;

		public int Offset;
	}

	internal sealed class GoogleSearchRequestCandidate
	{
		public GoogleSearchRequestCandidate()
		{
		}

		public string Query;

		public int Offset;

		public DateTime VisitTime;
	}

	internal sealed class GoogleTimestampCandidate
	{
		public GoogleTimestampCandidate()
		{
		}

		public int Offset;

		public int EndOffset;

		public DateTime Time;
	}

	internal static class GoogleQuickSearchBoxPathHelper
	{
		/// <summary>
		/// A path to an .hprof file returns that file's folder directly, without further checks.
		/// Otherwise four folders are tried in order, and the first holding at least one top-level
		/// .hprof file wins. If only X/cache/java_heap_dump holds one, that folder is returned. An
		/// empty string means no folder was found.
		/// </summary>
		internal static string ResolveHeapDumpDirectory(string sourcePath)
		{
			if (string.IsNullOrEmpty(sourcePath))
			{
				return string.Empty;
			}
			if (File.Exists(sourcePath))
			{
				if (string.Equals(Path.GetExtension(Path.GetFileName(sourcePath)), ".hprof", StringComparison.OrdinalIgnoreCase))
				{
					return Path.GetDirectoryName(sourcePath);
				}
				sourcePath = Path.GetDirectoryName(sourcePath);
			}
			string[] array = new string[]
			{
				sourcePath,
				Path.Combine(sourcePath, "java_heap_dump"),
				Path.Combine(Path.Combine(sourcePath, "cache"), "java_heap_dump"),
				Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "cache"), "java_heap_dump")
			};
			for (int i = 0; i < array.Length; i++)
			{
				if (!string.IsNullOrEmpty(array[i]) && Directory.Exists(array[i]))
				{
					string[] files = Directory.GetFiles(array[i], "*.hprof", SearchOption.TopDirectoryOnly);
					if (files != null && files.Length != 0)
					{
						return array[i];
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Looks for an accounts folder under the root, files and data/files. From each account
		/// folder it adds whichever of the three named saved-page stores exist.
		/// </summary>
		internal static List<string> ResolveSavedPageFiles(string sourcePath)
		{
			List<string> list = new List<string>();
			Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(sourcePath))
			{
				return list;
			}
			if (File.Exists(sourcePath))
			{
				sourcePath = Path.GetDirectoryName(sourcePath);
			}
			string[] array = new string[]
			{
				sourcePath,
				Path.Combine(sourcePath, "files"),
				Path.Combine(Path.Combine(sourcePath, "data"), "files")
			};
			for (int i = 0; i < array.Length; i++)
			{
				string text = Path.Combine(array[i], "accounts");
				if (Directory.Exists(text))
				{
					string[] directories = Directory.GetDirectories(text);
					for (int j = 0; j < directories.Length; j++)
					{
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "SavedPagesCacheDataStore.pb"));
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "SaveFeatureDataStore.pb"));
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "SqliteKeyValueCache_SavedPagesCache.db"));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Uses the same scheme over five roots, including the cache folders, and collects four
		/// named query files per account folder.
		/// </summary>
		internal static List<string> ResolveQueryFiles(string sourcePath)
		{
			List<string> list = new List<string>();
			Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(sourcePath))
			{
				return list;
			}
			if (File.Exists(sourcePath))
			{
				sourcePath = Path.GetDirectoryName(sourcePath);
			}
			string[] array = new string[]
			{
				sourcePath,
				Path.Combine(sourcePath, "cache"),
				Path.Combine(sourcePath, "files"),
				Path.Combine(Path.Combine(sourcePath, "data"), "cache"),
				Path.Combine(Path.Combine(sourcePath, "data"), "files")
			};
			for (int i = 0; i < array.Length; i++)
			{
				string text = Path.Combine(array[i], "accounts");
				if (Directory.Exists(text))
				{
					string[] directories = Directory.GetDirectories(text);
					for (int j = 0; j < directories.Length; j++)
					{
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "CompleteServerZeroPrefixCache.pb"));
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "PreviousQueryData.pb"));
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "AimPreviousQueryData.pb"));
						GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, Path.Combine(directories[j], "OneSearchCache.pb"));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Searches each WebView folder recursively and keeps files whose full path contains both
		/// HTTP Cache and Cache_Data, in any case. A folder that cannot be listed is skipped rather
		/// than ending the search.
		/// </summary>
		internal static List<string> ResolveWebViewCacheFiles(string sourcePath)
		{
			List<string> list = new List<string>();
			Dictionary<string, byte> seen = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(sourcePath))
			{
				return list;
			}
			if (File.Exists(sourcePath))
			{
				sourcePath = Path.GetDirectoryName(sourcePath);
			}
			string[] array = new string[]
			{
				sourcePath,
				Path.Combine(sourcePath, "cache"),
				Path.Combine(Path.Combine(sourcePath, "data"), "cache")
			};
			for (int i = 0; i < array.Length; i++)
			{
				string text = Path.Combine(array[i], "WebView");
				if (Directory.Exists(text))
				{
					string[] array2;
					try
					{
						array2 = Directory.GetFiles(text, "*", SearchOption.AllDirectories);
					}
					catch
					{
						continue;
					}
					for (int j = 0; j < array2.Length; j++)
					{
						string text2 = array2[j];
						if (text2.IndexOf("HTTP Cache", StringComparison.OrdinalIgnoreCase) >= 0 && text2.IndexOf("Cache_Data", StringComparison.OrdinalIgnoreCase) >= 0)
						{
							GoogleQuickSearchBoxPathHelper.AddIfExists(list, seen, text2);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Splits on either slash and returns the segment after the first accounts segment, so
		/// root/files/accounts/7/PreviousQueryData.pb gives 7. A trailing accounts segment or no
		/// match gives an empty string.
		/// </summary>
		internal static string GetAccountIdFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			string[] array = path.Split(new char[]
			{
				'\\',
				'/'
			}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length - 1; i++)
			{
				if (string.Equals(array[i], "accounts", StringComparison.OrdinalIgnoreCase))
				{
					return array[i + 1];
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Adds the path only if it is non-empty, exists and has not been seen, so each path keeps
		/// the position of its first occurrence.
		/// </summary>
		private static void AddIfExists(List<string> list, Dictionary<string, byte> seen, string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path) || seen.ContainsKey(path))
			{
				return;
			}
			seen[path] = 0;
			list.Add(path);
		}
	}
}
