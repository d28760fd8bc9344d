using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Tests.Part003
{
    /// <summary>
    /// A stand-in Android phone plugged in for a test (adb finds it by its serial number): a user app and a
    /// system app, a song, a photo, a file on its card, a contact, a message and a call.
    /// </summary>
    internal sealed class StandInAndroid : IDisposable
    {
        public StandInAndroid()
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "p023-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            RecordFile.Write(Path.Combine(this.Folder, "Apps.xml"), new List<AppRecord>
            {
                new AppRecord { Id = 1, PackageName = "com.example.game", DisplayName = "Game" },
                new AppRecord { Id = 2, PackageName = "com.android.settings", DisplayName = "Settings", IsSystem = true },
            });
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, "android=" + this.Folder);
            this.Phone = (AndroidDevice)StandInPhones.GetDevices().Single(d => d is AndroidDevice);
            IMobileDevice phone = this.Phone;
            phone.Connection.BeginConnect().WaitDone();
            string media = Path.Combine(this.Folder, "media.bin");
            File.WriteAllBytes(media, new byte[] { 1, 2, 3 });
            phone.MusicManager.Musics.Add("song.mp3").Put(new FileProvider(media), null, null).WaitDone();
            IPhotoFolder album = phone.PhotoManager.Folders.Add("DCIM/Camera", MediaFolderCategory.Camera);
            album.Save().WaitDone();
            album.Items.Add("beach.jpg").Put(new FileProvider(media), null, null).WaitDone();
            phone.ContactManager.Contacts.Add("Ann", null, "Lee").Save().WaitDone();
            ISmsThread thread = phone.SmsManager.Threads.Add(0, new[] { "555" }, DateTime.Now);
            thread.Items.Add(SmsType.SMS, "555", "hello");
            thread.Save().WaitDone();
            phone.CallManager.CallLog.Add("555", DateTime.Now, TimeSpan.FromSeconds(5), CallType.Outgoing).Save().WaitDone();
            this.CardFile = this.Phone.GetLocalPath("/sdcard/Download/notes.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(this.CardFile));
            File.WriteAllText(this.CardFile, "card");
        }

        public string Folder { get; private set; }

        public string CardFile { get; private set; }

        public AndroidDevice Phone { get; private set; }

        /// <summary>The phone's data, read again from its folder: apps, songs, photos, contacts, threads, calls.</summary>
        public int[] Counts()
        {
            IMobileDevice phone = new AndroidDevice(this.Folder);
            phone.AppManager.Applications.Load(null, null).WaitDone();
            phone.MusicManager.Load(null, null).WaitDone();
            phone.PhotoManager.Load(null, null).WaitDone();
            phone.ContactManager.Load(null, null).WaitDone();
            phone.SmsManager.Threads.Load(null, null).WaitDone();
            phone.CallManager.CallLog.Load(null, null).WaitDone();
            return new[] { phone.AppManager.Applications.Count, phone.MusicManager.Musics.Count, phone.PhotoManager.PhotoCount,
                phone.ContactManager.Contacts.Count, phone.SmsManager.Threads.Count, phone.CallManager.CallLog.Count };
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, null);
            try
            {
                Directory.Delete(this.Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
