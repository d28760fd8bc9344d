using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using System.IO;

using ZALRELIN.Device;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    /// <summary>
    /// Finds the Snapchat arroyo.db and its content cache folders under a source path that may have
    /// one of several layouts.
    /// </summary>
    public class SnapchatManager : ISnapchatManager
    {
        private string sourcePath;
        private readonly SnapchatThreadList threads;

        public SnapchatManager(string sourcePath)
        {
            this.sourcePath = sourcePath;
            this.threads = new SnapchatThreadList(this);
        }

        ISnapchatThreadList ISnapchatManager.Threads
        {
            get { return threads; }
        }

        public SnapchatThreadList Threads
        {
            get { return this.threads; }
        }

        IMsgThreadList IMsgResManager.Threads
        {
            get { return threads; }
        }

        public int MsgCount
        {
            get { return this.threads.MsgCount; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return this.Load(MobileResLoadWay.ThreadsThreadMessages, completed, userState);
        }

        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            return this.threads.Load(loadWay, completed, userState);
        }

        /// <summary>
        /// Returns a new task and saves nothing.
        /// </summary>
        public IAsyncTask SaveTask(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return new AsyncTask(completed, userState);
        }

        public IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }
        public IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }

        public string SourcePath
        {
            get { return sourcePath; }
        }

        /// <summary>
        /// Only replaces the stored path; threads already loaded are not reloaded.
        /// </summary>
        public void UpdateSourcePath(string sourcePath)
        {
            this.sourcePath = sourcePath;
        }

        /// <summary>
        /// Candidates are tried in order, and the first existing file named arroyo.db wins.
        /// sourcePath comes first so that a direct path to the file itself is accepted. Returns an
        /// empty string when none exist.
        /// </summary>
        internal string ResolveDbPath()
        {
            var candidates = new string[]
            {
                sourcePath,
                Path.Combine(sourcePath, "arroyo.db"),
                Path.Combine(Path.Combine(sourcePath, "databases"), "arroyo.db"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases"), "arroyo.db"),
                Path.Combine(Path.Combine(sourcePath, "databases_backup"), "arroyo.db"),
                Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "databases_backup"), "arroyo.db")
            };

            for (int i = 0; i < candidates.Length; i++)
            {
                if (File.Exists(candidates[i])
                    && string.Equals(Path.GetFileName(candidates[i]), "arroyo.db", StringComparison.OrdinalIgnoreCase))
                {
                    return candidates[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Roots missing on disk are skipped. The order follows the roots as written, and
        /// duplicates are removed.
        /// </summary>
        internal string[] ResolveCacheDirectories()
        {
            var result = new System.Collections.Generic.List<string>();
            AddCacheDirs(result, Path.Combine(Path.Combine(Path.Combine(sourcePath, "data"), "files"), "native_content_manager"));
            AddCacheDirs(result, Path.Combine(Path.Combine(Path.Combine(sourcePath, "media_recovered"), "files"), "native_content_manager"));
            AddCacheDirs(result, Path.Combine(Path.Combine(sourcePath, "files"), "native_content_manager"));
            return result.ToArray();
        }

        private static void AddCacheDirs(System.Collections.Generic.List<string> result, string root)
        {
            if (!Directory.Exists(root))
                return;

            // Searches every depth under root, so a large tree makes this slower.
            string[] pendingItems = Directory.GetDirectories(root, "com.snap.file_manager_*SCContent*", SearchOption.AllDirectories);
            for (int i = 0; i < pendingItems.Length; i++)
            {
                bool duplicated = false;
                // The check is linear and ignores case, matching Windows paths; there are n×m
                // comparisons in all.
                for (int j = 0; j < result.Count; j++)
                {
                    if (string.Equals(result[j], pendingItems[i], StringComparison.OrdinalIgnoreCase))
                    {
                        duplicated = true;
                        break;
                    }
                }

                if (!duplicated)
                    result.Add(pendingItems[i]);
            }
        }

        public void Dispose()
        {
            threads.Dispose();
        }
    }

}
