using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes.Files;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Part006.AppsFiles
{
    [Collection("DeviceManager")]
    public class ExplorerTests
    {
        /// <summary>The explorer on a phone holding DCIM/beach.jpg, Docs/ and notes.txt in its storage, showing that.</summary>
        private static FilesMainPage ShowPage(PageHost host)
        {
            string files = host.Phone.GetLocalPath("/sdcard");
            Directory.CreateDirectory(Path.Combine(files, "DCIM"));
            Directory.CreateDirectory(Path.Combine(files, "Docs"));
            File.WriteAllText(Path.Combine(files, "DCIM", "beach.jpg"), "jpg");
            File.WriteAllText(Path.Combine(files, "notes.txt"), "notes");
            FilesMainPage page = host.Show(new FilesMainPage(host.Phone));
            Assert.True(PageHost.Pump(() => Rows(page).Contains("notes.txt")));
            return page;
        }

        private static GPhotoView List(FilesMainPage page)
        {
            return PageHost.Get<GPhotoView>(page, "lvFiles");
        }

        private static List<string> Rows(FilesMainPage page)
        {
            return List(page).Items.Select(i => i.Text).ToList();
        }

        private static DirOrFileItem Row(FilesMainPage page, string name)
        {
            return (DirOrFileItem)List(page).Items.First(i => i.Text == name);
        }

        private static void Open(FilesMainPage page, string folder)
        {
            GTreeView tree = PageHost.Get<GTreeView>(page, "tvFolders");
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<GTreeNode>().First(n => n.Text == folder);
        }

        private static void WaitTask(FilesMainPage page, string field)
        {
            Assert.True(PageHost.Pump(() => PageHost.Get<IAsyncTask>(page, field) != null));
            PageHost.Wait(PageHost.Get<IAsyncTask>(page, field));
        }

        [Fact]
        public void BrowsesFolders()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                Assert.Subset(new HashSet<string>(Rows(page)), new HashSet<string> { "DCIM", "Docs", "notes.txt" });

                Open(page, "DCIM");
                Assert.True(PageHost.Pump(() => Rows(page).SequenceEqual(new[] { "beach.jpg" })));
            }
        }

        [Fact]
        public void CreatesAFolder()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "CreateNewFolder");

                Assert.True(host.Phone.FileManager.IsDirectory("/sdcard/New folder"));
                Assert.Contains("New folder", Rows(page));
                // Its name is open for editing, over the Name column.
                DirOrFileItem row = Row(page, "New folder");
                Rectangle name = row.SubItems[0].Bounds;
                Rectangle editor = row.Controls.OfType<GTextBox>().Single().Bounds;
                Assert.Equal(new[] { name.Left, name.Right }, new[] { editor.Left, editor.Right });
            }
        }

        [Fact]
        public void RenamesAFolder()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "clvFiles_AfterLabelEdit", List(page), new LabelEditEventArgs(Row(page, "Docs").Index, "Papers"));

                Assert.True(host.Phone.FileManager.IsDirectory("/sdcard/Papers"));
                Assert.False(host.Phone.FileManager.Exists("/sdcard/Docs"));
                Assert.Equal("/sdcard/Papers", Row(page, "Papers").FullPath);
            }
        }

        [Fact]
        public void RefusesAnInvalidNewFolderName()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "CreateNewFolder");
                host.Answer(f => f.GetType() == typeof(Form), DialogResult.OK);
                LabelEditEventArgs edit = new LabelEditEventArgs(Row(page, "New folder").Index, "a/b");
                PageHost.Call(page, "clvFiles_AfterLabelEdit", List(page), edit);

                Assert.True(edit.CancelEdit);
                Assert.True(host.Phone.FileManager.IsDirectory("/sdcard/New folder"));
            }
        }

        [Fact]
        public void SearchesByName()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "DoSearch", "beach");

                Assert.True(PageHost.Pump(() => Rows(page).SequenceEqual(new[] { "beach.jpg" })));
                Assert.Equal("/sdcard/DCIM/beach.jpg", Row(page, "beach.jpg").FullPath);
            }
        }

        [Fact]
        public void TypingWhileASearchRunsStopsIt()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "DoSearch", "beach");
                IAsyncTask search = PageHost.Get<IAsyncTask>(page, "task");
                // A new key cancels the search and the UI thread waits for it to end, handling no messages meanwhile.
                search.Cancel();
                Assert.True(System.Threading.Tasks.Task.Run(() => search.WaitDone()).Wait(5000), "the search ends");
                PageHost.Call(page, "CancelSearch", false);
                Assert.False(PageHost.Get<bool>(page, "isSearching"));
            }
        }

        [Fact]
        public void ImportsAPcFile()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                PageHost.Call(page, "ImportFiles", new[] { host.PcFile("song.mp3", "mp3") }, false);
                WaitTask(page, "importFileTask");

                Assert.Equal("mp3", File.ReadAllText(host.Phone.GetLocalPath("/sdcard/song.mp3")));
                Assert.True(PageHost.Pump(() => Rows(page).Contains("song.mp3")));
            }
        }

        [Fact]
        public void ExportsAFileToThePc()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                Row(page, "notes.txt").Selected = true;
                string folder = Directory.CreateDirectory(Path.Combine(host.Root, "export")).FullName;
                PageHost.Call(page, "ExportFiles", folder, false, ExportType.Normal);
                WaitTask(page, "exportFileTask");

                Assert.Equal("notes", File.ReadAllText(Path.Combine(folder, "notes.txt")));
            }
        }

        [Fact]
        public void SortsBySizeAndByType()
        {
            using (PageHost host = new PageHost())
            {
                File.WriteAllText(host.Phone.GetLocalPath("/sdcard/song.mp3"), "0123456789");
                FilesMainPage page = ShowPage(host);
                // After the two folders: notes.txt is the smaller file, song.mp3 the type first in order.
                PageHost.Call(page, "lvFiles_ColumnClick", List(page), new ColumnClickEventArgs(1));
                Assert.Equal(new[] { "notes.txt", "song.mp3" }, Rows(page).Skip(2));
                PageHost.Call(page, "lvFiles_ColumnClick", List(page), new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "song.mp3", "notes.txt" }, Rows(page).Skip(2));
            }
        }

        [Fact]
        public void TaskEndsUpdateThePageOnTheUiThread()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                // A failed load, told on the helper's thread, hides the loading mask.
                PageHost.Call(page, "ShowShadowWindow", true);
                Thread hiddenOn = null;
                PageHost.Get<Control>(page, "loadingMask").VisibleChanged += delegate { hiddenOn = Thread.CurrentThread; };
                System.Threading.Tasks.Task load = System.Threading.Tasks.Task.Run(() => PageHost.Call(page, "SyncCompleted", null, new SyncCompletedEventArgs(null, SyncResult.Failed, -1, "no storage")));
                Assert.True(PageHost.Pump(() => load.IsCompleted && hiddenOn != null));
                Assert.Equal(Thread.CurrentThread, hiddenOn);

                // A cut to the PC takes the file off the list.
                DirOrFileItem row = Row(page, "notes.txt");
                row.Selected = true;
                Thread removedOn = null;
                row.ParentChanged += delegate { removedOn = Thread.CurrentThread; };
                PageHost.Call(page, "CreateCopyList", false, false);
                string folder = Directory.CreateDirectory(Path.Combine(host.Root, "export")).FullName;
                PageHost.Call(page, "PasteToPC", folder, true);
                Assert.True(PageHost.Pump(() => removedOn != null));
                Assert.Equal(Thread.CurrentThread, removedOn);
                Assert.Equal("notes", File.ReadAllText(Path.Combine(folder, "notes.txt")));
                Assert.False(host.Phone.FileManager.Exists("/sdcard/notes.txt"));
            }
        }

        [Fact]
        public void OpensNoFileWhoseCopyFailed()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                Row(page, "notes.txt").Selected = true;
                File.Delete(host.Phone.GetLocalPath("/sdcard/notes.txt"));
                StringWriter log = new StringWriter();
                TextWriterTraceListener listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    PageHost.Call(page, "tsmOpen_Click", null, EventArgs.Empty);
                    WaitTask(page, "exportFileTask");
                    PageHost.Get<IAsyncTask>(page, "exportFileTask").WaitDone();
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
                // A launch of the missing copy would fail, and the task would log that.
                Assert.DoesNotContain("ExportFileTask completed handler failed", log.ToString());
            }
        }

        [Fact]
        public void ClosingThePageStopsItsSearchTimer()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                page.Dispose();
                Assert.False(PageHost.Get<System.Timers.Timer>(page, "runTimer").Enabled);
            }
        }

        [Fact]
        public void MovesAFileToAnotherFolder()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                Row(page, "notes.txt").Selected = true;
                PageHost.Call(page, "CreateCopyList", false, false);
                Open(page, "Docs");
                Assert.True(PageHost.Pump(() => Rows(page).Count == 0));
                PageHost.Call(page, "PasteFiles");
                WaitTask(page, "moveFileTask");

                Assert.Equal("notes", File.ReadAllText(host.Phone.GetLocalPath("/sdcard/Docs/notes.txt")));
                Assert.False(host.Phone.FileManager.Exists("/sdcard/notes.txt"));
                Assert.True(PageHost.Pump(() => Rows(page).SequenceEqual(new[] { "notes.txt" })));
            }
        }

        [Fact]
        public void DeletesAFile()
        {
            using (PageHost host = new PageHost())
            {
                FilesMainPage page = ShowPage(host);
                Row(page, "notes.txt").Selected = true;
                host.Answer(f => f.GetType() == typeof(Form), DialogResult.Yes);
                PageHost.Call(page, "DeleteFiles", false);
                WaitTask(page, "deleteTask");

                Assert.False(host.Phone.FileManager.Exists("/sdcard/notes.txt"));
                Assert.True(PageHost.Pump(() => !Rows(page).Contains("notes.txt")));
            }
        }
    }
}
