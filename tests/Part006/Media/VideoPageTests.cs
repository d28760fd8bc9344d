using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.DeviceRes.Video;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Media
{
    [Collection("DeviceManager")]
    public class VideoPageTests
    {
        [Fact]
        public void VideoPageListsTheVideosOfEveryFolder()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddVideo(phone, "Camera", "a.mp4");
                AddVideo(phone, "Movies", "b.mp4");
                OnPage(phone, page => Assert.Equal(new[] { "a", "b" }, page.GetVideos().Select(v => v.Title).OrderBy(t => t)));
            }
        }

        [Fact]
        public void AddingVideosStopsAtTheTrialsLimit()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                string[] files = { phone.PcFile("a.mp4", 1), phone.PcFile("b.mp4", 2), phone.PcFile("c.mp4", 3) };
                OnPage(phone, page =>
                {
                    Assert.True(RegisterHelper.Init());
                    string key = RegisterHelper.GetCurrentKey("Video");
                    int max, left;
                    RegisterHelper.GetValue(key, out max, out left);
                    RegisterHelper.Commit(key, left - 2);
                    // The trial's form asks before the batch; the user goes on with the trial.
                    Timer goOn = MediaPhone.ContinueTrial();
                    TransferTask add = page.AddFiles(files);
                    goOn.Stop();
                    Assert.True(MediaPhone.Done(add));
                    RegisterHelper.GetValue(key, out max, out left);
                    Assert.Equal(0, left);
                });
                Assert.Equal(new[] { "a", "b" }, phone.Device.VideoManager.Folders.Cast<IVideoFolder>().SelectMany(f => f.Items.Cast<IVideo>()).Select(v => v.Title).OrderBy(t => t));
            }
        }

        [Fact]
        public void VideosFromThePcAreThereWhenThePhoneIsReadAgain()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                string[] files = { phone.PcFile("a.mp4", 1), phone.PcFile("b.mp4", 2) };
                Assert.True(new TransferTask(phone.Device, files, MediaCategoryType.Video, null, null, null, TransferFromType.PC).WaitDone());
                Assert.True(phone.Device.VideoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                OnPage(phone, page => Assert.Equal(new[] { "a", "b" }, page.GetVideos().Select(v => v.Title).OrderBy(t => t)));
            }
        }

        [Fact]
        public void VideoIsExportedToAPcFolderAndNoneIsRefused()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IVideo video = AddVideo(phone, "Movies", "clip.mp4");
                string folder = Directory.CreateDirectory(Path.Combine(phone.Pc, "export")).FullName;
                OnPage(phone, page =>
                {
                    Assert.Null(page.ExportToPC(new List<IPlayableMedia>(), folder));
                    Assert.True(new ExportMediaToPcTask(null, phone.Device, new List<IPlayableMedia> { video }, folder).WaitDone());
                });
                Assert.Equal(new byte[] { 7, 8 }, File.ReadAllBytes(Path.Combine(folder, "clip.mp4")));
            }
        }

        [Fact]
        public void DeletedVideoLeavesTheDevice()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IVideo video = AddVideo(phone, "Movies", "clip.mp4");
                OnPage(phone, page =>
                {
                    IAsyncTask delete = page.DeleteVideos(new List<IPlayableMedia> { video });
                    Assert.True(MediaPhone.Done(delete));
                });
                Assert.True(phone.Device.VideoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Empty(phone.Device.VideoManager.Folders.Cast<IVideoFolder>().SelectMany(f => f.Items.Cast<IVideo>()));
            }
        }

        private static IVideo AddVideo(MediaPhone phone, string folderName, string name)
        {
            IVideoFolder folder = phone.Device.VideoManager.Folders.Add(folderName, MediaFolderCategory.Default);
            Assert.True(folder.Save().WaitDone());
            IVideo video = folder.Items.Add(name);
            Assert.True(video.Put(new FileProvider(phone.PcFile(name, 7, 8)), null, null).WaitDone());
            return video;
        }

        /// <summary>Runs the test on the phone's Videos page, shown in a window.</summary>
        private static void OnPage(MediaPhone phone, System.Action<VideoPage> test)
        {
            MediaPhone.Sta(() =>
            {
                using (Form form = new Form())
                {
                    VideoMainPage main = new VideoMainPage(phone.Device, null) { Dock = DockStyle.Fill };
                    form.Controls.Add(main);
                    form.Show();
                    VideoPage page = (VideoPage)new VideoResNode(main, "Videos", string.Empty, MediaCategoryType.Video).ResPage;
                    page.Device = phone.Device;
                    test(page);
                }
            });
        }
    }
}
