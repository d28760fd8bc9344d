using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A device kept in a folder: each kind of data in an XML file of records (Contacts.xml,
    /// Sms.xml, CallLog.xml, Music.xml ...), its identity in DeviceInfo.xml and its file system
    /// under Files, where the media files are. A backup is such a folder packed into one file
    /// (BackupFileInfo); the stand-in phones keep theirs open on this machine.
    /// </summary>
    public class ArchiveDevice : IMobileDevice
    {
        public const string DeviceInfoFileName = "DeviceInfo.xml";
        public const string FilesFolderName = "Files";

        private readonly Dictionary<string, int> lastIds = new Dictionary<string, int>();
        private readonly BackupFileInfo file;
        private string folder;

        /// <summary>A device over the folder, as it is.</summary>
        public ArchiveDevice(string folder, string storageRoot)
        {
            this.folder = folder;
            this.StorageRoot = storageRoot;
            this.SyncRoot = new object();
            this.Connection = new ArchiveConnection(this, new ArchiveBaseInfo(folder));
            this.DeviceInfo = new BackupDeviceInfo(this);
            this.StorageInfos = new ArchiveStorageInfos(this);
            this.FileManager = new ArchiveFileManager(this);
            this.ContactManager = new ContactManager(this);
            this.SmsManager = new SmsManager(this);
            this.CallManager = new CallManager(this);
            this.CalendarManager = new CalendarManager(this);
            this.MusicManager = new MusicManager(this);
            this.MediaManager = new MediaLibManager(this, (MusicManager)this.MusicManager);
            this.PhotoManager = new PhotoManager(this);
            this.VideoManager = new VideoManager(this);
            this.AppManager = new AppManager(this);
        }

        /// <summary>The device of a backup file, unpacked when first used and packed again on Dispose.</summary>
        internal ArchiveDevice(BackupFileInfo file)
            : this(null, "/")
        {
            this.file = file;
            this.Connection = new ArchiveConnection(this, file.BaseInfo);
        }

        /// <summary>The folder the data is kept in.</summary>
        public string Folder
        {
            get
            {
                lock (this.SyncRoot)
                {
                    if (this.folder == null)
                    {
                        this.folder = this.file.Open();
                    }
                    return this.folder;
                }
            }
        }

        /// <summary>The device path of its storage, under which new media go.</summary>
        public string StorageRoot { get; private set; }

        /// <summary>Held while a file of the folder is read or written.</summary>
        public object SyncRoot { get; private set; }

        /// <summary>Set once anything was written to the folder.</summary>
        public bool IsChanged { get; set; }

        public IDeviceConnection Connection { get; protected set; }

        public IDeviceInfo DeviceInfo { get; protected set; }

        public virtual DeviceCapacitabilities Capacitabilities
        {
            get
            {
                return DeviceCapacitabilities.Contact | DeviceCapacitabilities.Sms | DeviceCapacitabilities.CallLog | DeviceCapacitabilities.Calendar
                    | DeviceCapacitabilities.App | DeviceCapacitabilities.File | DeviceCapacitabilities.Photo | DeviceCapacitabilities.Music
                    | DeviceCapacitabilities.Video | DeviceCapacitabilities.AS_TYPE_PLAYLIST;
            }
        }

        public bool IsStorageExists
        {
            get { return true; }
        }

        public IStorageSpaceInfos StorageInfos { get; private set; }

        /// <summary>An archive's statistics are its storage figures.</summary>
        public IDataStatistics Statistics
        {
            get { return (IDataStatistics)this.StorageInfos; }
        }

        public virtual IDeviceSettings Settings
        {
            get { return null; }
        }

        public virtual IDaemonManager DaemonManager
        {
            get { return null; }
        }

        public IFileManager FileManager { get; private set; }

        public IContactManager ContactManager { get; private set; }

        public ISmsManager SmsManager { get; private set; }

        public ICallManager CallManager { get; private set; }

        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }

        public ICalendarManager CalendarManager { get; private set; }

        public INotesManager NotesManager
        {
            get { return null; }
        }

        public IReminderManager ReminderManager
        {
            get { return null; }
        }

        public IAlarmClockManager AlarmManager
        {
            get { return null; }
        }

        public IBrowserMarkManager BrowserMarkManager
        {
            get { return null; }
        }

        public IBrowserHistoryManager BrowserHistoryManager
        {
            get { return null; }
        }

        public IPhotoManager PhotoManager { get; private set; }

        public IMusicManager MusicManager { get; private set; }

        public IVideoManager VideoManager { get; private set; }

        public IMediaLibManager MediaManager { get; private set; }

        public IRingtoneManager RingtoneManager
        {
            get { return null; }
        }

        public IRecordingManager RecordingManager
        {
            get { return null; }
        }

        public IVoicemailManager VoicemailManager
        {
            get { return null; }
        }

        public IAppManager AppManager { get; private set; }

        public IAppListManager AppListManager
        {
            get { return null; }
        }

        public IAppDocumentManager AppDocumentManager
        {
            get { return null; }
        }

        public IWhatsappManager WhatsappManager
        {
            get { return null; }
        }

        public IWeChatManager WeChatManager
        {
            get { return null; }
        }

        public virtual Bitmap GetScreenshot()
        {
            return null;
        }

        /// <summary>The full name of a data file of the folder.</summary>
        public string GetDataFile(string fileName)
        {
            return Path.Combine(this.Folder, fileName);
        }

        /// <summary>Where the file of a device path is kept on this machine.</summary>
        public string GetLocalPath(string devicePath)
        {
            string relative = (devicePath ?? string.Empty).Replace('\\', '/').Trim('/');
            string root = Path.Combine(this.Folder, FilesFolderName);
            return relative.Length == 0 ? root : Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Called once the file of a media is written, before its record is; a phone reads what the file tells here.</summary>
        protected internal virtual void OnMediaFilePut(MediaRecord record, string localFile)
        {
        }

        /// <summary>The next free id of the records of the file; seeded from the ids read.</summary>
        internal int NextId(string fileName, Func<IEnumerable<ArchiveRecord>> read)
        {
            lock (this.SyncRoot)
            {
                int id;
                if (!this.lastIds.TryGetValue(fileName, out id))
                {
                    foreach (ArchiveRecord record in read())
                    {
                        id = Math.Max(id, record.Id);
                    }
                }
                this.lastIds[fileName] = ++id;
                return id;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>The device of a backup file packs what was written into the file and drops its unpacked folder.</summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (this.SyncRoot)
            {
                if (this.file != null && this.folder != null)
                {
                    string infoFile = this.GetDataFile(DeviceInfoFileName);
                    if (this.IsChanged && !System.IO.File.Exists(infoFile))
                    {
                        RecordFile.WriteOne(infoFile, ((ArchiveDeviceInfo)this.DeviceInfo).Record);
                    }
                    this.file.Close(this.folder, this.IsChanged);
                    this.folder = null;
                    this.IsChanged = false;
                    this.lastIds.Clear();
                }
            }
        }
    }
}
