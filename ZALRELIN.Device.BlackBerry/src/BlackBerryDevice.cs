/*
 * Presents a file at a given path as an IMobileDevice by wrapping it in a BackupConnection and
 * handing each feature manager a reference back to this device. The call log, contact, SMS, photo,
 * device info and storage managers are built on first access and cached in fields, so repeated
 * reads of a property return the same object. Connect waits on the connection's asynchronous
 * connect, and DisConnect closes the shared FileManager. Features without a manager are reported
 * in one of three ways: the getter returns null, throws NotImplementedException, or throws
 * NotSupportedException, and callers must handle all three.
 */
using System;
using System.Drawing;


using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // BlackBerryDevice Class //////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class BlackBerryDevice : IMobileDevice
    {
        /// <summary>
        /// Created once in the constructor and never replaced; its Path is what the FileManager
        /// opens.
        /// </summary>
        BackupConnection connection;
        /// <summary>
        /// Each of these caches stays null until its property is first read, then holds that one
        /// instance for the device's lifetime.
        /// </summary>
        FileManager fileManager;
        CalllogManager callLogManager;
        ContactManager contactManager;
        SMSManager smsManager;
        PhotoManager photoManager;
        DeviceInfo deviceInfo;
        StorageSpaceInfos storageSpaceInfos;

        ///////////////////////////////////////////////////////////////////////
        public BlackBerryDevice(string filepath)
        {
            // Only the connection is made up front; every manager is created lazily on first
            // access.
            connection = new BackupConnection(this, filepath);
        }
        
        ///////////////////////////////////////////////////////////////////////
        public void Dispose()
        {
            // Runs the dispose hook and then stops finalization, although Dispose(bool) releases
            // nothing; the managers and the file stay open until DisConnect closes the
            // FileManager.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        void Dispose(bool disposing)
        {
        }

        ///////////////////////////////////////////////////////////////////////
        public bool Connect()
        {
            // Blocks the caller until the asynchronous connect finishes.
            var async = connection.BeginConnect(
                DeviceConnectionToStatus.Connected, 
                IntPtr.Zero, 0, null, null);
                
            // The connect result is whatever WaitDone reports once the asynchronous operation
            // finishes, so failure appears as false rather than an exception.
            return async.WaitDone();
        }
        
        ///////////////////////////////////////////////////////////////////////
        public bool DisConnect()
        {
            // Goes through the property, so a FileManager is created here if none existed yet.
            FileManager.Close();
            // Returns true regardless of how Close went, so the result cannot signal a failed
            // disconnect.
            return true;
        }
        
        ///////////////////////////////////////////////////////////////////////
        public Bitmap GetScreenshot()
        {
            // No screenshot is produced for this device type, so callers always get null.
            return null;
        }
        
        //######################################################################
        // IMobileDevice Members ////////////////////////////////////////////////
        //######################################################################

        ///////////////////////////////////////////////////////////////////////
        public BackupConnection Connection
        {
            // Gives code in this assembly the concrete BackupConnection, while interface callers
            // see the same object typed as IDeviceConnection.
            get { return connection; }
        }
        
        IDeviceConnection IMobileDevice.Connection
        {
            get { return connection; }
        }
        
        ///////////////////////////////////////////////////////////////////////
        internal FileManager FileManager
        {
            get 
            {
                // Lazily built over the backup path; the call log, photo and other managers all
                // read the file through this one instance.
                if (fileManager == null)
                    fileManager = new FileManager(this, connection.Path);
                return fileManager;
            }
        }
        
        /// <summary>
        /// Null here means the feature is absent; callers must check for null before using the
        /// manager.
        /// </summary>
        public IAppManager AppManager
        {
            get { return null; }
        }
        
        public ICalendarManager CalendarManager
        {
            get { return null; }
        }
        
        /// <summary>
        /// The interface type is ICallManager, but the cached object is the CalllogManager, created
        /// with this device so that it can reach the shared FileManager.
        /// </summary>
        public ICallManager CallManager
        {
            get
            {
                if (callLogManager == null)
                    callLogManager = new CalllogManager(this);
                return callLogManager;
            }
        }
        
        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }

        public DeviceCapacitabilities Capacitabilities
        {
            // Advertises calls, contacts, files and SMS only; photo support is still reachable
            // through PhotoManager.
            get { return DeviceCapacitabilities.Call | DeviceCapacitabilities.Contact | DeviceCapacitabilities.File | DeviceCapacitabilities.Sms; }
        }
        
        public IContactManager ContactManager
        {
            get
            {
                if (contactManager == null)
                    contactManager = new ContactManager(this);
                return contactManager;
            }
        }
        
        public IDaemonManager DaemonManager
        {
            get { return null; }
        }
        
        /// <summary>
        /// Returns the same cached DeviceInfo as the public property, so interface and concrete
        /// callers share one instance.
        /// </summary>
        IDeviceInfo IMobileDevice.DeviceInfo
        {
            get { return this.DeviceInfo; }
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
        
        IFileManager IMobileDevice.FileManager
        {
            // Goes through the internal FileManager property, so the shared instance is created on
            // first access.
            get { return this.FileManager; }
        }
        
        /// <summary>
        /// Reports storage as present without checking the file or the connection.
        /// </summary>
        public bool IsStorageExists
        {
            get { return true; }
        }
        
        public IMediaLibManager MediaManager
        {
            // Managers that throw instead of returning null fail loudly if a caller does not check
            // Capacitabilities first.
            get { throw new NotImplementedException(); }
        }
        
        public IMusicManager MusicManager
        {
            get { return null; }
        }
        
        public IPhotoManager PhotoManager
        {
            get
            {
                if (photoManager == null)
                    photoManager = new PhotoManager(this);
                return photoManager;
            }
        }
        
        public ISmsManager SmsManager
        {
            get
            {
                if (smsManager == null)
                    smsManager = new SMSManager(this);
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
                    storageSpaceInfos = new StorageSpaceInfos(this);
                return storageSpaceInfos;
            }
        }
        
        public IVideoManager VideoManager
        {
            get { return null; }
        }

        /// <summary>
        /// Throws rather than returning null, so reading this property without a try block ends the
        /// caller's operation.
        /// </summary>
        public IDeviceSettings Settings
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// NotSupportedException marks these features as not offered for this device, unlike the
        /// NotImplementedException getters; a caller that catches only one of these exception types
        /// will still fail on the other.
        /// </summary>
        public IRingtoneManager RingtoneManager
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

        public INotesManager NotesManager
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

        /// <summary>
        /// These four getters throw NotImplementedException, like MediaManager and Settings, so a
        /// caller must catch it or check Capacitabilities first.
        /// </summary>
        public IWhatsappManager WhatsappManager
        {
            get { throw new NotImplementedException(); }
        }

        public IWeChatManager WeChatManager
        {
            get { throw new NotImplementedException(); }
        }

        public IAlarmClockManager AlarmManager
        {
            get { throw new NotImplementedException(); }
        }

        public IAppListManager AppListManager
        {
            get { throw new NotImplementedException(); }
        }
    }
}
