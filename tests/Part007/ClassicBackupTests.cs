using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.BlackBerry.Archive;

namespace ZALRELIN.Tests.Part007
{
    public class ClassicBackupTests : IDisposable
    {
        internal static readonly long CallTime = 1400000000000;
        readonly string dir = Path.Combine(Path.GetTempPath(), "p007-" + Guid.NewGuid().ToString("N"));

        public ClassicBackupTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // A field: 2-byte length, 1-byte type, data.
        internal static byte[] Field(byte type, byte[] data)
        {
            return BitConverter.GetBytes((short)data.Length).Concat(new[] { type }).Concat(data).ToArray();
        }

        internal static byte[] Text(byte type, string text)
        {
            return Field(type, Encoding.UTF8.GetBytes(text));
        }

        // A record: database id, length of what follows it, version, handle, unique id, fields.
        internal static byte[] Record(params byte[][] fields)
        {
            byte[] body = fields.SelectMany(f => f).ToArray();
            return BitConverter.GetBytes((short)0).Concat(BitConverter.GetBytes(7 + body.Length)).Concat(new byte[7]).Concat(body).ToArray();
        }

        // The contact's fields sit in its fourth field, of type 10.
        internal static byte[] ContactRecord(params byte[][] subFields)
        {
            return Record(Field(1, new byte[1]), Field(2, new byte[1]), Field(3, new byte[1]), Field(10, subFields.SelectMany(f => f).ToArray()));
        }

        internal static byte[] SmsRecord(string number, string text, long session)
        {
            byte[] head = new byte[30];
            BitConverter.GetBytes(CallTime).CopyTo(head, 13);
            return Record(Field(11, head), Text(2, number), Text(4, text), Field(17, BitConverter.GetBytes(session)));
        }

        internal static string WriteBackup(string path, params Tuple<string, byte[]>[] databases)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var db in databases)
                {
                    using (Stream s = zip.CreateEntry("Databases/" + db.Item1 + ".dat").Open())
                        s.Write(db.Item2, 0, db.Item2.Length);
                }
            }
            return path;
        }

        [Fact]
        public void ClassicBackupConnectsAndEachManagerLoadsWhatWasWritten()
        {
            byte[] jpeg = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            string path = WriteBackup(Path.Combine(dir, "Bold 9900.bbb"),
                Tuple.Create("Address Book - All", ContactRecord(Text(0x20, "Ann"), Text(0x20, "Lee"), Text(8, "5551234"), Text(0x3b, "Friends"))),
                Tuple.Create("Phone Call Logs", Record(Field(2, new byte[] { 1 }), Field(3, BitConverter.GetBytes(65)),
                    Field(4, BitConverter.GetBytes(CallTime)), Text(12, "5551234"), Text(31, "Ann Lee"))),
                Tuple.Create("SMS Messages", SmsRecord("5551234", "Hello", 42).Concat(SmsRecord("5551234", "Again", 42)).Concat(SmsRecord("5559999", "Other", 7)).ToArray()),
                Tuple.Create("Content Store", Record(Text(1, "/store/home/user/camera/IMG_1.jpg"), Text(5, "MEDIA"), Field(7, BitConverter.GetBytes((long)jpeg.Length)),
                    BitConverter.GetBytes((short)-1).Concat(new byte[] { 7 }).Concat(jpeg).ToArray())));

            var info = new BackupFileInfo(path);
            var device = (BlackBerryDevice)info.Device;
            Assert.True(device.Connect());
            Assert.Equal("Bold 9900", device.DeviceInfo.DisplayName);
            Assert.Equal(SyncState.Loaded, device.DeviceInfo.SyncState);
            Assert.False(info.IsEncryption);

            Assert.True(device.ContactManager.Load(null, null).WaitDone());
            IContact contact = device.ContactManager.Contacts.Cast<IContact>().Single();
            Assert.Equal("Ann", contact.GivenName);
            Assert.Equal("Lee", contact.FamilyName);
            Assert.Same(contact, device.ContactManager.Contacts.FindByNumber("5551234"));
            Assert.True(contact.Groups.Contains(device.ContactManager.Groups.Find("Friends").Id));

            Assert.True(((IMobileReadSync)device.CallManager.CallLog).Load(null, null).WaitDone());
            ICallItem call = device.CallManager.CallLog.Cast<ICallItem>().Single();
            Assert.Equal("5551234", call.Number);
            Assert.Equal(CallType.Outgoing, call.CallType);
            Assert.Equal(TimeSpan.FromSeconds(65), call.Duration);
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(CallTime).ToLocalTime(), call.Time);

            Assert.True(device.SmsManager.Threads.Load(null, null).WaitDone());
            var threads = device.SmsManager.Threads.Cast<ISmsThread>().ToArray();
            Assert.Equal(new[] { "Hello", "Again" }, threads[0].Items.Cast<ISmsItem>().Select(s => s.Body));
            Assert.Equal(new[] { "5559999" }, threads[1].Numbers);

            Assert.True(device.PhotoManager.Load(null, null).WaitDone());
            IPhotoFolder camera = device.PhotoManager.Folders.CameraFolder;
            IPhoto photo = camera.Items.Cast<IPhoto>().Single();
            string copy = Path.Combine(dir, "copy.jpg");
            Assert.True(photo.Get(new MutableFileInfo(copy), null, null).WaitDone());
            Assert.Equal(jpeg, File.ReadAllBytes(copy));
            Directory.Delete(Path.GetDirectoryName(photo.Path), true);
        }

        [Fact]
        public void ContactsLoadedTwiceKeepOneGroupAndOneAccount()
        {
            string path = WriteBackup(Path.Combine(dir, "twice.bbb"),
                Tuple.Create("Address Book - All", ContactRecord(Text(0x20, "Ann"), Text(0x20, "Lee"), Text(0x3b, "Friends"))));
            var device = (BlackBerryDevice)new BackupFileInfo(path).Device;

            Assert.True(device.ContactManager.Load(null, null).WaitDone());
            Assert.True(device.ContactManager.Load(null, null).WaitDone());

            Assert.Single(device.ContactManager.Contacts.Cast<IContact>());
            Assert.Single(device.ContactManager.Groups.Cast<IContactGroup>());
            Assert.Single(device.ContactManager.Accounts.Cast<IContactAccount>());
        }

        [Fact]
        public void RecordCutShortEndsItsDatabaseAndTheRecordsBeforeItLoad()
        {
            byte[] call = Record(Text(12, "5551234"));
            string path = WriteBackup(Path.Combine(dir, "cut.bbb"),
                Tuple.Create("Phone Call Logs", call.Concat(call.Take(call.Length - 2)).ToArray()));

            var device = (BlackBerryDevice)new BackupFileInfo(path).Device;

            Assert.True(((IMobileReadSync)device.CallManager.CallLog).Load(null, null).WaitDone());
            Assert.Equal("5551234", device.CallManager.CallLog.Cast<ICallItem>().Single().Number);
        }

        [Fact]
        public void EncryptedBackupIsToldAndGivesNoRecords()
        {
            string path = Path.Combine(dir, "locked.bbb");
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(path)) { Password = "secret" })
            {
                zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("Databases/Phone Call Logs.dat"));
                byte[] call = Record(Text(12, "5551234"));
                zip.Write(call, 0, call.Length);
            }
            var info = new BackupFileInfo(path);

            IMobileDevice device = info.Device;

            Assert.True(info.IsEncryption);
            Assert.True(((IMobileReadSync)device.CallManager.CallLog).Load(null, null).WaitDone());
            Assert.Empty(device.CallManager.CallLog.Cast<ICallItem>());
        }
    }
}
