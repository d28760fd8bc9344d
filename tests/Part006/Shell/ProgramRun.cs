using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TunesGo;

namespace ZALRELIN.Tests.Part006
{
    /// <summary>
    /// Runs the program from its start (TunesGo.exe's Main) in an AppDomain of its own, as a fresh
    /// process would, with its per-user folders in a temp folder and the stand-in phones of
    /// ZALRELIN_PHONES; the test looks at its windows through a Probe living in that domain.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "tg-" + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain;
        private readonly Thread main;
        private readonly string configHome, dataHome;
        public readonly Probe Probe;

        /// <summary>phones: "ios=Name" or "android=Name", a stand-in phone of that name in a folder of its own.</summary>
        public ProgramRun(params string[] phones)
        {
            phones = phones.Select(p => p.Substring(0, p.IndexOf('=') + 1) + Directory.CreateDirectory(Path.Combine(Home, "phones", p.Substring(p.IndexOf('=') + 1))).FullName).ToArray();
            configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "data"));
            Environment.SetEnvironmentVariable("ZALRELIN_PHONES", string.Join(Path.PathSeparator.ToString(), phones));
            domain = AppDomain.CreateDomain("TunesGo", null, AppDomain.CurrentDomain.SetupInformation);
            string exe = typeof(MainForm).Assembly.Location;
            main = new Thread(() => domain.ExecuteAssembly(exe));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            Probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
            try
            {
                Assert(() => Probe.Shown(), "the main window opens");
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>Waits up to 30 s for the condition.</summary>
        public static void Assert(Func<bool> condition, string what)
        {
            for (int i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            Xunit.Assert.True(condition(), what);
        }

        public void Dispose()
        {
            Probe.Close();
            main.Join(30000);
            // The domain stays loaded: under Mono, code JIT-compiled in a later domain crashes after an unload.
            Environment.SetEnvironmentVariable("ZALRELIN_PHONES", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Looks at and works the running program's windows, on their UI thread. A form is named by
    /// its type's name; null is the main window.
    /// </summary>
    public class Probe : MarshalByRefObject
    {
        public bool Shown()
        {
            MainForm form = Program.MainForm;
            return form != null && form.IsHandleCreated && On(() => form.Visible);
        }

        public bool IsOpen(string form)
        {
            return On(() => Form(form) != null);
        }

        /// <summary>The form's title and the texts of its visible controls (under those of the type, when given).</summary>
        public string[] Texts(string form, string typeName = null)
        {
            return On(() =>
            {
                Form f = Form(form);
                IEnumerable<Control> under = typeName == null ? Visible(f) : Visible(f).Where(c => c.GetType().Name == typeName).SelectMany(c => new[] { c }.Concat(Visible(c)));
                return new[] { f.Text }.Concat(under.Select(c => c.Text)).Where(t => !string.IsNullOrEmpty(t)).ToArray();
            });
        }

        /// <summary>Whether a control of the name or type is visible on the form.</summary>
        public bool Has(string form, string nameOrType)
        {
            return On(() => Visible(Form(form)).Any(c => c.Name == nameOrType || c.GetType().Name == nameOrType));
        }

        /// <summary>The form's shown controls whose windows are not on its UI thread.</summary>
        public string[] OffUiThread(string form)
        {
            return On(() => Visible(Form(form)).Where(c => c.InvokeRequired).Select(c => c.Name + ":" + c.GetType().Name).ToArray());
        }

        /// <summary>The control's place among its parent's: 0 lies over all the others.</summary>
        public int ChildIndex(string form, string name)
        {
            return On(() => { Control c = Find(form, name); return c.Parent.Controls.GetChildIndex(c); });
        }

        /// <summary>Where the visible control of the name or text lies in its parent.</summary>
        public Rectangle Bounds(string form, string nameOrText)
        {
            return On(() => Find(form, nameOrText).Bounds);
        }

        public void SetText(string form, string name, string text)
        {
            On(() => Find(form, name).Text = text);
        }

        public void SetChecked(string form, string name, bool value)
        {
            On(() => { Control c = Find(form, name); c.GetType().GetProperty("Checked").SetValue(c, value); return true; });
        }

        /// <summary>Clicks the visible control of the name or text, without waiting for what it opens.</summary>
        public void Click(string form, string nameOrText)
        {
            On(() =>
            {
                Control c = Find(form, nameOrText);
                // As a mouse click does: Click, then MouseClick.
                Program.MainForm.BeginInvoke(new MethodInvoker(() =>
                {
                    typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
                    typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                }));
                return true;
            });
        }

        /// <summary>Clicks an item of the main window's menu, without waiting for what it opens.</summary>
        public void ClickMenu(string name)
        {
            On(() =>
            {
                ToolStripItem item = (ToolStripItem)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Program.MainForm);
                Program.MainForm.BeginInvoke(new MethodInvoker(item.PerformClick));
                return true;
            });
        }

        /// <summary>Runs a handler of the main window, as its control would, without waiting for what it opens.</summary>
        public void Handle(string handler)
        {
            On(() =>
            {
                MethodInfo method = typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
                Program.MainForm.BeginInvoke(new MethodInvoker(() => method.Invoke(Program.MainForm, new object[] { Program.MainForm, EventArgs.Empty })));
                return true;
            });
        }

        public void CloseForm(string form)
        {
            On(() => { Form(form).Close(); return true; });
        }

        public string CurrentDevice()
        {
            return On(() => MainForm.CurrentDevice == null ? null : MainForm.CurrentDevice.DeviceInfo.DisplayName);
        }

        public bool Registered()
        {
            return DORLAVIO.Reg.WSProductReg.Registered;
        }

        /// <summary>Runs an automatic update check (every day, no check stored yet) and gives the last-check time it stores.</summary>
        public string AutoUpdateCheck()
        {
            return On(() =>
            {
                Syromex.LiveUpdate.LiveUpdate.SetUpdatePeriod(1);
                Syromex.LiveUpdate.LiveUpdate.iniConfig.WriteValue("HTTP", "UpdateUrl", "http://localhost/{0}");
                Syromex.LiveUpdate.LiveUpdate.CheckAppUpdate(Program.MainForm, Syromex.LiveUpdate.CheckUpdateMethod.cumAuto, "1", "");
                return Syromex.LiveUpdate.LiveUpdate.iniConfig.ReadValue("System", "LastUpdateTime", null);
            });
        }

        /// <summary>The program's log: logs/&lt;program name&gt;.log in its data folder.</summary>
        public string LogFile()
        {
            return Path.Combine(Path.Combine(TunesGo.TGConfig.MyAppDataPath, "logs"), Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log");
        }

        /// <summary>Closes the open dialogs, then ends the program as its Quit does: Main returns.</summary>
        public void Close()
        {
            MainForm form = Program.MainForm;
            if (form == null || !form.IsHandleCreated)
                return;
            for (int i = 0; i < 50 && On(() => Application.OpenForms.Count) > 1; i++)
            {
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                        open.Close();
                }));
                Thread.Sleep(100);
            }
            form.BeginInvoke(new MethodInvoker(Application.Exit));
        }

        private static Form Form(string name)
        {
            return name == null ? Program.MainForm : Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == name);
        }

        private static Control Find(string form, string nameOrText)
        {
            return Visible(Form(form)).First(c => c.Name == nameOrText || c.Text == nameOrText);
        }

        private static T On<T>(Func<T> f)
        {
            return (T)Program.MainForm.Invoke(f);
        }

        private static IEnumerable<Control> Visible(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if (!c.Visible)
                    continue;
                yield return c;
                foreach (Control d in Visible(c))
                    yield return d;
            }
        }
    }
}
