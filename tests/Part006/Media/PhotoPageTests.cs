using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo;
using TunesGo.Controls;
using TunesGo.DeviceInfo;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.Photo;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.Management;
using ZALRELIN.Tests.Part006.AppsFiles;
using ZALRELIN.UI.Main;

namespace ZALRELIN.Tests.Part006.Media
{
    [Collection("DeviceManager")]
    public class PhotoPageTests
    {
        [Fact]
        public void PhotoPageListsTheAlbumsAndTheirPhotos()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddPhoto(phone, AddAlbum(phone, "Camera"), "a.png");
                IPhotoFolder holiday = AddAlbum(phone, "Holiday");
                AddPhoto(phone, holiday, "b.png");
                AddPhoto(phone, holiday, "c.png");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 2));
                        AlbumNode node = tree.Nodes.Cast<AlbumNode>().Single(n => n.Text == "Holiday");
                        tree.SelectedNode = node;
                        PhotoPage photos = (PhotoPage)node.ResPage;
                        Assert.True(MediaPhone.Pump(() => photos.PhotoCount == 2));
                    }
                });
            }
        }

        [Fact]
        public void TwoPhotosAreImportedIntoTheAlbum()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder album = AddAlbum(phone, "Holiday");
                AddPhotoTask import = new AddPhotoTask(phone.Device, album, new List<string> { Image(phone, "a.png"), Image(phone, "b.png") }, string.Empty);
                Assert.True(import.WaitDone());
                Assert.Equal(2, import.SuccessCount);
                Assert.Equal(new[] { "a.png", "b.png" }, album.Items.Cast<IPhoto>().Select(p => p.FileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void PhotosAreExportedToAPcFolder()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder album = AddAlbum(phone, "Holiday");
                List<IPhoto> photos = new List<IPhoto> { AddPhoto(phone, album, "a.png"), AddPhoto(phone, album, "b.png") };
                string folder = Path.Combine(phone.Pc, "export");
                ExportToPcTask export = new ExportToPcTask(phone.Device, photos, folder);
                Assert.True(export.WaitDone());
                Assert.Equal(2, export.FinishedCount);
                Assert.Equal(File.ReadAllBytes(Path.Combine(phone.Pc, "a.png")), File.ReadAllBytes(Directory.GetFiles(folder, "a.png", SearchOption.AllDirectories).Single()));
            }
        }

        [Fact]
        public void DeletedPhotoLeavesTheAlbum()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder album = AddAlbum(phone, "Holiday");
                IPhoto gone = AddPhoto(phone, album, "a.png");
                AddPhoto(phone, album, "b.png");
                MediaPhone.Sta(() =>
                {
                    DeletePhotoTask delete = new DeletePhotoTask(phone.Device, album, new List<GPhotoItem> { new PhotoListItem(phone.Device, album, gone, null, 2) });
                    Assert.True(delete.WaitDone());
                    Assert.False(delete.DeleteAllFailed);
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal("b.png", phone.Device.PhotoManager.Folders.Find("Holiday").Items.Cast<IPhoto>().Single().FileName);
            }
        }

        [Fact]
        public void AlbumIsCreatedRenamedAndDeleted()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder album = phone.Device.PhotoManager.Folders.Add("New Album", MediaFolderCategory.PhotoLibrary);
                Assert.True(album.Save().WaitDone());
                album.BeginEdit();
                album.Title = "Holiday";
                album.EndEdit();
                Assert.True(album.Save().WaitDone());
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IPhotoFolder saved = phone.Device.PhotoManager.Folders.Cast<IPhotoFolder>().Single();
                Assert.Equal("Holiday", saved.Title);
                saved.Delete();
                Assert.True(saved.Save().WaitDone());
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Empty(phone.Device.PhotoManager.Folders);
            }
        }

        [Fact]
        public void PhotoIsAddedToAnotherAlbumAndNoneIsRefused()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder camera = AddAlbum(phone, "Camera");
                IPhoto photo = AddPhoto(phone, camera, "a.png");
                IPhotoFolder holiday = AddAlbum(phone, "Holiday");
                MediaPhone.Sta(() =>
                {
                    PhotoPage page = (PhotoPage)new AlbumNode(camera, null).ResPage;
                    Assert.False(page.AddPhotoToAlbum(phone.Device, holiday));
                    AddToAlbumTask add = new AddToAlbumTask(phone.Device, new List<GPhotoItem> { new PhotoListItem(phone.Device, camera, photo, null, 1) }, camera, holiday, true, null);
                    Assert.True(add.WaitDone());
                });
                Assert.Equal("a.png", holiday.Items.Cast<IPhoto>().Single().FileName);
                Assert.Single(camera.Items);
            }
        }

        [Fact]
        public void NewPhoneShowsItsCameraAlbum()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "new-" + Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, "android=" + folder);
            try
            {
                IMobileDevice phone = StandInPhones.GetDevices().Single();
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        Assert.Equal("Camera", ((AlbumNode)tree.Nodes[0]).Text);
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable(StandInPhones.SettingName, null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TwoNewAlbumsStayAndARenamedAlbumKeepsItsPhotos()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddAlbum(phone, "Camera");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        PhotoMainPage page = (PhotoMainPage)tree.Parent;
                        page.AddNewAlbum();
                        AlbumNode trip = Rename(tree.Nodes.Cast<AlbumNode>().Last(), "Trip");
                        AddPhoto(phone, (IPhotoFolder)trip.Album, "a.png");
                        page.AddNewAlbum();
                        Rename(tree.Nodes.Cast<AlbumNode>().Last(), "Beach");
                        Rename(Rename(trip, "Sea"), "Lake");
                    }
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal(new[] { "Beach", "Camera", "Lake" }, phone.Device.PhotoManager.Folders.Cast<IPhotoFolder>().Select(f => f.Title).OrderBy(t => t));
                IPhoto photo = phone.Device.PhotoManager.Folders.Find("Lake").Items.Cast<IPhoto>().Single();
                Assert.True(File.Exists(((ArchiveDevice)phone.Device).GetLocalPath(photo.Path)));
            }
        }

        [Fact]
        public void RenamingAnAlbumInAFolderOfItsNameLeavesOtherFoldersAlone()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                ArchiveDevice device = (ArchiveDevice)phone.Device;
                AddPhoto(phone, AddAlbum(phone, "Photos/Photos"), "a.png");
                string notes = device.GetLocalPath(device.StorageRoot.TrimEnd('/') + "/Trip/Trip/notes.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(notes));
                File.WriteAllText(notes, "kept");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        Rename(tree.Nodes.Cast<AlbumNode>().Single(), "Trip");
                    }
                });
                // The album moves to Photos/Trip; the folder Trip/Trip is no target of the rename.
                Assert.True(File.Exists(notes));
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IPhoto photo = phone.Device.PhotoManager.Folders.Find("Trip").Items.Cast<IPhoto>().Single();
                Assert.True(File.Exists(device.GetLocalPath(photo.Path)));
            }
        }

        [Fact]
        public void UserAlbumIsOfferedInAddToAlbum()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder camera = AddAlbum(phone, "Camera");
                Assert.True(phone.Device.PhotoManager.Folders.Add("Holiday", MediaFolderCategory.PhotoLibrary).Save().WaitDone());
                MediaPhone.Sta(() =>
                {
                    PhotoPage page = (PhotoPage)new AlbumNode(camera, null).ResPage;
                    typeof(PhotoPage).GetMethod("AddAlbumToMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                    ToolStripMenuItem toAlbum = (ToolStripMenuItem)typeof(PhotoPage).GetField("miToAlbum", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
                    Assert.Contains("Holiday", toAlbum.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                });
            }
        }

        // Add to Album -> New Album, Return: the album is saved under the name it offers, its save
        // ends on its own thread, which adds the photos and shows their progress; both land, the
        // progress closes, and the phone keeps the album.
        [Fact]
        public void TwoPhotosAreAddedToANewAlbum()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder camera = AddAlbum(phone, "Camera");
                AddPhoto(phone, camera, "a.png");
                AddPhoto(phone, camera, "b.png");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree;
                        PhotoPage photos = SelectAllPhotos(form, phone.Device, 2, out tree);
                        typeof(PhotoPage).GetMethod("miNewAlbum_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(photos, new object[] { null, EventArgs.Empty });
                        AlbumNode album = tree.Nodes.Cast<AlbumNode>().Single(n => n.Text == "New Album");
                        album.EndEdit(false);

                        Assert.True(MediaPhone.Pump(() => ((IPhotoFolder)album.Album).Items.Count == 2 && !((Control)tree.Parent).Controls.OfType<TransferProgressControl>().Single().Visible));
                    }
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal(2, phone.Device.PhotoManager.Folders.Find("New Album").Items.Count);
            }
        }

        // Camera album, Export to Device > an iPhone, Continue Trial: the photo lands in her library folder
        // and in her new album "Camera", for one trial use.
        [Fact]
        public void CameraPhotoIsExportedIntoAnIPhoneAlbum()
        {
            using (MediaPhone iPhone = new MediaPhone(true))
            using (MediaPhone phone = new MediaPhone())
            {
                AddPhoto(phone, AddAlbum(phone, "Camera"), "a.png");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree;
                        PhotoPage photos = SelectAllPhotos(form, phone.Device, 1, out tree);
                        Assert.True(RegisterHelper.Init());
                        string key = RegisterHelper.GetCurrentKey("Photo");
                        int uses = TryUseHelper.ReadLeftTimes(key);
                        Timer goOn = MediaPhone.ContinueTrial();
                        Assert.True(photos.AddPhotoToDevice(iPhone.Device));
                        Assert.True(MediaPhone.Pump(() => iPhone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Any(f => f.Title == "Camera" && f.Items.Count == 1)));
                        goOn.Stop();
                        Assert.True(MediaPhone.Pump(() => TryUseHelper.ReadLeftTimes(key) == uses - 1));
                    }
                });
                Assert.True(iPhone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IPhoto copy = iPhone.Device.PhotoManager.Folders.GetLibraryFolder().Items.Cast<IPhoto>().Single();
                IFavoriteFolder album = iPhone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Single(f => f.Title == "Camera");
                Assert.Equal(copy.Id, album.Items.Cast<IFavoriteItem>().Single().MediaId);
                Assert.Equal(File.ReadAllBytes(Path.Combine(phone.Pc, "a.png")), File.ReadAllBytes(((ArchiveDevice)iPhone.Device).GetLocalPath(copy.Path)));
            }
        }

        // Album Trip > Export to > the other phone, one of its photo files gone: the export tells the page
        // which album's task ended (so it reloads that phone's page) and that task's one failed photo.
        [Fact]
        public void AlbumExportToAnotherPhoneTellsItsEndedAlbumTask()
        {
            using (MediaPhone other = new MediaPhone())
            using (MediaPhone phone = new MediaPhone())
            {
                IPhotoFolder trip = AddAlbum(phone, "Trip");
                File.Delete(((ArchiveDevice)phone.Device).GetLocalPath(AddPhoto(phone, trip, "a.png").Path));
                AddPhoto(phone, trip, "b.png");
                AddToAlbumTask add = new AddToAlbumTask(other.Device, trip.Items.Cast<IPhoto>().ToList(), trip, AddAlbum(other, "Trip"), phone.Device);
                object ended = null;
                MultiAsyncTask export = new MultiAsyncTask(null, (sender, e) => ended = sender, null);
                export.Add(add);
                Assert.False(export.WaitDone());
                Assert.Same(add, ended);
                Assert.Equal(1, add.FailedCount);
                Assert.Equal("b.png", other.Device.PhotoManager.Folders.Find("Trip").Items.Cast<IPhoto>().Single().FileName);
            }
        }

        // Alice's Photos page shown while Bob is current: All Photos and her Camera Roll list her photo and work on her phone.
        [Fact]
        public void PhotosPageShownWhileAnotherPhoneIsCurrentWorksOnItsPhone()
        {
            using (MediaPhone alice = new MediaPhone(true))
            using (MediaPhone bob = new MediaPhone())
            {
                AddPhoto(alice, alice.Device.PhotoManager.Folders.CameraFolder, "a.png");
                IPhotoFolder party = AddAlbum(bob, "Party");
                AddPhoto(bob, party, "b.png");
                AddPhoto(bob, party, "c.png");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, alice.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 1));
                        AlbumNode roll = (AlbumNode)tree.Nodes[0].Nodes[0];
                        tree.SelectedNode = roll;
                        foreach (PhotoPage page in new[] { (PhotoPage)((CategoryNode)tree.Nodes[0]).ResPage, (PhotoPage)roll.ResPage })
                        {
                            Assert.True(MediaPhone.Pump(() => page.PhotoCount == 1));
                            Assert.Same(alice.Device, page.Device);
                            Assert.Same(page.CurrentFolder, typeof(PhotoPage).GetField("currentFolder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page));
                        }
                    }
                });
            }
        }

        // A new album is deleted before it is saved: the page drops it, and the phone never gets it.
        [Fact]
        public void NewAlbumDeletedAtOnceGoes()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddAlbum(phone, "Camera");
                MediaPhone.Sta(() =>
                {
                    using (PageHost host = new PageHost())
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        PhotoMainPage page = (PhotoMainPage)tree.Parent;
                        page.AddNewAlbum();
                        host.Answer(f => f.GetType() == typeof(Form), DialogResult.Yes);
                        PageHost.Call(page, "miDelete_Click", null, EventArgs.Empty);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                    }
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal("Camera", phone.Device.PhotoManager.Folders.Cast<IPhotoFolder>().Single().Title);
            }
        }

        // A new iPhone's albums are favorites of its library folder: two typed albums stay two, each
        // shows its photo, All Photos both, and a page shown anew reads them back from the phone.
        [Fact]
        public void NewIPhoneKeepsTwoAlbumsWithTheirPhotos()
        {
            using (MediaPhone phone = new MediaPhone(true))
            {
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        foreach (string name in new[] { "a", "b" })
                        {
                            ((PhotoMainPage)tree.Parent).AddNewAlbum();
                            IPhotoAlbum album = Rename(tree.Nodes[0].Nodes.Cast<AlbumNode>().Last(), "Trip " + name).Album;
                            Assert.True(new AddPhotoTask(phone.Device, album, new List<string> { Image(phone, name + ".png") }, string.Empty).WaitDone());
                        }
                    }
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 3));
                        Assert.Equal(new[] { "Camera Roll", "Trip a", "Trip b" }, tree.Nodes[0].Nodes.Cast<AlbumNode>().Select(n => n.Text));
                        Assert.True(MediaPhone.Pump(() => ((PhotoPage)((CategoryNode)tree.Nodes[0]).ResPage).PhotoCount == 2));
                        AlbumNode trip = tree.Nodes[0].Nodes.Cast<AlbumNode>().Last();
                        tree.SelectedNode = trip;
                        Assert.True(MediaPhone.Pump(() => ((PhotoPage)trip.ResPage).PhotoCount == 1));
                    }
                    // Trip b's photo deleted from All Photos leaves its album, so a later photo taking its id is in none.
                    IPhotoFolder library = phone.Device.PhotoManager.Folders.GetLibraryFolder();
                    IPhoto b = library.Items.Cast<IPhoto>().Single(p => p.FileName == "b.png");
                    Assert.True(new DeletePhotoTask(phone.Device, library, new List<GPhotoItem> { new PhotoListItem(phone.Device, library, b, null, 1) }).WaitDone());
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal(new[] { 1, 0 }, phone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Select(f => f.Items.Count));
            }
        }

        // An album is renamed and deleted; then the Camera Roll page's Delete asks and deletes a selected photo (its
        // file too, and All Photos drops it), and a photo deleted from All Photos leaves the Camera Roll page shown before.
        [Fact]
        public void IPhoneAlbumIsRenamedAndDeleted()
        {
            using (MediaPhone phone = new MediaPhone(true))
            {
                IPhoto gone = AddPhoto(phone, phone.Device.PhotoManager.Folders.CameraFolder, "a.png");
                AddPhoto(phone, phone.Device.PhotoManager.Folders.CameraFolder, "b.png");
                MediaPhone.Sta(() =>
                {
                    using (PageHost host = new PageHost())
                    using (Form form = new Form())
                    {
                        GCustomTreeView tree = ShowAlbums(form, phone.Device);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes.Count == 1));
                        PhotoMainPage page = (PhotoMainPage)tree.Parent;
                        page.AddNewAlbum();
                        AlbumNode trip = Rename(tree.Nodes[0].Nodes.Cast<AlbumNode>().Last(), "Trip");
                        page.AddNewAlbum();
                        Rename(Rename(tree.Nodes[0].Nodes.Cast<AlbumNode>().Last(), "Sea"), "Beach");
                        tree.SelectedNode = trip;
                        host.Answer(f => f.GetType() == typeof(Form), DialogResult.Yes);
                        PageHost.Call(page, "miDelete_Click", null, EventArgs.Empty);
                        Assert.True(MediaPhone.Pump(() => tree.Nodes[0].Nodes.Count == 2));

                        string file = ((ArchiveDevice)phone.Device).GetLocalPath(gone.Path);
                        PhotoPage all = (PhotoPage)((CategoryNode)tree.Nodes[0]).ResPage;
                        AlbumNode roll = (AlbumNode)tree.Nodes[0].Nodes[0];
                        tree.SelectedNode = roll;
                        PhotoPage camera = (PhotoPage)roll.ResPage;
                        Assert.True(MediaPhone.Pump(() => camera.PhotoCount == 2 && all.PhotoCount == 2));
                        CategoryView shown = (CategoryView)camera.Controls.Find("pvCategory", true)[0];
                        shown.Items.Single(i => ((PhotoListItem)i).Photo.FileName == "a.png").Selected = true;
                        PageHost.Call(camera, "miDelete_Click", null, EventArgs.Empty);
                        Assert.True(MediaPhone.Pump(() => camera.PhotoCount == 1 && all.PhotoCount == 1 && !File.Exists(file)));
                        tree.SelectedNode = tree.Nodes[0];
                        ((CategoryView)all.Controls.Find("pvCategory", true)[0]).SelectAll();
                        PageHost.Call(all, "btnDelete_Click", null, EventArgs.Empty);
                        Assert.True(MediaPhone.Pump(() => all.PhotoCount == 0 && camera.PhotoCount == 0));
                    }
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Equal("Beach", phone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Single().Title);
                Assert.Empty(phone.Device.PhotoManager.Folders.CameraFolder.Items);
            }
        }

        // Add to Album > Party twice for the same iPhone photo: her album links it once, also when read back.
        [Fact]
        public void IPhonePhotoAddedTwiceToAnAlbumIsThereOnce()
        {
            using (MediaPhone phone = new MediaPhone(true))
            {
                IPhotoFolder camera = phone.Device.PhotoManager.Folders.CameraFolder;
                IPhoto photo = AddPhoto(phone, camera, "a.png");
                IFavoriteFolder party = phone.Device.PhotoManager.FavoriteFolders.Add(phone.Device.PhotoManager.Folders.GetLibraryFolder().Id, "Party");
                Assert.True(party.Save().WaitDone());
                MediaPhone.Sta(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        Assert.True(new AddToAlbumTask(phone.Device, new List<GPhotoItem> { new PhotoListItem(phone.Device, camera, photo, null, 1) }, camera, party, true, null).WaitDone());
                    }
                });
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                Assert.Single(phone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Single().Items);
            }
        }

        // All Photos > Add Folder on an iPhone: the PC folder becomes an album (a favorite of the library folder) with its photos.
        [Fact]
        public void IPhoneFolderAddedFromAllPhotosIsAnAlbum()
        {
            using (MediaPhone phone = new MediaPhone(true))
            {
                IPhotoFolder library = phone.Device.PhotoManager.Folders.GetLibraryFolder();
                Assert.True(new AddPhotoTask(phone.Device, library, new List<string> { Image(phone, "a.png"), Image(phone, "b.png") }, "folder3").WaitDone());
                Assert.True(phone.Device.PhotoManager.Load(SyncLoadKind.Full, null, null).WaitDone());
                IFavoriteFolder album = phone.Device.PhotoManager.FavoriteFolders.Cast<IFavoriteFolder>().Single();
                Assert.Equal("folder3", album.Title);
                Assert.Equal(2, album.Items.Count);
                Assert.Equal(2, phone.Device.PhotoManager.Folders.GetLibraryFolder().Items.Count);
            }
        }

        // My Device > Backup Photos to PC: the photos' load closes its dialog by itself, asking nothing; a
        // progress dialog's Cancel asks "Are you sure to cancel?".
        [Fact]
        public void PhotoLoadClosesWithoutAskingAndCancelAsks()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddPhoto(phone, AddAlbum(phone, "Camera"), "a.png");
                MediaPhone.Sta(() =>
                {
                    using (PageHost host = new PageHost())
                    using (ProgressForm progress = new ProgressForm(phone.Device))
                    {
                        int asked = 0;
                        host.Answer(f => f.GetType() == typeof(Form) && ++asked > 0, DialogResult.Yes);
                        Assert.True(PhotoLoadForm.ShowPhotoLoad(null, phone.Device));
                        Assert.Equal(0, asked);
                        progress.Shown += delegate { PageHost.Get<GButton>(progress, "btnCancel").PerformClick(); };
                        Assert.Equal(DialogResult.Cancel, progress.ShowDialog());
                        Assert.NotEqual(0, asked);
                    }
                });
            }
        }

        // Cancel asks once; answered after the load has ended meanwhile, Yes still cancels and No lets the load close it as done.
        [Theory]
        [InlineData(DialogResult.Yes, DialogResult.Cancel)]
        [InlineData(DialogResult.No, DialogResult.OK)]
        public void PhotoLoadCancelAsksOnceAndTheAnswerHoldsWhenTheLoadEndsMeanwhile(DialogResult answer, DialogResult result)
        {
            using (MediaPhone phone = new MediaPhone())
            {
                AddPhoto(phone, AddAlbum(phone, "Camera"), "a.png");
                MediaPhone.Sta(() =>
                {
                    using (PageHost host = new PageHost())
                    using (PhotoLoadForm load = new PhotoLoadForm(phone.Device))
                    using (System.Windows.Forms.Timer stop = new System.Windows.Forms.Timer { Interval = 10000, Enabled = true })
                    {
                        int asked = 0;
                        host.Answer(f => f.GetType() == typeof(Form) && (++asked > 1 || MediaPhone.Pump(() => load.DialogResult == DialogResult.OK)), answer);
                        load.Shown += delegate { load.BeginInvoke(new MethodInvoker(() => PageHost.Get<GButton>(load, "btnCancel").PerformClick())); };
                        stop.Tick += delegate { load.Hide(); }; // a dialog left open ends ShowDialog with Cancel
                        Assert.Equal(result, load.ShowDialog());
                        Assert.Equal(1, asked);
                    }
                });
            }
        }

        // My Device (either page) > Backup Photos to PC, a folder picked: the page starts the export it hands
        // to its panel, and the photo lands in the folder.
        [Theory]
        [InlineData(typeof(DeviceInfoPage))]
        [InlineData(typeof(DeviceInfoPageForNoiTunes))]
        public void MyDevicePageBacksThePhotosUpToAPcFolder(Type type)
        {
            using (MediaPhone phone = new MediaPhone())
            {
                IPhoto photo = AddPhoto(phone, AddAlbum(phone, "Camera"), "a.png");
                string folder = Path.Combine(phone.Pc, "backup");
                MediaPhone.Sta(() =>
                {
                    using (Form form = new Form())
                    {
                        GUserControl owner = new GUserControl { Dock = DockStyle.Fill };
                        Control page = (Control)Activator.CreateInstance(type, owner);
                        owner.Controls.Add(page);
                        form.Controls.Add(owner);
                        form.Show();
                        PageHost.Call(page, "DoExportToPC", folder, new List<IPhoto> { photo });
                        Assert.True(MediaPhone.Pump(() => Directory.Exists(folder) && Directory.GetFiles(folder, "a.png", SearchOption.AllDirectories).Any()));
                    }
                });
                Assert.Equal(File.ReadAllBytes(Path.Combine(phone.Pc, "a.png")), File.ReadAllBytes(Directory.GetFiles(folder, "a.png", SearchOption.AllDirectories).Single()));
            }
        }

        /// <summary>Shows the Photos page of the phone on the form; gives its album tree.</summary>
        internal static GCustomTreeView ShowAlbums(Form form, IMobileDevice phone)
        {
            PhotoMainPage page = new PhotoMainPage(phone) { Dock = DockStyle.Fill };
            form.Controls.Add(page);
            form.Show();
            return page.Controls.OfType<GCustomTreeView>().Single();
        }

        /// <summary>Shows the Photos page of the phone, its one album picked; gives the album's page with its photos selected.</summary>
        private static PhotoPage SelectAllPhotos(Form form, IMobileDevice phone, int count, out GCustomTreeView tree)
        {
            GCustomTreeView albums = tree = ShowAlbums(form, phone);
            Assert.True(MediaPhone.Pump(() => albums.Nodes.Count == 1));
            tree.SelectedNode = tree.Nodes[0];
            PhotoPage photos = (PhotoPage)((AlbumNode)tree.Nodes[0]).ResPage;
            Assert.True(MediaPhone.Pump(() => photos.PhotoCount == count));
            ((CategoryView)photos.Controls.Find("pvCategory", true)[0]).SelectAll();
            return photos;
        }

        /// <summary>Types the name into the album's label editor (a new album's is open) and waits for the album to be saved.</summary>
        private static AlbumNode Rename(AlbumNode node, string name)
        {
            node.BeginEdit();
            ((GTextBox)typeof(GCustomTreeNode).GetField("editor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(node)).Text = name;
            node.EndEdit(false);
            Assert.True(MediaPhone.Pump(() => ((IDataItem)node.Album).ItemState == DataItemState.Unchanged));
            return node;
        }

        private static IPhotoFolder AddAlbum(MediaPhone phone, string name)
        {
            IPhotoFolder album = phone.Device.PhotoManager.Folders.Add(name, name == "Camera" ? MediaFolderCategory.Camera : MediaFolderCategory.Library);
            Assert.True(album.Save().WaitDone());
            return album;
        }

        private static IPhoto AddPhoto(MediaPhone phone, IPhotoFolder album, string name)
        {
            IPhoto photo = album.Items.Add(name);
            Assert.True(photo.Put(new FileProvider(Image(phone, name)), null, null).WaitDone());
            return photo;
        }

        /// <summary>A small picture of the PC folder.</summary>
        internal static string Image(MediaPhone phone, string name)
        {
            string file = Path.Combine(phone.Pc, name);
            using (Bitmap bitmap = new Bitmap(16, 12))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(name.StartsWith("a") ? Color.Red : Color.Blue);
                }
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }
    }
}
