using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.Controls;
using TunesGo.DeviceRes.Information;
using TunesGo.DeviceRes.Information.Contact;
using TunesGo.DeviceRes.Information.SMS;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;

namespace ZALRELIN.Tests.Part006.AppsFiles
{
    [Collection("DeviceManager")]
    public class InformationTests
    {
        /// <summary>Adds messages to the phone: number, body, received or sent.</summary>
        private static void SeedSms(PageHost host, params string[] numberBodyPairs)
        {
            ISmsThreadList threads = host.Phone.SmsManager.Threads;
            Assert.True(threads.Load(null, null).WaitDone());
            for (int i = 0; i < numberBodyPairs.Length; i += 2)
            {
                DateTime time = new DateTime(2024, 5, 1, 10, i, 0);
                ISmsItem sms = threads.Add(0, new[] { numberBodyPairs[i] }, time).Items.Add(SmsType.Sms, numberBodyPairs[i], numberBodyPairs[i + 1]);
                sms.SendState = SmsSendState.Received;
                sms.Time = time;
            }
            Assert.True(threads.Save(null, null, null).WaitDone());
        }

        /// <summary>The messages of the thread with the number, read again from the phone's folder.</summary>
        private static List<ISmsItem> Messages(PageHost host, string number)
        {
            ISmsThreadList threads = host.Phone.SmsManager.Threads;
            Assert.True(threads.Load(SyncLoadKind.ForceLoad, null, null).WaitDone());
            ISmsThread thread = threads.Find(new[] { number });
            if (thread == null)
            {
                return new List<ISmsItem>();
            }
            Assert.True(thread.Items.Load(SyncLoadKind.ForceLoad, null, null).WaitDone());
            return thread.Items.Cast<ISmsItem>().ToList();
        }

        private static SMSPage ShowSmsPage(PageHost host, int threadCount)
        {
            InfoMainPage info = host.Show(new InfoMainPage(host.Phone));
            GPageControl pages = PageHost.Get<GPageControl>(info, "resPages");
            Assert.True(PageHost.Pump(() => pages.ActivePage is SMSPage && ThreadList((SMSPage)pages.ActivePage).Items.Count == threadCount));
            return (SMSPage)pages.ActivePage;
        }

        private static GPhotoView ThreadList(SMSPage page)
        {
            return PageHost.Get<GPhotoView>(page, "smsThreadListView");
        }

        /// <summary>The texts of the thread rows: each its contact's name or number.</summary>
        private static IEnumerable<string> RowTexts(SMSPage page)
        {
            return ThreadList(page).Items.Select(i => i.Text).OrderBy(t => t);
        }

        [Fact]
        public void ListsSmsThreadsByContactOrNumber()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello", "555-0202", "see you");
                // A contact already on the phone, not in the contacts this phone object has loaded.
                IContact ann = ((IMobileDevice)new AndroidDevice(Path.Combine(host.Root, "phone"))).ContactManager.Contacts.Add("Ann", "", "Lee");
                ann.PhoneNumbers.Add("Mobile", "555-0101");
                Assert.True(ann.Save().WaitDone());
                SMSPage page = ShowSmsPage(host, 2);

