/*
 * Entry point for LINE data. It keeps the source path and the account MID and hands all loading to
 * its thread list. MsgCount reads the thread list's cached total. Saving or restoring app files
 * through a backup throws NotSupportedException.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Line
{
    /// <summary>
    /// Manager for analyzing LINE application data.
    /// </summary>
    public class LineManager : ILineManager
    {
        /// <summary>
        /// The source path is not fixed: UpdateSourcePath can replace it. The thread list is
        /// created once in the constructor and kept for the manager's life.
        /// </summary>
        private string sourcePath;
        private readonly LineThreadList threads;
        private string accountMid;

        public LineManager(string sourcePath)
        {
            this.sourcePath = sourcePath;
            threads = new LineThreadList(this);
            // Starts as an empty string, and SetAccountMid turns null into an empty string, so
            // AccountMid never returns null.
            accountMid = string.Empty;
        }

        /// <summary>
        /// Gets the current user's LINE MID.
        /// </summary>
        public string AccountMid
        {
            get { return accountMid; }
        }

        /// <summary>
        /// Gets thread list.
        /// </summary>
        public LineThreadList Threads
        {
            get { return threads; }
        }

        IMsgThreadList IMsgResManager.Threads
        {
            get { return threads; }
        }

        /// <summary>
        /// Gets the total message count.
        /// </summary>
        public int MsgCount
        {
            // Only as current as the thread list's last count.
            get { return threads.MsgCount; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.None, completed, userState);
        }

        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            // Loading is delegated unchanged, and the caller receives the thread list's task.
            return threads.Load(loadWay, completed, userState);
        }

        public IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the source path.
        /// </summary>
        public string SourcePath
        {
            get { return sourcePath; }
        }

        /// <summary>
        /// Replacing the path does not reload or clear the loaded threads.
        /// </summary>
        public void UpdateSourcePath(string sourcePath)
        {
            this.sourcePath = sourcePath;
        }

        internal void SetAccountMid(string value)
        {
            accountMid = value ?? string.Empty;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            // Disposes the thread list, which is the only resource the manager holds.
            threads.Dispose();
        }
    }
}
