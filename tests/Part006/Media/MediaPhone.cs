using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo;
using TunesGo.DeviceRes.Music;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Media
{
    /// <summary>
    /// A stand-in Android phone (or a new iPhone, as the program finds it) in a temp folder, shown by
    /// the program as its current phone (the media pages read it there), with a folder for the PC
    /// side of the jobs.
    /// </summary>
    internal sealed class MediaPhone : IDisposable
    {
        internal static readonly FieldInfo CurrentDevice = typeof(MainForm).GetField("currentDevice", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string dir = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"));

        public MediaPhone(bool iPhone = false)
        {
            // The trial counters of this run live in the temp folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(dir, "data"));
            string folder = Directory.CreateDirectory(Path.Combine(dir, "phone")).FullName;
            Pc = Directory.CreateDirectory(Path.Combine(dir, "pc")).FullName;
            if (iPhone)
            {
                Environment.SetEnvironmentVariable(StandInPhones.SettingName, "ios=" + folder);
                Device = StandInPhones.GetDevices().Single();
                Environment.SetEnvironmentVariable(StandInPhones.SettingName, null);
            }
            else
            {
                RecordFile.WriteOne(Path.Combine(folder, ArchiveDevice.DeviceInfoFileName), new DeviceInfoRecord { DisplayName = "Phone", OSPlatform = MobilePlatformID.Android, Capacity = 1L << 30 });
                Device = new AndroidDevice(folder);
            }
            Assert.True(Device.Connection.BeginConnect().WaitDone());
            foreach (IMobileReadSync manager in new IMobileReadSync[] { Device.MusicManager, Device.PhotoManager, Device.VideoManager })
            {
                Assert.True(manager.Load(null, null).WaitDone());
            }
            CurrentDevice.SetValue(null, Device);
        }

        public IMobileDevice Device { get; private set; }

        /// <summary>The PC's folder.</summary>
        public string Pc { get; private set; }

        /// <summary>A file of the PC folder with the given bytes.</summary>
        public string PcFile(string name, params byte[] content)
        {
            string file = Path.Combine(Pc, name);
            File.WriteAllBytes(file, content);
            return file;
        }

        public IAudio AddSong(string title, string artist, params byte[] content)
        {
            IAudio song = Device.MusicManager.Musics.Add(title + ".mp3");
            song.Title = title;
            song.Artist = artist;
            Assert.True(song.Put(new FileProvider(PcFile(title + ".mp3", content)), null, null).WaitDone());
            return song;
        }

        /// <summary>Shows the phone's Music page on the form; gives its song page once it lists the songs.</summary>
        public MusicPage ShowSongs(Form form, int count)
        {
            MusicMainPage main = new MusicMainPage(Device, null) { Dock = DockStyle.Fill };
            form.Controls.Add(main);
            form.Show();
            main.LoadData();
            GCustomTreeView tree = main.Controls.OfType<GCustomTreeView>().Single();
            Assert.True(Pump(() => tree.Nodes.Count > 0));
            MusicPage page = (MusicPage)((MusicResNode)tree.Nodes[0]).ResPage;
            Assert.True(Pump(() => page.Items.Count == count));
            return page;
        }

        public void Dispose()
        {
            CurrentDevice.SetValue(null, null);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Device.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>Goes on with the trial (its form's OK) each time its form asks, until the timer is stopped.</summary>
        public static System.Windows.Forms.Timer ContinueTrial()
        {
            System.Windows.Forms.Timer goOn = new System.Windows.Forms.Timer { Interval = 200 };
            goOn.Tick += delegate
            {
                Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is RegisterForm);
                if (open != null)
                    open.DialogResult = DialogResult.OK;
            };
            goOn.Start();
            return goOn;
        }

        /// <summary>Runs the action on a UI thread of its own.</summary>
        public static void Sta(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("on the UI thread", error);
        }

        /// <summary>Handles the UI's messages until the task has succeeded (its end runs on the UI thread too).</summary>
        public static bool Done(IAsyncTask task)
        {
            return Pump(() => task.WaitDone(0));
        }

        /// <summary>Handles the UI's messages until the condition holds (30 s at most).</summary>
        public static bool Pump(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
