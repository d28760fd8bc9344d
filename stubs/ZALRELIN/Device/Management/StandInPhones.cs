// Stand-in for the phone detection of the USB layer (usbmux for iPhones, adb for Android phones): the phones
// plugged in are the folders named by the ZALRELIN_PHONES setting, each one a StandInPhone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// The device source of the stand-in phones. ZALRELIN_PHONES (environment) lists their folders,
    /// separated as PATH is; an entry may start with "ios=" or "android=" to set the platform a
    /// phone gets when its folder has no DeviceInfo.xml yet (Android when not said). A folder that
    /// is there is a phone plugged in; the same folder gives the same phone at every scan, until
    /// it is made anew.
    /// </summary>
    public static class StandInPhones
    {
        public const string SettingName = "ZALRELIN_PHONES";

        private static readonly Dictionary<string, StandInPhone> phones = new Dictionary<string, StandInPhone>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The phones whose folders are there; give it to DeviceManager.RegisterDeviceSource.</summary>
        public static IEnumerable<IMobileDevice> GetDevices()
        {
            List<IMobileDevice> found = new List<IMobileDevice>();
            string setting = Environment.GetEnvironmentVariable(SettingName);
            if (string.IsNullOrEmpty(setting))
            {
                return found;
            }
            lock (phones)
            {
                foreach (string entry in setting.Split(new char[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    MobilePlatformID platform = MobilePlatformID.Android;
                    string folder = entry;
                    int equals = entry.IndexOf('=');
                    if (equals > 0)
                    {
                        platform = entry.Substring(0, equals).Trim().Equals("ios", StringComparison.OrdinalIgnoreCase) ? MobilePlatformID.iOS : MobilePlatformID.Android;
                        folder = entry.Substring(equals + 1);
                    }
                    folder = Path.GetFullPath(folder.Trim());
                    if (!Directory.Exists(folder))
                    {
                        continue;
                    }
                    StandInPhone phone;
                    // A folder made anew, without DeviceInfo.xml, is a phone plugged in anew.
                    if (!phones.TryGetValue(folder, out phone) || !File.Exists(Path.Combine(folder, ArchiveDevice.DeviceInfoFileName)))
                    {
                        phone = Create(folder, platform);
                        phones[folder] = phone;
                    }
                    found.Add(phone);
                }
            }
            return found;
        }

        /// <summary>
        /// The phone of the folder; a folder without DeviceInfo.xml gets one of the platform first,
        /// and a new phone its camera album, as a phone has (an iPhone its library folder too, which
        /// holds the photos of its albums).
        /// </summary>
        private static StandInPhone Create(string folder, MobilePlatformID platform)
        {
            string infoFile = Path.Combine(folder, ArchiveDevice.DeviceInfoFileName);
            DeviceInfoRecord info = RecordFile.ReadOne<DeviceInfoRecord>(infoFile);
            bool isNew = info == null;
            if (isNew)
            {
                bool ios = platform == MobilePlatformID.iOS;
                info = new DeviceInfoRecord
                {
                    DisplayName = Path.GetFileName(folder),
                    Manufacturer = "Stand-in",
                    Brand = "Stand-in",
                    Model = ios ? "Stand-in iPhone" : "Stand-in Android",
                    OSPlatform = platform,
                    OSVersion = ios ? "14.0" : "10",
                    SerialNumber = SerialOf(folder),
                    ScreenWidth = 1080,
                    ScreenHeight = 1920,
                    Capacity = 16L << 30,
                };
                RecordFile.WriteOne(infoFile, info);
            }
            StandInPhone phone = info.OSPlatform == MobilePlatformID.iOS ? (StandInPhone)new IOSDevice(folder) : new AndroidDevice(folder);
            if (isNew)
            {
                IPhotoManager photos = ((IMobileDevice)phone).PhotoManager;
                photos.Load(null, null).WaitDone();
                photos.Folders.Add(phone is IOSDevice ? "DCIM/Camera Roll" : "DCIM/Camera", MediaFolderCategory.Camera).Save().WaitDone();
                if (phone is IOSDevice)
                {
                    photos.Folders.Add("Photos/Photo Library", MediaFolderCategory.Library).Save().WaitDone();
                }
            }
            return phone;
        }

        /// <summary>A serial number that stays the same for the folder.</summary>
        private static string SerialOf(string folder)
        {
            return HashHelper.ComputeMD5(folder, Encoding.UTF8, true).Substring(0, 16);
        }
    }
}
