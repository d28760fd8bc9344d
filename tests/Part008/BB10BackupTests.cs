using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Tests.Part007;

namespace ZALRELIN.Tests.Part008
{
    public class BB10BackupTests : IDisposable
    {
        const string PimDir = "S/settings/accounts/1000/_startup_data/sysdata/pim/db";
        const string TextDir = "S/settings/accounts/1000/_startup_data/sysdata/text_messaging";
        const long Seconds = 1400000000;
        readonly string dir = Path.Combine(Path.GetTempPath(), "p008-" + Guid.NewGuid().ToString("N"));
        // A backup's manifest is read, and a backup decrypted, in a folder of its own under the per-user data folder.
        readonly string unzipRoot = Path.Combine(BlackBerry10Utils.GetMaxFreeSpaceDisc(), BlackBerry10Utils.DecompressDirName);
        readonly string[] unzipped;

        public BB10BackupTests()
        {
            Directory.CreateDirectory(dir);
            unzipped = Directory.Exists(unzipRoot) ? Directory.GetDirectories(unzipRoot) : new string[0];
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
            foreach (string made in Directory.GetDirectories(unzipRoot).Except(unzipped))
                Directory.Delete(made, true);
        }

        // A BlackBerry 10 backup: a zip whose first entry is under Archive/, with the manifest.
        string WriteBbb(string name, string version)
        {
            string path = Path.Combine(dir, name);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Archive/media.tar").Open()))
                    w.Write("encrypted");
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Manifest.xml").Open()))
                    w.Write("<?xml version=\"1.0\"?><BlackBerry_Backup><SourceDevice pin=\"2ABC1234\"><Platform version=\"" + version +
                        "\"/></SourceDevice><QnxOSDevice><Archives><Archive keyid=\"ann@example.com\"/></Archives></QnxOSDevice></BlackBerry_Backup>");
            }
            return path;
        }

