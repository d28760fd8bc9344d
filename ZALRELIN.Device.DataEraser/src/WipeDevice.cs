/*
 * Implements the wipe manager for one device on top of an iTunes-style backup device. It is built
 * with either an Android or an iOS connection, and that choice sets IsiOS, which most operations
 * check before doing anything. The operation methods create an asynchronous task, passing this
 * instance as its owner along with the category flags, callback, user state and, where needed, the
 * backup path. They then call Start and return the task, or return null. The browser cookie and
 * cache managers and the DeletedList dictionary are created lazily and then shared by whoever
 * reads them. Two static helpers turn a PrivateCategory selection into backup content flags and
 * into a progress step count.
 */
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.iTunesBackup;
using ZALRELIN.Device.DataEraser.PrivateData;
using ZALRELIN.Device.DataEraser.PrivateData.Safari;
using ZALRELIN.Device.DataEraser.CustomWipe;
using ZALRELIN.Device.DataEraser.FullWipe;
using ZALRELIN.Device.DataEraser.iCloud;

namespace ZALRELIN.Device.DataEraser
{
    /// <summary>
    /// Wipe manager for one device. It also keeps the iTunes-style backup used to back up, erase
    /// and restore private data. Most operations here are iOS only.
    /// </summary>
    internal class WipeDevice : iTunesBackupDevice, IWipeManager, IPrivateData
	{
		#region Constructors
		/// <summary>
		/// On Android the backup directory info is built but never loaded, and backupPath,
		/// connection and iOSDevice stay null.
		/// </summary>
		public WipeDevice(AndroidDevice connection, string BackupDir)
			: base(new BackupDirectoryInfo(BackupDir), false)
		{
			// Tasks read the Android connection through the AndroidDevice property, which is the
			// only way to reach it.
			this.androidDevice = connection;
			this.IsiOS = false;
            // Both platforms start at Medium until SetWipeLevel is called.
            this.wipeLevel = WipeLevel.Medium;
		}

		/// <summary>
		/// Builds the iOS manager. The factory creates the backup files in backupPath before
		/// calling this constructor.
		/// </summary>
		public WipeDevice(IOSDevice device, string backupPath)
			: base(new BackupDirectoryInfo(backupPath), false)
		{
			this.iOSDevice = device;
			// The USB connection is stored so that Dispose can later remove this manager from the
			// connection's service cache.
			this.connection = device.IOSConnection;
            this.wipeLevel = WipeLevel.Medium;
            // The path is kept separately because the load, erase, backup and custom-wipe tasks
            // each receive it as an argument.
            this.backupPath = backupPath;
			IsiOS = true;
			// The backup info is loaded and stamped with the device's OS version before any task
			// uses it.
			base.BackupDirectoryInfo.Load();
			base.BackupDirectoryInfo.ProductVersion = this.Device.BaseDevice.Info.ProductVersion;
		}
		#endregion

        #region Public Methods
        /// <summary>
        /// Public dispose entry point. It runs the service removal first, then disposes the base
        /// backup device.
        /// </summary>
        public void Dispose()
        {
        	Dispose(true);
            // Unregisters the cached service before the base backup device is disposed.
            base.Dispose();
        }

		/// <summary>
		/// Passing false skips all cleanup, so the cached service stays registered on the
		/// connection.
		/// </summary>
		public void Dispose(bool dispose)
		{
			if (dispose)
			{
				// Only the iOS constructor sets connection, so an Android instance never
				// unregisters itself here.
				if (connection != null)
				{
					// After this call, the next GetWipeManager call on the same connection builds
					// a new WipeDevice instead of returning this one.
					connection.RemoveService(typeof(IWipeManager));

				}
			}
		}

        /// <summary>
        /// Set Wipe level
        /// </summary>
        /// <param name="level"></param>
        public void SetWipeLevel(WipeLevel level)
        {
            // Only the stored value changes, so tasks that read Level afterwards see the new
            // level. Tasks already running may have read the old one.
            wipeLevel = level;
        }

