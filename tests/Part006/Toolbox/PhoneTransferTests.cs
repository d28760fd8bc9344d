using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TunesGo.DeviceRes.Transfer;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("DeviceManager")]
    public class PhoneTransferTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "t006-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>Runs Phone Transfer's task for the items between the phones, as its page does, after its erase when ticked.</summary>
        private static void Transfer(IMobileDevice source, IMobileDevice dest, bool erase, params TransferContentsItem[] items)
        {
            foreach (TransferContentsItem item in items)
            {
                item.CreateControl();
                item.TotalCount = 1;
                item.IsSelected = true;
            }
            AsyncTask[] tasks = erase ? new AsyncTask[] { new EraseDestDeviceDataTask(dest, items), new TransferTask(source, dest, items, true) } : new AsyncTask[] { new TransferTask(source, dest, items) };
            foreach (AsyncTask task in tasks)
            {
                task.Start();
                while (!task.IsCompleted)
                {
                    Application.DoEvents();
                }
                Assert.True(task.WaitDone());
            }
        }

        [Fact]
        public void AnUntickedTileStaysUntickedWhenItsStatsReload()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "From", "To");
            ToolboxPhones.AddSong(phones[0], "song.mp3");
            using (TransferPage page = new TransferPage(phones[0], phones[1]))
            using (MusicTransferItem tile = new MusicTransferItem())
            {
                tile.CreateControl();
                tile.LoadStat(phones[0], phones[1], true);
                Assert.True(Media.MediaPhone.Pump(() => page.SelectedToltalCount == 1));
                // Unticked, then its stats reloaded, then ticked again: the page counts its song once.
                AppsFiles.PageHost.Call(tile, "imgSelectedIcon_Click", tile, EventArgs.Empty);
                Assert.Equal(0, page.SelectedToltalCount);
                tile.LoadStat(phones[0], phones[1], true);
                Assert.True(Media.MediaPhone.Pump(() => tile.SourceState == UpdateState.Loaded));
                Assert.False(tile.IsSelected);
                AppsFiles.PageHost.Call(tile, "imgSelectedIcon_Click", tile, EventArgs.Empty);
                Assert.Equal(1, page.SelectedToltalCount);
            }
        }

        [Fact]
        public void APlaylistSongNoLongerOnTheSourcePhoneFailsThePlaylistTransfer()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "From", "To");
            Assert.True(phones[0].MusicManager.Musics.Remove(ToolboxPhones.AddSong(phones[0], "song.mp3", "Road")));
            Assert.True(phones[0].MusicManager.Save(null, null, null).WaitDone());
            PlaylistTransferItem item = new PlaylistTransferItem();
            item.CreateControl();
            TransferPlayListTask task = new TransferPlayListTask(phones[0], phones[1], item);
            task.Start();
            Assert.False(task.WaitDone());
        }

        // An erase before keeps the Android phone's camera folder. Back onto the iPhone, an Android phone's folders
        // become albums of its library, each with the photo it had, beside the iPhone's own album.
        [Fact]
        public void MusicVideosPlaylistsAndPhotosGoFromAnIPhoneToAnAndroidPhoneInItsOwnStorageAndAlbumsOntoAnIPhone()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "ios=From", "To", "Bob");
            IMobileDevice source = phones[0], dest = phones[1];
            ToolboxPhones.AddSong(source, "song.mp3", "Road");
            ToolboxPhones.AddVideo(source, "Movies", "clip.mp4");
            ToolboxPhones.AddPhoto(source, "DCIM/100APPLE", "a.jpg");
            ToolboxPhones.AddToAlbum(source, "Old", "o.jpg");
            Assert.True(source.MusicManager.Load(null, null).WaitDone());
            Assert.True(dest.PhotoManager.Folders.Add("DCIM/Camera", MediaFolderCategory.Camera).Save().WaitDone());

            Transfer(source, dest, true, new MusicTransferItem(), new VideoTransferItem(), new PlaylistTransferItem(), new PhotoTransferItem());

            Assert.Equal(4, ToolboxPhones.Load<IAudio>(dest.MusicManager, dest.MusicManager.Musics).Single().Size);
            IPlaylist road = dest.MusicManager.Playlists.Cast<IPlaylist>().Single();
            Assert.Equal("Road", road.Title);
            Assert.Equal(dest.MusicManager.Musics[0].Id, road.Items.Cast<IPlaylistItem>().Single().MediaId);
            Assert.Equal("/sdcard/Movies/clip.mp4", ToolboxPhones.Load<IVideoFolder>(dest.VideoManager, dest.VideoManager.Folders).SelectMany(f => f.Items.Cast<IVideo>()).Single().Path);
            Assert.Equal(new[] { "/sdcard/DCIM/Camera/a.jpg", "/sdcard/Photo Library/o.jpg" }, ToolboxPhones.Load<IPhotoFolder>(dest.PhotoManager, dest.PhotoManager.Folders).SelectMany(f => f.Items.Cast<IPhoto>()).Select(p => p.Path).OrderBy(p => p));

            IMobileDevice bob = phones[2];
            ToolboxPhones.AddPhoto(bob, "DCIM/Camera", "b.jpg");
            ToolboxPhones.AddToAlbum(bob, "Party", "p.jpg");
            Transfer(bob, source, false, new PhotoTransferItem());
            BackupRestoreTests.ShowsAlbums(source, 4, "Old", "Camera", "Party");

            // With the erase, only Bob's photos and albums are left, in the iPhone's camera and library folders.
            Transfer(bob, source, true, new PhotoTransferItem());
            foreach (IMobileDevice shown in new[] { source, ToolboxPhones.Phones(root, "ios=From")[0] })
            {
                BackupRestoreTests.ShowsAlbums(shown, 2, "Camera", "Party");
                Assert.Equal(new[] { "Camera", "Party" }, shown.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Select(f => f.Title));
                Assert.Equal(new[] { "100APPLE", "Photo Library" }, shown.PhotoManager.Folders.Cast<IPhotoFolder>().Select(f => f.Title));
            }
        }
    }
}
