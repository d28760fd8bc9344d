using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DORLAVIO.Localization;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Writes threads' messages to one file as text, XML or CSV while showing the progress. The
    /// CSV is the one ImpSmsForm reads back: a header row, then Number, Name, Time, Type, Read,
    /// Content per message, every field quoted.
    /// </summary>
    public class ExpSmsForm : ProgressForm
    {
        private List<ISmsThread> threads;
        private string fileName;
        private ExportSMSType smsType;

        public ExpSmsForm(IMobileDevice device, List<ISmsThread> threads, string fileName, ExportSMSType smsType)
            : base(device)
        {
            this.threads = threads;
            this.fileName = fileName;
            this.smsType = smsType;
            this.Text = ML.GetText("INF_Export", "Export");
            this.lblTitle.Text = ML.GetText("INF_Exporting", "Exporting...");
        }

        public static DialogResult ShowExp(IWin32Window owner, IMobileDevice device, List<ISmsThread> threads, string fileName, ExportSMSType smsType)
        {
            using (ExpSmsForm form = new ExpSmsForm(device, threads, fileName, smsType))
            {
                return form.ShowDialog(owner);
            }
        }

        protected override void Execute(object state)
        {
            AsyncTask task = AsyncTask.NewTask("SmsExport", this.Export, this.OnExported, null);
            task.ProgressChanged += this.task_ProgressChanged;
            this.runningTask = task;
            task.Start();
        }

        private bool Export(AsyncTask task)
        {
            using (StreamWriter writer = new StreamWriter(this.fileName, false, new UTF8Encoding(true)))
            {
                XmlWriter xml = null;
                if (this.smsType == ExportSMSType.XML)
                {
                    xml = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true });
                    xml.WriteStartElement("Messages");
                }
                else if (this.smsType == ExportSMSType.CSV)
                {
                    writer.WriteLine("Number,Name,Time,Type,Read,Content");
                }
                for (int i = 0; i < this.threads.Count; i++)
                {
                    if (task.IsCancelled)
                    {
                        return false;
                    }
                    ISmsThread thread = this.threads[i];
                    if (thread.Items.SyncState != SyncState.Loaded && !thread.Items.Load(null, null).WaitDone())
                    {
                        continue;
                    }
                    this.WriteThread(thread, writer, xml);
                    RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
                    task.OnProgress((i + 1) * 100 / this.threads.Count);
                }
                if (xml != null)
                {
                    xml.WriteEndElement();
                    xml.Close();
                }
            }
            return true;
        }

        private void WriteThread(ISmsThread thread, StreamWriter writer, XmlWriter xml)
        {
            if (xml != null)
            {
                xml.WriteStartElement("Thread");
                xml.WriteAttributeString("Numbers", string.Join(";", thread.Numbers));
            }
            else if (this.smsType == ExportSMSType.TXT)
            {
                writer.WriteLine(string.Join("; ", thread.Numbers));
            }
            foreach (ISmsItem sms in thread.Items)
            {
                string name = GetName(thread, sms.Number);
                string time = sms.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                string type = sms.SendState == SmsSendState.Received ? "Received" : "Sent";
                switch (this.smsType)
                {
                    case ExportSMSType.XML:
                        xml.WriteStartElement("Message");
                        xml.WriteAttributeString("Number", sms.Number);
                        xml.WriteAttributeString("Name", name);
                        xml.WriteAttributeString("Time", time);
                        xml.WriteAttributeString("Type", type);
                        xml.WriteAttributeString("Read", sms.Read ? "1" : "0");
                        xml.WriteString(sms.Body);
                        xml.WriteEndElement();
                        break;
                    case ExportSMSType.CSV:
                        writer.WriteLine(string.Join(",", new string[] { Quote(sms.Number), Quote(name), Quote(time), Quote(type), Quote(sms.Read ? "1" : "0"), Quote(sms.Body) }));
                        break;
                    default:
                        writer.WriteLine(string.Format("[{0}] {1} {2}: {3}", time, type, string.IsNullOrEmpty(name) ? sms.Number : name, sms.Body));
                        break;
                }
            }
            if (xml != null)
            {
                xml.WriteEndElement();
            }
            else if (this.smsType == ExportSMSType.TXT)
            {
                writer.WriteLine();
            }
        }

        private static string GetName(ISmsThread thread, string number)
        {
            foreach (SmsContactName name in thread.Names)
            {
                if (name.Number == number)
                {
                    return name.ContactName ?? string.Empty;
                }
            }
            return string.Empty;
        }

        private static string Quote(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() => this.UpdateProgress(e.ProgressPercentage, 100, true)));
        }

        private void OnExported(object sender, SyncCompletedEventArgs e)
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
