using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Syromex.iTunes;
using TunesGo;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.ToolBox;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    [Collection("DeviceManager")]
    public class ITunesToolTests : IDisposable
    {
        private static readonly FieldInfo LibraryFolder = typeof(Global).GetField("_curriTunesLibPath", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo LibraryFile = typeof(iTunesLibraryHelper).GetField("curiTunesLibraryPath", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string root = Path.Combine(Path.GetTempPath(), "t006-" + Guid.NewGuid().ToString("N"));
        private readonly object folder = LibraryFolder.GetValue(null), file = LibraryFile.GetValue(null);

        // Trial uses taken are kept in the test's folder.
        public ITunesToolTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
        }

        public void Dispose()
        {
            iTunesLibraryHelper.Close();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            LibraryFolder.SetValue(null, folder);
            LibraryFile.SetValue(null, file);
            Directory.Delete(root, true);
        }

        private static iTunesLibrary Read(string file)
        {
            using (Stream stream = File.OpenRead(file))
            {
                return iTunesLibrary.FromStream(stream, file);
            }
        }

        /// <summary>Makes the stand-in library of the plist entries given, in the folder given, the library the program finds; gives its file.</summary>
        private static string UseLibrary(string library, string entries)
        {
            string file = Path.Combine(library, "iTunes Library.itl");
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>Application Version</key><string>12.9.5.5</string>" + entries + "</dict></plist>");
            LibraryFolder.SetValue(null, library);
            LibraryFile.SetValue(null, file);
            iTunesLibraryHelper.LoadLibrary();
            Assert.Equal(LoadState.Success, iTunesLibraryHelper.LoadState);
            return file;
        }

        [Fact]
        public void ALoadedLibraryIsUsableAgainOnceITunesQuits()
        {
            UseLibrary(Directory.CreateDirectory(Path.Combine(root, "iTunes")).FullName, "");
            // iTunes runs for a while (a process of that name), and the state is read meanwhile.
            string iTunes = Path.Combine(root, "iTunes", "iTunes");
            File.Copy("/bin/sleep", iTunes);
            using (System.Diagnostics.Process running = System.Diagnostics.Process.Start(iTunes, "30"))
            {
                Assert.True(SpinWait.SpinUntil(() => iTunesLibraryHelper.LoadState == LoadState.isRunning, 5000));
                running.Kill();
                running.WaitForExit();
            }
            iTunesLibraryHelper.LoadLibrary();
            Assert.Equal(LoadState.Success, iTunesLibraryHelper.LoadState);
        }

        [Fact]
        public void ASaveThatCannotWriteTheLibraryOrItsCopyReportsFailure()
        {
            // By the time of saving, the live library's folder is gone, and then the program's copy of it is a folder.
            string library = Directory.CreateDirectory(Path.Combine(root, "iTunes")).FullName;
            UseLibrary(library, "");
            string copy = iTunesLibraryHelper.Library.LibFilePath;
            Directory.Delete(library, true);
            Assert.False(iTunesLibraryHelper.Save());
            File.Delete(copy);
            Directory.CreateDirectory(copy);
            try
            {
                Assert.False(iTunesLibraryHelper.Save());
            }
            finally
            {
                Directory.Delete(copy);
            }
        }

        [Theory]
        [InlineData("file://localhost")]
        [InlineData("file://")]
        public void TheMusicFolderOfAMacLibraryIsItsFullPath(string url)
        {
            // The library's XML keeps its music folder as a Mac file URL, with or without the host.
            string xml = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "iTunes")).FullName, "iTunes Library.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>Music Folder</key><string>" + url
                + root + "/iTunes/iTunes%20Media/</string></dict></plist>");
            FieldInfo xmlPath = typeof(Global).GetField("_iTunesMusicPath", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo mediaPath = typeof(iTunesLibraryHelper).GetField("_ItunesMediaPath", BindingFlags.NonPublic | BindingFlags.Static);
            object oldXml = xmlPath.GetValue(null), oldMedia = mediaPath.GetValue(null);
            try
            {
                xmlPath.SetValue(null, xml);
                mediaPath.SetValue(null, null);
                Assert.Equal(Path.Combine(root, "iTunes", "iTunes Media"), iTunesLibraryHelper.ItunesMediaPath.TrimEnd('/'));
            }
            finally
            {
                xmlPath.SetValue(null, oldXml);
                mediaPath.SetValue(null, oldMedia);
            }
        }

        [Fact]
        public void ASongThatFailsToExportLeavesTheOthersExportedAndANewTrackIsListedInTheLibrarysLists()
        {
            // The stand-in library, with its master list and its Music list, and a phone with two songs, one of them with its file removed.
            string itl = UseLibrary(Directory.CreateDirectory(Path.Combine(root, "iTunes")).FullName, "<key>Playlists</key><array>"
                + "<dict><key>Name</key><string>Library</string><key>Master</key><true/></dict><dict><key>Name</key><string>Music</string><key>Distinguished Kind</key><integer>4</integer></dict></array>");
            IMobileDevice phone = ToolboxPhones.Phones(root, "Phone")[0];
            IAudio gone = ToolboxPhones.AddSong(phone, "Gone.mp3"), walk = ToolboxPhones.AddSong(phone, "Walk.mp3");
            File.Delete(Path.Combine(root, "Phone", "Files") + gone.Path);

            // Export to iTunes: the failed song is counted, the other one is exported and listed in both lists.
            ExportMediaToiTunesTask export = new ExportMediaToiTunesTask(null, phone, new List<IExportItem> { new MediaExportItem(gone), new MediaExportItem(walk) }, false);
            Assert.True(export.WaitDone());
            Assert.Equal(1, export.FailedCount);
            iTunesLibrary saved = Read(itl);
            Track track = saved.Tracks.Single();
            Assert.Equal("Walk", track.Name);
            Assert.Equal(new[] { track.TrackId, track.TrackId }, saved.Playlists.Select(p => p.Items.Single().TrackId));
        }

        [Fact]
        public void SongsOfThePhoneGoToTheLibraryAndSongsOfTheLibraryToThePhone()
        {
            // The stand-in library, in a folder of its own: a song "Run" in the playlist "Gym".
            string library = Directory.CreateDirectory(Path.Combine(root, "iTunes")).FullName;
            string run = Path.Combine(library, "run.mp3");
            File.WriteAllBytes(run, new byte[] { 1, 1, 1 });
            // The library the program finds is the one in that folder.
            UseLibrary(library, "<key>Tracks</key><dict><key>1</key><dict><key>Track ID</key><integer>1</integer><key>Name</key><string>Run</string>"
                + "<key>Artist</key><string>Band</string><key>Location</key><string>file://" + run + "</string></dict></dict>"
                + "<key>Playlists</key><array><dict><key>Name</key><string>Gym</string><key>Playlist Items</key><array><dict>"
                + "<key>Track ID</key><integer>1</integer></dict></array></dict></array>");

            IMobileDevice phone = ToolboxPhones.Phones(root, "Phone")[0];
            ToolboxPhones.AddSong(phone, "Walk.mp3", "Road");

            // Rebuild iTunes library: the songs and playlists the library lacks are copied there.
            Assert.True(phone.MediaManager.Load(null, null).WaitDone());
            DeviceMediasMatchTask match = new DeviceMediasMatchTask(phone, new ArrayList());
            Assert.True(match.WaitDone());
            ArrayList items = new ArrayList();
            items.AddRange(match.MatchResult.Media.Values.Where(m => !m.IsExsistInItunes).Select(m => new SmartMediaExportItem(m)).ToList());
            items.AddRange(match.MatchResult.Playlist.Values.Where(p => p.HasDifference).Select(p => new SmartPlaylistExportItem(p)).ToList());
            Assert.Equal(2, items.Count);
            BatchExportTask copy = new BatchExportTask(false, null, null);
            copy.Start(items);
            Assert.True(copy.WaitDone());
            iTunesLibrary saved = Read(Path.Combine(library, "iTunes Library.itl"));
            Track walk = saved.Tracks.Single(t => t.Name == "Walk");
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Global.urlToStringForMac(walk.Path)));
            Assert.Equal(walk.TrackId, saved.Playlists.Single(p => p.Name == "Road").Items.Single().TrackId);

            // iTunes to device: the songs of the playlist "Gym" are copied into the phone's "Gym"; "Walk", on the phone already, is not copied again.
            // Each song copied (to the phone, then back to iTunes) takes one trial use.
            Assert.True(RegisterHelper.Init());
            int uses = TryUseHelper.ReadLeftTimes("Media");
            Playlist gym = iTunesLibraryHelper.Library.Playlists.Single(p => p.Name == "Gym");
            gym.AddTrack(walk.TrackId);
            MediaDeduplicationUtil deduplication = new MediaDeduplicationUtil();
            deduplication.InitExistsMedias(phone, null);
            iTunesResListItem row = new iTunesResListItem(gym, gym.Name, phone, deduplication, new DeviceStorageUtil());
            Dictionary<object, IPlayableMedia> synced = new Dictionary<object, IPlayableMedia>();
            ManualResetEvent done = new ManualResetEvent(false);
            row.UploadMediasToDevice(ref synced, (sender, e) => done.Set(), null);
            Assert.True(done.WaitOne(20000));
            IAudio[] songs = ToolboxPhones.Load<IAudio>(phone.MusicManager, phone.MusicManager.Musics);
            IAudio song = songs.Single(s => s.FileName == "run.mp3");
            Assert.Equal(3, song.Size);
            Assert.Equal(new[] { song.Id, songs.Single(s => s.Title == "Walk").Id }, phone.MusicManager.Playlists.Cast<IPlaylist>().Single(p => p.Title == "Gym").Items.Cast<IPlaylistItem>().Select(i => i.MediaId));
            Assert.Equal(uses - 1, TryUseHelper.ReadLeftTimes("Media"));
            // Export to iTunes of the phone's song "Run".
            Assert.True(new ExportMediaToiTunesTask(null, phone, new List<IExportItem> { new MediaExportItem(song) }, false).WaitDone());
            Assert.Equal(uses - 2, TryUseHelper.ReadLeftTimes("Media"));
        }
    }
}
