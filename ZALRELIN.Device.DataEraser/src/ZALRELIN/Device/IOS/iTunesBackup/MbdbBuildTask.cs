using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.iTunesBackup
{
    /// <summary>
    /// Builds the manifest of a backup folder from the records its subclass adds: folders, and files
    /// the folder keeps under their ids. CreateMbdb writes them as Manifest.db.
    /// </summary>
    internal class MbdbBuildTask : AsyncTask
    {
        protected MutableDirectoryInfo localsource;
        private readonly List<MBFileRecord> records = new List<MBFileRecord>();

        public MbdbBuildTask(MutableDirectoryInfo localsource, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.localsource = localsource;
        }

        protected MBFileRecord AddDirRecord(string domain, string path, IFileSystemInfo source, MbdbProtectionClass protection, ushort mode)
        {
            MBFileRecord record = MBFileRecord.CreateDir(source, BackupService.GetBackupFileId(domain, path), domain, path);
            record.ProtectionClass = protection;
            record.Mode = mode;
            this.records.Add(record);
            return record;
        }

        protected MBFileRecord AddFileRecord(string domain, string path, IMutableFileInfo file, MbdbProtectionClass protection, bool hash, ushort mode)
        {
            MBFileRecord record = MBFileRecord.CreateFile(new FileConsumer(file.FullName), BackupService.GetBackupFileId(domain, path), domain, path, false);
            if (!hash)
            {
                record.hashData = null;
            }
            record.ProtectionClass = protection;
            record.Mode = mode;
            this.records.Add(record);
            return record;
        }

        /// <summary>Where the folder keeps the file of the id, relative to it (in the subfolder of its first two letters when there).</summary>
        protected string GetBackupFilePath(string key)
        {
            string nested = Path.Combine(key.Substring(0, 2), key);
            return File.Exists(Path.Combine(this.localsource.FullName, nested)) ? nested : key;
        }

        protected string GetLocalBackupFilePath(string key)
        {
            return Path.Combine(this.localsource.FullName, this.GetBackupFilePath(key));
        }

        /// <summary>Writes the records as the folder's Manifest.db; with replace set an old manifest is dropped first.</summary>
        protected IAsyncTask CreateMbdb(bool replace)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                string manifest = Path.Combine(this.localsource.FullName, "Manifest.db");
                if (replace && File.Exists(manifest))
                {
                    File.Delete(manifest);
                }
                using (SqliteHelper db = new SqliteHelper(manifest))
                {
                    db.ExecuteNonQuery("create table if not exists Files (fileID text primary key, domain text, relativePath text, flags integer, file blob)");
                    db.ExecuteNonQuery("create table if not exists Properties (key text primary key, value blob)");
                    foreach (MBFileRecord record in this.records)
                    {
                        db.ExecuteNonQuery("insert or replace into Files(fileID, domain, relativePath, flags, file) values(@id, @domain, @path, @flags, @file)",
                            new System.Data.SQLite.SQLiteParameter("@id", record.Key), new System.Data.SQLite.SQLiteParameter("@domain", record.Domain),
                            new System.Data.SQLite.SQLiteParameter("@path", record.Path), new System.Data.SQLite.SQLiteParameter("@flags", (int)record.FileType),
                            new System.Data.SQLite.SQLiteParameter("@file", record.GetProperties()));
                    }
                }
                return true;
            }, null, null, null);
            task.Start();
            return task;
        }
    }
}
