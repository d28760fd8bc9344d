using System;
using System.Drawing;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// An iTunes-style backup folder seen as a phone: each kind of private data is read from its
    /// database in the folder (sms.db, AddressBook, call history, notes, Calendar, Safari, Photos, voice
    /// memos and the chat apps'). It reads only: the eraser edits the databases itself.
    /// </summary>
    public class iTunesBackupDevice : IMobileDevice
    {
        private readonly ContactManager contactManager;
        private readonly RecordingManager recordingManager;

        public iTunesBackupDevice(BackupDirectoryInfo backupDirectoryInfo, bool readOnly)
        {
            this.BackupDirectoryInfo = backupDirectoryInfo;
            this.Connection = new BackupConnection(backupDirectoryInfo);
            this.DeviceInfo = new BackupDeviceInfo(backupDirectoryInfo);
            this.contactManager = new ContactManager(this);
            this.SmsManager = new SmsManager(this);
            this.CallManager = new CallManager(this);
            this.CalendarManager = new CalendarManager(this);
            this.NotesManager = new NotesManager(this);
            this.ReminderManager = new ReminderManager(this);
            this.BrowserMarkManager = new BrowserMarkManager(this);
            this.BrowserHistoryManager = new BrowserHistoryManager(this);
            this.PhotoManager = new PhotoManager(this);
            this.recordingManager = new RecordingManager(this);
            this.WhatsappManager = new ChatManager(this, () => backupDirectoryInfo.WhatsappDBFullPath,
                "select Z_PK as Id, ZPARTNERNAME as Name, ZCONTACTJID as UID from ZWACHATSESSION order by Z_PK");
            this.ViberManager = new ChatManager(this, () => backupDirectoryInfo.ViberDBFullPath,
                "select Z_PK as Id, ZNAME as Name, '' as UID from ZCONVERSATION order by Z_PK");
            this.KikManager = new ChatManager(this, () => this.FindBackupFile("AppDomainGroup-group.com.kik.chat", "kik.sqlite"),
                "select Z_PK as Id, ZDISPLAYNAME as Name, ZJID as UID from ZKIKCHAT order by Z_PK");
            this.LineManager = new ChatManager(this, () => this.FindBackupFile("AppDomainGroup-group.com.linecorp.line", "Line.sqlite"),
                "select Z_PK as Id, ZNAME as Name, ZMID as UID from ZCHAT order by Z_PK");
        }

        public BackupDirectoryInfo BackupDirectoryInfo { get; private set; }

        /// <summary>The iOS version of the phone the backup was made of.</summary>
        public Version Version
        {
            get { return this.BackupDirectoryInfo.ProductVersion; }
        }

        public IDeviceConnection Connection { get; private set; }

        public IDeviceInfo DeviceInfo { get; private set; }

        public DeviceCapacitabilities Capacitabilities
        {
            get { return DeviceCapacitabilities.Contact | DeviceCapacitabilities.Sms | DeviceCapacitabilities.CallLog | DeviceCapacitabilities.Calendar | DeviceCapacitabilities.Photo; }
        }

        public bool IsStorageExists
        {
            get { return false; }
        }

        public IStorageSpaceInfos StorageInfos
        {
            get { return null; }
        }

        public IDataStatistics Statistics
        {
            get { return null; }
        }

        public IDeviceSettings Settings
        {
            get { return null; }
        }

        public IDaemonManager DaemonManager
        {
            get { return null; }
        }

        public IFileManager FileManager
        {
            get { return null; }
        }

        internal ContactManager ContactManager
        {
            get { return this.contactManager; }
        }

        IContactManager IMobileDevice.ContactManager
        {
            get { return this.contactManager; }
        }

        public ISmsManager SmsManager { get; private set; }

        public ICallManager CallManager { get; private set; }

        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }

        public ICalendarManager CalendarManager { get; private set; }

        public INotesManager NotesManager { get; private set; }

        public IReminderManager ReminderManager { get; private set; }

        public IAlarmClockManager AlarmManager
        {
            get { return null; }
        }

        public IBrowserMarkManager BrowserMarkManager { get; private set; }

        public IBrowserHistoryManager BrowserHistoryManager { get; private set; }

        public IPhotoManager PhotoManager { get; private set; }

        public IMusicManager MusicManager
        {
            get { return null; }
        }

        public IVideoManager VideoManager
        {
            get { return null; }
        }

        public IMediaLibManager MediaManager
        {
            get { return null; }
        }

        public IRingtoneManager RingtoneManager
        {
            get { return null; }
        }

        /// <summary>The voice memos, read as one list.</summary>
        public IMobileReadSync RecordingManager
        {
            get { return this.recordingManager; }
        }

        IRecordingManager IMobileDevice.RecordingManager
        {
            get { return this.recordingManager; }
        }

        public IVoicemailManager VoicemailManager
        {
            get { return null; }
        }

        public IAppManager AppManager
        {
            get { return null; }
        }

        public IAppListManager AppListManager
        {
            get { return null; }
        }

        public IAppDocumentManager AppDocumentManager
        {
            get { return null; }
        }

        public IWhatsappManager WhatsappManager { get; private set; }

        public IWhatsappManager ViberManager { get; private set; }

        public IWhatsappManager KikManager { get; private set; }

        public IWhatsappManager LineManager { get; private set; }

        public IWeChatManager WeChatManager
        {
            get { return null; }
        }

        public Bitmap GetScreenshot()
        {
            return null;
        }

        /// <summary>The file of the domain whose path ends with the name, as the manifest lists it; null when there is none.</summary>
        internal string FindBackupFile(string domain, string fileName)
        {
            foreach (MBFileRecord record in this.BackupDirectoryInfo.ManifestDB.Files.Values)
            {
                if (string.Equals(record.Domain, domain, StringComparison.OrdinalIgnoreCase) && (record.Path ?? string.Empty).EndsWith(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    return this.BackupDirectoryInfo.GetBackupFilePath(record.Key);
                }
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
