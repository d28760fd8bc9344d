using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.Controls;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.DeviceRes.Music;
using TunesGo.MediaPlay;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Tests.Part006.AppsFiles;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Media
{
    // The media pages read the program's current phone: one test at a time.
    [Collection("DeviceManager")]
    public class MusicPageTests
    {
        [Fact]
        public void MusicPageListsTheSongsAndPlaylists()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IAudio first = phone.AddSong("First", "Ann", 1, 2);
                phone.AddSong("Second", "Bob", 3);
                IPlaylist mix = phone.Device.MusicManager.Playlists.Add("Mix");
                mix.Items.Add(first.Id);
                Assert.True(mix.Save().WaitDone());
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        MusicMainPage page = new MusicMainPage(phone.Device, null) { Dock = DockStyle.Fill };
                        form.Controls.Add(page);
                        form.Show();
                        page.LoadData();
                        GCustomTreeView tree = page.Controls.OfType<GCustomTreeView>().Single();
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 2));
                        Assert.Equal(new[] { "Music", "Mix" }, tree.Nodes.Cast<MusicResNode>().Select(n => n.Text));
                        MusicPage songs = (MusicPage)((MusicResNode)tree.Nodes[0]).ResPage;
                        Assert.True(MediaPhone.Pump(() => songs.Items.Count == 2));
                        tree.SelectedNode = tree.Nodes[1];
                        MusicPage playlist = (MusicPage)((MusicResNode)tree.Nodes[1]).ResPage;
                        Assert.True(MediaPhone.Pump(() => playlist.Items.Count == 1));
                        Assert.Equal("First", playlist.Items.Cast<MusicListItem>().Single().Music.Title);
                    }
                });
            }
        }

        [Fact]
        public void TwoFilesFromThePcBecomeSongsOnce()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                string[] files = { phone.PcFile("One.mp3", 1, 2, 3), phone.PcFile("Two.mp3", 4, 5) };
                MediaDeduplicationUtil known = new MediaDeduplicationUtil();
                known.InitExistsMedias(phone.Device, null);
                TransferTask add = new TransferTask(phone.Device, files, MediaCategoryType.Music, null, known, null, TransferFromType.PC);
                Assert.True(add.WaitDone());
                Assert.Empty(add.TransferFailFiles);
                Assert.Equal(new[] { "One", "Two" }, phone.Device.MusicManager.Musics.Cast<IAudio>().Select(s => s.Title).OrderBy(t => t));
                // Added again, the files are on the device already and are skipped.
                Assert.True(new TransferTask(phone.Device, files, MediaCategoryType.Music, null, known, null, TransferFromType.PC).WaitDone());
                Assert.Equal(2, phone.Device.MusicManager.Musics.Count);
            }
        }

        [Fact]
        public void DoubleClickOnASongOpensThePlayer()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                phone.AddSong("First", "Ann", 1, 2);
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        MusicPage page = phone.ShowSongs(form, 1);
                        MusicListItem row = page.Items.Cast<MusicListItem>().Single();
                        MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0);
                        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, new object[] { click });
                        typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, new object[] { click });
                        using (AVPlayForm player = AVPlayForm.GetInstance())
                        {
                            Assert.True(player.Visible);
                        }
                    }
                });
            }
        }

        [Fact]
        public void SongFromThePcTakesTheTitleArtistAlbumAndLengthOfItsFile()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                string file = Path.Combine(phone.Pc, "track01.mp3");
                using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i sine=duration=3 -metadata title=Road -metadata artist=Ann -metadata album=Trips \"" + file + "\"") { UseShellExecute = false }))
                {
                    ffmpeg.WaitForExit();
                }
                Assert.True(new TransferTask(phone.Device, new[] { file }, MediaCategoryType.Music, null, null, null, TransferFromType.PC).WaitDone());
                Assert.True(phone.Device.MusicManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IAudio song = phone.Device.MusicManager.Musics.Cast<IAudio>().Single();
                Assert.Equal(new[] { "Road", "Ann", "Trips" }, new[] { song.Title, song.Artist, song.Album });
                Assert.InRange(song.Duration, 2.9, 3.2);
            }
        }

        [Fact]
        public void SongAddedWhileAPlaylistIsShownIsAMusicSongInThePlaylist()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPlaylist mix = phone.Device.MusicManager.Playlists.Add("Mix");
                Assert.True(mix.Save().WaitDone());
                // A playlist's node hands the category All on.
                Assert.True(new TransferTask(phone.Device, new[] { phone.PcFile("One.mp3", 1) }, MediaCategoryType.All, mix, null, null, TransferFromType.PC).WaitDone());
                IAudio song = phone.Device.MusicManager.Musics.Cast<IAudio>().Single();
                Assert.Equal(MediaCategoryType.Music, song.Category);
                Assert.Equal(song.Id, Assert.Single(mix.Items.Cast<IPlaylistItem>()).MediaId);
            }
        }

        [Fact]
        public void TwoSongsAreExportedToAPcFolder()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                List<IPlayableMedia> songs = new List<IPlayableMedia> { phone.AddSong("First", "Ann", 1, 2), phone.AddSong("Second", "Bob", 3) };
                string folder = Directory.CreateDirectory(Path.Combine(phone.Pc, "export")).FullName;
                ExportMediaToPcTask export = new ExportMediaToPcTask(null, phone.Device, songs, folder);
                Assert.True(export.WaitDone());
                Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "First.mp3")));
                Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(Path.Combine(folder, "Second.mp3")));
                Assert.Equal(0, export.FailedCount);
            }
        }

        [Fact]
        public void DeletedSongLeavesTheDeviceAndItsPlaylists()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IAudio song = phone.AddSong("First", "Ann", 1);
                phone.AddSong("Second", "Bob", 2);
                MediaPhone.Sta(() =>
                {
                    MusicPage page = NewPage(phone);
                    IPlaylist mix = page.CreatePlaylist("Mix");
                    mix.Items.Add(song.Id);
                    Assert.True(mix.Save().WaitDone());
                    new MusicListItem(page, song, null).DeleteMusic();
                    mix.Items[0].Delete();
                    Assert.True(phone.Device.MusicManager.Save(null, null, null).WaitDone());
                });
                Assert.True(phone.Device.MusicManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal("Second", Assert.Single(phone.Device.MusicManager.Musics.Cast<IAudio>()).Title);
                Assert.Empty(phone.Device.MusicManager.Playlists[0].Items);
            }
        }

        [Fact]
        public void PlaylistIsCreatedRenamedAndTakesASong()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IAudio song = phone.AddSong("First", "Ann", 1);
                MediaPhone.Sta(() =>
                {
                    MusicPage page = NewPage(phone);
                    IPlaylist list = page.CreatePlaylist("New playlist");
                    Assert.True(list.Save().WaitDone());
                    Assert.Equal("New playlist1", page.CreatePlaylist("New playlist").Title);
                    list.BeginEdit();
                    list.Title = "Road trip";
                    list.EndEdit();
                    list.Items.Add(song.Id);
                    Assert.True(list.Save().WaitDone());
                });
                Assert.True(phone.Device.MusicManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IPlaylist saved = phone.Device.MusicManager.Playlists.Cast<IPlaylist>().Single(p => p.Title == "Road trip");
                Assert.Equal(song.Id, Assert.Single(saved.Items.Cast<IPlaylistItem>()).MediaId);
            }
        }

        [Fact]
        public void DuplicateSongsAreFoundAndTheCopiesRemoved()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                phone.AddSong("Same", "Ann", 1);
                phone.AddSong("Other", "Ann", 2);
                IAudio copy = phone.Device.MusicManager.Musics.Add("copy.mp3");
                copy.Title = "Same";
                copy.Artist = "Ann";
                Assert.True(copy.Put(new FileProvider(phone.PcFile("copy.mp3", 1)), null, null).WaitDone());
                MediaPhone.Sta(() =>
                {
                    using (DevDuplicateMediasForm form = new DevDuplicateMediasForm(phone.Device, new List<MediaCategoryType> { MediaCategoryType.Music }))
                    {
                        form.Scan();
                        Assert.True(MediaPhone.Pump(() => form.DuplicateMediaGroup.Values.Any(group => group.Count == 2)));
                        Assert.True(form.RemoveDuplicates().WaitDone());
                        Assert.True(form.NeedReloadDate);
                    }
                });
                Assert.True(phone.Device.MusicManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal(new[] { "Other", "Same" }, phone.Device.MusicManager.Musics.Cast<IAudio>().Select(s => s.Title).OrderBy(t => t));
            }
        }

        [Fact]
        public void PropertiesShowTheSong()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IAudio song = phone.AddSong("First", "Ann", new byte[2048]);
                MediaPhone.Sta(() =>
                {
                    using (MediaDetailsForm form = new MediaDetailsForm(song, phone.Device))
                    {
                        string[] texts = form.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                        Assert.Contains("First", texts);
                        Assert.Contains("Ann", texts);
                        Assert.Contains(TunesGo.Global.GetFileSizeStr(2048), texts);
                        Assert.Contains(song.Path, texts);
                    }
                });
            }
        }

        // Export > "Export to <other phone>", Continue Trial: the song is copied (one trial use) and the progress panel
        // ends; then its playlist's songs go into the other phone's playlist of that name, the song not copied again
        // (nor charged).
        [Fact]
        public void SongAndThenItsPlaylistAreExportedToAnotherPhone()
        {
            using (MediaPhone other = new MediaPhone())
            using (MediaPhone phone = new MediaPhone(true))
            {
                IAudio song = phone.AddSong("First", "Ann", 1, 2);
                IPlaylist mix = phone.Device.MusicManager.Playlists.Add("Mix");
                mix.Items.Add(song.Id);
                Assert.True(mix.Save().WaitDone());
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        MusicPage page = phone.ShowSongs(form, 1);
                        Assert.True(RegisterHelper.Init());
                        int uses = TryUseHelper.ReadLeftTimes(RegisterHelper.GetCurrentKey("Media"));
                        Timer goOn = MediaPhone.ContinueTrial();
                        FieldInfo mask = typeof(MediaPage).GetField("transferingMask", BindingFlags.Instance | BindingFlags.NonPublic);
                        Action<IList, string, bool> export = (items, playlist, isPlaylist) =>
                        {
                            page.ExportMediaToOtherDevice(phone.Device, other.Device, items, playlist, isPlaylist);
                            Assert.True(MediaPhone.Pump(() => mask.GetValue(page) is TransferProgressControl panel && panel.Visible
                                && panel.ProgressInfo == DORLAVIO.Localization.ML.GetText("INF_ExportSuccess", "Export Successful!")));
                            PageHost.Call(mask.GetValue(page), "btnOk_Click", null, EventArgs.Empty);
                        };
                        export(new List<IPlayableMedia> { song }, string.Empty, false);
                        // The song is on the other phone already, so the export is quick: it has ended before the
                        // panel is shown (slowly, as on a busy PC).
                        ((Control)mask.GetValue(page)).VisibleChanged += delegate { System.Threading.Thread.Sleep(500); };
                        export(new List<ExportPlaylistMedia> { new ExportPlaylistMedia(song, mix) }, "Mix", true);
                        goOn.Stop();
                        Assert.Equal(uses - 1, TryUseHelper.ReadLeftTimes(RegisterHelper.GetCurrentKey("Media")));
                    }
                });
                Assert.True(other.Device.MusicManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IAudio copy = other.Device.MusicManager.Musics.Cast<IAudio>().Single();
                Assert.Equal("First", copy.Title);
                Assert.True(other.Device.MusicManager.Playlists.Load(null, null).WaitDone());
                Assert.NotNull(other.Device.MusicManager.Playlists.Cast<IPlaylist>().Single(p => p.Title == "Mix").Items.FindById(copy.Id));
            }
        }

        /// <summary>The song page of the phone's Music node.</summary>
        private static MusicPage NewPage(MediaPhone phone)
        {
            MusicMainPage main = new MusicMainPage(phone.Device, null);
            MusicPage page = (MusicPage)new MusicResNode(main, "Music", string.Empty, MediaCategoryType.Music, null).ResPage;
            page.Device = phone.Device;
            return page;
        }
    }
}
