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

        public static void AddPhoto(IMobileDevice phone, string album, string name)
        {
            IPhotoFolder folder = phone.PhotoManager.Folders.Add(album, MediaFolderCategory.Camera);
            Assert.True(folder.Save(null, null).WaitDone());
            Assert.True(folder.Items.Add(name).Put(new StreamProvider(new MemoryStream(new byte[] { 5, 6, 7 })), null, null).WaitDone());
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
