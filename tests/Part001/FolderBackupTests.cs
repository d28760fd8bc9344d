using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.FolderBackup;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Tests.Part001
{
    public class FolderBackupTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "p001-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void FindsFoldersHoldingABackupFile()
        {
            string backup = Folder("Phone_20200102030405");
            File.WriteAllText(Path.Combine(backup, "CallLog.dat"), "");
            string other = Folder("Other");
            File.WriteAllText(Path.Combine(other, "notes.txt"), "");

            IBackupFileInfo[] found = BackupFileManager.GetFiles(new[] { backup, other, Path.Combine(root, "gone") });

            Assert.Equal(backup, Assert.Single(found).FilePath);
        }

        [Fact]
        public void ConnectsAndReadsContactsWithGroupsAccountsAndLabels()
        {
            IMobileDevice device = Connect(MakeBackup());
            Assert.True(device.DeviceInfo.Load(null, null).WaitDone());
            Assert.Equal("Galaxy", device.DeviceInfo.DisplayName);

            IContactManager contacts = device.ContactManager;
            Assert.True(contacts.Load(null, null).WaitDone());

            Assert.Equal(new[] { "Ann", "Bob" }, contacts.Contacts.Select(c => c.GivenName));
            IContact ann = contacts.Contacts.Find(1);
            Assert.Equal("555-0101", ann.PhoneNumbers[0].Value);
            Assert.Equal("555-0202", contacts.Contacts.Find(2).PhoneNumbers[0].Value);
            Assert.Equal("Family", ann.Groups[0].Name);
            Assert.Same(ann, contacts.Contacts.FindByNumber("555-0101"));

            // A syncing account is the SIM and takes no new contacts; one with no ShouldSync is the phone.
            IContactAccount[] accounts = contacts.Accounts.Cast<IContactAccount>().ToArray();
            IContactAccount sim = accounts.Single(a => a.Name == "SIM");
            Assert.Equal(AccountKind.Sim, sim.Kind);
            Assert.False(sim.CanAdd);
            Assert.Equal(AccountKind.Phone, accounts.Single(a => a.Name == "Local").Kind);
            Assert.NotNull(contacts.Labels.Find("Gym", PropertyLabelType.Phone, PropertyLabelKind.Custom));
        }

        [Fact]
        public void ContactsLoadedTwiceKeepOneGroup()
        {
            IContactManager contacts = Connect(MakeBackup()).ContactManager;
            Assert.True(contacts.Load(null, null).WaitDone());
            Assert.True(contacts.Load(null, null).WaitDone());

            Assert.Single(contacts.Groups.Cast<IContactGroup>());
        }

        [Fact]
        public void ReadsMessagesCallsAndCalendar()
        {
            IMobileDevice device = Connect(MakeBackup());

            ISmsThreadList threads = device.SmsManager.Threads;
            Assert.True(threads.Load(null, null).WaitDone());
            ISmsThread thread = (ISmsThread)Assert.Single(threads);
            Assert.Equal(new[] { "555-0101", "555-0202" }, thread.Numbers);
            Assert.Equal(2, thread.Items.Count);
            ISmsItem inbox = (ISmsItem)thread.Items[0], sent = (ISmsItem)thread.Items[1];
            Assert.Equal("hi", inbox.Body);
            Assert.Equal(SmsSendState.Inbox, inbox.SendState);
            // Status 2 is a sent message that has been read.
            Assert.Equal(SmsSendState.Send, sent.SendState);
            Assert.True(sent.Read);

            ICallItemList calls = device.CallManager.CallLog;
            Assert.True(calls.Load(null, null).WaitDone());
            Assert.Equal(2, calls.Count);
            Assert.Equal(TimeSpan.FromSeconds(90), calls.Find(2).Duration);
            Assert.Equal(CallType.Outgoing, calls.Find(2).CallType);

            ICalendarManager calendar = device.CalendarManager;
            Assert.True(calendar.Load(null, null).WaitDone());
            ICalendarEvent evt = Assert.Single(calendar.Events);
            Assert.Equal("Dentist", evt.Title);
            Assert.Equal("Home", evt.CalendarName);
        }

        [Fact]
        public void ReadsPhotosMusicPlaylistsVideosAndApps()
        {
            IMobileDevice device = Connect(MakeBackup());

            Assert.True(device.PhotoManager.Load(null, null).WaitDone());
            IPhotoFolder camera = Assert.Single(device.PhotoManager.Folders);
            Assert.Equal(MediaFolderCategory.Camera, camera.Category);
            Assert.Equal("a", ((IPhoto)camera.Items[0]).Title);

            // Playlists find their songs among the loaded music by title.
            Assert.True(device.MusicManager.Load(null, null).WaitDone());
            IAudio song = Assert.Single(device.MusicManager.Musics.Cast<IAudio>());
            Assert.Equal(3, song.Size);
            Assert.True(device.MusicManager.Playlists.Load(null, null).WaitDone());
            IPlaylist road = Assert.Single(device.MusicManager.Playlists);
            Assert.Equal("Road", road.Title);
            Assert.Equal(song.Id, ((IPlaylistItem)road.Items[0]).MediaId);

            Assert.True(device.VideoManager.Load(null, null).WaitDone());
            Assert.Equal(1, device.VideoManager.VideoCount);

            Assert.True(device.AppManager.Applications.Load(null, null).WaitDone());
            IDeviceAppItem app = device.AppManager.Applications.Find("com.example.app");
            Assert.Equal(12, app.VersionCode);
            Assert.Equal("1.2", app.Version);
        }

        [Fact]
        public void PlaylistIsFoundByItsOwnId()
        {
            IMobileDevice device = Connect(MakeBackup());
            Assert.True(device.MusicManager.Load(null, null).WaitDone());
            Assert.True(device.MusicManager.Playlists.Load(null, null).WaitDone());
            IPlaylist road = Assert.Single(device.MusicManager.Playlists);

            Assert.Same(road, device.MusicManager.Playlists.Find(((IObjectIdKeyDataItem)road).Id));
        }

        [Fact]
        public void ATrackAddedAfterLoadingGetsAnIdNoLoadedTrackHas()
        {
            IMobileDevice device = Connect(MakeBackup());
            Assert.True(device.MusicManager.Load(null, null).WaitDone());
            IAudio song = Assert.Single(device.MusicManager.Musics.Cast<IAudio>());

            // A track is added once its file is on the card (the card root is a relative folder).
            string card = device.StorageInfos.Card.RootPath;
            bool made = !Directory.Exists(card);
            Directory.CreateDirectory(Path.Combine(card, "Music"));
            File.WriteAllText(Path.Combine(card, "Music", "new.mp3"), "mp3");
            try
            {
                Assert.NotEqual(song.Id, device.MusicManager.Musics.Add("new.mp3").Id);
            }
            finally
            {
                if (made) Directory.Delete(card, true); else File.Delete(Path.Combine(card, "Music", "new.mp3"));
            }
        }

        [Fact]
        public void AVideoFolderAddedAfterLoadingGetsAnIdNoLoadedFolderHas()
        {
            string path = MakeBackup();
            File.WriteAllText(Path.Combine(path, "AndroidMovie.dat"), "<Movies><Folder subPath=\"/DCIM\"/><Folder subPath=\"/Movies\"/></Movies>");
            IVideoManager videos = Connect(path).VideoManager;
            Assert.True(videos.Load(null, null).WaitDone());
            object[] loaded = videos.Folders.Cast<IVideoFolder>().Select(f => f.Id).ToArray();

            Assert.DoesNotContain(videos.Folders.Add("Card/Clips", MediaFolderCategory.Movie).Id, loaded);
        }

        [Fact]
        public void BackupFoldersListAsFolders()
        {
            string path = MakeBackup();
            IDeviceFileInfo photos = Connect(path).FileManager.GetDirectories(path).Single(d => d.Name == "Photo");
            Assert.True(photos.IsFolder);
        }

        [Fact]
        public void SavingTheReadOnlyBackupFails()
        {
            IMobileDevice device = Connect(MakeBackup());
            IContactList contacts = device.ContactManager.Contacts;
            Assert.True(contacts.Load(null, null).WaitDone());

            // A contact is added in memory, but saving it is refused.
            contacts.Add("Cy", null, null);
            Assert.False(contacts.Save(null, null, null).WaitDone());
            Assert.False(device.MusicManager.Save(null, null).WaitDone());
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => device.SmsManager.PrepareSave(PurposeOfPrepareSave.Backup, null, null));
            Assert.Equal("Old BackupDevice is read Only", e.Message);
        }

        [Fact]
        public void AppIndexWithAForeignTypeOrTooFewValuesFailsToLoad()
        {
            string path = MakeBackup();
            string error = null;
            Serialize(Path.Combine(path, "AndroidApp.dat"), new Hashtable());
            Assert.False(Connect(path).AppManager.Applications.Load((s, e) => error = e.ErrorText, null).WaitDone());
            Assert.StartsWith("Unexpected type in app list", error);

            Serialize(Path.Combine(path, "AndroidApp.dat"), new Dictionary<string, List<string>> { { "app.apk", new List<string> { "com.example.app" } } });
            Assert.False(Connect(path).AppManager.Applications.Load(null, null).WaitDone());
        }

        [Fact]
        public void PlaylistIndexWithAForeignTypeFailsToLoad()
        {
            string path = MakeBackup();
            string error = null;
            Serialize(Path.Combine(path, "PlayList.dat"), new Hashtable());
            Assert.False(Connect(path).MusicManager.Playlists.Load((s, e) => error = e.ErrorText, null).WaitDone());
            Assert.StartsWith("Unexpected type in", error);
        }

        [Fact]
        public void CalendarEventWithoutRepeatEndFailsToLoad()
        {
            string path = MakeBackup();
            CalendarDataSet calendar = new CalendarDataSet();
            calendar.CalEvents.Rows.Add(1, 1, "Home", "me", "local", "Dentist", null, null, null, null, DateTime.Today, DateTime.Today);
            calendar.WriteXml(Path.Combine(path, "Calendar.dat"));

            Assert.False(Connect(path).CalendarManager.Load(null, null).WaitDone());
        }

        [Fact]
        public void DeletingTheBackupRemovesItsFolder()
        {
            string path = MakeBackup();
            OldBackupFileInfo info = (OldBackupFileInfo)Assert.Single(BackupFileManager.GetFiles(path));
            Assert.True(info.Device.Connection.BeginConnect().WaitDone());

            info.Delete();

            Assert.False(Directory.Exists(path));
            Assert.Equal(DeviceConnectPrepareStatus.NoDevice, Connect(path, false).Connection.ConnectPrepareCheck());
        }

        private IMobileDevice Connect(string path, bool online = true)
        {
            IMobileDevice device = new OldBackupFileInfo(path).Device;
            Assert.Equal(online, device.Connection.BeginConnect().WaitDone());
            return device;
        }

        private string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }

        private static void Serialize(string file, object graph)
        {
            using (FileStream stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, graph);
        }

        /// <summary>
        /// A backup folder as the old program left it: the data sets' XML, the media indexes with
        /// their files, and the app and playlist indexes.
        /// </summary>
        private string MakeBackup()
        {
            string path = Folder("Galaxy_20200102030405");

            ContactsDataSet contacts = new ContactsDataSet();
            contacts.Contact.Rows.Add(1, "Local", "local", "Ann", null, "Lee");
            contacts.Contact.Rows.Add(2, "Local", "local", "Bob");
            contacts.Tables["PhoneNumbers"].Rows.Add(10, 1, "2", "555-0101", 1);
            contacts.Tables["PhoneNumbers"].Rows.Add(11, 2, "1", "555-0202", 1);
            contacts.Groups.Rows.Add(5, "Local", "local", "Family");
            contacts.Tables["GroupMembers"].Rows.Add(20, 1, 5);
            contacts.Accounts.Rows.Add("SIM", "sim", true);
            contacts.Accounts.Rows.Add("Local", "local");
            contacts.Labels.Rows.Add(30, "Gym", "Gym", (int)PropertyLabelType.Phone, false);
            contacts.WriteXml(Path.Combine(path, "Contact.contact"));

            SmsDataSet sms = new SmsDataSet();
            sms.SmsThread.Rows.Add(7, "555-0101;555-0202", DateTime.Now);
            sms.Sms.Rows.Add(7, "555-0101", "hi", (int)SmsType.SMS, 0, DateTime.Now.AddMinutes(-1));
            sms.Sms.Rows.Add(7, "555-0101", "hello", (int)SmsType.SMS, 2, DateTime.Now);
            sms.WriteXml(Path.Combine(path, "Message.sms"));

            CallLogDataSet calls = new CallLogDataSet();
            calls.CallLog.Rows.Add(1, "555-0101", DateTime.Now, TimeSpan.FromSeconds(30), (int)CallType.Incoming);
            calls.CallLog.Rows.Add(2, "555-0202", DateTime.Now, TimeSpan.FromSeconds(90), (int)CallType.Outgoing);
            calls.WriteXml(Path.Combine(path, "CallLog.dat"));

            CalendarDataSet calendar = new CalendarDataSet();
            DateTime start = DateTime.Today.AddDays(1);
            calendar.CalEvents.Rows.Add(1, 1, "Home", "me", "local", "Dentist", null, null, null, null,
                start, start.AddHours(1), start, null, false, true, 0, 0, 0);
            calendar.Tables["Reminders"].Rows.Add(1, 15L);
            calendar.Tables["Attendees"].Rows.Add(1, "Ann", "ann@example.com");
            calendar.WriteXml(Path.Combine(path, "Calendar.dat"));

            Media(path, "AndroidPhoto.dat", "Photo", "<Photos><Folder subPath=\"/sdcard/DCIM/Camera\" categoryAttr=\"Camera\"><Photo subPath=\"/sdcard/DCIM/Camera/a.jpg\"/></Folder></Photos>", "a.jpg");
            Media(path, "AndroidMusic.dat", "Music", "<Musics><Music subPath=\"/sdcard/Music/song.mp3\"/></Musics>", "song.mp3");
            Media(path, "AndroidMovie.dat", "Movie", "<Movies><Folder subPath=\"/DCIM\" categoryAttr=\"Camera\"><Movie subPath=\"/DCIM/clip.mp4\"/></Folder></Movies>", "clip.mp4");
            Serialize(Path.Combine(path, "PlayList.dat"), new Dictionary<string, List<string>> { { "Road", new List<string> { "song" } } });
            File.WriteAllText(Path.Combine(path, "app.apk"), "apk");
            Serialize(Path.Combine(path, "AndroidApp.dat"), new Dictionary<string, List<string>> { { "/sdcard/app.apk", new List<string> { "com.example.app", "1.2", "12" } } });
            return path;
        }

        private static void Media(string path, string index, string folder, string xml, string file)
        {
            File.WriteAllText(Path.Combine(path, index), xml);
            Directory.CreateDirectory(Path.Combine(path, folder));
            File.WriteAllText(Path.Combine(path, folder, file), "abc");
        }
    }
}
