using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using Syromex.Multimedia;
using TunesGo.ToolBox.RingtoneMaker;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Tests.Part006.AppsFiles;
using ZALRELIN.Tests.Part006.Media;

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

        // Save to Pc, Cancel, "Are you sure to cancel?" held until the ringtone is made and its message answered, then No: the dialog closes.
        [Fact]
        public void NoAfterTheRingtoneWasMadeMeanwhileClosesTheProgress()
        {
            string song = Path.Combine(Directory.CreateDirectory(root).FullName, "song.mp3");
            using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i sine=frequency=440:duration=60 \"" + song + "\"") { UseShellExecute = false }))
            {
                ffmpeg.WaitForExit();
            }
            MediaPhone.Sta(() =>
            {
                using (PageHost host = new PageHost())
                using (MakerProgressForm form = new MakerProgressForm(song, 0, 60, false, Path.Combine(root, "tone.m4r")))
                using (Timer stop = new Timer { Interval = 20000, Enabled = true })
                {
                    Form question = null;
                    bool told = false, held = false;
                    host.Answer(f =>
                    {
                        if (f.GetType() != typeof(Form))
                            return false;
                        question = question ?? f;
                        return f == question ? told : (told = true); // the question waits until the saved message was answered
                    }, DialogResult.No);
                    form.Shown += delegate { form.BeginInvoke(new MethodInvoker(() => PageHost.Get<GButton>(form, "btnCancel").PerformClick())); };
                    stop.Tick += delegate { held = true; form.Hide(); }; // a dialog left open ends ShowDialog
                    form.ShowDialog();
                    Assert.True(told);
                    Assert.False(held);
                }
            });
        }

        // Load from PC, then Load from Device with the phone's song list cancelled: the song to save stays the PC file,
        // so Save to Device names the ringtone after it (it reads the phone song's title only for a song picked there).
        [Fact]
        public void ACancelledPickOfAPhoneSongKeepsThePCFileToSave()
        {
            IMobileDevice phone = ToolboxPhones.Phones(root, "Phone")[0];
            string song = Path.Combine(root, "song.mp3");
            using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i sine=frequency=440:duration=5 \"" + song + "\"") { UseShellExecute = false }))
            {
                ffmpeg.WaitForExit();
            }
            TunesGo.TGConfig.AppConfig.WorkingDirectory.RingtoneSelectDirectory = root; // the PC file dialog opens Open only in a folder that exists
            MediaPhone.Sta(() =>
            {
                MediaPhone.CurrentDevice.SetValue(null, phone);
                using (RingtoneMakerForm form = new RingtoneMakerForm())
                using (Timer answer = new Timer { Interval = 50, Enabled = true })
                {
                    answer.Tick += delegate
                    {
                        foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        {
                            FileDialog files = open.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(open) as FileDialog;
                            if (files != null)
                            {
                                PageHost.Get<ComboBox>(files, "fileNameComboBox").Text = song;
                                PageHost.Get<Button>(files, "openSaveButton").PerformClick();
                            }
                            else if (open is SelectAudioForm)
                            {
                                open.DialogResult = DialogResult.Cancel;
                            }
                        }
                    };
                    form.Show();
                    PageHost.Call(form, "btnLoadPC_Click", null, EventArgs.Empty);
                    Assert.True(PageHost.Pump(() => PageHost.Get<GButton>(form, "btnSave2Dev").Enabled));
                    PageHost.Call(form, "btnLoadDevice_Click", null, EventArgs.Empty);
                    Assert.True(PageHost.Get<bool>(form, "isFromPC"));
                }
                MediaPhone.CurrentDevice.SetValue(null, null);
            });
        }
    }
}