        static void Db(string root, string path, string sql)
        {
            string file = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var helper = new SqliteHelper(file))
                helper.ExecuteNonQuery(sql);
        }

        static string File(string root, string path, int size)
        {
            string file = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            System.IO.File.WriteAllBytes(file, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            return file;
        }

        // An unpacked 10.3.1 backup: the databases and media where the loaders look.
        string WriteUnpacked()
        {
            string root = Path.Combine(dir, "Archive");
            Db(root, PimDir + "/2-pim.db",
                "CREATE TABLE Contact(id INTEGER, next_enhancement DATETIME, modification_date DATETIME);" +
                "CREATE TABLE ContactAttribute(contact_id INTEGER, kind TEXT, subkind TEXT, label TEXT, value TEXT, normalized_value TEXT);" +
                "CREATE TABLE ContactPostalAddress(contact_id INTEGER, country TEXT, region TEXT, city TEXT, line1 TEXT, line2 TEXT, subkind TEXT, post_code TEXT);" +
                "CREATE TABLE ContactPhoto(contact_id INTEGER, photo_path_small TEXT);" +
                "INSERT INTO Contact VALUES(1, NULL, NULL);" +
                "INSERT INTO ContactAttribute VALUES(1, 'name', 'given', NULL, 'Ann', NULL), (1, 'name', 'surname', NULL, 'Lee', NULL), (1, 'phone', 'mobile', 'Mobile', '5551234', NULL);");
            Db(root, PimDir + "/8-pim.db",
                "CREATE TABLE Call(id INTEGER); CREATE TABLE CallDetail(id INTEGER, call_id INTEGER, phone_number TEXT, start_date INTEGER, duration INTEGER, call_type TEXT);" +
                "INSERT INTO Call VALUES(1); INSERT INTO CallDetail VALUES(1, 1, '5551234', " + Seconds + ", 65, 'outgoing');");
            Db(root, PimDir + "/1-pim.db",
                "CREATE TABLE Calendar(id INTEGER, account_id INTEGER); CREATE TABLE EventAttendee(id INTEGER, event_id INTEGER, name TEXT, email TEXT);" +
                "CREATE TABLE CalendarEvent(id INTEGER, account_id INTEGER, subject TEXT, start_time INTEGER, end_time INTEGER, reminder INTEGER);" +
                "INSERT INTO Calendar VALUES(1, 5); INSERT INTO CalendarEvent VALUES(3, 5, 'Dentist', " + Seconds + ", " + (Seconds + 3600) + ", 15);");
            Db(root, TextDir + "/messages.db",
                "CREATE TABLE Conversations(conversationId INTEGER, accountId INTEGER, status INTEGER, subject TEXT, name TEXT, timeStamp INTEGER);" +
                "CREATE TABLE Contacts(contactId INTEGER, conversationKey INTEGER, name TEXT, address TEXT);" +
                "CREATE TABLE Messages(id INTEGER, type TEXT, accountId INTEGER, folderId INTEGER, conversationId INTEGER, subject TEXT, timeStamp INTEGER, status INTEGER," +
                " transmissionStatus INTEGER, inbound INTEGER, sourceId INTEGER, sendersName TEXT, sendersAddress TEXT, sendersId INTEGER);" +
                "CREATE TABLE Attachments(name TEXT, type TEXT, path TEXT, iconPath TEXT, msgId INTEGER, encoding TEXT, body TEXT, attIndex INTEGER);" +
                "INSERT INTO Conversations VALUES(1, 1, 0, '', '', 0); INSERT INTO Contacts VALUES(9, 1, 'Ann Lee', '5551234');" +
                "INSERT INTO Messages VALUES(10, 'application/vnd.blackberry.mms', 1, 1, 1, '', 0, 1, 0, 1, 0, 'Ann Lee', '5551234', 9);" +
                "INSERT INTO Attachments VALUES('', 'text/plain', NULL, NULL, 10, 'utf-8', 'Look', 0), ('pic.jpg', 'image/jpeg', '/var/db/text_messaging/att/pic.jpg', NULL, 10, NULL, NULL, 1);");
            File(root, TextDir + "/att/pic.jpg", 2000);
            File(root, "M/media/camera/IMG_1.jpg", 3000);
            File(root, "M/media/music/song.mp3", 4000);
            return root;
        }

        [Fact]
        public void ManagerHandsClassicFilesTo007AndBlackBerry10FilesToTheirOwnInfo()
        {
            string classic = ClassicBackupTests.WriteBackup(Path.Combine(dir, "bold.bbb"),
                Tuple.Create("Phone Call Logs", ClassicBackupTests.Record(ClassicBackupTests.Text(12, "5551234"))));
            string bb7Manifest = WriteBbb("old.bbb", "7.1.0.267");
            string bb10 = WriteBbb("z10.bbb", "10.3.1.2726");

            BB10BackupManager.Instance.GetBackupPackets(null, null).WaitDone();
            Assert.IsType<ZALRELIN.Device.BlackBerry.Archive.BackupFileInfo>(BB10BackupManager.Instance.AddPacket(classic));
            Assert.IsType<ZALRELIN.Device.BlackBerry.Archive.BackupFileInfo>(BB10BackupManager.Instance.AddPacket(bb7Manifest));
            var info = Assert.IsType<BB10BackupFileInfo>(BB10BackupManager.Instance.AddPacket(bb10));
            Assert.Equal("2ABC1234", info.DevicePin);
            Assert.Equal("ann@example.com", info.BlackBerryId);
            Assert.Equal(VersionKind.V10_3_1, info.ReadKind);
            System.IO.File.Copy(bb10, Path.ChangeExtension(bb10, ".zip"));
            Assert.Null(BB10BackupManager.Instance.AddPacket(Path.ChangeExtension(bb10, ".zip")));
        }

        [Fact]
        public void UnpackedBackupGivesContactsCallsSmsCalendarPhotosAndMusic()
        {
            var info = (BB10BackupFileInfo)DecryptHelper.ParseBB10Packet(WriteBbb("z10.bbb", "10.3.1.2726"));
            info.UnzipDirPath = WriteUnpacked();
            info.Decompressed = true;
            IMobileDevice device = info.Device;
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Seconds).ToLocalTime();

            Assert.True(device.ContactManager.Load(null, null).WaitDone());
            IContact contact = device.ContactManager.Contacts.Cast<IContact>().Single();
            Assert.Equal("Ann", contact.GivenName);
            Assert.Equal("Lee", contact.FamilyName);
            Assert.Equal("5551234", contact.PhoneNumbers.Cast<IContactNormalProperty>().Single().Value);
            Assert.NotNull(device.ContactManager.Labels.Find("Mobile", PropertyLabelType.MASK_ALL));

            Assert.True(((IMobileReadSync)device.CallManager.CallLog).Load(null, null).WaitDone());
            ICallItem call = device.CallManager.CallLog.Cast<ICallItem>().Single();
            Assert.Equal("5551234", call.Number);
            Assert.Equal(CallType.Outgoing, call.CallType);
            Assert.Equal(TimeSpan.FromSeconds(65), call.Duration);
            Assert.Equal(time, call.Time);

            Assert.True(device.SmsManager.Threads.Load(null, null).WaitDone());
            ISmsThread thread = device.SmsManager.Threads.Cast<ISmsThread>().Single();
            Assert.Equal(new[] { "5551234" }, thread.Numbers);
            ISmsItem sms = thread.Items.Cast<ISmsItem>().Single();
            Assert.Equal("Look", sms.Subject);
            IAttachment picture = sms.Attachments.Cast<IAttachment>().Single();
            Assert.Equal("pic.jpg", picture.FileName);
            Assert.Equal(2000, new FileInfo(picture.Path).Length);

            Assert.True(device.CalendarManager.Load(null, null).WaitDone());
            ICalendarEvent evt = device.CalendarManager.Events.Cast<ICalendarEvent>().Single();
            Assert.Equal("Dentist", evt.Title);
            Assert.Equal(time, evt.StartTime);
            Assert.Equal(15, ((CalendarEvent)evt).Reminders.Cast<ICalendarReminderItem>().Single().Minutes);

            Assert.True(device.PhotoManager.Load(null, null).WaitDone());
            Assert.Equal(3000, device.PhotoManager.Folders.Cast<IPhotoFolder>().SelectMany(f => f.Items.Cast<IPhoto>()).Single().Size);

            Assert.True(device.MusicManager.Load(null, null).WaitDone());
            Assert.Equal("song", device.MusicManager.Musics.Cast<IAudio>().Single().Title);
        }

        IMobileDevice UnpackedDevice(string root)
        {
            var info = (BB10BackupFileInfo)DecryptHelper.ParseBB10Packet(WriteBbb("z10.bbb", "10.3.1.2726"));
            info.UnzipDirPath = root;
            info.Decompressed = true;
            return info.Device;
        }

        [Fact]
        public void AnAccountWithTwoCalendarsGivesEachEventOnce()
        {
            string root = WriteUnpacked();
            Db(root, PimDir + "/1-pim.db", "INSERT INTO Calendar VALUES(2, 5);");
            IMobileDevice device = UnpackedDevice(root);

            Assert.True(device.CalendarManager.Load(null, null).WaitDone());
            Assert.Equal("Dentist", device.CalendarManager.Events.Cast<ICalendarEvent>().Single().Title);
        }

        [Fact]
        public void AnEmptyDateDropsNoOtherContactAndFaxNumbersAreKept()
        {
            string root = WriteUnpacked();
            Db(root, PimDir + "/2-pim.db", "INSERT INTO ContactAttribute VALUES(1, 'date', 'birthday', NULL, '', NULL);" +
                "INSERT INTO Contact VALUES(2, NULL, NULL);" +
                "INSERT INTO ContactAttribute VALUES(2, 'name', 'given', NULL, 'Bob', NULL), (2, 'fax', 'work', 'Work fax', '5550000', NULL);");
            IMobileDevice device = UnpackedDevice(root);

            Assert.True(device.ContactManager.Load(null, null).WaitDone());
            IContact contact = device.ContactManager.Contacts.Cast<IContact>().Single();
            Assert.Equal("Bob", contact.GivenName);
            Assert.Equal("5550000", contact.PhoneNumbers.Cast<IContactNormalProperty>().Single().Value);
        }

        [Fact]
        public void SentMessagesAreReadAndAttachmentsOfOneNameKeepTheirOwnFiles()
        {
            string root = WriteUnpacked();
            Db(root, TextDir + "/messages.db",
                "INSERT INTO Messages VALUES(11, 'application/vnd.blackberry.mms', 1, 3, 1, '', 0, 0, 0, 0, 0, '', '', 0), (12, 'application/vnd.blackberry.mms', 1, 3, 1, '', 0, 0, 0, 0, 0, '', '', 0);" +
                "INSERT INTO Attachments VALUES('photo.jpg', 'image/jpeg', '/var/db/text_messaging/att/1', NULL, 11, NULL, NULL, 1), ('photo.jpg', 'image/jpeg', '/var/db/text_messaging/att/2', NULL, 12, NULL, NULL, 1);");
            File(root, TextDir + "/att/1", 2500);
            File(root, TextDir + "/att/2", 3500);
            IMobileDevice device = UnpackedDevice(root);

            Assert.True(device.SmsManager.Threads.Load(null, null).WaitDone());
            ISmsThread thread = device.SmsManager.Threads.Cast<ISmsThread>().Single();
            Assert.Equal(0, thread.UnReadCount);
            ISmsItem[] items = thread.Items.Cast<ISmsItem>().ToArray();
            Assert.Equal(2500, new FileInfo(items.Single(i => i.Id == 11).Attachments.Cast<IAttachment>().Single().Path).Length);
            Assert.Equal(3500, new FileInfo(items.Single(i => i.Id == 12).Attachments.Cast<IAttachment>().Single().Path).Length);
        }

        [Fact]
        public void VideosOfABackupAreVideos()
        {
            string root = WriteUnpacked();
            File(root, "M/media/videos/clip.mp4", 5000);
            IMobileDevice device = UnpackedDevice(root);

            Assert.True(device.VideoManager.Load(null, null).WaitDone());
            IFileMedia video = device.VideoManager.Folders.Cast<IVideoFolder>().SelectMany(f => f.Items.Cast<IFileMedia>()).Single();
            Assert.Equal(MediaType.Video, video.MediaType);
        }

        [Fact]
        public void ABackupNotUnpackedReportsEachLoadDoneAndItsInfoLoaded()
        {
            IMobileDevice device = DecryptHelper.ParseBB10Packet(WriteBbb("z10.bbb", "10.3.1.2726")).Device;
            int done = 0;
            SyncCompletedHandler count = (s, e) => done++;

            Assert.True(device.SmsManager.Threads.Load(count, null).WaitDone());
            Assert.True(device.ContactManager.Load(count, null).WaitDone());
            Assert.True(((IMobileReadSync)device.CallManager.CallLog).Load(count, null).WaitDone());
            Assert.True(device.DeviceInfo.Load(count, null).WaitDone());
            Assert.Equal(4, done);
            Assert.Equal(SyncState.Loaded, device.DeviceInfo.SyncState);
        }

        [Fact]
        public void BackupNeedingAKeyReportsTheRefusalAndNothingIsDecrypted()
        {
            var info = (BB10BackupFileInfo)DecryptHelper.ParseBB10Packet(WriteBbb("z10.bbb", "10.3.1.2726"));
            SyncCompletedEventArgs done = null;

            IAsyncTask task = BB10BackupManager.Instance.StartDecrypt("secret", info, null, (s, e) => done = e, null);

            Assert.False(task.WaitDone());
            Assert.Equal((int)BBDecryptErrorCode.UserNameOrPswError, done.ErrorCode);
            Assert.False(info.Decompressed);
            Assert.Null(info.UnzipDirPath);
        }
    }
}
