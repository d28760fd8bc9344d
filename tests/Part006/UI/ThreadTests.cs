using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes.Files;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Tests.Part006.AppsFiles;

namespace ZALRELIN.Tests.Part006.UI
{
    [Collection("DeviceManager")]
    public class ThreadTests
    {
        // The explorer adds a pasted file's row on the paste task's thread: the row and its cells get
        // their windows on the UI thread, where a click on the row is handled.
        [Fact]
        public void ARowAddedOnATasksThreadTakesAClick()
        {
            using (PageHost host = new PageHost())
            {
                System.IO.File.WriteAllText(host.Phone.GetLocalPath("/sdcard/notes.txt"), "notes");
                System.IO.Directory.CreateDirectory(host.Phone.GetLocalPath("/sdcard/Docs"));
                FilesMainPage page = host.Show(new FilesMainPage(host.Phone));
                GPhotoView list = PageHost.Get<GPhotoView>(page, "lvFiles");
                Assert.True(PageHost.Pump(() => list.Items.Count == 2));
                list.Items.First(i => i.Text == "notes.txt").Selected = true;
                PageHost.Call(page, "CreateCopyList", true, false);
                GTreeView tree = PageHost.Get<GTreeView>(page, "tvFolders");
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<GTreeNode>().First(n => n.Text == "Docs");
                Assert.True(PageHost.Pump(() => list.Items.Count == 0));
                PageHost.Call(page, "PasteFiles");
                IAsyncTask paste = PageHost.Get<IAsyncTask>(page, "moveFileTask");
                Assert.True(PageHost.Pump(() => paste.WaitDone(0)));

                GCustomListViewItem row = list.Items[0];
                Assert.DoesNotContain(new Control[] { row }.Concat(row.SubItems), c => c.InvokeRequired);
                // Its cells, laid out by the task, take the row's height: the name shows.
                Assert.All(row.SubItems, c => Assert.Equal(row.Height, c.Height));
                Assert.False(row.Selected);
                Click(row);
                Assert.True(PageHost.Pump(() => row.Selected));
            }
        }

        /// <summary>Puts a left click at (5, 5) in the queue of the thread that owns the control's window, as the X server's would be.</summary>
        internal static void Click(Control control)
        {
            Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo post = xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            foreach (int message in new[] { 0x201, 0x202 })
                post.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, message), (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | 5) });
        }
    }
}
