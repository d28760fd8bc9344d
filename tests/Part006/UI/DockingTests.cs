using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.Files;
using Xunit;
using ZALRELIN.Tests.Part006.Media;

namespace ZALRELIN.Tests.Part006.UI
{
    [Collection("DeviceManager")]
    public class DockingTests
    {
        // Pages at their designer size land where their designer's Locations say: the G controls dock in
        // the order they are added, Fill ones last, and each lies over those added before it.
        [Fact]
        public void PagesDockTheirBarsInTheOrderAdded()
        {
            using (MediaPhone phone = new MediaPhone())
            MediaPhone.Sta(() =>
            {
                FilesMainPage explorer = new FilesMainPage(phone.Device);
                MediaPage media = new MediaPage();
                using (Form one = Show(explorer, new Size(1002, 623)))
                using (Form two = Show(media, new Size(762, 623)))
                {
                    Assert.Equal(new Rectangle(0, 0, 197, 623), Find(explorer, "tvFolders").Bounds);
                    Assert.Equal(new Rectangle(197, 0, 2, 623), Find(explorer, "splLeft").Bounds);
                    Assert.Equal(new Rectangle(199, 0, 803, 45), Find(explorer, "pButtons").Bounds);
                    Assert.Equal(new Rectangle(199, 45, 803, 50), Find(explorer, "pnlTools").Bounds);
                    Assert.Equal(new Rectangle(199, 95, 803, 528), Find(explorer, "plTreeView").Bounds);
                    // The media list, added before the status bar, fills what the bars leave.
                    Assert.Equal(new Rectangle(0, 0, 762, 45), Find(media, "pnlTop").Bounds);
                    Assert.Equal(new Rectangle(0, 45, 762, 542), Find(media, "pvMedia").Bounds);
                    Assert.Equal(new Rectangle(0, 587, 762, 36), Find(media, "pnlStatus").Bounds);
                    // The select-all box and the empty notice, added after the list, lie over it.
                    Assert.Equal(new[] { "emptyControl", "cbSelectAll", "imgiPodLoading", "pvMedia" },
                        new[] { "pvMedia", "imgiPodLoading", "cbSelectAll", "emptyControl" }.OrderBy(n => media.Controls.GetChildIndex(Find(media, n))));
                }
            });
        }

        /// <summary>The page filling a window of the given inner size.</summary>
        private static Form Show(Control page, Size size)
        {
            Form form = new Form { ClientSize = size };
            page.Dock = DockStyle.Fill;
            form.Controls.Add(page);
            form.Show();
            return form;
        }

        private static Control Find(Control page, string name)
        {
            return page.Controls.Find(name, true)[0];
        }
    }
}