        #region Clear iCloud Account
        /// <summary>
        /// Clear iCloud Account. 
        /// </summary>
        /// <param name="completed"></param>
        /// <param name="userstate"></param>
        /// <returns></returns>
        public IAsyncTask CleariCloudAccount(SyncCompletedHandler completed, object userstate)
        {
            // The iCloud, private-data, erase and custom-wipe operations return null on Android,
            // and callers must handle that.
            if (!IsiOS)
            {
                return null;
            }
            // The task receives this instance, which gives it the iOS device and the backup info
            // through the internal properties.
            CleariCloudAccountTask task = new CleariCloudAccountTask(this, completed, userstate);
            // Start is called before the task is returned, so the completed callback may run
            // before the caller holds the task reference.
            task.Start();
            return task;
        }
        #endregion

        #region Load Custom Private
        /// <summary>
        /// Load IOS Private Data.
        /// </summary>
        /// <param name="customcategory">IOS Private Category. e.g. PrivateCategory.Contacts|PrivateCategory.Message</param>
        public IAsyncTask LoadCustomPrivate(PrivateCategory customcategory, SyncCompletedHandler completed, object userstate)
        {
            if (!IsiOS)
            {
                return null;
            }
            // Reloading picks up backup files written since construction.
            base.BackupDirectoryInfo.Load();
            // The category is a flags value, so one task handles every selected category, for
            // example Contacts|Messages.
            LoadPrivateTask task = new LoadPrivateTask(this, customcategory, backupPath, completed, userstate);
            task.Start();
            return task;
        }

        #endregion

