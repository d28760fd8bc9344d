using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.Photo;
using TunesGo.DeviceRes.Transfer;
using TunesGo.ToolBox.BackupAndRestore;
using TunesGo.ToolBox.BackupAndRestore.Restore;
using Xunit;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.FolderBackup.Data;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Tests.Part006.AppsFiles;
using ZALRELIN.Tests.Part006.Media;
using ZALRELIN.Tests.Part006.UI;
using ZALRELIN.Tests.Part007;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("DeviceManager")]
    public class BackupRestoreTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "t006-" + Guid.NewGuid().ToString("N"));
        private readonly string lastestDirectory = TunesGo.TGConfig.AppConfig.Backup.LastestDirectory;

        public BackupRestoreTests()
        {
            TunesGo.TGConfig.AppConfig.Backup.LastestDirectory = Directory.CreateDirectory(Path.Combine(root, "Backups")).FullName;
        }

        public void Dispose()
        {
            TunesGo.TGConfig.AppConfig.Backup.LastestDirectory = lastestDirectory;
            Directory.Delete(root, true);
        }

        /// <summary>Runs the items' tasks between the devices as the backup and restore pages do.</summary>
        private static void Transfer(IMobileDevice source, IMobileDevice dest, TransferType type, params BackupRestoreItem[] items)
        {
            Transfer(source, dest, type, TransferOptions.None, items);
        }

        /// <summary>The same, with the options added, e.g. DeleteAllBeforeCopy when "Delete contents on phone then restore." is ticked.</summary>
        private static void Transfer(IMobileDevice source, IMobileDevice dest, TransferType type, TransferOptions added, params BackupRestoreItem[] items)
        {
            TransferOptions options = TransferOptions.Overwrite | TransferOptions.Backup | added;
            MobileDeviceTransferTask task = new MobileDeviceTransferTask(source, dest, unchecked((TransferContentType)(-1)), options, null, null);
            foreach (BackupRestoreItem item in items)
            {
                item.CurTransferType = type;
                task.Add(item.InitTask(source, dest, options));
            }
            Assert.True(task.WaitDone());
        }

        /// <summary>The Photos page of the phone, shown as the program's, has the albums, each with its photo, and All Photos (an iPhone's) the count given.</summary>
        internal static void ShowsAlbums(IMobileDevice phone, int all, params string[] albums)
        {
            MediaPhone.CurrentDevice.SetValue(null, phone);
            MediaPhone.Sta(() =>
            {
                using (Form form = new Form())
                {
                    GCustomTreeView tree = PhotoPageTests.ShowAlbums(form, phone);
                    Func<AlbumNode[]> nodes = () => tree.Nodes.Cast<ResNode>().SelectMany(n => n.Nodes.Cast<ResNode>().Prepend(n)).OfType<AlbumNode>().ToArray();
                    Assert.True(MediaPhone.Pump(() => albums.All(a => nodes().Any(n => n.Text == a))));
                    foreach (CategoryNode allPhotos in tree.Nodes.OfType<CategoryNode>().Take(1))
                    {
                        Assert.True(MediaPhone.Pump(() => ((PhotoPage)allPhotos.ResPage).PhotoCount == all));
                    }
                    foreach (string album in albums)
                    {
                        AlbumNode node = nodes().Single(n => n.Text == album);
                        tree.SelectedNode = node;
                        Assert.True(MediaPhone.Pump(() => node.ResPage != null && ((PhotoPage)node.ResPage).PhotoCount == 1));
                    }
                }
            });
            MediaPhone.CurrentDevice.SetValue(null, null);
        }

        [Fact]
        public void BackupTakesEveryKindOfThePhoneIntoABackupThatRestoreListsWithDateAndSize()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Ann")[0];
            IContact contact = phone.ContactManager.Contacts.Add("Bob", null, "Lee");
            contact.PhoneNumbers.Add("Mobile", "5550101");
            Assert.True(contact.Save().WaitDone());
            ISmsThread thread = phone.SmsManager.Threads.Add(0, new[] { "5550101" }, DateTime.Now);
            thread.Items.Add(SmsType.SMS, "5550101", "hello");
            Assert.True(thread.Save().WaitDone());
            Assert.True(phone.CallManager.CallLog.Add("5550101", DateTime.Now, TimeSpan.FromSeconds(42), CallType.Incoming).Save().WaitDone());
            ICalendarEvent meeting = phone.CalendarManager.Events.Add();
            meeting.Title = "Dentist";
            meeting.StartTime = DateTime.Today.AddHours(9);
            meeting.EndTime = DateTime.Today.AddHours(10);
            Assert.True(meeting.Save().WaitDone());
            ToolboxPhones.AddSong(phone, "song.mp3");
            ToolboxPhones.AddPhoto(phone, "DCIM/Camera", "a.jpg");
            ToolboxPhones.AddVideo(phone, "Movies", "clip.mp4");

            string path = BackupFileManager.GetBackupFilePath(phone);
            IBackupFileInfo backup = BackupFileManager.CreateBackupFileInfo(phone);
            Transfer(phone, backup.Device, TransferType.Backup, new ContactBackupRestoreItem(), new SmsBackupRestoreItem(), new CalllogBackUpRestoreItem(),
                new CalendarBackUpRestoreItem(), new MusicBackupRestoreItem(), new PhotoBackupRestoreItem(), new VideoBackupRestoreItem());
            backup.Device.Dispose();

            IBackupFileInfo listed = Assert.Single(BackupFileManager.GetFiles(TunesGo.TGConfig.AppConfig.Backup.LastestDirectory, ""));
            Assert.Equal(path, listed.FilePath);
            RestoreFileItem row = new RestoreFileItem(listed, BackupFileType.TunesGo);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), row.BackupDate.Substring(0, 10));
            Assert.True(row.BackupFileSize > 0);

            IMobileDevice copy = listed.Device;
            Assert.True(copy.Connection.BeginConnect().WaitDone());
            Assert.Equal("5550101", ToolboxPhones.Load<IContact>(copy.ContactManager.Contacts).Single().PhoneNumbers.Single().Value);
            ISmsThread copiedThread = ToolboxPhones.Load<ISmsThread>(copy.SmsManager.Threads).Single();
            Assert.Equal("hello", ToolboxPhones.Load<ISmsItem>(copiedThread.Items).Single().Body);
            Assert.Equal(42, ToolboxPhones.Load<ICallItem>(copy.CallManager.CallLog).Single().Duration.TotalSeconds);
            Assert.Equal("Dentist", ToolboxPhones.Load<ICalendarEvent>(copy.CalendarManager.Events).Single().Title);
            Assert.Equal(4, ToolboxPhones.Load<IAudio>(copy.MusicManager, copy.MusicManager.Musics).Single().Size);
            Assert.Equal("a.jpg", ToolboxPhones.Load<IPhotoFolder>(copy.PhotoManager, copy.PhotoManager.Folders).Single().Items.Cast<IPhoto>().Single().FileName);
            Assert.Equal("clip.mp4", ToolboxPhones.Load<IVideoFolder>(copy.VideoManager, copy.VideoManager.Folders).Single().Items.Cast<IVideo>().Single().FileName);
            copy.Dispose();
        }

        [Fact]
        public void RestoreBringsTheChosenKindsOfEachKindOfBackupToThePhone()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "ios=Old", "New");
            string folder = Directory.CreateDirectory(Path.Combine(root, "Restore")).FullName;

            // The program's own backup, of an iPhone with a song and an album.
            ToolboxPhones.AddSong(phones[0], "own.mp3");
            ToolboxPhones.AddToAlbum(phones[0], "Trip", "t.jpg");
            IBackupFileInfo own = new BackupFileInfo(Path.Combine(folder, "Old.bak"), phones[0]);
            Transfer(phones[0], own.Device, TransferType.Backup, new MusicBackupRestoreItem(), new PhotoBackupRestoreItem());
            own.Device.Dispose();

            // An old backup folder with a contact.
            ContactsDataSet contacts = new ContactsDataSet();
            contacts.Contact.Rows.Add(1, "Local", "local", "Cid");
            contacts.Tables["PhoneNumbers"].Rows.Add(10, 1, "2", "5550303", 1);
            contacts.WriteXml(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "Galaxy_20200102030405")).FullName, "Contact.contact"));

            // A vendor backup with a call.
            string vendor = Directory.CreateDirectory(Path.Combine(folder, "GT-I9300_20200102")).FullName;
            File.WriteAllText(Path.Combine(vendor, "backupHistoryInfo.xml"), "<BackupHistoryInfo><BundleInfo><ModelName>GT-I9300</ModelName></BundleInfo></BackupHistoryInfo>");
            string db = Path.Combine(root, "CallLog_DB.bk");
            using (SqliteHelper helper = new SqliteHelper(db))
            {
                helper.ExecuteNonQuery("create table calllog (number text, date integer, duration integer, type integer, name text)");
                helper.ExecuteNonQuery("insert into calllog values ('5550404', 1577934245000, 95, 2, 'Dan')");
            }
            using (ZipArchive zip = ZipFile.Open(Path.Combine(Directory.CreateDirectory(Path.Combine(vendor, "CALL", "BR")).FullName, "CallLog.bk"), ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(db, "CallLog_DB.bk");
            }
            // ... and a photo in a folder of its own (005's folders have no path, only a title).
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(vendor, "Photo", "Screens")).FullName, "s.png"), "png");

            // A BlackBerry backup with a message.
            ClassicBackupTests.WriteBackup(Path.Combine(folder, "Bold.bbb"), Tuple.Create("SMS Messages", ClassicBackupTests.SmsRecord("5550505", "from the berry", 1)));

            IBackupFileInfo[] found = BackupFileManager.GetFiles(folder, "");
            Assert.Equal(4, found.Length);
            Dictionary<string, BackupRestoreItem[]> kinds = new Dictionary<string, BackupRestoreItem[]>
            {
                { "Old.bak", new[] { new MusicBackupRestoreItem() } }, { "Galaxy_20200102030405", new[] { new ContactBackupRestoreItem() } },
                { "GT-I9300_20200102", new BackupRestoreItem[] { new CalllogBackUpRestoreItem(), new PhotoBackupRestoreItem() } }, { "Bold.bbb", new[] { new SmsBackupRestoreItem() } },
            };
            foreach (IBackupFileInfo file in found)
            {
                Assert.True(file.Device.Connection.BeginConnect().WaitDone());
                Transfer(file.Device, phones[1], TransferType.Restore, kinds[Path.GetFileName(file.FilePath)]);
            }

            IMobileDevice phone = phones[1];
            Assert.Equal(4, ToolboxPhones.Load<IAudio>(phone.MusicManager, phone.MusicManager.Musics).Single().Size);
            Assert.Equal("5550303", ToolboxPhones.Load<IContact>(phone.ContactManager.Contacts).Single().PhoneNumbers.Single().Value);
            Assert.Equal(95, ToolboxPhones.Load<ICallItem>(phone.CallManager.CallLog).Single().Duration.TotalSeconds);
            ISmsThread thread = ToolboxPhones.Load<ISmsThread>(phone.SmsManager.Threads).Single();
            Assert.Equal("from the berry", ToolboxPhones.Load<ISmsItem>(thread.Items).Single().Body);
            Assert.Equal("/sdcard/Screens/s.png", ToolboxPhones.Load<IPhotoFolder>(phone.PhotoManager, phone.PhotoManager.Folders).Single().Items.Cast<IPhoto>().Single().Path);
            Assert.Equal("png", File.ReadAllText(((ArchiveDevice)phone).GetLocalPath("/sdcard/Screens/s.png")));

            // A new iPhone takes the iPhone's album of its backup, restored after its contents are deleted, and the vendor
            // backup's folder as albums of its own; it keeps its Camera Roll and library folder, also when made anew.
            using (MediaPhone iPhone = new MediaPhone(true))
            {
                foreach (string name in new[] { "Old.bak", "GT-I9300_20200102" })
                {
                    Transfer(found.Single(f => Path.GetFileName(f.FilePath) == name).Device, iPhone.Device, TransferType.Restore, name == "Old.bak" ? TransferOptions.DeleteAllBeforeCopy : TransferOptions.None, new PhotoBackupRestoreItem());
                }
                IMobileDevice anew = new IOSDevice(((ArchiveDevice)iPhone.Device).Folder);
                Assert.True(anew.Connection.BeginConnect().WaitDone());
                foreach (IMobileDevice shown in new[] { iPhone.Device, anew })
                {
                    ShowsAlbums(shown, 2, "Trip", "Screens");
                }
                Assert.Equal(new[] { "Camera Roll", "Photo Library" }, anew.PhotoManager.Folders.Cast<IPhotoFolder>().Select(f => f.Title));
            }
        }

        // A backup of an iPhone restored onto an Android phone, or the reverse: the camera album's photos go into
        // the destination's camera album, another folder under its title, all in the destination's own storage.
        // An album comes onto an iPhone as an album of its own (a favorite of its library folder), and its photo
        // shows under All Photos too, also on the phone made anew; an iPhone's album comes onto an Android phone,
        // as before, in the folder of its library's title.
        [Theory]
        [InlineData("ios=Alice", "Bob", "/sdcard", "Photo Library")]
        [InlineData("Bob", "ios=Alice", "/var/mobile/Media", "Party")]
        public void RestoreOntoTheOtherKindOfPhonePutsPhotosAndVideosInItsOwnStorage(string from, string to, string storage, string album)
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, from, to);
            ToolboxPhones.AddPhoto(phones[0], "DCIM/100APPLE", "a.jpg");
            ToolboxPhones.AddToAlbum(phones[0], "Party", "p.jpg");
            ToolboxPhones.AddVideo(phones[0], "Movies", "clip.mp4");
            Assert.True(phones[1].PhotoManager.Folders.Add("DCIM/Camera", MediaFolderCategory.Camera).Save().WaitDone());
            IBackupFileInfo own = new BackupFileInfo(Path.Combine(root, "Old.bak"), phones[0]);
            Transfer(phones[0], own.Device, TransferType.Backup, new PhotoBackupRestoreItem(), new VideoBackupRestoreItem());
            own.Device.Dispose();
            Transfer(new BackupFileInfo(own.FilePath).Device, phones[1], TransferType.Restore, new PhotoBackupRestoreItem(), new VideoBackupRestoreItem());

            IMobileDevice phone = phones[1];
            Assert.True(phone.PhotoManager.Load(null, null).WaitDone());
            Assert.Equal(storage + "/DCIM/Camera/a.jpg", phone.PhotoManager.Folders.CameraFolder.Items.Cast<IPhoto>().Single().Path);
            Assert.Equal(storage + "/Movies/clip.mp4", ToolboxPhones.Load<IVideoFolder>(phone.VideoManager, phone.VideoManager.Folders).Single().Items.Cast<IVideo>().Single().Path);
            Assert.Equal(new byte[] { 5, 6, 7 }, File.ReadAllBytes(((ArchiveDevice)phone).GetLocalPath(storage + "/DCIM/Camera/a.jpg")));
            Assert.Equal(new byte[] { 8, 9 }, File.ReadAllBytes(((ArchiveDevice)phone).GetLocalPath(storage + "/Movies/clip.mp4")));
            foreach (IMobileDevice shown in new[] { phone, ToolboxPhones.Phones(root, to)[0] })
            {
                ShowsAlbums(shown, 2, album);
            }
        }

        // The restore task of older backups: a video folder that cannot be made on the phone (a file holds its name) fails
        // alone, and the next folder's video still comes.
        [Fact]
        public void AVideoFolderThatCannotBeMadeLeavesTheNextFoldersVideoToCome()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "Old", "New");
            ToolboxPhones.AddVideo(phones[0], "Movies", "a.mp4");
            ToolboxPhones.AddVideo(phones[0], "Clips", "b.mp4");
            string blocked = ((ArchiveDevice)phones[1]).GetLocalPath("/sdcard/Movies");
            Directory.CreateDirectory(Path.GetDirectoryName(blocked));
            File.WriteAllText(blocked, "not a folder");
            VideoBackupRestoreItem videos = new VideoBackupRestoreItem { Title = "Videos {0}", CurTransferType = TransferType.Restore };
            BackupRestoreTask restore = new BackupRestoreTask(phones[0], phones[1], new List<BackupRestoreItem> { videos });
            restore.Start();
            Assert.True(restore.WaitDone());
            Assert.Equal(1, videos.TransferedFileCount);
            Assert.Equal("b.mp4", Path.GetFileName(Directory.GetFiles(((ArchiveDevice)phones[1]).GetLocalPath("/sdcard"), "*.mp4", SearchOption.AllDirectories).Single()));
        }

        // The restore task of older backups (RestorePage's), from a source not loaded yet, brings a calendar with its events.
        [Fact]
        public void RestoreFromASourceNotLoadedYetBringsTheCalendarsEvents()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "Old", "New");
            ICalendar home = phones[0].CalendarManager.Calendars.Add();
            home.Title = "Home";
            Assert.True(home.Save().WaitDone());
            ICalendarEvent meeting = phones[0].CalendarManager.Events.Add();
            meeting.Title = "Dentist";
            meeting.CalendarId = home.Id;
            meeting.StartTime = DateTime.Today.AddHours(9);
            meeting.EndTime = DateTime.Today.AddHours(10);
            Assert.True(meeting.Save().WaitDone());

            IMobileDevice source = ToolboxPhones.Phones(root, "Old")[0];
            CalendarBackUpRestoreItem calendars = new CalendarBackUpRestoreItem { Title = "Calendars {0}", CurTransferType = TransferType.Restore };
            BackupRestoreTask restore = new BackupRestoreTask(source, phones[1], new List<BackupRestoreItem> { calendars });
            restore.Start();
            Assert.True(restore.WaitDone());
            Assert.Equal("Dentist", ToolboxPhones.Load<ICalendarEvent>(phones[1].CalendarManager.Events).Single().Title);
        }

        [Fact]
        public void RestoreTakesTheBackupOfTheRowLastClicked()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Ann")[0];
            foreach (string name in new[] { "One.bak", "Two.bak" })
            {
                IBackupFileInfo own = new BackupFileInfo(Path.Combine(TunesGo.TGConfig.AppConfig.Backup.LastestDirectory, name), phone);
                Transfer(phone, own.Device, TransferType.Backup, new ContactBackupRestoreItem());
                own.Device.Dispose();
            }
            using (RestoreForm form = new RestoreForm(phone, RestoreStep.SelectBackupFile))
            {
                form.Show();
                DORLAVIO.Ctrls.GCustomListView list = (DORLAVIO.Ctrls.GCustomListView)form.Controls.Find("glvBackupFile", true)[0];
                Assert.True(ZALRELIN.Tests.Part006.Media.MediaPhone.Pump(() => list.Items.Count >= 2));
                RestoreFileItem[] rows = list.Items.Cast<RestoreFileItem>().ToArray();
                MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                // The row below first, then the one above it: the page takes the backup of the row selected, not of the one left.
                foreach (RestoreFileItem row in new[] { rows[rows.Length - 1], rows[0] })
                {
                    mouseDown.Invoke(row, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                    Assert.Same(row.BackupInfo.Device, RestoreForm.Instance.SourceDevice);
                }
            }
        }

        // Restore, then Cancel with "Are you sure to cancel?" answered No: the restore goes on, and its end shows it complete.
        [Fact]
        public void CancelAnsweredNoLeavesTheRestoreToEndComplete()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "Old", "New");
            MediaPhone.Sta(() =>
            {
                using (PageHost host = new PageHost())
                using (RestoreForm form = new RestoreForm(phones[1], RestoreStep.SelectBackupFile))
                {
                    host.Answer(f => f.GetType() == typeof(Form), DialogResult.No);
                    Restore2018Page page = new Restore2018Page(phones[0], phones[1]);
                    form.Controls.Add(page);
                    form.Show();
                    form.CurrentRestoreStep = RestoreStep.Restoring;
                    PageHost.Get<GButton>(page, "btnRestore").PerformClick();
                    Assert.Equal(RestoreStep.Restoring, form.CurrentRestoreStep);
                    // The restore's task ends as it does when everything was copied.
                    PageHost.Call(page, "OnTransferCompleted", null, new SyncCompletedEventArgs(null, SyncResult.Successed, 0, ""));
                    Assert.True(PageHost.Pump(() => form.CurrentRestoreStep == RestoreStep.RestoreFinished));
                    Assert.Equal("Restore complete.", PageHost.Get<GLabel>(page, "lblRestoreContentMessage").Text);
                }
            });
        }

        /// <summary>A restore page slow to give its count, as on a busy machine, counting the kinds that told it they were loaded.</summary>
        private class SlowCountPage : BackupRestoreInterface
        {
            private int count;
            public int Prepared;

            public int SelectedToltalCount
            {
                get { int value = count; System.Threading.Thread.Sleep(100); return value; }
                set { count = value; }
            }

            public void CalculateTotalSize()
            {
            }

            public void PrepareFinished()
            {
                System.Threading.Interlocked.Increment(ref Prepared);
            }
        }

        [Fact]
        public void RestoreCountsTheFilesOfEveryKindLoadedEvenWhenTheirLoadsEndTogether()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Ann")[0];
            ToolboxPhones.AddSong(phone, "a.mp3");
            ToolboxPhones.AddSong(phone, "b.mp3");
            ToolboxPhones.AddPhoto(phone, "DCIM/Camera", "a.jpg");
            ToolboxPhones.AddVideo(phone, "Movies", "clip.mp4");
            IBackupFileInfo own = new BackupFileInfo(Path.Combine(root, "Ann.bak"), phone);
            Transfer(phone, own.Device, TransferType.Backup, new MusicBackupRestoreItem(), new PhotoBackupRestoreItem(), new VideoBackupRestoreItem());
            own.Device.Dispose();

            ArchiveDevice backup = (ArchiveDevice)new BackupFileInfo(own.FilePath).Device;
            SlowCountPage page = new SlowCountPage();
            BackupRestoreItem[] kinds = { new MusicBackupRestoreItem(), new PhotoBackupRestoreItem(), new VideoBackupRestoreItem() };
            lock (backup.SyncRoot)
            {
                // The kinds' loads wait for the backup to be unpacked, then end together, each on its own thread.
                foreach (BackupRestoreItem kind in kinds)
                {
                    kind.BackupRestorePage = page;
                    kind.Title = kind.GetType().Name + " {0}";
                    kind.LoadStat(backup, phone, false);
                }
            }
            Assert.True(ZALRELIN.Tests.Part006.Media.MediaPhone.Pump(() => page.Prepared == kinds.Length));
            Assert.Equal(4, page.SelectedToltalCount);
            backup.Dispose();
        }

        [Fact]
        public void RestoreListsAndBringsTheOldBackupFoldersPhotosWithTheirFilesIntoThePhonesAlbum()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Ann")[0];
            string folder = Directory.CreateDirectory(Path.Combine(root, "Restore", "Galaxy_20200102030405", "Photo")).Parent.FullName;
            File.WriteAllText(Path.Combine(folder, "AndroidPhoto.dat"), "<Photos><Folder subPath=\"/sdcard/DCIM/Camera\" categoryAttr=\"Camera\">"
                + "<Photo subPath=\"/sdcard/DCIM/Camera/a.jpg\"/><Photo subPath=\"/sdcard/DCIM/Camera/b.jpg\"/></Folder></Photos>");
            File.WriteAllText(Path.Combine(folder, "Photo", "a.jpg"), "aaa");
            File.WriteAllText(Path.Combine(folder, "Photo", "b.jpg"), "bb");
            IMobileDevice old = BackupFileManager.GetFiles(Path.GetDirectoryName(folder), "").Single().Device;
            Assert.True(old.Connection.BeginConnect().WaitDone());

            PhotoBackupRestoreItem photos = new PhotoBackupRestoreItem { Title = "Photos {0}", CurTransferType = TransferType.Restore };
            photos.LoadStat(old, phone, false);
            Assert.True(ZALRELIN.Tests.Part006.Media.MediaPhone.Pump(() => photos.SourceState == TunesGo.DeviceRes.Transfer.UpdateState.Loaded));
            Assert.Equal(2, photos.TotalCount);
            Assert.True(photos.IsSelected);
            Transfer(old, phone, TransferType.Restore, photos);

            IPhotoFolder album = ToolboxPhones.Load<IPhotoFolder>(phone.PhotoManager, phone.PhotoManager.Folders).Single();
            Assert.Equal("/sdcard/DCIM/Camera", album.Path);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, album.Items.Cast<IPhoto>().Select(p => p.FileName).OrderBy(n => n));
            Assert.Equal("aaa", File.ReadAllText(((ArchiveDevice)phone).GetLocalPath("/sdcard/DCIM/Camera/a.jpg")));
            Assert.Equal("bb", File.ReadAllText(((ArchiveDevice)phone).GetLocalPath("/sdcard/DCIM/Camera/b.jpg")));
        }

        // A kind's select mark, which the kind's load shows from its own thread, takes a click and
        // deselects the kind; the restore, begun behind the trial gate as the page builds it, leaves it alone.
        [Fact]
        public void AKindDeselectedByItsMarkIsLeftOutOfTheRestore()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "Old", "New");
            ToolboxPhones.AddSong(phones[0], "song.mp3");
            ToolboxPhones.AddPhoto(phones[0], "DCIM/Camera", "a.jpg");
            IBackupFileInfo own = new BackupFileInfo(Path.Combine(TunesGo.TGConfig.AppConfig.Backup.LastestDirectory, "Old.bak"), phones[0]);
            Transfer(phones[0], own.Device, TransferType.Backup, new MusicBackupRestoreItem(), new PhotoBackupRestoreItem());
            own.Device.Dispose();
            IMobileDevice backup = BackupFileManager.GetFiles(TunesGo.TGConfig.AppConfig.Backup.LastestDirectory, "").Single().Device;
            Assert.True(backup.Connection.BeginConnect().WaitDone());
            using (Form form = new Form { ClientSize = new System.Drawing.Size(800, 500) })
            {
                Restore2018Page page = new Restore2018Page(backup, phones[1]) { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.InitBackupItems();
                MusicBackupRestoreItem music = PageHost.Get<MusicBackupRestoreItem>(page, "restoreMusicItem");
                Control mark = music.Controls.Find("imgSelectedIcon", true)[0];
                Assert.True(MediaPhone.Pump(() => page.CheckAllItemIsPrepared() && mark.Visible && music.IsSelected));
                ThreadTests.Click(mark);
                Assert.True(MediaPhone.Pump(() => !music.IsSelected));

                List<BackupRestoreItem> kinds = PageHost.Get<List<BackupRestoreItem>>(page, "backupItems");
                Transfer(backup, phones[1], TransferType.Restore, kinds.Where(k => k.CanTransfer && k.IsSelected).ToArray());
            }
            Assert.Empty(ToolboxPhones.Load<IAudio>(phones[1].MusicManager, phones[1].MusicManager.Musics));
            Assert.Equal("a.jpg", ToolboxPhones.Load<IPhotoFolder>(phones[1].PhotoManager, phones[1].PhotoManager.Folders).SelectMany(f => f.Items.Cast<IPhoto>()).Single().FileName);
        }

        [Fact]
        public void UnregisteredRestoreAndPhoneTransferShowTheBuyFormAndCopyNothing()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "From", "To");
            ToolboxPhones.AddSong(phones[0], "song.mp3");
            List<Form> buyForms = new List<Form>();
            using (Timer watch = new Timer { Interval = 100 })
            {
                watch.Tick += delegate
                {
                    foreach (RegisterForm form in Application.OpenForms.OfType<RegisterForm>().ToList())
                    {
                        buyForms.Add(form);
                        form.Close();
                    }
                };
                watch.Start();
                using (Restore2018Page restore = new Restore2018Page(phones[0], phones[1]))
                {
                    typeof(Restore2018Page).GetMethod("RestoreData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(restore, null);
                }
                using (TransferPage transfer = new TransferPage(phones[0], phones[1]))
                {
                    typeof(TransferPage).GetMethod("TransferData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(transfer, null);
                }
            }
            Assert.Equal(2, buyForms.Count);
            Assert.Empty(ToolboxPhones.Load<IAudio>(phones[1].MusicManager, phones[1].MusicManager.Musics));
        }
    }
}
