using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo;
using TunesGo.Controls;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.Music;
using Xunit;

namespace ZALRELIN.Tests.Part006.Media
{
    [Collection("DeviceManager")]
    public class MediaLayoutTests
    {
        // The search bar and the view buttons keep the designer's distance to the bar's right edge
        // in a narrower page, and a list's padding is counted once.
        [Fact]
        public void MediaPageKeepsItsRightHandControlsAtTheRightEdge()
        {
            MediaPhone.Sta(() =>
            {
                MediaPage media = new MediaPage();
                using (Form form = new Form { ClientSize = new Size(714, 613) })
                {
                    media.Dock = DockStyle.Fill;
                    form.Controls.Add(media);
                    form.Show();
                    int right = Find(media, "pnlTop").Width;
                    Assert.Equal(right - 217, Find(media, "searchBar").Left);
                    Assert.Equal(right - 79, Find(media, "btnIconView").Left);
                    Assert.Equal(right - 45, Find(media, "btnDetailsView").Left);
                    Control list = Find(media, "pvMedia");
                    list.Padding = new Padding(24, 10, 0, 0);
                    list.PerformLayout();
                    Assert.Equal(new Point(24, 10), list.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Fill).Location);
                }
            });
        }

        [Fact]
        public void MusicSearchShowsTheMatchingSongsFromTheTop()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                phone.AddSong("First", "Ann", 1);
                phone.AddSong("Second", "Bob", 2);
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        MusicPage songs = phone.ShowSongs(form, 2);
                        songs.Search("Second");
                        MusicListItem[] rows = songs.Items.Cast<MusicListItem>().ToArray();
                        Assert.Equal(0, rows.Single(row => row.Music.Title == "Second").Top);
                        Assert.False(rows.Single(row => row.Music.Title == "First").Visible);
                    }
                });
            }
        }

        [Fact]
        public void EmptyNoticeShowsItsIconAboveItsTitle()
        {
            MediaPhone.Sta(() =>
            {
                using (EmptyControl empty = new EmptyControl { Title = "No Item Found" })
                {
                    empty.PerformLayout();
                    Assert.Equal(0, empty.Controls.OfType<GImage>().Single().Top);
                    Assert.Equal(160, empty.Controls.OfType<GLabel>().Single(l => l.Dock == DockStyle.Top).Top);
                }
            });
        }

        private static Control Find(Control page, string name)
        {
            return page.Controls.Find(name, true)[0];
        }
    }
}
