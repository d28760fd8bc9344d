/*
 * Presents a backup file as an IMobileDevice so the rest of the program can read it like a
 * connected phone. The constructor builds the connection, decrypter and file manager from one
 * backup path. The data-type managers are created on first access and cached, and each receives
 * this device so it can reach the connection's KiesVersion and the FileManager that parses the
 * backup. Capacitabilities lists the six data types that have such managers; several other manager
 * properties return null or throw when read.
 */
using System;
using ZALRELIN.Device.Quavilor.Serialization;
using System.Drawing;

namespace ZALRELIN.Device.Quavilor
{
    class QuavilorBackupDevice : IMobileDevice
    {
        BackupConnection connection;

        DeviceInfo deviceInfo;

        FileManager fileManager;

        CalllogManager callLogManager;

        KiesDecrypter decrypter;

        ContactManager contactManager;

        PhotoManager photoManager;

        MusicManager musicManager;

        VideoManager videoManager;

        SMSManager smsManager;

        AppManager appManager;

        public QuavilorBackupDevice(String path)
        {            
            // All three objects built here share the same path, and BackupFilePath later reports
            // it back from the connection.
            connection = new BackupConnection(this, path);
            decrypter = new KiesDecrypter(path);
            fileManager = new FileManager(this, path);
        }

        public KiesDecrypter Decrypter
        {
            get { return decrypter; }
        }

        public String BackupFilePath
        {
            get { return connection.Path; }
        }

        #region IMobileDevice members

        public void Dispose()
        {
            // Standard dispose pattern: the private overload runs first, then the finalizer call
            // is suppressed.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the IMobileDevice object;
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
        }

        public bool DisConnect()
        {
            // Blocks in WaitDone until the connection's disconnect task finishes and returns that
            // task's result; it passes no completion handler or user state.
            return connection.DisConnect(null, null).WaitDone();
        }

        /// <summary>
        /// Take sceenshot of device
        /// </summary>
        /// <returns></returns>
        public Bitmap GetScreenshot()
        {
            return null;
        }

        public KiesVersion KiesVersion
        {
            get { return connection.KiesVersion; }
        }

        IDeviceConnection IMobileDevice.Connection
        {
            // The explicit interface view forwards to the typed Connection property, so both views
            // return the same BackupConnection.
            get { return this.Connection; }
        }

        public BackupConnection Connection
        {
            get { return connection; }
        }

        internal FileManager FileManager
        {
            get
            {
                // The constructor normally sets the field already; if it is null, it is rebuilt
                // from the connection's path, so the file manager and the connection point at the
                // same backup.
                if (fileManager == null)
                {
                    fileManager = new FileManager(this, connection.Path);
                }
                return fileManager;
            }
        }

        public IAppManager AppManager
        {
            get
            {
                // Created on first access and cached, so every later read returns the same
                // instance; the call, contact, music, photo, SMS and video managers and DeviceInfo
                // follow the same pattern.
                if (appManager == null)
                {
                    appManager = new AppManager(this);
                }
                return appManager;
            }
        }

        public ICalendarManager CalendarManager
        {
            get { return null; }
        }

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

        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }
        
        public DeviceCapacitabilities Capacitabilities
        {
            // A fixed bit combination; each flag has a matching lazily created manager on this
            // class: call log, contact, photo, music, video and SMS.
            get { return DeviceCapacitabilities.CallLogSupport
                                            | DeviceCapacitabilities.ContactSupport
                                            | DeviceCapacitabilities.PhotoSupport
                                            | DeviceCapacitabilities.MusicSupport
                                            | DeviceCapacitabilities.VideoSupport 
                                            | DeviceCapacitabilities.SmsSupport; }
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

        public IDaemonManager DaemonManager
        {
            get { return null; }
        }

        IDeviceInfo IMobileDevice.DeviceInfo
        {
            // The explicit interface view returns the cached DeviceInfo from the public property
            // and creates it on first use.
            get { return this.DeviceInfo; }
        }

        public DeviceInfo DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                {
                    deviceInfo = new DeviceInfo(this);
                }
                return deviceInfo;
            }
        }

        IFileManager IMobileDevice.FileManager
        {
            // Only the IMobileDevice view returns null here; code in this assembly reaches the
            // parsing file manager through the internal FileManager property instead.
            get { return null; }
        }

        public bool IsStorageExists
        {
            get { return true; }
        }

        public IMediaLibManager MediaManager
        {
            get { throw new NotImplementedException(); }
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
            get { throw new NotImplementedException(); }
        }

        public IStorageSpaceInfos StorageInfos
        {
            get
            {
                // Unlike the cached managers, a new StorageSpaceInfos is built on every read, so
                // separate reads do not share an instance.
                return new StorageSpaceInfos(this);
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

        public IDeviceSettings Settings
        {
            get { throw new NotImplementedException(); }
        }

        public ZALRELIN.Device.IRingtoneManager RingtoneManager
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
            get
            {
                throw new NotImplementedException();
            }
        }


        public IAppListManager AppListManager
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }
}
