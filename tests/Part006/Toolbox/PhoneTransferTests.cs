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

        [Fact]
        public void MusicVideosPlaylistsAndPhotosGoFromAnIPhoneToAnAndroidPhoneInItsOwnStorage()
        {
            IMobileDevice[] phones = ToolboxPhones.Phones(root, "ios=From", "To");
            IMobileDevice source = phones[0], dest = phones[1];
            ToolboxPhones.AddSong(source, "song.mp3", "Road");
            ToolboxPhones.AddVideo(source, "Movies", "clip.mp4");
            ToolboxPhones.AddPhoto(source, "DCIM/Camera", "a.jpg");
            Assert.True(source.MusicManager.Load(null, null).WaitDone());

            TransferContentsItem[] items = { new MusicTransferItem(), new VideoTransferItem(), new PlaylistTransferItem(), new PhotoTransferItem() };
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

            Assert.Equal(4, ToolboxPhones.Load<IAudio>(dest.MusicManager, dest.MusicManager.Musics).Single().Size);
            IPlaylist road = dest.MusicManager.Playlists.Cast<IPlaylist>().Single();
            Assert.Equal("Road", road.Title);
            Assert.Equal(dest.MusicManager.Musics[0].Id, road.Items.Cast<IPlaylistItem>().Single().MediaId);
            Assert.Equal("/sdcard/Movies/clip.mp4", ToolboxPhones.Load<IVideoFolder>(dest.VideoManager, dest.VideoManager.Folders).SelectMany(f => f.Items.Cast<IVideo>()).Single().Path);
            Assert.Equal("/sdcard/DCIM/Camera/a.jpg", ToolboxPhones.Load<IPhotoFolder>(dest.PhotoManager, dest.PhotoManager.Folders).SelectMany(f => f.Items.Cast<IPhoto>()).Single().Path);
        }
    }
}