                Assert.Equal(new[] { "555-0202", "Ann Lee" }, RowTexts(page));
            }
        }

        [Fact]
        public void RefreshReadsTheThreadsAgain()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello");
                SMSPage page = ShowSmsPage(host, 1);
                LoadingControl mask = PageHost.Get<LoadingControl>(PageHost.Get<InfoMainPage>(page, "infoMainPage"), "loadingMask");
                PageHost.Call(page, "btnRefresh_Click", null, EventArgs.Empty);

                Assert.True(PageHost.Pump(() => !mask.Visible && ThreadList(page).Items.Count == 1));
            }
        }

        [Fact]
        public void SentMessagesShowInTheirThreads()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello");
                SMSPage page = ShowSmsPage(host, 1);
                GPhotoItem row = ThreadList(page).Items[0];
                foreach (string number in new[] { "555-0101", "555-0404" })
                {
                    using (SendSmsForm form = new SendSmsForm(host.Phone))
                    {
                        form.Init(host.Phone, null, number, "on my way");
                        PageHost.Call(form, "btnSend_Click", null, EventArgs.Empty);
                    }
                }

                Assert.True(PageHost.Pump(() => ThreadList(page).Items.Count == 2 && row.SubItems[1].Text == "555-0101  on my way"));
                Assert.Equal(new[] { "555-0101", "555-0404" }, RowTexts(page));
                string shown = row.SubItems[2].Text;
                // Refresh reads the threads again from the phone's folder, as a restart does.
                PageHost.Call(page, "btnRefresh_Click", null, EventArgs.Empty);
                Assert.True(PageHost.Pump(() => ThreadList(page).Items.Count == 2 && !ThreadList(page).Items.Contains(row)));
                string sent = Messages(host, "555-0101").Last().Time.ToString("yyyy-MM-dd HH:mm");
                Assert.Equal(new[] { sent, sent }, new[] { shown, ThreadList(page).Items.First(i => i.Text == "555-0101").SubItems[2].Text });
            }
        }

        [Fact]
        public void ExportsAThreadToHtml()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello <there>");
                ISmsThread thread = host.Phone.SmsManager.Threads[0];
                // A message that failed, with a song attached that the phone no longer holds.
                ISmsItem failed = thread.Items.Add(SmsType.Mms, "555-0101", "");
                failed.SendState = SmsSendState.FailedDelivery;
                failed.Attachments.Add("song", "song.mp3", "audio/mpeg", MediaType.Audio);
                Assert.True(host.Phone.SmsManager.Threads.Save(null, null, null).WaitDone());
                string folder = Path.Combine(host.Root, "html", "555-0101");
                string page = Path.Combine(folder, "Messages.html");
                // The dialog stays open with OK once the export ended.
                host.Answer(f => f is ExpHtmlForm && !PageHost.Get<bool>(f, "quitAskCancel"), DialogResult.OK);
                IDictionary folders = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor> { { thread, new SmsExportHtmlFolerInfor(folder, false) } };
                ExpHtmlForm.ExportSmsToHtml(null, host.Phone, (ICollection)folders, Path.GetDirectoryName(folder));

                string html = File.ReadAllText(page);
                Assert.Contains("hello &lt;there&gt;", html);
                Assert.Contains("555-0101", html);
                // Every picture the page shows is in the exported folder: sender pictures, the failed mark, attachments.
                string[] pictures = Regex.Matches(html, "src='([^']*)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                Assert.Contains("style/images/alert-icon.png", pictures);
                Assert.All(pictures, src => Assert.True(File.Exists(Path.Combine(folder, src)), src));
            }
        }

        [Fact]
        public void ExportsAThreadToCsv()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello, \"you\"");
                string file = Path.Combine(host.Root, "sms.csv");
                Assert.Equal(DialogResult.OK, ExpSmsForm.ShowExp(null, host.Phone, host.Phone.SmsManager.Threads.Cast<ISmsThread>().ToList(), file, ExportSMSType.CSV));

                string[] lines = File.ReadAllLines(file);
                Assert.Equal("Number,Name,Time,Type,Read,Content", lines[0]);
                Assert.Equal("\"555-0101\",\"\",\"2024-05-01 10:00:00\",\"Received\",\"0\",\"hello, \"\"you\"\"\"", lines[1]);
            }
        }

        [Fact]
        public void ImportsSmsFromCsv()
        {
            using (PageHost host = new PageHost())
            {
                string file = host.PcFile("sms.csv", "Number,Name,Time,Type,Read,Content\n\"555-0303\",\"\",\"2024-05-02 08:30:00\",\"Sent\",\"1\",\"two\nlines\"\n");
                Assert.Equal(DialogResult.OK, ImpSmsForm.ShowImp(null, host.Phone, file));

                ISmsItem sms = Assert.Single(Messages(host, "555-0303"));
                Assert.Equal("two\nlines", sms.Body);
                Assert.Equal(SmsSendState.Sent, sms.SendState);
                Assert.Equal(new DateTime(2024, 5, 2, 8, 30, 0), sms.Time);
            }
        }

        [Fact]
        public void SendsAnSms()
        {
            using (PageHost host = new PageHost())
            {
                using (SendSmsForm form = new SendSmsForm(host.Phone))
                {
                    form.Init(host.Phone, null, "555-0404", "on my way");
                    PageHost.Call(form, "btnSend_Click", null, EventArgs.Empty);
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                ISmsItem sms = Assert.Single(Messages(host, "555-0404"));
                Assert.Equal("on my way", sms.Body);
                Assert.NotEqual(SmsSendState.Received, sms.SendState);
            }
        }

        [Fact]
        public void DeletesAThread()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello", "555-0202", "see you");
                SMSPage page = ShowSmsPage(host, 2);
                GPhotoItem row = ThreadList(page).Items.First(i => ((SMSThreadListItem)i).Thread.Numbers[0] == "555-0101");
                row.Selected = true;
                host.Answer(f => f.GetType() == typeof(Form), DialogResult.Yes);
                PageHost.Call(page, "DeleteConversationSMS");

                Assert.Empty(Messages(host, "555-0101"));
                Assert.Single(Messages(host, "555-0202"));
                Assert.Equal(1, ThreadList(page).Items.Count);
            }
        }

        [Fact]
        public void ListsContacts()
        {
            using (PageHost host = new PageHost())
            {
                SeedSms(host, "555-0101", "hello");
                IContact ann = ((IMobileDevice)host.Phone).ContactManager.Contacts.Add("Ann", "", "Lee");
                ann.PhoneNumbers.Add("Mobile", "555-0101");
                Assert.True(ann.Save().WaitDone());
                InfoMainPage info = host.Show(new InfoMainPage(host.Phone));
                GCustomTreeView tree = PageHost.Get<GCustomTreeView>(info, "tvRes");
                Assert.True(PageHost.Pump(() => tree.Nodes.Count == 2));
                tree.SelectedNode = tree.Nodes[1];
                GPageControl pages = PageHost.Get<GPageControl>(info, "resPages");
                Assert.True(PageHost.Pump(() => pages.ActivePage is ContactPage && PageHost.Get<GPhotoView>(pages.ActivePage, "lvContacts").Items.Count == 1));

                GPhotoItem row = PageHost.Get<GPhotoView>(pages.ActivePage, "lvContacts").Items[0];
                Assert.Equal(new[] { ann.FullName, "555-0101" }, row.SubItems.Take(2).Select(c => c.Text));
            }
        }
    }
}
