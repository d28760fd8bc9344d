using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TunesGo.ToolBox;
using Xunit;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("DeviceManager")]
    public class ToolMainPageTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "t006-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        // With a phone the three groups dock to the top 50, 30 and 30 pixels apart: their margins (DockWithMargin).
        [Fact]
        public void TheToolGroupsDockWithTheirMargins()
        {
            using (ToolMainPage page = new ToolMainPage(ToolboxPhones.Phones(root, "Ann")[0]))
            {
                Control status = page.Controls.Find("pnlStatus", false)[0];
                status.PerformLayout();
                Assert.Equal(new Point(15, 50), status.Controls.Find("pnlTransfer", false)[0].Location);
                Assert.Equal(new Point(15, 230), status.Controls.Find("pnlRepair", false)[0].Location);
                Assert.Equal(new Point(15, 410), status.Controls.Find("pnlOther", false)[0].Location);
            }
        }
    }
}
