using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Syromex.Multimedia;
using TunesGo.ToolBox.RingtoneMaker;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("DeviceManager")]
    public class RingtoneMakerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "t006-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private static double Length(string file)
        {
            using (MediaPlayer player = new MediaPlayer())
            {
                Assert.True(player.OpenFile(file, DEC_MODEL.DEC_MODEL_AUTO));
                return player.AudioInfo.Length;
            }
        }

        [Fact]
        public void APartOfASongIsSavedToThePCAndToThePhone()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Phone")[0];
            string song = Path.Combine(root, "song.mp3");
            using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i sine=frequency=440:duration=10 \"" + song + "\"") { UseShellExecute = false }))
            {
                ffmpeg.WaitForExit();
            }

            string ringtone = Path.Combine(root, "song_Ringtone.m4r");
            using (MakerProgressForm form = new MakerProgressForm(song, 2, 3, true, ringtone))
            {
                Assert.True(form.MakeRingtone(null).WaitDone());
            }
            Assert.InRange(Length(ringtone), 2.8, 3.2);

            bool uploaded = false;
            using (MakerProgressForm form = new MakerProgressForm(song, 1, 4, false, phone, "Tone", (sender, e) => uploaded = true))
            {
                Assert.True(form.MakeRingtone(null).WaitDone());
            }
            Assert.True(uploaded);
            IAudio tone = ToolboxPhones.Load<IAudio>(phone.MusicManager, phone.MusicManager.Musics).Single();
            Assert.Equal("Tone.mp3", tone.FileName);
            Assert.Equal(MediaCategoryType.Ringtone, tone.Category);
            string copy = Path.Combine(root, "tone.mp3");
            Assert.True(tone.Read(copy, null).WaitDone());
            Assert.InRange(Length(copy), 3.8, 4.2);
        }
    }
}
