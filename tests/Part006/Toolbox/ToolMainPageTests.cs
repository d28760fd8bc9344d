using System.Drawing;
using System.Windows.Forms;
using TunesGo.ToolBox;
using Xunit;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("Toolbox")]
    public class ToolMainPageTests
    {
        // The three groups dock to the top with their margins round them (DockWithMargin), where the designer puts them.
        [Fact]
        public void TheToolGroupsDockWithTheirMargins()
        {
            using (ToolMainPage page = new ToolMainPage(null))
            {
                page.PerformLayout();
                Control status = page.Controls.Find("pnlStatus", false)[0];
                status.PerformLayout();
                Assert.Equal(new Point(15, 15), status.Controls.Find("pnlTransfer", false)[0].Location);
                Assert.Equal(new Point(15, 180), status.Controls.Find("pnlRepair", false)[0].Location);
                Assert.Equal(new Point(15, 345), status.Controls.Find("pnlOther", false)[0].Location);
            }
        }
    }
}
