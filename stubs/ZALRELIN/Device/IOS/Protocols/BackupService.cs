// Stand-in for an iPhone's backup service (mobilebackup2). The stand-in phone keeps its private data as an
// iTunes-style backup in its folder (IOSDevice.BackupFolderName): Manifest.db lists each file (fileID =
// SHA-1 of "domain-relativePath", its domain, path, flags 1 file / 2 folder and a property blob) and the
// file is kept as <2 first letters of the id>/<id> (flat below iOS 10). A backup hands those files over;
// a restore puts a backup's files back, and an EraseDevice message erases the phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class BackupService : IDisposable
    {
        public const CustomContentTypes AllContent = (CustomContentTypes)(-1);
        public const string ManifestFileName = "Manifest.db";

        // The files each kind of content takes: a domain (a name ending in '*' takes every domain it
        // starts) and the relative paths it starts with (empty: the whole domain).
        private static readonly Dictionary<CustomContentTypes, string[]> contents = new Dictionary<CustomContentTypes, string[]>
        {
            { CustomContentTypes.Contacts, new[] { "HomeDomain:Library/AddressBook", "HomeDomain:Library/Accounts" } },
            { CustomContentTypes.SMS, new[] { "HomeDomain:Library/SMS", "MediaDomain:Library/SMS" } },
            { CustomContentTypes.Notes, new[] { "HomeDomain:Library/Notes", "AppDomainGroup-group.com.apple.notes:" } },
            { CustomContentTypes.CallHistory, new[] { "HomeDomain:Library/CallHistoryDB", "WirelessDomain:Library/CallHistory" } },
            { CustomContentTypes.Calendar, new[] { "HomeDomain:Library/Calendar" } },
            { CustomContentTypes.Reminder, new[] { "HomeDomain:Library/Calendar" } },
            { CustomContentTypes.Bookmark, new[] { "HomeDomain:Library/Safari/Bookmarks", "AppDomain-com.apple.mobilesafari:Library/Safari/Bookmarks" } },
            { CustomContentTypes.History, new[] { "HomeDomain:Library/Safari/History", "AppDomain-com.apple.mobilesafari:Library/Safari/History" } },
            { CustomContentTypes.Cache, new[] { "HomeDomain:Library/Caches/com.apple.mobilesafari", "AppDomain-com.apple.mobilesafari:Library/Caches" } },
            { CustomContentTypes.Cookie, new[] { "HomeDomain:Library/Cookies", "AppDomain-com.apple.mobilesafari:Library/Cookies" } },
            { CustomContentTypes.CameraRoll, new[] { "CameraRollDomain:" } },
            { CustomContentTypes.VoiceMemo, new[] { "MediaDomain:Media/Recordings", "AppDomainGroup-group.com.apple.VoiceMemos.shared:" } },
            { CustomContentTypes.Voicemail, new[] { "HomeDomain:Library/Voicemail" } },
            { CustomContentTypes.Viber, new[] { "AppDomain-com.viber*:", "AppDomainGroup-group.viber*:" } },
            { CustomContentTypes.Kik, new[] { "AppDomain-com.kik.chat:", "AppDomainGroup-group.com.kik.chat:" } },
            { CustomContentTypes.Line, new[] { "AppDomain-jp.naver.line:", "AppDomainGroup-group.com.linecorp.line:" } },
            { CustomContentTypes.WhatsApp, new[] { "AppDomain-net.whatsapp.WhatsApp:", "AppDomainGroup-group.net.whatsapp.WhatsApp.shared:" } },
            { CustomContentTypes.WeChat, new[] { "AppDomain-com.tencent.xin:" } },
        };

        private readonly AMDevice device;
        private bool started;

        public BackupService(AMDevice device)
        {
            this.device = device;
        }

        /// <summary>The id a backup keeps the file of the domain and path under: SHA-1 of "domain-path".</summary>
        public static string GetBackupFileId(string domain, string relativePath)
        {
            return HashHelper.ComputeSHA1(domain + "-" + relativePath, Encoding.UTF8, false);
        }

        /// <summary>Where a backup folder keeps the file of the id.</summary>
        public static string GetFilePath(string backupDir, string fileID)
        {
            string nested = Path.Combine(backupDir, fileID.Substring(0, 2), fileID);
            string flat = Path.Combine(backupDir, fileID);
            return File.Exists(flat) && !File.Exists(nested) ? flat : nested;
        }

        /// <summary>Whether the file belongs to one of the kinds of content.</summary>
        public static bool IsContent(CustomContentTypes types, string domain, string relativePath)
        {
            if (types == AllContent)
            {
                return true;
            }
            foreach (KeyValuePair<CustomContentTypes, string[]> kind in contents)
            {
                if ((types & kind.Key) == 0)
                {
                    continue;
                }
                foreach (string place in kind.Value)
                {
                    int colon = place.IndexOf(':');
                    string placeDomain = place.Substring(0, colon);
                    string placePath = place.Substring(colon + 1);
                    bool domainMatches = placeDomain.EndsWith("*")
                        ? domain.StartsWith(placeDomain.TrimEnd('*'), StringComparison.OrdinalIgnoreCase)
                        : string.Equals(domain, placeDomain, StringComparison.OrdinalIgnoreCase);
                    if (domainMatches && (relativePath ?? string.Empty).StartsWith(placePath, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The files the backup folder's Manifest.db lists: id, domain, path and flags.</summary>
        internal static List<string[]> ReadManifest(string backupDir)
        {
            List<string[]> files = new List<string[]>();
            string manifest = Path.Combine(backupDir, ManifestFileName);
            if (File.Exists(manifest))
            {
                using (SqliteHelper db = new SqliteHelper(manifest))
                using (System.Data.SQLite.SQLiteDataReader reader = db.ExecuteReader("select fileID, domain, relativePath, flags from Files"))
                {
                    while (reader.Read())
                    {
                        files.Add(new string[] { reader.GetString(0), reader.GetString(1), reader.GetString(2), Convert.ToString(reader.GetValue(3)) });
                    }
                }
            }
            return files;
        }

        /// <summary>Puts the files of the kinds from the backup folder back on the phone, with their Manifest.db rows.</summary>
        public static IAsyncTask Restore(AMDevice device, string backupDir, CustomContentTypes types, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                string phoneBackup = device.BackupFolder;
                string source = Path.Combine(backupDir, ManifestFileName);
                string target = Path.Combine(phoneBackup, ManifestFileName);
                if (!File.Exists(source))
                {
                    t.ErrorText = "No backup to restore from.";
                    return false;
                }
                List<string[]> files = ReadManifest(backupDir).FindAll(f => IsContent(types, f[1], f[2]));
                bool erased = !File.Exists(target);
                if (erased)
                {
                    Directory.CreateDirectory(phoneBackup);
                    File.Copy(source, target);
                }
                using (SqliteHelper db = new SqliteHelper(target))
                {
                    if (erased)
                    {
                        db.ExecuteNonQuery("delete from Files");
                    }
                    db.ExecuteNonQuery("attach database @source as restored", new System.Data.SQLite.SQLiteParameter("@source", source));
                    foreach (string[] file in files)
                    {
                        if (t.IsCancelled)
                        {
                            return false;
                        }
                        string local = GetFilePath(backupDir, file[0]);
                        if (file[3] == "1" && File.Exists(local))
                        {
                            string dest = Path.Combine(phoneBackup, file[0].Substring(0, 2), file[0]);
                            Directory.CreateDirectory(Path.GetDirectoryName(dest));
                            File.Copy(local, dest, true);
                        }
                        db.ExecuteNonQuery("insert or replace into Files select * from restored.Files where fileID = @id", new System.Data.SQLite.SQLiteParameter("@id", file[0]));
                    }
                }
                device.Phone.IsChanged = true;
                return true;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        public bool Start()
        {
            this.started = this.device.Phone.Connection.IsOnline || this.device.Phone.Connection.BeginConnect().WaitDone();
            return this.started;
        }

        /// <summary>A DLMessageProcessMessage to the service; EraseDevice erases all content and settings of the phone.</summary>
        public void SendBinaryPacket(object message)
        {
            IList packet = message as IList;
            IDictionary body = packet != null && packet.Count > 1 ? packet[1] as IDictionary : null;
            if (!this.started || body == null || !"EraseDevice".Equals(body["MessageName"]))
            {
                return;
            }
            IMobileDevice phone = this.device.Phone;
            foreach (object store in new object[] { phone.ContactManager, phone.SmsManager, phone.CallManager, phone.CalendarManager,
                phone.MusicManager, phone.PhotoManager, phone.VideoManager, phone.AppManager })
            {
                IMobilePrepareSaveSync clearable = store as IMobilePrepareSaveSync;
                if (clearable != null)
                {
                    clearable.ClearAll(null, null).WaitDone();
                }
            }
            foreach (string folder in new[] { this.device.BackupFolder, this.device.Phone.GetLocalPath("/") })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            this.device.Phone.IsChanged = true;
        }

        public void Dispose()
        {
            this.started = false;
        }
    }
}
