using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;
using ZALRELIN.Common.Data;
using ZALRELIN.Configuration;
using ZALRELIN.Device;
using ZALRELIN.Device.Quavilor;
using ZALRELIN.Device.Quavilor.Archive;

namespace ZALRELIN.Tests.Part005
{
    public class QuavilorBackupTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "p005-" + Guid.NewGuid().ToString("N"));
        private readonly string bak;

        public QuavilorBackupTests()
        {
            bak = Path.Combine(root, "GT-I9300_20200102");
            Directory.CreateDirectory(bak);
        }

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private static string B64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        private void Write(string relPath, string text)
        {
            string path = Path.Combine(bak, relPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>backupHistoryInfo.xml; version null leaves KiesVersion out (a Kies1 backup).</summary>
        private void History(string version)
        {
            Write("backupHistoryInfo.xml", "<BackupHistoryInfo><BundleInfo><ModelName>GT-I9300</ModelName><UserInputName>Ann's phone</UserInputName>"
                + (version == null ? "" : "<KiesVersion>" + version + "</KiesVersion>") + "</BundleInfo>"
                + "<ItemsInfo><BatchInformation><AppInfoList><BnRApplicationInfo><ApplicationName>Notes</ApplicationName>"
                + "<ApplicationVersion>1.2</ApplicationVersion><ApplicationID>notes.apk</ApplicationID></BnRApplicationInfo>"
                + "</AppInfoList></BatchInformation></ItemsInfo></BackupHistoryInfo>");
        }

        /// <summary>Wraps the payload in the code's own encrypted container.</summary>
        private void Container(string relPath, byte[] payload, string version, string zipType)
        {
            HeaderData header = new HeaderData(version, "pw") { zipType = zipType };
            Assert.True(new StreamCrypto(Path.Combine(bak, relPath)).SaveToFileStream(header, new MemoryStream(payload)));
        }

        private static byte[] Zip(string entryName, string text)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(entryName).Open()))
            {
                w.Write(text);
            }
            return ms.ToArray();
        }

        private static byte[] Gzip(string text)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gz.Write(bytes, 0, bytes.Length);
            }
            return ms.ToArray();
        }

        /// <summary>A zip (as the suite's .bk files are) holding an SQLite database made with the given SQL.</summary>
        private void DbZip(string relZip, string dbName, params string[] sql)
        {
            string db = Path.Combine(root, dbName);
            using (SqliteHelper helper = new SqliteHelper(db))
            {
                foreach (string s in sql)
                {
                    helper.ExecuteNonQuery(s);
                }
            }
            string zipPath = Path.Combine(bak, relZip);
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(db, dbName);
                zip.CreateEntry("app_parts/PART_1.jpg").Open().Write(new byte[] { 1, 2, 3, 4, 5 }, 0, 5);
            }
        }

        /// <summary>Contacts in the suite's XML, every list written even when empty; Kies3 names its entries otherwise.</summary>
        private static string PhoneBook(bool kies3)
        {
            return "<PhoneBookData><dataList><" + (kies3 ? "ContactStoreItem" : "PhonebookItem") + ">"
                + "<RecordID>1</RecordID><FirstName>Ann</FirstName><LastName>Lee</LastName><DisplayName>Ann Lee</DisplayName>"
                + "<SyncAccountName>ann@mail.test;x</SyncAccountName><Birthday>1990-05-17</Birthday>"
                + "<TelNum><TelNumbers><TelType>Mobile</TelType><TelNum>5550101</TelNum></TelNumbers>"
                + "<TelNumbers><TelType>InternetPhone</TelType><TelNum>sip:ann</TelNum></TelNumbers></TelNum>"
                + "<Email><NormalData><Type>Home</Type><Value>ann@mail.test</Value></NormalData></Email>"
                + "<Address /><CompanyList /><MemoList /><Messenger /><NickNameList /><Url />"
                + "</" + (kies3 ? "ContactStoreItem" : "PhonebookItem") + "></dataList>"
                + "<groupList><" + (kies3 ? "ContactGroupStoreItem" : "PhoneBookGroupItem") + "><RecordID>4</RecordID><GroupName>Family</GroupName>"
                + "</" + (kies3 ? "ContactGroupStoreItem" : "PhoneBookGroupItem") + "></groupList>"
                + "<matchList><" + (kies3 ? "GroupMatchItem" : "GroupMacthItem") + "><PB_ID>1</PB_ID><GROUP_ID>4</GROUP_ID>"
                + "</" + (kies3 ? "GroupMatchItem" : "GroupMacthItem") + "></matchList>"
                + "<syncAccountList><SyncAccountInfo><Name>ann@mail.test</Name></SyncAccountInfo></syncAccountList></PhoneBookData>";
        }

        private IMobileDevice Open()
        {
            return new BackupDiretoryInfo(root).GetFiles().Single().Device;
        }

        private static void Load(IMobileReadSync list)
        {
            Assert.True(list.Load(null, null).WaitDone(20000));
        }

        private static void AssertContactAnn(IContactManager contacts)
        {
            Assert.True(contacts.Load(null, null).WaitDone(20000));
            IContact ann = contacts.Contacts.Cast<IContact>().Single();
            Assert.Equal("Ann", ann.GivenName);
            Assert.Equal("Lee", ann.FamilyName);
            Assert.Equal("ann@mail.test", ann.AccountName);
            Assert.Equal("5550101", ann.PhoneNumbers.Single().Value);
            Assert.Equal("sip:ann", ann.Sips.Single().Value);
            Assert.Equal("ann@mail.test", ann.Emails.Single().Value);
            Assert.Equal(new DateTime(1990, 5, 17), ann.Dates.Single().Value.Date);
            Assert.Equal(4, contacts.Groups.Find("Family").Id);
            Assert.Equal(4, ann.Groups.Single().GroupId);
            Assert.Equal("ann@mail.test", contacts.Accounts.Cast<IContactAccount>().Single().Name);
        }

        [Fact]
        public void ManagerFindsTheBackupAndItsDeviceConnectsWithTheModelName()
        {
            History(null);
            BaseConfig.Instance.Backup.QuavilorBackupPath = new[] { root };
            try
            {
                IBackupFileInfo found = QuavilorBackupManager.GetAllBackupDiretoryInfo().Single(b => b.FilePath == bak);
                Assert.Equal("Ann's phone", ((BackupFileInfo)found).Name);
                IMobileDevice device = found.Device;
                Assert.True(device.Connection.BeginConnect().WaitDone(20000));
                Assert.True(device.Connection.IsOnline);
                Assert.Equal("GT-I9300", device.DeviceInfo.Model);
            }
            finally
            {
                BaseConfig.Instance.Backup.QuavilorBackupPath = new string[0];
            }
        }

        [Fact]
        public void Kies3ContactsWithGroupsAndAccountsLoadFromAnEncryptedZipContainer()
        {
            History("2.0_1234");
            Container("Contacts.spb", Zip("phonebook.xml", PhoneBook(true)), "1.0", "zip");
            AssertContactAnn(Open().ContactManager);
        }

        [Theory]
        [InlineData("gzip")]
        [InlineData(null)]
        public void Kies1ContactsLoadFromAGzippedOrPlainEncryptedContainer(string zipType)
        {
            History(null);
            string xml = PhoneBook(false);
            Container("Contacts.spb", zipType == null ? Encoding.UTF8.GetBytes(xml) : Gzip(xml), "0.95", zipType);
            AssertContactAnn(Open().ContactManager);
        }

        [Fact]
        public void Kies3SmsAndMmsWithAttachmentGroupIntoAThread()
        {
            History("2.0");
            Container("Message.sme", Zip("sms.xml", "<MessageData><SMSList><SMSStoreItem><SUID>7</SUID><Folder>inbox</Folder>"
                + "<Sender>5550101</Sender><CreateDate>2020-01-02T03:04:05Z</CreateDate><EncodedContent>" + B64("Hi there")
                + "</EncodedContent><MsgState>READ</MsgState></SMSStoreItem></SMSList><MMSList><MMSStoreItem><Folder>sent</Folder>"
                + "<Receivers>5550101</Receivers><CreateDate>2020-01-03T00:00:00Z</CreateDate><Subject>pic</Subject><AttachData>"
                + "<MMSAttachData><AttachFileType>image/jpeg</AttachFileType><AttachFileContentLocation>a.jpg</AttachFileContentLocation>"
                + "<FileBuffer>" + Convert.ToBase64String(new byte[] { 9, 8, 7 }) + "</FileBuffer></MMSAttachData></AttachData>"
                + "</MMSStoreItem></MMSList></MessageData>"), "1.0", "zip");

            ISmsThreadList threads = Open().SmsManager.Threads;
            Load(threads);
            ISmsThread thread = threads.Cast<ISmsThread>().Single();
            Assert.Equal(new[] { "5550101" }, thread.Numbers);
            ISmsItem sms = thread.Items.Cast<ISmsItem>().Single(i => i.SmsType == SmsType.SMS);
            Assert.Equal("Hi there", sms.Body);
            Assert.True(sms.Read);
            Assert.Equal(SmsSendState.Receive, sms.SendState);
            ISmsItem mms = thread.Items.Cast<ISmsItem>().Single(i => i.SmsType == SmsType.SMS_MMS);
            Assert.Equal("pic", mms.Subject);
            Assert.Equal(SmsSendState.Sent, mms.SendState);
            IAttachment picture = mms.Attachments.Cast<IAttachment>().Single();
            Assert.Equal("image/jpeg", picture.MimeType);
            Assert.Equal(new byte[] { 9, 8, 7 }, File.ReadAllBytes(picture.Path));
            Directory.Delete(Path.GetDirectoryName(picture.Path), true);
        }

        /// <summary>One MMS body part in hex: an 8-digit field, the length (4 plus the text's bytes), another 8-digit field, the UTF-8 text.</summary>
        private static string MmsPart(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return "00000000" + (bytes.Length + 4).ToString("X8") + "00000000" + BitConverter.ToString(bytes).Replace("-", "");
        }

        [Fact]
        public void Kies3TextOnlyMmsKeepsTheTextOfAllItsParts()
        {
            History("2.0");
            Container("Message.sme", Zip("sms.xml", "<MessageData><SMSList /><MMSList><MMSStoreItem><Folder>inbox</Folder>"
                + "<Sender>5550101</Sender><CreateDate>2020-01-03T00:00:00Z</CreateDate><MMSBody>" + MmsPart("Hello, ") + MmsPart("world")
                + "</MMSBody><AttachData><MMSAttachData><AttachFileType>text/plain</AttachFileType></MMSAttachData>"
                + "<MMSAttachData><AttachFileType>text/plain</AttachFileType></MMSAttachData></AttachData>"
                + "</MMSStoreItem></MMSList></MessageData>"), "1.0", "zip");

            ISmsThreadList threads = Open().SmsManager.Threads;
            Load(threads);
            ISmsItem mms = threads.Cast<ISmsThread>().Single().Items.Cast<ISmsItem>().Single();
            Assert.Equal("Hello,world", mms.Attachments.Cast<IAttachment>().Single().Title);
        }

        [Fact]
        public void ContactNamesKeepCharactersOutsideTheBasicPlane()
        {
            History(null);
            Write("Contacts.spb", PhoneBook(false).Replace("<FirstName>Ann<", "<FirstName>Ann \U0001F600<"));
            IContactManager contacts = Open().ContactManager;
            Assert.True(contacts.Load(null, null).WaitDone(20000));
            Assert.Equal("Ann \U0001F600", contacts.Contacts.Cast<IContact>().Single().GivenName);
        }

        [Fact]
        public void AContactAddedAfterLoadingGetsAnIdNoLoadedContactHas()
        {
            History(null);
            Write("Contacts.spb", PhoneBook(false));
            IContactManager contacts = Open().ContactManager;
            Assert.True(contacts.Load(null, null).WaitDone(20000));
            Assert.Equal(2, contacts.Contacts.Add().Id);
        }

        [Fact]
        public void AContactWhoseBirthdayCannotBeReadFailsTheLoad()
        {
            History(null);
            Write("Contacts.spb", PhoneBook(false).Replace("1990-05-17", "someday"));
            Assert.False(Open().ContactManager.Load(null, null).WaitDone(20000));
        }

        [Fact]
        public void DeletingABackupNeverOpenedRemovesItsFolder()
        {
            History(null);
            Write("Contacts.spb", PhoneBook(false));
            new BackupDiretoryInfo(root).GetFiles().Single().Delete();
            Assert.False(Directory.Exists(bak));
        }

        [Fact]
        public void Kies1SmsAndMmsLoadFromTheMessageDatabase()
        {
            History(null);
            DbZip(Path.Combine("MESSAGE", "BR", "Message.bk"), "mmssms.db",
                "create table threads (_id integer, date integer, message_count integer, recipient_ids text, read integer, type integer)",
                "insert into threads values (3, 1577934245000, 2, '5 6', 1, 0)",
                "create table canonical_addresses (_id integer, address text)",
                "insert into canonical_addresses values (5, '5550101'), (6, '5550102'), (7, '5550199')",
                "create table sms (_id integer, thread_id integer, address text, body text, date integer, read integer, type integer, status integer, subject text)",
                "insert into sms values (1, 3, '5550101', 'Hello', 1577934245000, 1, 1, 0, null)",
                "create table pdu (_id integer, thread_id integer, date integer, msg_box integer, read integer, sub text)",
                "insert into pdu values (2, 3, 1577934300, 2, 0, 'photo')",
                "create table part (_id integer, mid integer, ct text, cl text, text text, _data text)",
                "insert into part values (1, 2, 'image/jpeg', 'PART_1.jpg', null, '/data/app_parts/PART_1.jpg')");

            ISmsThreadList threads = Open().SmsManager.Threads;
            Load(threads);
            ISmsThread thread = threads.Find(3);
            Assert.Equal(new[] { "5550101", "5550102" }, thread.Numbers);
            ManualResetEvent loaded = new ManualResetEvent(false);
            thread.Items.Load((sender, e) => loaded.Set(), null);
            Assert.True(loaded.WaitOne(20000));
            ISmsItem sms = thread.Items.Cast<ISmsItem>().Single(i => i.SmsType == SmsType.SMS);
            Assert.Equal("Hello", sms.Body);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), sms.Time.ToUniversalTime());
            ISmsItem mms = thread.Items.Cast<ISmsItem>().Single(i => i.SmsType == SmsType.Mms);
            Assert.Equal("photo", mms.Subject);
            IAttachment part = mms.Attachments.Cast<IAttachment>().Single();
            Assert.Equal("PART_1.jpg", part.FileName);
            Assert.Equal(5, part.Size);
        }

        [Fact]
        public void CallsLoadFromTheCallLogDatabase()
        {
            History(null);
            DbZip(Path.Combine("CALL", "BR", "CallLog.bk"), "CallLog_DB.bk",
                "create table calllog (number text, date integer, duration integer, type integer, name text)",
                "insert into calllog values ('5550101', 1577934245000, 95, 2, 'Ann')");

            ICallItemList calls = Open().CallManager.CallLog;
            Load(calls);
            ICallItem call = calls.Cast<ICallItem>().Single();
            Assert.Equal("5550101", call.Number);
            Assert.Equal(CallType.Outgoing, call.CallType);
            Assert.Equal(TimeSpan.FromSeconds(95), call.Duration);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), call.Time.ToUniversalTime());
        }

        [Fact]
        public void PhotosLoadByFolderWithCameraMarked()
        {
            History(null);
            Write(Path.Combine("Photo", "Camera", "IMG_1.JPG"), "jpeg");
            Write(Path.Combine("Photo", "Camera", "notes.txt"), "x");
            Write(Path.Combine("Photo", "Screens", "s.png"), "png");

            IPhotoManager photos = Open().PhotoManager;
            Load(photos);
            Assert.Equal(2, photos.PhotoCount);
            IPhotoFolder camera = photos.Folders.CameraFolder;
            IPhoto photo = camera.Items.Cast<IPhoto>().Single();
            Assert.Equal("IMG_1", photo.Title);
            Assert.Equal("jpg", photo.Extension.ToLower());
        }

        [Fact]
        public void APhotoOpenedForReadingIsNotWritableAndItsFolderIsFoundByItsPath()
        {
            History(null);
            Write(Path.Combine("Photo", "Camera", "IMG_1.JPG"), "jpeg");

            IPhotoManager photos = Open().PhotoManager;
            Load(photos);
            IPhotoFolder camera = photos.Folders.Find(Path.Combine(bak, "Photo", "Camera"));
            using (Stream s = camera.Items.Cast<IPhoto>().Single().Open(FileStreamAccess.Read, FileOptions.None))
            {
                Assert.False(s.CanWrite);
            }
        }

        [Fact]
        public void AMissingContainerFailsToInitialize()
        {
            Assert.Throws<FileNotFoundException>(() => new StreamCrypto(Path.Combine(bak, "none.spb")).Initialize());
        }

        [Fact]
        public void MusicAndVideosLoadFromTheirFolders()
        {
            History(null);
            Write(Path.Combine("Music", "Pop", "song.mp3"), "mp3");
            Write(Path.Combine("Music", "cover.jpg"), "jpg");
            Write(Path.Combine("Video", "clip.MP4"), "mp4");

            IMobileDevice device = Open();
            Load(device.MusicManager);
            IAudio song = device.MusicManager.Musics.Cast<IAudio>().Single();
            Assert.Equal("song", song.Title);
            Load(device.VideoManager);
            IVideo clip = device.VideoManager.Folders.Cast<IVideoFolder>().Single().Items.Cast<IVideo>().Single();
            Assert.Equal("clip.MP4", clip.FileName);
        }

        [Fact]
        public void TheCardEntriesAreOfTheirOwnMedia()
        {
            History(null);
            IStorageSpaceInfos storage = Open().StorageInfos;
            Assert.Equal(StoreMedium.Card, storage.Card.StoreMedium);
            Assert.Equal(StoreMedium.ExternalCard, storage.ExternalCard.StoreMedium);
        }

        [Fact]
        public void AppsTakeTheirNamesFromTheHistory()
        {
            History(null);
            Write(Path.Combine("APPLICATION", "notes.apk"), "apk");
            Write(Path.Combine("APPLICATION", "sub", "game.apk"), "apk");

            IAppItemList apps = Open().AppManager.Applications;
            Load(apps);
            IDeviceAppItem notes = apps.Find("notes.apk");
            Assert.Equal("Notes", notes.DisplayName);
            Assert.Equal("1.2", notes.Version);
            Assert.Equal("game", apps.Find("game.apk").DisplayName);
        }

        [Fact]
        public void Kies3CallsAreReadFromTheDecryptedCallLogXml()
        {
            History("2.0");
            Write(Path.Combine("DecryptData", "CallLog", "CallLog.xml"), "<CallLogs><CallLog><number>5550101</number>"
                + "<date>1577934245000</date><duration>95</duration><type>3</type></CallLog></CallLogs>");

            ICallItemList calls = Open().CallManager.CallLog;
            Load(calls);
            ICallItem call = calls.Cast<ICallItem>().Single();
            Assert.Equal(CallType.Missed, call.CallType);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), call.Time.ToUniversalTime());
        }

        [Fact]
        public void Kies3CallLogUnderAnUnknownSessionKeyGivesNoCalls()
        {
            History("2.0");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(bak, "CallLog.bk"), ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Manifest.xml").Open()))
                {
                    w.Write("<QuavilorBnR_Manifest><Enc_Info><hk>AAAAAAAAAAAAAAAAAAAAAA==</hk></Enc_Info></QuavilorBnR_Manifest>");
                }
                zip.CreateEntry("calllog.exml").Open().Write(new byte[48], 0, 48);
            }

            ICallItemList calls = Open().CallManager.CallLog;
            Load(calls);
            Assert.Empty(calls.Cast<ICallItem>());
        }

        [Fact]
        public void ALoneUnencryptedContactFileIsItsOwnBackupAndTheSearchStopsThreeLevelsDown()
        {
            History(null);
            Write("Contacts.spb", PhoneBook(false));
            string lone = Path.Combine(root, "old", "Mine.spb");
            Directory.CreateDirectory(Path.GetDirectoryName(lone));
            File.WriteAllText(lone, PhoneBook(false));
            foreach (string deep in new[] { "a/b/c", "a/b/c/d" })
            {
                Directory.CreateDirectory(Path.Combine(root, deep));
                File.Copy(Path.Combine(bak, "backupHistoryInfo.xml"), Path.Combine(root, deep, "backupHistoryInfo.xml"));
            }

            string cache = Path.Combine(BaseConfig.Instance.WorkingDirectory.TransferCachePath, "KiesContact");
            string[] cached = Directory.Exists(cache) ? Directory.GetDirectories(cache) : new string[0];
            IBackupFileInfo[] found = new BackupDiretoryInfo(root).GetFiles();
            Assert.Equal(new[] { bak, Path.Combine(root, "a/b/c"), lone }, found.Select(b => b.FilePath).OrderBy(p => p, StringComparer.Ordinal));
            BackupFileInfo mine = (BackupFileInfo)found.Single(b => b.FilePath == lone);
            Assert.Equal("Mine", mine.Name);
            AssertContactAnn(mine.Device.ContactManager);
            mine.Delete();
            Assert.False(File.Exists(lone));
            // The lone file was copied into a cache folder of its own, which Delete leaves empty.
            foreach (string copy in Directory.GetDirectories(cache).Except(cached))
            {
                Directory.Delete(copy, true);
            }
        }
    }
}