/*
 * Presents a folder, given by path, as a mobile device. The constructor wraps the path in a
 * BackupConnection, and each data area is reached through a property that builds its manager on
 * first read, passing this device, and keeps it in a field. Managers and helpers built this way
 * can reach the folder through Path and IsValidatedPath, which both read from the connection, and
 * can queue work through AsyncChannel, the one scheduler shared by the whole device. Areas with no
 * backing in this class either throw NotSupportedException or return null. Dispose clears the
 * scheduler, and DisConnect waits on the connection.
 */
using System;
using System.Drawing;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// Read-only virtual device over a backup folder. Managers are created lazily on first use and
    /// then reused.
    /// </summary>
    class BackupDevice : IMobileDevice
    {
        #region Fields
        /// <summary>
        /// All async work for this device runs through one scheduler, so tasks run in turn and are
        /// not in parallel.
        /// </summary>
        IAsyncTaskScheduler asyncChannel = new SingleAsyncTaskScheduler();
        /// <summary>
        /// Set once in the constructor and never replaced, so Path, IsValidatedPath and both
        /// Connection properties all read this same instance.
        /// </summary>
        BackupConnection connection;
        /// <summary>
        /// This field and the ones below start null and are filled by their property getters on
        /// first read; after that the same object is returned for the life of the device.
        /// </summary>
        DeviceInfo deviceInfo;
        Statistics statistics;
        StorageSpaceInfos storageSpaceInfos;

        /// <summary>
        /// Each manager field is set only by its own getter, which passes this device to the
        /// manager's constructor.
        /// </summary>
        FileManager fileManager;
        PhotoManager photoManager;
        VideoManager videoManager;
        AppManager appManager;
        CalllogManager callLogManager;
        ContactManager contactManager;
        SMSManager smsManager;
        MusicManager musicManager;
        CalendarManager calendarManager;
        #endregion

        #region Constructor, Destructor, Dispose
        /// <summary>
        /// Only stores the path in a new connection; no manager or helper is built here, so later
        /// reads of each property decide what gets created.
        /// </summary>
        public BackupDevice(string path)
        {
            connection = new BackupConnection(path);
        }

        /// <summary>
        /// The finalizer passes false, so the scheduler is not touched from the finalizer thread.
        /// </summary>
        ~BackupDevice()
        {
            this.Dispose(false);
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already run here, so the finalizer is taken off the queue and will
            // not call Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the scheduler is cleared; the connection and the managers are not released here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // With disposing false nothing happens, so the finalizer path leaves every field as it
            // is.
            if (disposing)
            {
                asyncChannel.Clear();
            }

        }
        #endregion

        #region IPortableDevice 成员
        /// <summary>
        /// Passes null for both arguments to the connection's DisConnect and turns its pending
        /// result into a bool by waiting, so the caller's thread is held until the connection
        /// reports back.
        /// </summary>
        public bool DisConnect()
        {
            // Blocks until the disconnect task finishes and returns its result.
            return this.connection.DisConnect(null, null).WaitDone();
        }

        /// <summary>
        /// A folder yields no screen image, so this always returns null; callers must check before
        /// using the bitmap.
        /// </summary>
        public Bitmap GetScreenshot()
        {
            return null;
        }

        /// <summary>
        /// Fixed to true whatever the folder holds; whether the path itself is usable is given by
        /// IsValidatedPath instead.
        /// </summary>
        public bool IsStorageExists { get { return true; } }

        #endregion

        #region Properties

        /// <summary>
        /// The typed connection for code that holds a BackupDevice; the interface version below
        /// returns the same field.
        /// </summary>
        public BackupConnection Connection
        {
            get
            {
                return this.connection;
            }
        }

        /// <summary>
        /// Explicit implementation, so a caller holding IMobileDevice gets the connection as
        /// IDeviceConnection while one holding BackupDevice gets the concrete type.
        /// </summary>
        IDeviceConnection IMobileDevice.Connection
        {
            get
            {
                return connection;
            }
        }

        public DeviceInfo DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                    deviceInfo = new DeviceInfo(this);
                return deviceInfo;
            }
        }

        /// <summary>
        /// Goes through the public getter rather than the field, so the lazy creation above also
        /// runs for callers using the interface.
        /// </summary>
        IDeviceInfo IMobileDevice.DeviceInfo
        {
            get
            {
                return DeviceInfo;
            }
        }

        /// <summary>
        /// No daemon manager exists for a folder; this returns null rather than throwing.
        /// </summary>
        public IDaemonManager DaemonManager
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Calendar is not listed here even though CalendarManager is served, so callers that go by
        /// these flags will not offer it.
        /// </summary>
        public DeviceCapacitabilities Capacitabilities
        {
            get
            {
                // The flags are OR'd into one value, and a caller tests an area with a bitwise
                // AND: for example, Capacitabilities & DeviceCapacitabilities.Photo is nonzero,
                // while the same test for a flag not listed here gives zero.
                return DeviceCapacitabilities.Music
                    | DeviceCapacitabilities.Video
                    | DeviceCapacitabilities.Photo
                    | DeviceCapacitabilities.Device
                    | DeviceCapacitabilities.Contact
                    | DeviceCapacitabilities.Message
                    | DeviceCapacitabilities.App
                    | DeviceCapacitabilities.CallLog;
            }
        }

        /// <summary>
        /// Managers with no backing data either throw NotSupportedException or return null; callers
        /// must handle both.
        /// </summary>
        public IDeviceSettings Settings
        {
            get { throw new NotSupportedException(); }
        }

        public IDataStatistics Statistics
        {
            get
            {
                // Built on first read with this device and cached, in the same way as the
                // managers.
                if (statistics == null)
                {
                    statistics = new Statistics(this);
                }

                return statistics;
            }
        }

        public IStorageSpaceInfos StorageInfos
        {
            get
            {
                if (storageSpaceInfos == null)
                {
                    storageSpaceInfos = new StorageSpaceInfos(this);
                }

                return storageSpaceInfos;
            }
        }

        /// <summary>
        /// Internal and typed as the concrete FileManager, so code in this assembly gets the
        /// concrete type; the explicit IMobileDevice.FileManager below hands out the same cached
        /// instance.
        /// </summary>
        internal FileManager FileManager
        {
            get
            {
                if (fileManager == null)
                {
                    fileManager = new FileManager(this);
                }
                return fileManager;
            }
        }

        IFileManager IMobileDevice.FileManager
        {
            get
            {
                return FileManager;
            }
        }

        public IContactManager ContactManager
        {
            get
            {
                if (contactManager == null)
                {
                    contactManager = new ContactManager(this);
                }
                return contactManager;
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

        public IMusicManager MusicManager
        {
            get
            {
                if (musicManager == null)
                    musicManager = new MusicManager(this);
                return musicManager;
            }
        }

        public IVideoManager VideoManager
        {
            get
            {
                if (videoManager == null)
                    videoManager = new VideoManager(this);
                return videoManager;
            }
        }

        public IAppManager AppManager
        {
            get
            {
                if (appManager == null) appManager = new AppManager(this);
                return appManager;
            }
        }

        public IMediaLibManager MediaManager
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The property is named CallManager but caches a CalllogManager in callLogManager; there
        /// is no separate call manager.
        /// </summary>
        public ICallManager CallManager
        {
            get
            {
                if (callLogManager == null)
                {
                    callLogManager = new CalllogManager(this);
                }
                return callLogManager;
            }
        }

        /// <summary>
        /// Returns null, unlike the areas below that have no manager, which throw; a caller must
        /// check for null here.
        /// </summary>
        public IBlockedListManager BlockedListManager
        {
            get
            {
                return null;
            }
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

        public INotesManager NotesManager
        {
            get { throw new NotSupportedException(); }
        }

        public IBrowserMarkManager BrowserMarkManager
        {
            get { throw new NotSupportedException(); }
        }

        public IBrowserHistoryManager BrowserHistoryManager
        {
            get { throw new NotSupportedException(); }
        }

        public IRingtoneManager RingtoneManager
        {
            get { throw new NotSupportedException(); }
        }

        public IRecordingManager RecordingManager
        {
            get { throw new NotSupportedException(); }
        }


        public IVoicemailManager VoicemailManager
        {
            get { throw new NotSupportedException(); }
        }

        public IReminderManager ReminderManager
        {
            get { throw new NotSupportedException(); }
        }

        public IAppDocumentManager AppDocumentManager
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IDeviceAppSupport Members

        /// <summary>
        /// Both chat-app managers, here and in the next region, throw NotSupportedException on
        /// every read.
        /// </summary>
        public IWhatsappManager WhatsappManager
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IDeviceAppSupport Members


        public IWeChatManager WeChatManager
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IAlarmManager Members

        public IAlarmClockManager AlarmManager
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IAppListManager Members

        public IAppListManager AppListManager
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        /// <summary>
        /// Hands the shared scheduler to managers and helpers in this assembly, so work they queue
        /// runs one task after another with everything else the device queues. After Dispose this
        /// still returns the same scheduler that Dispose cleared.
        /// </summary>
        internal IAsyncTaskScheduler AsyncChannel
        {
            get { return asyncChannel; }
        }

        #region Internal Members
        /// <summary>
        /// Every data file is looked up under this folder, such as the app index and the calendar
        /// file.
        /// </summary>
        internal string Path
        {
            get
            {
                // Not stored in this class; each read asks the connection, so this device has one
                // source for the folder path.
                return connection.Path;
            }
        }

        /// <summary>
        /// Also forwarded to the connection; this class never checks the folder itself, so code
        /// that needs to know whether the path is usable should read this.
        /// </summary>
        internal bool IsValidatedPath { get { return connection.IsValidatedPath; } }
        #endregion
    }
}
