using System;
using System.IO;
using System.Linq;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Tests.Part006.Toolbox
{
    /// <summary>Stand-in phones in a temp folder, and what the toolbox tests put on them.</summary>
    internal static class ToolboxPhones
    {
        /// <summary>Connected stand-in phones, one for each new folder under root: Android ones, an iPhone for a name after "ios=".</summary>
        public static IMobileDevice[] Phones(string root, params string[] names)
        {
            return names.Select(entry =>
            {
                string name = entry.Replace("ios=", "");
                string folder = Directory.CreateDirectory(Path.Combine(root, name)).FullName;
                RecordFile.WriteOne(Path.Combine(folder, ArchiveDevice.DeviceInfoFileName), new DeviceInfoRecord { DisplayName = name, OSPlatform = name == entry ? MobilePlatformID.Android : MobilePlatformID.iOS, SerialNumber = name, Capacity = 16L << 30 });
                ArchiveDevice phone = name == entry ? new AndroidDevice(folder) : (ArchiveDevice)new IOSDevice(folder);
                Assert.True(phone.Connection.BeginConnect().WaitDone());
                return (IMobileDevice)phone;
            }).ToArray();
        }

        /// <summary>A song of the given bytes, in the playlist when one is named.</summary>
        public static IAudio AddSong(IMobileDevice phone, string name, string playlist = null)
        {
            IAudio song = phone.MusicManager.Musics.Add(name, MediaCategoryType.Song);
            song.Artist = "Band";
            Assert.True(song.Put(new StreamProvider(new MemoryStream(new byte[] { 1, 2, 3, 4 })), null, null).WaitDone());
            if (playlist != null)
            {
                IPlaylist list = phone.MusicManager.Playlists.Add(playlist);
                list.Items.Add(song.Id);
                Assert.True(phone.MusicManager.Playlists.Save(null, null, null).WaitDone());
            }
            return song;
        }

        public static IPhoto AddPhoto(IMobileDevice phone, string album, string name, MediaFolderCategory category = MediaFolderCategory.Camera)
        {
            IPhotoFolder folder = phone.PhotoManager.Folders.Add(album, category);
            Assert.True(folder.Save(null, null).WaitDone());
            IPhoto photo = folder.Items.Add(name);
            Assert.True(photo.Put(new StreamProvider(new MemoryStream(new byte[] { 5, 6, 7 })), null, null).WaitDone());
            return photo;
        }

        /// <summary>A photo in an album made as the Photos page makes one: a folder, on an iPhone a favorite of its library folder holding the photo put there.</summary>
        public static void AddToAlbum(IMobileDevice phone, string album, string name)
        {
            IPhotoManager photos = phone.PhotoManager;
            if ((photos.Capacitabilities & MediaCapacitability.LikeAFavorite) != MediaCapacitability.LikeAFavorite)
            {
                AddPhoto(phone, album, name, MediaFolderCategory.Library);
                return;
            }
            IPhoto photo = AddPhoto(phone, "Photos/Photo Library", name, MediaFolderCategory.Library);
            IPhotoFolder library = photos.Folders.GetLibraryFolder();
            IFavoriteFolder favorite = photos.FavoriteFolders.Add(library.Id, album);
            favorite.Items.Add(library.Id, photo.Id);
            Assert.True(favorite.Save().WaitDone());
        }

        public static void AddVideo(IMobileDevice phone, string folderPath, string name)
        {
            IVideoFolder folder = phone.VideoManager.Folders.Add(folderPath, MediaFolderCategory.Movie);
            Assert.True(folder.Save(null, null).WaitDone());
            Assert.True(folder.Items.Add(name, MediaCategoryType.Movie).Put(new StreamProvider(new MemoryStream(new byte[] { 8, 9 })), null, null).WaitDone());
        }

        /// <summary>Loads the list (or its manager) and gives its items.</summary>
        public static T[] Load<T>(IMobileReadSync sync, System.Collections.IEnumerable items = null)
        {
            Assert.True(sync.Load(null, null).WaitDone());
            return (items ?? (System.Collections.IEnumerable)sync).Cast<T>().ToArray();
        }
    }
}
