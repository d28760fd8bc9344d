using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006
{
    // The program's runs share the process's environment and the phones' DeviceManager: one at a time.
    [Collection("DeviceManager")]
    public class ShellTests
    {
        [Fact]
        public void StartWithoutPhoneOpensWelcomePageUnregistered()
        {
            using (ProgramRun run = new ProgramRun())
            {
                ProgramRun.Assert(() => run.Probe.Has(null, "WelcomePage"), "the welcome page shows");
                Assert.True(run.Probe.Has(null, "btnBuyNow") && run.Probe.Has(null, "btnRegister"), "buy and register show");
                Assert.Contains("Device not detected!", run.Probe.Texts(null));
                Assert.Contains("Program.Start Product=TunesGo", File.ReadAllText(run.Probe.LogFile()));
            }
        }

        [Fact]
        public void StandInPhoneConnectsToMyDevicePage()
        {
            using (ProgramRun run = new ProgramRun("ios=Alice"))
            {
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceInfoPage"), "the My Device page shows");
                // Storage shows as used/total.
                ProgramRun.Assert(() => run.Probe.Texts(null, "DeviceInfoPage").Any(t => t.Contains("/16.00GB")), "the storage shows");
                Assert.Contains("Alice", run.Probe.Texts(null, "DeviceInfoPage"));
                // Its model is among the details the page opens.
                run.Probe.Click(null, "Details");
                ProgramRun.Assert(() => run.Probe.IsOpen("DeviceDetailForm"), "the details open");
                Assert.Contains("Stand-in iPhone", run.Probe.Texts("DeviceDetailForm"));
            }
        }

        [Fact]
        public void AStorageLoadThatFailsLetsTheNextLookLoadAgain()
        {
            using (AppsFiles.PageHost host = new AppsFiles.PageHost())
            {
                TunesGo.DeviceInfo.StorageControl bar = host.Show(new TunesGo.DeviceInfo.StorageControl());
                DORLAVIO.Ctrls.GLabel label = new DORLAVIO.Ctrls.GLabel();
                // A load was started and ends failed, as when the phone is pulled out during it.
                typeof(TunesGo.DeviceInfo.StorageControl).GetField("loading", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bar, true);
                AppsFiles.PageHost.Call(bar, "LoadStorageCompletedHandler", null, new SyncCompletedEventArgs(null, SyncResult.Failed, -1, "unplugged"));
                bar.LoadStorageInfo(host.Phone, label);
                Assert.True(AppsFiles.PageHost.Pump(() => label.Text.EndsWith("/16.00GB")), label.Text);
            }
        }

        [Fact]
        public void MyDeviceShowsThePhonesScreenInsideItsPicture()
        {
            using (ProgramRun run = new ProgramRun("android=Alice"))
            {
                ProgramRun.Assert(() => run.Probe.Has(null, "imgScreen"), "the phone's screen shows");
                Rectangle phone = run.Probe.Bounds(null, "imgPhone"), screen = run.Probe.Bounds(null, "imgScreen");
                // Most of the phone picture is its screen.
                Assert.True(phone.Contains(screen) && screen.Width > phone.Width / 2 && screen.Height > phone.Height / 2, screen + " lies inside " + phone);
            }
        }

        [Fact]
        public void PhoneFolderRemovedOrMadeWhileRunningUnplugsOrPlugsThePhone()
        {
            using (ProgramRun run = new ProgramRun("android=Alice", "android=Bob"))
            {
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceInfoPage") && run.Probe.Has(null, "btnChangeDevice"), "the My Device page shows");
                // The phone shown, pulled out and plugged back in, shows its own page again when picked.
                string pulled = run.Probe.CurrentDevice();
                string folder = Path.Combine(run.Home, "phones", pulled);
                Directory.Move(folder, folder + "-out");
                ProgramRun.Assert(() => !run.Probe.Has(null, "btnChangeDevice"), "the phone is pulled out");
                Directory.Move(folder + "-out", folder);
                ProgramRun.Assert(() => run.Probe.Has(null, "btnChangeDevice"), "the phone is plugged back in");
                run.Probe.Click(null, "btnChangeDevice");
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceTootips"), "the phones' list shows");
                run.Probe.Click(null, pulled);
                ProgramRun.Assert(() => run.Probe.Texts(null, "DeviceInfoPage").Contains(pulled), "its My Device page shows");
                Directory.Delete(Path.Combine(run.Home, "phones", "Alice"), true);
                Directory.Delete(Path.Combine(run.Home, "phones", "Bob"), true);
                ProgramRun.Assert(() => run.Probe.Has(null, "WelcomePage"), "the welcome page shows again");
                Directory.CreateDirectory(folder);
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceInfoPage"), "the phone connects again");
            }
        }

        [Fact]
        public void SecondRunReturnsAtOnce()
        {
            using (ProgramRun run = new ProgramRun())
            {
                ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(TunesGo.MainForm).Assembly.Location + "\"") { UseShellExecute = false };
                using (Process second = Process.Start(start))
                {
                    bool returned = second.WaitForExit(20000);
                    if (!returned)
                        second.Kill();
                    Assert.True(returned, "the second run returns");
                    Assert.Equal(0, second.ExitCode);
                }
                // It left before starting its log.
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(run.Probe.LogFile()), "TunesGo.log")));
                Assert.True(run.Probe.Shown());
            }
        }

        [Fact]
        public void ChangeDeviceSwitchesBetweenThreePhones()
        {
            using (ProgramRun run = new ProgramRun("android=Alice", "android=Bob", "ios=Carol"))
            {
                ProgramRun.Assert(() => run.Probe.CurrentDevice() != null && run.Probe.Has(null, "btnChangeDevice"), "a phone is current, change device shows");
                // The phone's name lies over the button.
                Assert.True(run.Probe.ChildIndex(null, "lbDeviceName") < run.Probe.ChildIndex(null, "btnChangeDevice"));
                // Its storage shows, from the UI thread: a window made on another thread is never painted.
                ProgramRun.Assert(() => run.Probe.Texts(null, "DeviceInfoPage").Any(t => t.Contains("/16.00GB")), "the storage shows");
                Assert.Empty(run.Probe.OffUiThread(null));
                string[] phones = { "Alice", "Bob", "Carol" }, parts = { "lbDeviceName", "labDebiceModal", "imgDeviceIcn", "btnChangeDevice" };
                // The list the phones plugged in at start opened closes by itself; the first opening too, then 20 picks.
                ProgramRun.Assert(() => !run.Probe.Has(null, "DeviceTootips"), "the list closes by itself");
                for (int i = 0; i <= 20; i++)
                {
                    // The phone's name, status line and icon, which lie over the button, open the list as it does.
                    run.Probe.Click(null, parts[i % parts.Length]);
                    ProgramRun.Assert(() => run.Probe.Has(null, "DeviceTootips"), "the phones' list shows from " + parts[i % parts.Length]);
                    if (i == 0)
                    {
                        // Opened again, it stays open 5 s from then, whatever the openings before did.
                        Thread.Sleep(2500);
                        run.Probe.Click(null, parts[0]);
                        Thread.Sleep(4000);
                        Assert.True(run.Probe.Has(null, "DeviceTootips"), "the list stays open");
                        ProgramRun.Assert(() => !run.Probe.Has(null, "DeviceTootips"), "the list closes by itself");
                        continue;
                    }
                    string other = phones[(Array.IndexOf(phones, run.Probe.CurrentDevice()) + 1) % phones.Length];
                    run.Probe.Click(null, other);
                    ProgramRun.Assert(() => run.Probe.CurrentDevice() == other && run.Probe.Texts(null, "DeviceInfoPage").Contains(other), other + " is current, My Device shows it");
                    Assert.False(run.Probe.Has(null, "DeviceTootips"));
                }
            }
        }

        [Fact]
        public void PhoneConnectedByPhoneTransferShowsItsMyDevicePageWhenPicked()
        {
            using (ProgramRun run = new ProgramRun("android=Alice", "ios=Bob"))
            {
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceInfoPage") && run.Probe.Has(null, "btnChangeDevice"), "the My Device page shows");
                string other = run.Probe.CurrentDevice() == "Alice" ? "Bob" : "Alice";
                run.Probe.Click(null, "btnTools");
                ProgramRun.Assert(() => run.Probe.Has(null, "phoneTransfer"), "the toolbox shows");
                run.Probe.Click(null, "phoneTransfer");
                ProgramRun.Assert(() => run.Probe.IsOpen("PhoneTransferForm"), "Phone Transfer opens");
                // Picked as the destination, the other phone connects through the page's own connect form, which returns when it is done.
                run.Probe.SetText("PhoneTransferForm", "cmbDestDevice", other);
                run.Probe.CloseForm("PhoneTransferForm");
                run.Probe.Click(null, "btnChangeDevice");
                ProgramRun.Assert(() => run.Probe.Has(null, "DeviceTootips"), "the phones' list shows");
                run.Probe.Click(null, other);
                ProgramRun.Assert(() => run.Probe.CurrentDevice() == other && run.Probe.Texts(null, "DeviceInfoPage").Contains(other), "its My Device page shows");
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Probe.ClickMenu("tsAbout");
                ProgramRun.Assert(() => run.Probe.IsOpen("AboutForm"), "About opens");
                string[] texts = run.Probe.Texts("AboutForm");
                Assert.Contains("Version: 9.9.6", texts);
                Assert.Contains("To learn more please visit:", texts);
                run.Probe.CloseForm("AboutForm");
            }
        }

        [Fact]
        public void AnAutomaticUpdateCheckRunsWhenNoCheckIsStoredYet()
        {
            using (ProgramRun run = new ProgramRun())
            {
                Assert.NotNull(run.Probe.AutoUpdateCheck());
            }
        }

        [Fact]
        public void PreferencesShowItsSettingsInEnglish()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // No menu item is wired to it: its handler opens it.
                run.Probe.Handle("tsPreferences_Click");
                ProgramRun.Assert(() => run.Probe.IsOpen("PreferencesForm"), "Preferences opens");
                string[] texts = run.Probe.Texts("PreferencesForm");
                Assert.Contains("Settings", texts);
                Assert.Contains("Language", texts);
                Assert.Contains("Check for Update Automatically", texts);
                Assert.Contains("OK", texts);
                run.Probe.CloseForm("PreferencesForm");
            }
        }

        // Default puts back every default, English among them, also with the one language the program lists.
        [Fact]
        public void PreferencesDefaultPutsBackTheDefaultsWithTheOneLanguageListed()
        {
            string customization = Path.GetTempFileName();
            File.WriteAllText(customization, "<Customization><SupportLanguage>ENG,FRA,DEU</SupportLanguage></Customization>");
            Syromex.CBS.CustomizeClient.Init(customization, "ENG");
            try
            {
                using (TunesGo.PreferencesForm form = new TunesGo.PreferencesForm())
                {
                    form.Show();
                    Func<string, Control> control = name => (Control)typeof(TunesGo.PreferencesForm).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                    control("txtMusicPath").Text = "/Songs";
                    typeof(TunesGo.PreferencesForm).GetMethod("btnDefault_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                    Assert.Equal("/Music", control("txtMusicPath").Text);
                    Assert.Equal("English", control("cbLanguage").GetType().GetProperty("SelectedItem").GetValue(control("cbLanguage")).ToString());
                }
            }
            finally
            {
                // The test domain's program has no customization: none again.
                File.Delete(customization);
                Syromex.CBS.CustomizeClient.Init(customization, null);
            }
        }

        [Fact]
        public void FeedbackNeedsAnEmailAndReachesTheSupportOutbox()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Probe.ClickMenu("tsfeedback");
                ProgramRun.Assert(() => run.Probe.IsOpen("FeedBackForm"), "Feedback opens");
                run.Probe.SetText("FeedBackForm", "txtContent", "The music list is empty.");
                run.Probe.SetChecked("FeedBackForm", "chkLogSend", false);
                run.Probe.Click("FeedBackForm", "btnSend");
                Thread.Sleep(500);
                // Refused: the edit page stays.
                Assert.True(run.Probe.Has("FeedBackForm", "txtEmail"));
                run.Probe.SetText("FeedBackForm", "txtEmail", "user@example.com");
                run.Probe.Click("FeedBackForm", "btnSend");
                ProgramRun.Assert(() => run.Probe.Has("FeedBackForm", "succeedPage"), "the report is sent");
                string outbox = Path.Combine(run.Home, "config", "Support", "Outbox");
                string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.txt").Single());
                Assert.Contains("Subject: user@example.com", mail);
                Assert.Contains("The music list is empty.", mail);
            }
        }

        [Fact]
        public void BuyAndRegisterAreRefused()
        {
            using (ProgramRun run = new ProgramRun("android=Alice"))
            {
                ProgramRun.Assert(() => run.Probe.CurrentDevice() == "Alice", "the phone is current");
                run.Probe.Click(null, "btnBuyNow");
                ProgramRun.Assert(() => File.ReadAllText(run.Probe.LogFile()).Contains("nothing bought"), "the store refuses");
                run.Probe.Click(null, "btnRegister");
                ProgramRun.Assert(() => File.ReadAllText(run.Probe.LogFile()).Contains("WAF.ShowLoginForm"), "sign-in is refused");
                Assert.False(run.Probe.Registered());
                Assert.True(run.Probe.Has(null, "btnBuyNow") && run.Probe.Has(null, "btnRegister"), "still unregistered");
            }
        }

        [Fact]
        public void TrialLetsMediaRunTenTimesThenShowsTheBuyForm()
        {
            string home = Path.Combine(Path.GetTempPath(), "tg-" + Guid.NewGuid().ToString("N"));
            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            bool[] allowed = new bool[11];
            string buyForm = null;
            try
            {
                Sta(() =>
                {
                    // Closes the buy form the gate opens once the counter is used up.
                    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
                    closer.Tick += (s, e) =>
                    {
                        Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is RegisterForm);
                        if (open != null)
                        {
                            buyForm = open.GetType().Name;
                            open.Close();
                        }
                    };
                    closer.Start();
                    Assert.True(RegisterHelper.Init());
                    for (int i = 0; i < allowed.Length; i++)
                    {
                        allowed[i] = RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), null, "Music");
                        if (allowed[i])
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
                    }
                    closer.Stop();
                });
                Assert.All(allowed.Take(10), a => Assert.True(a));
                Assert.False(allowed[10]);
                Assert.Equal("RegisterForm", buyForm);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
                Directory.Delete(home, true);
            }
        }

        private static void Sta(Action action)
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
    }
}
