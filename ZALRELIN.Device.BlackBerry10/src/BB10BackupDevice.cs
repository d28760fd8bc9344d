/*
 * Presents an unpacked backup archive through the device interface. BackupBaseInfo turns a backup
 * path into device info, with the path as its Id. BlackBerry10Device keeps the archive's file info
 * and a connection built from it. It creates its databases and managers on first use, rooted at
 * the unpack folder, and passes itself to most of the managers. Features a backup cannot offer
 * either return null or throw NotSupportedException, so callers must handle both.
 */
using System;
using System.Drawing;

using ZALRELIN.Device.BlackBerry.Archive;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// Device info for a backup, keyed by its path. Path cannot be set, and the backup cannot be
    /// deleted.
    /// </summary>
    class BackupBaseInfo : DeviceBaseInfo, IBackupDeviceBaseInfo
    {        
        /// <summary>
        /// The path is passed as the first argument and comes back through Id, which Path returns.
        /// Every other text field is empty, and the platform is fixed to BlackBerry.
        /// </summary>
        public BackupBaseInfo(string path) : base(path, String.Empty, String.Empty,
            String.Empty, String.Empty, String.Empty, MobilePlatformID.BlackBerry, String.Empty, String.Empty, false)
        {
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);                        
        }
        
        /// <summary>
        /// Path is the only view of the backup's location. Both file-time properties below read it
        /// live on each access, so they follow any change on disk.
        /// </summary>
        public string Path
        {
            get { return Id;}
            set { throw new NotSupportedException();}           
        }

        public DateTime AddedTime
        {
            // File times of the backup path. A path that does not exist gives the 1601 placeholder
            // time, not an exception.
            get { return System.IO.File.GetCreationTime(Path); }
        }
        
        public DateTime ModifiedTime
        {
            // Like AddedTime, this gives the placeholder time rather than throwing when the path
            // is missing.
            get { return System.IO.File.GetLastWriteTime(Path); }
        }

        public void Delete()
        {
            throw new NotSupportedException();
        }
    }
    
    /// <summary>
    /// Shows an unpacked archive as a device. The managers are created lazily over the unpack
    /// folder.
    /// </summary>
    class BlackBerry10Device : IMobileDevice
    {
        BackupConnection connection;
        BB10BackupFileInfo packetInfo;
        DeviceInfo deviceInfo;
        StorageSpaceInfos storageSpaceInfos;
        MVPWCollectHelper mvpHelper;
        object mvpSyncObj = new object();
        
        CalendarDB calendarDB;
        SimSmsDB simSmsDB;

        CalendarManager calendarManager;
        MusicManager musicManager;
        VideoManager videoManager;
        SMSManager smsManager;
        PhotoManager photoManager;
        CallManager callManager;
        ContactManager contactManager;
        
        VersionKind versionKind;

        /// <summary>
        /// packetInfo and versionKind are set before DeviceInfo is first read. The DeviceInfo built
        /// from this therefore sees them already assigned, and OSVersion is copied from the archive
        /// once at construction.
        /// </summary>
        public BlackBerry10Device(BB10BackupFileInfo fileInfo)
        {
            connection = new BackupConnection(this, fileInfo);
            packetInfo = fileInfo;
            versionKind = fileInfo.ReadKind;
            // Reading DeviceInfo creates deviceInfo, so the field is not null on the next line.
            if(this.DeviceInfo != null)
                deviceInfo.OSVersion = fileInfo.OsVersion;
        }

        public void Dispose()
        {            
            // Dispose(bool) does nothing, so this call only stops finalization. No database or
            // manager created below is released here.
            Dispose(true);
            GC.SuppressFinalize(this);            
        }
        
        private void Dispose(bool disposing)
        {            
        }
        
        /// <summary>
        /// A backup has no live screen, so this always returns null and callers must check for it.
        /// </summary>
        public Bitmap GetScreenshot()
        {
            return null;
        }        
        
        #region IMobileDevice
        /// <summary>
        /// The explicit interface member forwards to the typed property. Code that holds the
        /// concrete device gets a BackupConnection without a cast.
        /// </summary>
        IDeviceConnection IMobileDevice.Connection
        {
            get
            {
                return this.Connection;
            }
        }
        
        public BackupConnection Connection
        {
            get
            {
                return connection;
            }
        }
        
        /// <summary>
        /// The database objects are opened on the unpack folder the first time they are used. They
        /// are never refreshed when the folder changes.
        /// </summary>
        internal SimSmsDB SimSMSDB
        {
            get
            {
                if (simSmsDB == null)
                {
                    // The SMS store is opened on the unpack folder taken at first access, so the
                    // archive must already be unpacked before anything reads this.
                    simSmsDB = new SimSmsDB(packetInfo.UnzipDirPath);
                }
                return simSmsDB;
            }
        }

        internal CalendarDB CalendarDB
        {
            get
            {
                if (calendarDB == null)
                {
                    // ReadKind is read from the file info here, while BBVersion keeps the copy
                    // made in the constructor. Both come from the same archive.
                    calendarDB = new CalendarDB(packetInfo.UnzipDirPath, packetInfo.ReadKind);
                }
                return calendarDB;
            }
        }
        
        internal MVPWCollectHelper MVPHelper
        {
            get
            {
                // Only this helper is guarded by a lock. The other lazy members can be created
                // twice by threads that race.
                lock (mvpSyncObj)
                {
                    if (mvpHelper == null)
                    {
                        mvpHelper = new MVPWCollectHelper(packetInfo.UnzipDirPath);                        
                    }
                    return mvpHelper;
                }
            }
        }
        
        public string Name
        {
            get
            {
                // The display name comes straight from the archive's file info and is read again
                // on each access.
                return packetInfo.Name;
            }
        }
        
        public string Address
        {
            // CallManager and ContactManager receive this value when they are created. They keep
            // the unpack folder from that moment.
            get { return packetInfo.UnzipDirPath; }
            // The address is fixed by the archive, so setting it does nothing.
            set { }
        }

        public IAppManager AppManager
        {
            // Members that return null mean the feature is absent. Callers should test for null
            // here, whereas the members further down throw instead.
            get { return null; }
        }

        public ICalendarManager CalendarManager
        {
            get
            {                
                if (calendarManager == null)
                {
                    calendarManager = new CalendarManager(this);
                }
                return calendarManager;
            }
        }

        public ICallManager CallManager
        {
            get
            {
                if (callManager == null)
                {
                    // The namespace-qualified name picks this library's call manager. It is built
                    // with both the device and its unpack folder.
                    callManager = new BlackBerry.CallManager(this, Address);
                }

                return callManager;                
            }
        }

        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }

        public DeviceCapacitabilities Capacitabilities
        {
            // Six data kinds are advertised. A caller that checks these flags before asking for a
            // manager will only ask for these six.
            get { return (DeviceCapacitabilities)(DeviceCapacitabilities.Music|DeviceCapacitabilities.Photo
            |DeviceCapacitabilities.Video|DeviceCapacitabilities.Calendar
                        | DeviceCapacitabilities.Contact|DeviceCapacitabilities.SMS);
            }
        }

        public DeviceConnectionMode ConnectionMode
        {
            // Advertises Write even though the managers refuse to save.
            get { return (DeviceConnectionMode.Read | DeviceConnectionMode.Write | DeviceConnectionMode.Backup);
            }
        }

        public IContactManager ContactManager
        {
            get
             {
                 if (contactManager == null)
                 {
                     contactManager = new ContactManager(this, Address);
                 }
                 return contactManager;                
             }
        }
        
        public IDaemonManager DaemonManager
        {
            get { return null; }
        }

        IDeviceInfo IMobileDevice.DeviceInfo
        {
            get
            {
                return this.DeviceInfo;
            }
        }
        public DeviceInfo DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                {               
                    // Created on first read with this device as its owner. The constructor
                    // triggers that first read, so the field is already set once construction
                    // ends.
                    deviceInfo = new DeviceInfo(this);
                }
                return deviceInfo;
            }
        }

        IFileManager IMobileDevice.FileManager
        {
            get { return null; }
        }

        public bool IsStorageExists
        {
            // Always true here, since a backup has no storage that could be missing.
            get { return true;}
        }

        public IMediaLibManager MediaManager
        {
            get
            {
                // This one throws instead of returning null, unlike FileManager above. A caller
                // that probes it must catch the exception.
                throw new NotSupportedException();
            }
        }

        public IMusicManager MusicManager
        {
            get
            {
                if (musicManager == null)
                {
                    musicManager = new MusicManager(this);
                }
                return musicManager;                
            }
        }

        public IPhotoManager PhotoManager
        {
            get
            {
                if (photoManager == null)
                {
                    photoManager = new PhotoManager(this);
                }
                return photoManager;                
            }
        }
        
        public ISmsManager SmsManager
        {
            get
            {
                if (smsManager == null)
                {
                    smsManager = new SMSManager(this);
                }
                return smsManager;                                
            }
        }

        public IDataStatistics Statistics
        {
            get { return null; }
        }

        public IStorageSpaceInfos StorageInfos
        {
            get
            {
                if (storageSpaceInfos == null)
                {
                    // Storage info is built lazily with the device as its owner, like the media
                    // managers around it.
                    storageSpaceInfos = new StorageSpaceInfos(this);
                }
                return storageSpaceInfos;                
            }
        }
        
        public IVideoManager VideoManager
        {
            get
            {
                if (videoManager == null)
                {
                    videoManager = new VideoManager(this);
                }
                return videoManager;                             
            }
        }
        
        /// <summary>
        /// Each member from here through AppListManager throws NotSupportedException on every read.
        /// Asking for any of them is always an error for this device.
        /// </summary>
        public IRingtoneManager RingtoneManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IBrowserMarkManager BrowserMarkManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IBrowserHistoryManager BrowserHistoryManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public INotesManager NotesManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IRecordingManager RecordingManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IVoicemailManager VoicemailManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IReminderManager ReminderManager{
            get{
                        throw new NotSupportedException();
                    }
       }
        public IAppDocumentManager AppDocumentManager{
            get{
                        throw new NotSupportedException();
                    }
        }
        
        public IDeviceSettings Settings
        {
            get{
                throw new NotSupportedException();
            }
        }
        
        public IWhatsappManager WhatsappManager
        {
            get{
                throw new NotSupportedException();
            }
        }
        
        public IWeChatManager WeChatManager {
            get
            {
                throw new NotSupportedException();
            }
        }
        
        public ZALRELIN.Device.IAlarmClockManager AlarmManager
        {
            get{
                throw new NotSupportedException();
            }
        }
        
        public ZALRELIN.Device.IAppListManager AppListManager
        {
            get{
                  throw new NotSupportedException();
              }
        }
        
        public VersionKind BBVersion
        {
            // Returns the kind captured in the constructor. If the file info's ReadKind changes
            // later, this value does not follow it.
            get
            {
                return versionKind;
            }
        }
        
        /// <summary>
        /// Data can only be loaded once the archive has been unpacked.
        /// </summary>
        public bool AllowLoadData
        {
            get
            {
                // Read live on each call, so this becomes true as soon as the archive's file info
                // reports that it has been unpacked.
                return this.packetInfo.Decompressed;
            }
        }
        #endregion
    }

}
