/*
 * Finds Chrome's History or Bookmarks file from a path that may be the file itself, a file next to
 * it, a profile folder, or up to two folders above one, and converts Chrome timestamps to local
 * time. Resolution checks the given file and its folder first. It then probes an ordered,
 * duplicate-free list of directories built from the path and its parent and grandparent, each
 * widened with Default, app_chrome, data and media_recovered layouts. The first existing file
 * wins; otherwise the result is an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Device.AppData.Data.Chrome {
    internal static class ChromePathHelper {
        internal static string ResolveHistoryPath(string sourcePath) {
            return ResolveKnownFile(sourcePath, "History");
        }

        internal static string ResolveBookmarksPath(string sourcePath) {
            return ResolveKnownFile(sourcePath, "Bookmarks");
        }

        /// <summary>
        /// Chrome time counts microseconds since 1601-01-01 UTC, and multiplying by 10 turns it
        /// into 100-ns ticks; a value of 1 becomes 10 ticks, one microsecond after that start. Zero
        /// or negative values give DateTime.MinValue.
        /// </summary>
        internal static DateTime ChromeTimeToLocalTime(long chromeTime) {
            if (chromeTime <= 0) {
                return DateTime.MinValue;
            }

            DateTime dt;
            try {
                dt = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dt = dt.AddTicks(chromeTime * 10L);
                dt = dt.ToLocalTime();
            } catch {
                dt = DateTime.MinValue;
            }
            return dt;
        }

        private static string ResolveKnownFile(string sourcePath, string fileName) {
            if (string.IsNullOrEmpty(sourcePath)) {
                return string.Empty;
            }

            // If sourcePath is a file whose name matches (case-insensitive), it is returned as is;
            // otherwise the wanted file is looked for beside it.
            if (File.Exists(sourcePath)) {
                string fileCandidate = Path.GetFileName(sourcePath);
                if (string.Equals(
                        fileCandidate,
                        fileName,
                        StringComparison.OrdinalIgnoreCase)) {
                    return sourcePath;
                }

                string rootFileDir = Path.GetDirectoryName(sourcePath);
                if (!string.IsNullOrEmpty(rootFileDir)) {
                    var fileRootCandidate = Path.Combine(rootFileDir, fileName);
                    if (File.Exists(fileRootCandidate)) {
                        return fileRootCandidate;
                    }
                }
            }

            // Directories are probed in build order, so folders nearer to sourcePath win over
            // their ancestors.
            var candidateDirs = BuildCandidateDirectories(sourcePath);
            for (int i = 0; i < candidateDirs.Length; i++) {
                string dir = candidateDirs[i];
                if (!Directory.Exists(dir)) {
                    continue;
                }

                var candidate = Path.Combine(dir, fileName);
                if (File.Exists(candidate)) {
                    return candidate;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// For a file, root is its folder. Root, its parent and its grandparent are each expanded.
        /// For example, ...\data\app_chrome\Default adds only Default; its parent app_chrome adds
        /// itself, and app_chrome\Default is dropped as a repeat; its grandparent data adds data,
        /// data\Default and the two media_recovered folders.
        /// </summary>
        private static string[] BuildCandidateDirectories(string sourcePath) {
            var dirs = new List<string>();
            var root = sourcePath;
            if (File.Exists(root)) {
                root = Path.GetDirectoryName(root);
            }

            AddCandidateVariants(dirs, root);

            var level1 = string.IsNullOrEmpty(root) ? string.Empty : Path.GetDirectoryName(root);
            AddCandidateVariants(dirs, level1);

            var level2 = string.IsNullOrEmpty(level1) ? string.Empty : Path.GetDirectoryName(level1);
            AddCandidateVariants(dirs, level2);
            return dirs.ToArray();
        }

        private static void AddCandidateVariants(List<string> list, string rootPath) {
            if (string.IsNullOrEmpty(rootPath)) {
                return;
            }

            AddCandidate(list, rootPath);
            var name = Path.GetFileName(rootPath);
            // A folder named Default is treated as a profile folder, so no subfolders are added
            // under it.
            if (string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase)) {
                return;
            }

            if (string.Equals(name, "app_chrome", StringComparison.OrdinalIgnoreCase)) {
                AddCandidate(list, Path.Combine(rootPath, "Default"));
                return;
            }

            if (string.Equals(name, "data", StringComparison.OrdinalIgnoreCase)) {
                AddCandidate(list, Path.Combine(rootPath, "Default"));
                AddCandidate(list, Path.Combine(Path.Combine(rootPath, "app_chrome"), "Default"));
                // Only under a data folder is media_recovered\app_chrome also tried without
                // Default.
                AddCandidate(list, Path.Combine(Path.Combine(rootPath, "media_recovered"), "app_chrome"));
                AddCandidate(list, Path.Combine(Path.Combine(Path.Combine(rootPath, "media_recovered"), "app_chrome"), "Default"));
                return;
            }

            AddCandidate(list, Path.Combine(rootPath, "Default"));
            AddCandidate(list, Path.Combine(Path.Combine(rootPath, "app_chrome"), "Default"));
            AddCandidate(list, Path.Combine(Path.Combine(Path.Combine(rootPath, "data"), "app_chrome"), "Default"));
            AddCandidate(list, Path.Combine(Path.Combine(Path.Combine(rootPath, "media_recovered"), "app_chrome"), "Default"));
        }

        /// <summary>
        /// Paths are compared case-insensitively, so each directory is probed once and stays at the
        /// place where it was first added.
        /// </summary>
        private static void AddCandidate(List<string> list, string path) {
            if (string.IsNullOrEmpty(path)) {
                return;
            }

            for (int i = 0; i < list.Count; i++) {
                if (string.Equals(list[i], path, StringComparison.OrdinalIgnoreCase)) {
                    return;
                }
            }

            list.Add(path);
        }
    }
}
