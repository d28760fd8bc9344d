using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DORLAVIO.Localization;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Adds the messages of a CSV file (as ExpSmsForm writes it) to the phone, each to the thread
    /// of its number, while showing the progress. Unregistered, SMSPage.MaxImportCount caps them.
    /// </summary>
    public class ImpSmsForm : ProgressForm
    {
        /// <summary>Number, Name, Time, Type, Read, Content.</summary>
        public const int NeededFieldCount = 6;

        private string fileName;

        public ImpSmsForm(IMobileDevice device, string fileName)
            : base(device)
        {
            this.fileName = fileName;
            this.Text = ML.GetText("INF_Import", "Import");
            this.lblTitle.Text = ML.GetText("INF_Importing", "Importing...");
        }

        public static DialogResult ShowImp(IWin32Window owner, IMobileDevice device, string fileName)
        {
            using (ImpSmsForm form = new ImpSmsForm(device, fileName))
            {
                return form.ShowDialog(owner);
            }
        }

        protected override void Execute(object state)
        {
            AsyncTask task = AsyncTask.NewTask("SmsImport", this.Import, this.OnImported, null);
            task.ProgressChanged += this.task_ProgressChanged;
            this.runningTask = task;
            task.Start();
        }

        private bool Import(AsyncTask task)
        {
            List<string[]> rows = ReadCsv(this.fileName).FindAll(r => r.Length >= NeededFieldCount && r[0] != "Number");
            if (SMSPage.MaxImportCount > 0 && rows.Count > SMSPage.MaxImportCount)
            {
                rows.RemoveRange(SMSPage.MaxImportCount, rows.Count - SMSPage.MaxImportCount);
            }
            ISmsThreadList threads = this.device.SmsManager.Threads;
            if (threads.SyncState != SyncState.Loaded)
            {
                threads.Load(null, null).WaitDone();
            }
            for (int i = 0; i < rows.Count; i++)
            {
                if (task.IsCancelled)
                {
                    threads.RejectChanges();
                    return false;
                }
                string[] row = rows[i];
                DateTime time;
                if (!DateTime.TryParseExact(row[2], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    time = DateTime.Now;
                }
                ISmsThread thread = threads.Add(0, new string[] { row[0] }, time);
                ISmsItem sms = thread.Items.Add(SmsType.Sms, row[0], row[5]);
                sms.SendState = row[3] == "Received" ? SmsSendState.Received : SmsSendState.Sent;
                sms.Read = row[4] != "0";
                sms.Time = time;
                task.OnProgress((i + 1) * 90 / rows.Count);
            }
            bool success = task.ExecuteTask(threads.Save(null, null, null), 0.1);
            if (success)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), rows.Count);
            }
            return success;
        }

        /// <summary>The rows of a CSV file; quoted fields may hold commas, quotes ("") and line breaks.</summary>
        private static List<string[]> ReadCsv(string fileName)
        {
            List<string[]> rows = new List<string[]>();
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            string text = File.ReadAllText(fileName, Encoding.UTF8);
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    fields.Add(field.ToString());
                    field.Length = 0;
                    rows.Add(fields.ToArray());
                    fields.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || fields.Count > 0)
            {
                fields.Add(field.ToString());
                rows.Add(fields.ToArray());
            }
            return rows;
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() => this.UpdateProgress(e.ProgressPercentage, 100, true)));
        }

        private void OnImported(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.quitAskCancel = false;
                this.DialogResult = e.Result == SyncResult.Success ? DialogResult.OK : DialogResult.Cancel;
                this.Close();
            }));
        }
    }
}
