using System;
using System.IO;
using System.Linq;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Backup.Archive;

namespace ZALRELIN.Tests.Framework
{
    public class BackupArchiveTests
    {
        [Fact]
        public void BackupWrittenThroughTheManagersReadsBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string media = Path.Combine(dir, "media.bin");
            File.WriteAllBytes(media, new byte[] { 1, 2, 3, 4, 5 });
            string file = Path.Combine(dir, "phone.bak");
            DateTime time = new DateTime(2020, 5, 1, 10, 30, 0);
            try
            {
                IMobileDevice backup = new BackupFileInfo(file).Device;
                IContactGroup group = backup.ContactManager.Groups.Add("Friends");
                Assert.True(group.Save().WaitDone());
                IContact contact = backup.ContactManager.Contacts.Add("Ada", null, "Lovelace");
                contact.PhoneNumbers.Add("Mobile", "+44 20 1234");
                contact.Groups.Add(group.Id);
                Assert.True(contact.Save().WaitDone());
                ISmsThread thread = backup.SmsManager.Threads.Add(0, new[] { "555" }, time);
                thread.Items.Add(SmsType.SMS, "555", "hello").Time = time;
                Assert.True(thread.Save().WaitDone());
                Assert.True(backup.CallManager.CallLog.Add("555", time, TimeSpan.FromSeconds(42), CallType.Outgoing).Save().WaitDone());
                ICalendar calendar = backup.CalendarManager.Calendars.Add();
                calendar.Title = "Work";
                Assert.True(calendar.Save().WaitDone());
                ICalendarEvent meeting = backup.CalendarManager.Events.Add();
                meeting.Title = "Meeting";
                meeting.CalendarId = calendar.Id;
                meeting.StartTime = time;
                Assert.True(meeting.Save().WaitDone());
                IAudio song = backup.MusicManager.Musics.Add("song.mp3");
                Assert.True(song.Put(new FileProvider(media), null, null).WaitDone());
                IPlaylist playlist = backup.MusicManager.Playlists.Add("Mix");
                playlist.Items.Add(song.Id);
                Assert.True(playlist.Save().WaitDone());
                IPhotoFolder album = backup.PhotoManager.Folders.Add("DCIM/Holiday", MediaFolderCategory.Library);
                Assert.True(album.Save().WaitDone());
                Assert.True(album.Items.Add("beach.jpg").Put(new FileProvider(media), null, null).WaitDone());
                IVideoFolder movies = backup.VideoManager.Folders.Add("Movies", MediaFolderCategory.Default);
                Assert.True(movies.Save().WaitDone());
                Assert.True(movies.Items.Add("clip.mp4").Put(new FileProvider(media), null, null).WaitDone());
                backup.Dispose();

                Assert.True(BackupFileInfo.IsBackup(file));
                IMobileDevice restored = new BackupFileInfo(file).Device;
                Assert.True(restored.Connection.BeginConnect().WaitDone());
                foreach (IMobileReadSync manager in new IMobileReadSync[] { restored.ContactManager, (IMobileReadSync)restored.SmsManager, (IMobileReadSync)restored.CallManager,
                    restored.CalendarManager, restored.MusicManager, restored.PhotoManager, restored.VideoManager })
                {
                    Assert.True(manager.Load(null, null).WaitDone());
                }
                IContact readContact = restored.ContactManager.Contacts.Cast<IContact>().Single();
                Assert.Equal("Ada Lovelace", readContact.FullName);
                Assert.Equal("+44 20 1234", readContact.PhoneNumbers[0].Value);
                Assert.Equal("Friends", restored.ContactManager.Groups.Find(readContact.Groups[0].GroupId).Name);
                ISmsThread readThread = restored.SmsManager.Threads.Find(new[] { "555" });
                Assert.True(readThread.Items.Load(null, null).WaitDone());
                Assert.Equal("hello", readThread.Items[0].Body);
                Assert.Equal(time, readThread.Items[0].Time);
                ICallItem call = restored.CallManager.CallLog[0];
                Assert.Equal(new object[] { "555", time, TimeSpan.FromSeconds(42), CallType.Outgoing }, new object[] { call.Number, call.Time, call.Duration, call.CallType });
                ICalendarEvent readMeeting = restored.CalendarManager.Events[0];
                Assert.Equal("Meeting", readMeeting.Title);
                Assert.Equal("Work", restored.CalendarManager.Calendars.Find(readMeeting.CalendarId).Title);
                IAudio readSong = restored.MusicManager.Musics[0];
                Assert.Equal(5, readSong.Size);
                Assert.Equal(readSong.Id, restored.MusicManager.Playlists[0].Items[0].Media.Id);
                IPhotoFolder readAlbum = restored.PhotoManager.Folders.Find("Holiday");
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, Read(readAlbum.Items[0]));
                Assert.Equal("clip.mp4", restored.VideoManager.Folders[0].Items[0].FileName);
                restored.Dispose();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MessagesAddedToAThreadNotLoadedKeepTheOlderOnes()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                IMobileDevice device = new ArchiveDevice(dir, "/sdcard");
                ISmsThread thread = device.SmsManager.Threads.Add(0, new[] { "555" }, DateTime.Now);
                thread.Items.Add(SmsType.SMS, "555", "first");
                Assert.True(thread.Save().WaitDone());

                IMobileDevice again = new ArchiveDevice(dir, "/sdcard");
                Assert.True(again.SmsManager.Threads.Load(null, null).WaitDone());
                ISmsThread same = again.SmsManager.Threads.Add(0, new[] { "555" }, DateTime.Now);
                same.Items.Add(SmsType.SMS, "555", "second");
                Assert.True(again.SmsManager.Threads.Save(null, null, null).WaitDone());

                Assert.True(same.Items.Load(null, null).WaitDone());
                Assert.Equal(new[] { "first", "second" }, same.Items.Cast<ISmsItem>().Select(m => m.Body).ToArray());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AListLoadedTwiceAtOnceHoldsEachRecordOnce()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                IMobileDevice device = new ArchiveDevice(dir, "/sdcard");
                foreach (string title in new[] { "Bob Hits", "Party", "Road" })
                {
                    Assert.True(device.MusicManager.Playlists.Add(title).Save().WaitDone());
                }
                for (int round = 0; round < 50; round++)
                {
                    IMobileDevice again = new ArchiveDevice(dir, "/sdcard");
                    IAsyncTask first = again.MusicManager.Playlists.Load(null, null);
                    Assert.True(again.MusicManager.Playlists.Load(null, null).WaitDone() & first.WaitDone());
                    Assert.Equal(new[] { "Bob Hits", "Party", "Road" }, again.MusicManager.Playlists.Select(p => p == null ? null : p.Title).ToArray());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AFileThatIsNoArchiveIsNoBackupAndDoesNotConnect()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "not a backup");
                Assert.False(BackupFileInfo.IsBackup(file));
                Assert.False(new BackupFileInfo(file).Device.Connection.BeginConnect().WaitDone());
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static byte[] Read(IFileMedia media)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                Assert.True(media.Get(FileConsumer.FromStream(copy), null, null).WaitDone());
                return copy.ToArray();
            }
        }
    }
}