        #region Eraser Custom Private Data
        /// <summary>
        /// Starts an erase of the selected categories. checkDeletedList holds the items chosen for
        /// deletion and goes to the task unchanged.
        /// </summary>
        public IEraserTask EraserCustomPrivate(PrivateCategory customcategory, System.Collections.ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
        {
            if (!IsiOS)
            {
                return null;
            }
            EraserPrivateTask task = new EraserPrivateTask(this, customcategory, checkDeletedList, backupPath, completed, userstate);
            task.Start();
            return task;
        }
        #endregion

        /// <summary>
        /// Starts a full wipe. Unlike the other operations, this method always returns a task and
        /// never returns null.
        /// </summary>
        public IEraserTask WipeFull(FullWipeCategory wipeCategory ,SyncCompletedHandler callback, object state)
        {
            // Only full wipe has an Android path; the task type follows the platform chosen at
            // construction.
            if (IsiOS)
            {
                FulliOSWipeTask task = new FulliOSWipeTask(this, wipeCategory, callback, state);
                task.Start();
                return task;
            }
            else
            {
                // The Android task also gets this instance and reaches the device through the
                // AndroidDevice property.
                FullAndroidWipeTask task = new FullAndroidWipeTask(this, wipeCategory , callback, state);
                task.Start();
                return task;
            }
        }

        #region Backup Custom Private Data
        /// <summary>
        /// Backup ios Custom Private data.
        /// </summary>
        /// <param name="customcategory">IOS Private Category. e.g. PrivateCategory.Contacts|PrivateCategory.Message</param>
        public IAsyncTask BackupCustomPrivate(PrivateCategory customcategory, BackupFindHandle findHandle, SyncCompletedHandler completed, object userstate)
        {
            // The manifest may have either name, so the newer file name is checked first and the
            // older one second.
            string mdbsqlfile=Path.Combine(base.BackupDirectoryInfo.FullName, "Manifest.db");
            // Manifest.db is the name checked first. Manifest.mbdb is tried only when Manifest.db
            // is absent.
            if (!File.Exists(mdbsqlfile))
            {
                mdbsqlfile= Path.Combine(base.BackupDirectoryInfo.FullName, "Manifest.mbdb");
            }
            // A task is created only when neither manifest file exists in the backup directory. If
            // either one is found, null is returned.
            if (File.Exists(mdbsqlfile))
            {
                return null;
            }

            // findHandle goes to the task as given, next to the category flags and the backup
            // path.
            BackupPrivateTask task = new BackupPrivateTask(this, customcategory, findHandle, backupPath, completed, userstate);
            task.Start();
            return task;
        }
        #endregion

        #region Restore Custom Private Data

        /// <summary>
        /// Restore Custom Private Data
        /// </summary>
        /// <param name="customcategory">IOS Private Category. e.g. PrivateCategory.Contacts|PrivateCategory.Message</param>
        /// <param name="completed"></param>
        /// <param name="userstate"></param>
        /// <returns></returns>
        public IAsyncTask RestoreCustomPrivate(PrivateCategory customcategory,  SyncCompletedHandler completed, object userstate)
        {           
            // This task gets no backup path argument, and the method has no platform check before
            // it.
            RestorePrivateTask task = new RestorePrivateTask(this, customcategory, completed, userstate);
            task.Start();
            return task;
        }
        #endregion

        #region wipe custom files
        /// <summary>
        /// Starts a wipe of the selected private categories using the backup in backupPath. It
        /// returns null on Android.
        /// </summary>
        public IEraserTask WipeCustom(PrivateCategory somecategory, SyncCompletedHandler callback, object state)
        {
            if (!IsiOS)
            {
                return null;
            }
            CustomWipeTask task = new CustomWipeTask(this, somecategory, backupPath, callback, state);
            task.Start();
            return task;
        }
        #endregion
#endregion
        #region Internal Properties

        /// <summary>
        /// Null on an instance built with the iOS constructor.
        /// </summary>
        internal AndroidDevice AndroidDevice
        {
            get
            {
                return androidDevice;
            }
        }

        /// <summary>
        /// Null on an instance built with the Android constructor.
        /// </summary>
        internal IOSDevice Device
        {
            get
            {
                return iOSDevice;
            }
        }

        /// <summary>
        /// Medium unless SetWipeLevel has been called.
        /// </summary>
        internal WipeLevel Level
        {
            get
            {
                return wipeLevel;
            }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The cookie manager is built on first read and the same instance is returned afterwards.
        /// </summary>
        public IBrowserCookieManager BrowserCookieManager
        {
            get
            {
                if (cookiesManager == null)
                {
                    cookiesManager = new CookiesManager(this);
                }
                return cookiesManager;
            }
        }

        /// <summary>
        /// Built the same lazy way as the cookie manager, and also constructed with this instance.
        /// </summary>
        public IBrowserCacheManager BrowserCacheManager
        {
            get
            {
                if (cacheManager == null)
                {
                    cacheManager = new CacheManager(this);
                }
                return cacheManager;
            }
        }

        #endregion

        #region Fields
        /// <summary>
        /// Stays null until DeletedList is first read.
        /// </summary>
        Dictionary<PrivateCategory, System.Collections.ICollection> deletedList;
        AndroidDevice androidDevice;
		IOSDevice iOSDevice;
        WipeLevel wipeLevel;
        /// <summary>
        /// Set only by the iOS constructor, so Dispose removes the cached service only for iOS
        /// instances.
        /// </summary>
        IOSUSBConnection connection;
        /// <summary>
        /// Fixed at construction and never changed afterwards.
        /// </summary>
        bool IsiOS;
        string backupPath;

        #endregion
        #region Private Field
        CacheManager cacheManager;
        CookiesManager cookiesManager;
        /// <summary>
        /// Created on first access and shared by every task that has this instance as its owner.
        /// </summary>
        public Dictionary<PrivateCategory, System.Collections.ICollection> DeletedList
        {
            get 
            {
                if (deletedList == null)
                {
                    deletedList = new Dictionary<PrivateCategory, System.Collections.ICollection>();
                }
                return deletedList; 
            }
           
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Maps selected private categories to the backup content flags needed to back them up.
        /// Several categories also pull in Contacts. An empty selection returns 0.
        /// </summary>
        public static CustomContentTypes GetBackupCustom(PrivateCategory Category)
        {
            // Starts with no flags set. The checks below only add bits, so a flag that several
            // categories need, such as Contacts, is set once no matter how many of them are
            // selected.
            CustomContentTypes custom = 0;
            // Each test requires every bit of the category value to be present in the selection.
            if ((Category & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                custom |= CustomContentTypes.Contacts;
            }
            // Messages and their attachments share one mapping. For example, MessagesAttachment
            // alone gives Contacts|SMS.
            if ((Category & PrivateCategory.Messages) == PrivateCategory.Messages ||
                (Category & PrivateCategory.MessagesAttachment) == PrivateCategory.MessagesAttachment)
            {
                custom |= CustomContentTypes.Contacts;
                custom |= CustomContentTypes.SMS;
            }
            if ((Category & PrivateCategory.Notes) == PrivateCategory.Notes ||
                (Category & PrivateCategory.NotesAttachment) == PrivateCategory.NotesAttachment)
            {
                // Notes and note attachments both map to the AppFiles flag.
                custom |= CustomContentTypes.AppFiles;
            }
            if ((Category & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                custom |= CustomContentTypes.CallHistory;
                custom |= CustomContentTypes.Contacts;
            }
            // Example: Calendar|Reminder gives Accounts|Calendar, because each of the two
            // categories sets its own flag.
            if ((Category & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                custom |= CustomContentTypes.Accounts;
            }
            if ((Category & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                custom |= CustomContentTypes.Calendar;
            }
            if ((Category & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                custom |= CustomContentTypes.Bookmark;
            }
            if ((Category & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                custom |= CustomContentTypes.SimpleFiles;
            }
			if ((Category & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
			{
				custom |= CustomContentTypes.RestoreFiles;
			}
			if ((Category & PrivateCategory.Cookies) == PrivateCategory.Cookies)
			{
				custom |= CustomContentTypes.MobileDevice;
			}
            // Photo and Location both map to CameraRoll. Selecting both still sets that one flag.
            if ((Category & PrivateCategory.Photo) == PrivateCategory.Photo ||
                (Category & PrivateCategory.Location) == PrivateCategory.Location)
            {
                custom |= CustomContentTypes.CameraRoll;
            }

            if ((Category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                custom |= CustomContentTypes.VoiceMemo;
            }
            if ((Category & PrivateCategory.Voicemail) == PrivateCategory.Voicemail)
            {
                custom |= CustomContentTypes.Voicemail;
            }
            // Each chat app maps its messages and its attachments to the same flag. WeChat has no
            // attachment check.
            if ((Category & PrivateCategory.Viber) == PrivateCategory.Viber ||
                (Category & PrivateCategory.ViberAttachment) == PrivateCategory.ViberAttachment)
            {
                custom |= CustomContentTypes.Viber;
            }
            if ((Category & PrivateCategory.Kik) == PrivateCategory.Kik ||
                (Category & PrivateCategory.KikAttachment) == PrivateCategory.KikAttachment)
            {
                custom |= CustomContentTypes.Kik;
            }
            if ((Category & PrivateCategory.Line) == PrivateCategory.Line ||
                (Category & PrivateCategory.LineAttachment) == PrivateCategory.LineAttachment)
            {
                custom |= CustomContentTypes.Line;
            }
            if ((Category & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp ||
                (Category & PrivateCategory.WhatsAppAttachment) == PrivateCategory.WhatsAppAttachment)
            {
                custom |= CustomContentTypes.WhatsApp;
            }
            if ((Category & PrivateCategory.WeChat) == PrivateCategory.WeChat)
            {
                custom |= CustomContentTypes.WeChat;
            }
            // Categories with no check here, such as KeyboardRecords, add no flag. A selection of
            // only such categories returns 0.
            return custom;
        }


        /// <summary>
        /// Counts one progress step per selected top-level category. Attachment-only flags and
        /// Voicemail add no step, so a selection of only those gives 0.
        /// </summary>
        public static int GetTotalStep(PrivateCategory Category)
        {
            // The result is a count of top-level categories. It is not a count of the backup flags
            // returned by GetBackupCustom.
            int StepTotal = 0;
            // Example: Photo|Contacts|Messages|MessagesAttachment gives 3, because the attachment
            // flag adds no step.
            if ((Category & PrivateCategory.Photo) == PrivateCategory.Photo)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Notes) == PrivateCategory.Notes)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Messages) == PrivateCategory.Messages)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Calendar) == PrivateCategory.Calendar)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                StepTotal++;
            }
       
            // Each chat app adds one step for its main flag only. Location and WeChat have no
            // check here, so they add no step.
            if ((Category & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Viber) == PrivateCategory.Viber)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Kik) == PrivateCategory.Kik)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Line) == PrivateCategory.Line)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.BrowserHistory) == PrivateCategory.BrowserHistory)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.BrowserCache) == PrivateCategory.BrowserCache)
            {
                StepTotal++;
            }
            if ((Category & PrivateCategory.Cookies) == PrivateCategory.Cookies)
            {
                StepTotal++;
            }
            // KeyboardRecords adds a step here even though GetBackupCustom maps it to no backup
            // flag.
            if ((Category & PrivateCategory.KeyboardRecords) == PrivateCategory.KeyboardRecords)
            {
                StepTotal++;
            }
            // The count runs from 0 up to the 17 checks above.
            return StepTotal;
        }
        #endregion
    }
}
