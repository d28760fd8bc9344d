using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes.Music;
using Xunit;
using ZALRELIN.Tests.Part006.Media;

namespace ZALRELIN.Tests.Part006.UI
{
    [Collection("DeviceManager")]
    public class ListViewTests
    {
        private static readonly MethodInfo MouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);

        // The music page's buttons, status line and select-all box follow the list's selection and
        // check events: a click on a row, a row's check box and the select-all box.
        [Fact]
        public void MusicPageFollowsTheRowsSelectedAndChecked()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                phone.AddSong("First", "Ann", 1, 2);
                phone.AddSong("Second", "Bob", 3);
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        MusicPage page = phone.ShowSongs(form, 2);
                        MusicListItem[] rows = page.Items.Cast<MusicListItem>().OrderBy(r => r.Music.Title).ToArray();
                        GButton export = Find<GButton>(page, "btnExport");
                        GCheckBox all = Find<GCheckBox>(page, "cbSelectAll");
                        Assert.False(export.Enabled);

                        MouseDown.Invoke(rows[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                        Assert.True(rows[0].Selected && rows[0].Checked);
                        Assert.True(export.Enabled);
                        Assert.Equal(CheckState.Indeterminate, all.CheckState);
                        Assert.StartsWith("1 of 2", Find<Control>(page, "lblStatus").Text);

                        rows[1].Checked = true;
                        Assert.True(rows[1].Selected);
                        Assert.Equal(CheckState.Checked, all.CheckState);

                        all.PerformClick();
                        Assert.DoesNotContain(rows, r => r.Selected || r.Checked);
                        Assert.False(export.Enabled);
                        all.PerformClick();
                        Assert.All(rows, r => Assert.True(r.Checked));
                    }
                });
            }
        }

        private static T Find<T>(Control page, string name) where T : Control
        {
            return (T)page.Controls.Find(name, true)[0];
        }
    }
}
