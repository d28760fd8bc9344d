using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Backup.Archive;

namespace ZALRELIN.Tests.Part006.AppsFiles
{
    /// <summary>
    /// A phone kept in a temp folder and a window that shows one page of it; the window's messages
    /// are pumped while a test waits, and dialogs of the given kind are answered.
    /// </summary>
    internal sealed class PageHost : IDisposable
    {
        private readonly GHostForm form = new GHostForm();
        private readonly System.Windows.Forms.Timer answerTimer = new System.Windows.Forms.Timer { Interval = 50 };
        private Func<Form, bool> answerWhen;
        private DialogResult answer;

        public PageHost()
        {
            this.Root = Path.Combine(Path.GetTempPath(), "a006-" + Guid.NewGuid().ToString("N"));
            string folder = Directory.CreateDirectory(Path.Combine(this.Root, "phone")).FullName;
            RecordFile.WriteOne(Path.Combine(folder, ArchiveDevice.DeviceInfoFileName), new DeviceInfoRecord { DisplayName = "Phone A", OSPlatform = MobilePlatformID.Android, OSVersion = "10", SerialNumber = "A006", Capacity = 16L << 30 });
            this.Phone = new AndroidDevice(folder);
            Directory.CreateDirectory(this.Phone.GetLocalPath(AndroidDevice.SdcardRoot));
            this.answerTimer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open.Modal && this.answerWhen != null && this.answerWhen(open))
                    {
                        // A MsgBox counts only a click on its button.
                        Button button = open.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == this.answer);
                        if (button != null)
                        {
                            button.PerformClick();
                        }
                        else
                        {
                            open.DialogResult = this.answer;
                        }
                    }
                }
            };
            this.answerTimer.Start();
        }

        /// <summary>The temp folder, with the phone's folder in it; PC files go here too.</summary>
        public string Root { get; private set; }

        /// <summary>A stand-in Android phone; its storage is /sdcard.</summary>
        public AndroidDevice Phone { get; private set; }

        /// <summary>Shows the page in the window, at the program's page size.</summary>
        public T Show<T>(T page) where T : GControl
        {
            this.form.ClientSize = new System.Drawing.Size(1131, 662);
            page.Dock = DockStyle.Fill;
            this.form.GControls.Add(page);
            this.form.Show();
            Assert.True(Pump(() => page.IsHandleCreated));
            return page;
        }

        /// <summary>Modal dialogs for which when holds are closed with the answer (a MsgBox is a plain Form).</summary>
        public void Answer(Func<Form, bool> when, DialogResult result)
        {
            this.answerWhen = when;
            this.answer = result;
        }

        /// <summary>Runs the window's messages until done holds; false after 20 seconds.</summary>
        public static bool Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > 20000)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
            return true;
        }

        /// <summary>Waits for the task, pumping the window meanwhile.</summary>
        public static void Wait(IAsyncTask task)
        {
            Assert.True(Pump(() => task.IsCompleted));
        }

        /// <summary>A file on the PC side with the given text.</summary>
        public string PcFile(string name, string text)
        {
            string file = Path.Combine(this.Root, "pc", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)Member(owner.GetType(), field, f => f.GetValue(owner));
        }

        public static object Call(object owner, string method, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo info in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (info.Name == method && info.GetParameters().Length == args.Length)
                    {
                        return info.Invoke(owner, args);
                    }
                }
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        private static object Member(Type type, string name, Func<FieldInfo, object> read)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return read(field);
                }
            }
            throw new MissingFieldException(name);
        }

        public void Dispose()
        {
            this.answerTimer.Dispose();
            this.form.Dispose();
            if (Directory.Exists(this.Root))
            {
                Directory.Delete(this.Root, true);
            }
        }
    }
}
