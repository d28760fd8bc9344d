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

        /// <summary>Runs Phone Transfer's task for the items between the phones, as its page does.</summary>
        private static void Transfer(IMobileDevice source, IMobileDevice dest, params TransferContentsItem[] items)
        {
            foreach (TransferContentsItem item in items)
            {
                item.CreateControl();
                item.TotalCount = 1;
            }
            TransferTask task = new TransferTask(source, dest, items);
            task.Start();
            while (!task.IsCompleted)
            {
                Application.DoEvents();
            }
            Assert.True(task.WaitDone());
        }

        // Back onto the iPhone, an Android phone's folders become albums of its library, each with the photo it had,
        // beside the iPhone's own album, also on the iPhone made anew.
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

            Transfer(source, dest, new MusicTransferItem(), new VideoTransferItem(), new PlaylistTransferItem(), new PhotoTransferItem());

            Assert.Equal(4, ToolboxPhones.Load<IAudio>(dest.MusicManager, dest.MusicManager.Musics).Single().Size);
            IPlaylist road = dest.MusicManager.Playlists.Cast<IPlaylist>().Single();
            Assert.Equal("Road", road.Title);
            Assert.Equal(dest.MusicManager.Musics[0].Id, road.Items.Cast<IPlaylistItem>().Single().MediaId);
            Assert.Equal("/sdcard/Movies/clip.mp4", ToolboxPhones.Load<IVideoFolder>(dest.VideoManager, dest.VideoManager.Folders).SelectMany(f => f.Items.Cast<IVideo>()).Single().Path);
            Assert.Equal(new[] { "/sdcard/DCIM/Camera/a.jpg", "/sdcard/Photo Library/o.jpg" }, ToolboxPhones.Load<IPhotoFolder>(dest.PhotoManager, dest.PhotoManager.Folders).SelectMany(f => f.Items.Cast<IPhoto>()).Select(p => p.Path).OrderBy(p => p));

            IMobileDevice bob = phones[2];
            ToolboxPhones.AddPhoto(bob, "DCIM/Camera", "b.jpg");
            ToolboxPhones.AddToAlbum(bob, "Party", "p.jpg");
            Transfer(bob, source, new PhotoTransferItem());
            foreach (IMobileDevice shown in new[] { source, ToolboxPhones.Phones(root, "ios=From")[0] })
            {
                BackupRestoreTests.ShowsAlbums(shown, 4, "Old", "Camera", "Party");
            }
        }
    }
}
