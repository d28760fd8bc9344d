// Stand-in for the backup service's custom backup: the files of the chosen kinds of content of the
// phone's own backup are written into the folder (first into its Snapshot folder, each reported as it
// arrives, then moved in place), with a Manifest.db listing just them and the backup's plists.
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class CustomBackupTask : AsyncTask, ICustomBackupTask
    {
        private readonly AMDevice device;
        private readonly string backupDir;
        private CustomContentTypes types;

        public CustomBackupTask(AMDevice device, string backupDir, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.device = device;
            this.backupDir = backupDir;
        }

        public event EventHandler<BackupFileEventArgs> AfterBackupFile;

        public void AddContentFilter(CustomContentTypes types)
        {
            this.types |= types;
        }

        protected override bool OnWork(object workUserState)
        {
            string phoneBackup = this.device.BackupFolder;
            if (!File.Exists(Path.Combine(phoneBackup, BackupService.ManifestFileName)))
            {
                this.ErrorText = "The phone has no backup to hand over.";
                return false;
            }
            List<string[]> files = BackupService.ReadManifest(phoneBackup).FindAll(f => BackupService.IsContent(this.types, f[1], f[2]));
            bool nested = this.device.Info.ProductVersion.Major >= 10;
            string snapshot = Path.Combine(this.backupDir, "Snapshot");
            List<string> taken = new List<string>();
            for (int i = 0; i < files.Count; i++)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                string[] file = files[i];
                taken.Add(file[0]);
                string local = BackupService.GetFilePath(phoneBackup, file[0]);
                if (file[3] != "1" || !File.Exists(local))
                {
                    continue;
                }
                string relative = nested ? Path.Combine(file[0].Substring(0, 2), file[0]) : file[0];
                string arrived = Path.Combine(snapshot, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(arrived));
                File.Copy(local, arrived, true);
                // The backup's folders are laid out as the files arrive.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(this.backupDir, relative)));
                EventHandler<BackupFileEventArgs> handler = this.AfterBackupFile;
                if (handler != null)
                {
                    handler(this, new BackupFileEventArgs(file[0], file[1], file[2], new FileInfo(arrived)));
                }
                this.OnProgress((i + 1) * 90 / files.Count);
            }
            if (Directory.Exists(snapshot))
            {
                foreach (string arrived in Directory.GetFiles(snapshot, "*", SearchOption.AllDirectories))
                {
                    string dest = Path.Combine(this.backupDir, arrived.Substring(snapshot.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    File.Copy(arrived, dest, true);
                }
                Directory.Delete(snapshot, true);
            }
            foreach (string plist in new[] { "Info.plist", "Status.plist", "Manifest.plist" })
            {
                if (File.Exists(Path.Combine(phoneBackup, plist)))
                {
                    File.Copy(Path.Combine(phoneBackup, plist), Path.Combine(this.backupDir, plist), true);
                }
            }
            string manifest = Path.Combine(this.backupDir, BackupService.ManifestFileName);
            File.Copy(Path.Combine(phoneBackup, BackupService.ManifestFileName), manifest, true);
            using (SqliteHelper db = new SqliteHelper(manifest))
            {
                db.ExecuteNonQuery("create temp table Taken(fileID text primary key)");
                foreach (string id in taken)
                {
                    db.ExecuteNonQuery("insert into Taken values(@id)", new System.Data.SQLite.SQLiteParameter("@id", id));
                }
                db.ExecuteNonQuery("delete from Files where fileID not in (select fileID from Taken)");
            }
            this.OnProgress(100);
            return true;
        }
    }
}
