// Stand-in for adb: a command for a phone is carried out on the folder of the stand-in phone of that
// serial number (the phones plugged in are those StandInPhones lists). It knows the shell commands the
// program sends: rm [-r] [-f] paths, and pm clear <package>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Device.Android
{
    public static class AdbHelper
    {
        // What clearing a provider package's data clears on the phone.
        private static readonly Dictionary<string, Func<AndroidDevice, IMobilePrepareSaveSync[]>> providers =
            new Dictionary<string, Func<AndroidDevice, IMobilePrepareSaveSync[]>>
            {
                { "com.android.providers.telephony", d => new IMobilePrepareSaveSync[] { ((IMobileDevice)d).SmsManager } },
                { "com.android.providers.contacts", d => new IMobilePrepareSaveSync[] { d.ContactManager, d.CallManager } },
                { "com.android.providers.calendar", d => new IMobilePrepareSaveSync[] { d.CalendarManager } },
            };

        /// <summary>Runs the command as a step of the parent task; output is what adb printed.</summary>
        public static void Execute(IAsyncTaskExecution parentTask, string command, string deviceSN, out string output)
        {
            AsyncTask task = Execute(command, deviceSN, null, null);
            if (parentTask != null)
            {
                parentTask.ExecuteTask(task);
            }
            else
            {
                task.WaitDone();
            }
            output = (string)task.Result;
        }

        /// <summary>Starts the command; the task's Result is what adb printed.</summary>
        public static AsyncTask Execute(string command, string deviceSN, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                AndroidDevice device = Find(deviceSN);
                if (device == null)
                {
                    t.Result = string.Format("error: device '{0}' not found", deviceSN);
                    return false;
                }
                string[] args = command.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length < 2 || args[0] != "shell")
                {
                    t.Result = "error: unknown command " + command.Trim();
                    return false;
                }
                StringBuilder output = new StringBuilder();
                bool success = Shell(device, args, output);
                t.Result = output.ToString();
                return success;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        private static AndroidDevice Find(string serial)
        {
            foreach (IMobileDevice device in StandInPhones.GetDevices())
            {
                AndroidDevice android = device as AndroidDevice;
                if (android != null && string.Equals(android.DeviceInfo.PSN, serial, StringComparison.OrdinalIgnoreCase))
                {
                    return android;
                }
            }
            return null;
        }

        private static bool Shell(AndroidDevice device, string[] args, StringBuilder output)
        {
            if (args[1] == "rm")
            {
                bool recursive = false;
                bool success = true;
                for (int i = 2; i < args.Length; i++)
                {
                    if (args[i].StartsWith("-"))
                    {
                        recursive |= args[i].Contains("r");
                        continue;
                    }
                    string path = args[i].StartsWith("/") ? args[i] : "/" + args[i];
                    string local = device.GetLocalPath(path);
                    if (Directory.Exists(local) && recursive)
                    {
                        Directory.Delete(local, true);
                        device.IsChanged = true;
                    }
                    else if (File.Exists(local))
                    {
                        File.Delete(local);
                        device.IsChanged = true;
                    }
                    else
                    {
                        output.AppendLine(string.Format("rm: {0}: {1}", args[i], Directory.Exists(local) ? "is a directory" : "No such file or directory"));
                        success = false;
                    }
                }
                return success;
            }
            if (args[1] == "pm" && args.Length == 4 && args[2] == "clear")
            {
                return ClearPackage(device, args[3], output);
            }
            output.AppendLine(string.Format("/system/bin/sh: {0}: not found", args[1]));
            return false;
        }

        /// <summary>pm clear: a provider's data stores are cleared, an app's private folder emptied.</summary>
        private static bool ClearPackage(AndroidDevice device, string package, StringBuilder output)
        {
            Func<AndroidDevice, IMobilePrepareSaveSync[]> stores;
            if (providers.TryGetValue(package, out stores))
            {
                foreach (IMobilePrepareSaveSync store in stores(device))
                {
                    if (!store.ClearAll(null, null).WaitDone())
                    {
                        output.AppendLine("Failed");
                        return false;
                    }
                }
                output.AppendLine("Success");
                return true;
            }
            IAppItemList apps = ((IMobileDevice)device).AppManager.Applications;
            apps.Load(SyncLoadKind.AutoLoad).WaitDone();
            if (apps.Find(package) == null && !Directory.Exists(device.GetAppDataFolder(package)))
            {
                output.AppendLine("Failed");
                return false;
            }
            device.ClearFolder("/data/data/" + package);
            output.AppendLine("Success");
            return true;
        }
    }
}
