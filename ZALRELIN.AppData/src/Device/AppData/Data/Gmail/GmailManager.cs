/*
 * Keeps a source path for Gmail data and exposes one thread list through the Gmail, message and
 * backup manager interfaces, forwarding loads to that list. ResolveDbPaths looks at the source
 * path itself and four fixed subfolders below it: databases, data/databases, databases_backup and
 * data/databases_backup. It collects files whose names pass IsGmailDbName, each path once,
 * ignoring case. The path is read only when ResolveDbPaths runs, so UpdateSourcePath affects the
 * next resolve without rebuilding the thread list. Dispose passes on to the thread list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailManager : IGmailManager
    {
        #region Fields

        /// <summary>
        /// Not readonly so that UpdateSourcePath can repoint it after construction.
        /// </summary>
        string sourcePath;
        readonly GmailThreadList threads;

        #endregion

        #region Constructors

        public GmailManager(string sourcePath)
        {
            this.sourcePath = sourcePath;
            // Created once and given this manager as owner; all three Threads properties hand out
            // this same instance, so callers see the same data through any interface.
            this.threads = new GmailThreadList(this);
        }

        #endregion

        #region Public Members

        public GmailThreadList Threads
        {
            get { return threads; }
        }

        #endregion

        #region IGmailManager

        IGmailThreadList IGmailManager.Threads
        {
            get { return threads; }
        }

        #endregion

        #region IMsgResManager

        IMsgThreadList IMsgResManager.Threads
        {
            get { return threads; }
        }

        /// <summary>
        /// Delegates to the thread list, so the value reflects whatever the last load left there.
        /// </summary>
        public int MsgCount
        {
            get { return threads.MsgCount; }
        }

        /// <summary>
        /// Shorthand for a load with MobileResLoadWay.All.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.All, completed, userState);
        }

        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            return threads.Load(loadWay, completed, userState);
        }

        public IAsyncTask SaveTask(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return new AsyncTask(completed, userState);
        }

        #endregion

        #region IMobileBackupedResManager

        public IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Android internal

        public string SourcePath
        {
            get { return sourcePath; }
        }

        public void UpdateSourcePath(string sourcePath)
        {
            this.sourcePath = sourcePath;
        }

        /// <summary>
        /// Candidates are added in a fixed order: the root, then the two databases folders, then
        /// the two databases_backup folders. Matches from earlier candidates therefore come first
        /// in the returned array. For example, if sourcePath is itself a file named sqlitedb, that
        /// file is the only entry, because the combined paths under a file are not directories.
        /// </summary>
        internal string[] ResolveDbPaths()
        {
            List<string> paths = new List<string>();
            AddCandidate(paths, sourcePath);
            AddCandidate(paths, Path.Combine(sourcePath, "databases"));
            AddCandidate(paths, Path.Combine(Path.Combine(sourcePath, "data"), "databases"));
            AddCandidate(paths, Path.Combine(sourcePath, "databases_backup"));
            AddCandidate(paths, Path.Combine(Path.Combine(sourcePath, "data"), "databases_backup"));
            return paths.ToArray();
        }

        /// <summary>
        /// A path naming an existing file is accepted only if its own name matches. A directory is
        /// scanned one level deep with GetFiles, without subfolders. A path that is neither a file
        /// nor a directory is ignored.
        /// </summary>
        static void AddCandidate(List<string> list, string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            if (File.Exists(path))
            {
                if (IsGmailDbName(Path.GetFileName(path)) && !ContainsPath(list, path))
                    list.Add(path);
                return;
            }
            if (!Directory.Exists(path)) return;
            string[] files = Directory.GetFiles(path);
            for (int i = 0; i < files.Length; i++)
            {
                if (IsGmailDbName(Path.GetFileName(files[i])) && !ContainsPath(list, files[i]))
                    list.Add(files[i]);
            }
        }

        /// <summary>
        /// Accepts exactly sqlitedb, or names starting with bigTopDataDB. including the dot, but
        /// not ones ending in -wal, -shm or _walrec.db. For example, bigTopDataDB.abc passes,
        /// bigTopDataDB.abc-wal fails, and a bare bigTopDataDB fails the prefix test.
        /// </summary>
        static bool IsGmailDbName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            if (string.Equals(fileName, "sqlitedb", StringComparison.OrdinalIgnoreCase)) return true;
            return fileName.StartsWith("bigTopDataDB.", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith("-wal", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith("-shm", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith("_walrec.db", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Linear scan comparing the path strings as given, ignoring case; paths are not normalised
        /// before comparing.
        /// </summary>
        static bool ContainsPath(List<string> list, string path)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i], path, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            threads.Dispose();
        }

        #endregion
    }
}
