using System;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS.iTunesBackup;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// An iTunes-style backup folder: its Info.plist, its manifest (Manifest.db from iOS 10, Manifest.mbdb
    /// before) and the files it keeps under their ids (SHA-1 of "domain-relativePath"), in a subfolder
    /// named by the id's first two letters from iOS 10 on, flat before. The paths of the databases the
    /// eraser works on follow from their domains and paths on the phone.
    /// </summary>
    public class BackupDirectoryInfo
    {
        public BackupDirectoryInfo(string path)
        {
            this.FullName = path;
            this.ProductVersion = new Version(10, 0);
        }

        public string FullName { get; private set; }

        public string FilePath
        {
            get { return this.FullName; }
        }

        public Version ProductVersion { get; set; }

        public string DeviceName { get; private set; }

        public string ProductType { get; private set; }

        public string SerialNumber { get; private set; }

        /// <summary>Manifest.db, or Manifest.mbdb when only that one is there.</summary>
        public string ManifestFile
        {
            get
            {
                string db = Path.Combine(this.FullName, "Manifest.db");
                string mbdb = Path.Combine(this.FullName, "Manifest.mbdb");
                return !File.Exists(db) && File.Exists(mbdb) ? mbdb : db;
            }
        }

        public IBackupManifestDB ManifestDB
        {
            get { return new BackupManifestDB(this.ManifestFile); }
        }

        /// <summary>Reads what Info.plist tells of the phone.</summary>
        public void Load()
        {
            NSDictionary info = NSDictionary.FromFile(Path.Combine(this.FullName, "Info.plist"));
            if (info != null)
            {
                this.DeviceName = info.TryGetString("Device Name");
                this.ProductType = info.TryGetString("Product Type");
                this.SerialNumber = info.TryGetString("Serial Number");
                Version version;
                if (Version.TryParse(info.TryGetString("Product Version") ?? string.Empty, out version))
                {
                    this.ProductVersion = version;
                }
            }
        }

        /// <summary>Where the folder keeps the file of the id.</summary>
        public string GetBackupFilePath(string fileId)
        {
            if (this.ProductVersion.Major >= 10)
            {
                return Path.Combine(this.FullName, fileId.Substring(0, 2), fileId);
            }
            return Path.Combine(this.FullName, fileId);
        }

        private string Of(string domain, string relativePath)
        {
            return this.GetBackupFilePath(BackupService.GetBackupFileId(domain, relativePath));
        }

        public string SMSDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/SMS/sms.db"); }
        }

        public string ContactDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/AddressBook/AddressBook.sqlitedb"); }
        }

        public string ContactImageDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/AddressBook/AddressBookImages.sqlitedb"); }
        }

        public string ContactAccountDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/Accounts/Accounts3.sqlite"); }
        }

        public string CalllogDBFullPath
        {
            get { return this.Of("WirelessDomain", "Library/CallHistory/call_history.db"); }
        }

        public string CalllogDBFullPath_iOS8
        {
            get { return this.Of("HomeDomain", "Library/CallHistoryDB/CallHistory.storedata"); }
        }

        public string NotesDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/Notes/notes.sqlite"); }
        }

        public string NotesDBFullPath_iOS9
        {
            get { return this.Of("AppDomainGroup-group.com.apple.notes", "NoteStore.sqlite"); }
        }

        /// <summary>Calendar.sqlitedb, which holds the reminders too.</summary>
        public string CalendarDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/Calendar/Calendar.sqlitedb"); }
        }

        public string BookmarkDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/Safari/Bookmarks.db"); }
        }

        public string BrowserHistoryDBFullPath_iOS6
        {
            get { return this.Of("HomeDomain", "Library/Safari/History.plist"); }
        }

        public string BrowserHistoryDBFullPath_iOS7
        {
            get { return this.Of("AppDomain-com.apple.mobilesafari", "Library/Safari/History.plist"); }
        }

        public string BrowserHistoryDBFullPath_iOS8
        {
            get { return this.Of("AppDomain-com.apple.mobilesafari", "Library/Safari/History.db"); }
        }

        public string BrowserCookieDBFullPath
        {
            get { return this.Of("HomeDomain", "Library/Cookies/Cookies.binarycookies"); }
        }

        public string PhotoDBFullPath
        {
            get { return this.Of("CameraRollDomain", "Media/PhotoData/Photos.sqlite"); }
        }

        public string RecordingDBFullPath
        {
            get { return this.Of("MediaDomain", "Media/Recordings/Recordings.db"); }
        }

        public string RecordingDBFullPath_iOS12
        {
            get { return this.Of("MediaDomain", "Media/Recordings/CloudRecordings.db"); }
        }

        public string RecordingDBFullPath_iOS15
        {
            get { return this.Of("AppDomainGroup-group.com.apple.VoiceMemos.shared", "Recordings/CloudRecordings.db"); }
        }

        public string WhatsappDBFullPath
        {
            get { return this.Of("AppDomainGroup-group.net.whatsapp.WhatsApp.shared", "ChatStorage.sqlite"); }
        }

        public string ViberDBFullPath
        {
            get { return this.Of("AppDomain-com.viber", "Documents/Contacts.data"); }
        }
    }
}
