using System;
using System.IO;
using System.Linq;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Tests.Part002
{
    /// <summary>
    /// A stand-in iPhone plugged in for a test: its folder in a temp folder, its private data an iTunes-style
    /// backup (Manifest.db and the databases) with a few rows each.
    /// </summary>
    internal sealed class StandInIPhone : IDisposable
    {
        public StandInIPhone()
        {
            this.Root = Path.Combine(Path.GetTempPath(), "p023-" + Guid.NewGuid().ToString("N"));
            this.Folder = Path.Combine(this.Root, "iPhone");
            this.WorkDir = Path.Combine(this.Root, "Eraser");
            Directory.CreateDirectory(this.Folder);
            this.Backup = Path.Combine(this.Folder, IOSDevice.BackupFolderName);
            Directory.CreateDirectory(this.Backup);
            Sql(Path.Combine(this.Backup, "Manifest.db"), "create table Files (fileID text primary key, domain text, relativePath text, flags integer, file blob); create table Properties (key text primary key, value blob)");
            this.Add("HomeDomain", "Library/SMS/sms.db",
                "create table chat (ROWID integer primary key, chat_identifier text, display_name text); create table handle (ROWID integer primary key, id text);" +
                "create table message (ROWID integer primary key, text text, subject text, handle_id integer, date integer, is_from_me integer, is_read integer);" +
                "create table chat_message_join (chat_id integer, message_id integer); create table chat_handle_join (chat_id integer, handle_id integer);" +
                "create table attachment (ROWID integer primary key, filename text, mime_type text, total_bytes integer, transfer_name text, created_date integer, guid text);" +
                "create table message_attachment_join (message_id integer, attachment_id integer);" +
                "insert into chat values (1, '+100', 'Ann'), (2, '+200', 'Bob'); insert into handle values (1, '+100'), (2, '+200');" +
                "insert into message values (1, 'hello Ann', null, 1, 600000000, 0, 1), (2, 'hi Bob', null, 2, 600000100, 1, 1), (3, 'bye Bob', null, 2, 600000200, 0, 0);" +
                "insert into chat_message_join values (1, 1), (2, 2), (2, 3); insert into chat_handle_join values (1, 1), (2, 2)");
            this.Add("HomeDomain", "Library/AddressBook/AddressBook.sqlitedb",
                "create table ABPerson (ROWID integer primary key, First text, Middle text, Last text, Prefix text, Suffix text, Organization text, StoreID integer, CreationDate real, ModificationDate real);" +
                "create table ABMultiValue (UID integer primary key, record_id integer, property integer, value text);" +
                "create table ABGroup (ROWID integer primary key, Name text, StoreID integer); create table ABGroupMembers (group_id integer, member_id integer);" +
                "insert into ABPerson (ROWID, First, Last, StoreID) values (1, 'Ann', 'Lee', 0), (2, 'Bob', 'Ray', 0); insert into ABMultiValue values (1, 1, 3, '+100')");
            this.Add("HomeDomain", "Library/AddressBook/AddressBookImages.sqlitedb", "create table ABThumbnailImage (record_id integer, data blob)");
            this.Add("HomeDomain", "Library/Accounts/Accounts3.sqlite", "create table ZACCOUNT (Z_PK integer primary key, ZUSERNAME text)");
            this.Add("HomeDomain", "Library/CallHistoryDB/CallHistory.storedata",
                "create table ZCALLRECORD (Z_PK integer primary key, ZADDRESS text, ZDATE real, ZDURATION real, ZORIGINATED integer, ZANSWERED integer);" +
                "insert into ZCALLRECORD values (1, '+100', 600000000, 60, 1, 1), (2, '+200', 600000500, 0, 0, 0)");
            this.Add("AppDomainGroup-group.com.apple.notes", "NoteStore.sqlite",
                "create table ZICCLOUDSYNCINGOBJECT (Z_PK integer primary key, ZTITLE1 text, ZMARKEDFORDELETION integer, ZNOTE integer);" +
                "insert into ZICCLOUDSYNCINGOBJECT values (1, 'Shopping', 0, null), (2, 'Old', 1, null)");
            this.Add("HomeDomain", "Library/Safari/Bookmarks.db",
                "create table bookmarks (id integer primary key, special_id integer, parent integer, type integer, title text, url text);" +
                "insert into bookmarks values (0, 0, null, 1, 'Root', null), (1, 0, 0, 0, 'Example', 'http://example.org/')");
            this.Add("AppDomain-com.apple.mobilesafari", "Library/Safari/History.db",
                "create table history_items (id integer primary key, url text); create table history_visits (id integer primary key, history_item integer, visit_time real, title text);" +
                "insert into history_items values (1, 'http://example.org/a'); insert into history_visits values (1, 1, 600000000, 'Page A')");
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, "ios=" + this.Folder);
            this.Phone = (IOSDevice)StandInPhones.GetDevices().Single(d => d is IOSDevice);
            this.Phone.Connection.BeginConnect().WaitDone();
        }

        public string Root { get; private set; }

        public string Folder { get; private set; }

        /// <summary>The phone's own backup folder.</summary>
        public string Backup { get; private set; }

        /// <summary>Where the eraser keeps its backup of the phone.</summary>
        public string WorkDir { get; private set; }

        public IOSDevice Phone { get; private set; }

        /// <summary>Writes a database of the domain and path into the backup, listed in its Manifest.db.</summary>
        public string Add(string domain, string path, string sql)
        {
            string id = BackupService.GetBackupFileId(domain, path);
            string file = Path.Combine(this.Backup, id.Substring(0, 2), id);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Sql(file, sql);
            Sql(Path.Combine(this.Backup, "Manifest.db"), "insert into Files (fileID, domain, relativePath, flags) values ('" + id + "', '" + domain + "', '" + path + "', 1)");
            return file;
        }

        public static void Sql(string db, string sql)
        {
            using (SqliteHelper helper = new SqliteHelper(db))
            {
                helper.ExecuteNonQuery(sql);
            }
        }

        public static long Count(string db, string sql)
        {
            using (SqliteHelper helper = new SqliteHelper(db))
            {
                return Convert.ToInt64(helper.ExecuteScalar(sql));
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, null);
            ((IMobileDevice)this.Phone).Connection.RemoveService(typeof(IWipeManager));
            try
            {
                Directory.Delete(this.Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
