/*
 * Holds the space-cleaning state for one iOS device: a local working folder and four sub-managers,
 * for apps, photo compression, large files and junk files, each given this instance as its owner.
 * Construction deletes and recreates the folder, then builds the sub-managers. Dispose unregisters
 * this manager from the connection's services and deletes the folder. ScanSpace starts a
 * ScanSpaceTask, and change reports passed to OnChangeItemHandle are raised through ChangeHandle.
 */
using System;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.DataEraser.SpaceClean;
using System.ComponentModel.Design;

namespace ZALRELIN.Device.DataEraser
{
    internal class SpaceCleanManager : ISpaceCleanManager, ISpaceCleanChangeEvent
    {
        private IOSDevice iOSDevice;
        /// <summary>
        /// Kept so that Dispose can remove the registration made in
        /// DataEraserManager.GetSpaceCleanManager; after that, a new call creates a fresh manager.
        /// </summary>
        private IOSUSBConnection connection;

        private AppManagerSpace appManager;
        private CompressPhotoManager photoManager;
        private LargeFileManager largeFileManager;
        private JunkFilesManager junkFileManager;   
   
        /// <summary>
        /// Stays null if Init fails before assigning it, which Dispose tolerates by checking for an
        /// empty value.
        /// </summary>
        private string cleanDir;

        public event CleanItemChangedHandler ChangeHandle;

        public SpaceCleanManager(IOSDevice device)
        {
            this.iOSDevice = device;
            this.connection = device.IOSConnection;
            Init();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is not used. Failures are logged rather than thrown, so a failed service
        /// removal also skips the folder delete.
        /// </summary>
        public void Dispose(bool dispose)
        {
            try
            {
                connection.RemoveService(typeof(ISpaceCleanManager));
                if (!String.IsNullOrEmpty(cleanDir) && Directory.Exists(cleanDir))
                {
                    Loger.WriteLine("Start Delete tmp Directory: " + cleanDir, LogLevel.ALL);
                    Directory.Delete(cleanDir, true);
                }

            }
            catch (Exception ex)
            {
                Loger.WriteLine("SpaceCleanManager Dispose failed: ",ex);
            }
        }

        private void Init()
        {
            try
            {
                // The folder name includes the device PSN, so each device gets its own folder;
                // leftovers from an earlier session are deleted first.
                cleanDir = PathUtils.Combine(EraserSqliteDBHelper.GetMaxFreeSpaceDiskRoot(), "Syromex_DataEraser_Clean", connection.DeviceInfo.PSN);                
                if (Directory.Exists(cleanDir))
                    Directory.Delete(cleanDir, true);
                Directory.CreateDirectory(cleanDir);
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and the sub-managers below are still created
                // without a working folder.
                Loger.WriteLine("Create Syromex_DataEraser_Clean failed:", ex);
            }
            this.appManager = new AppManagerSpace(this);
            this.photoManager = new CompressPhotoManager(this);	
			this.largeFileManager = new LargeFileManager(this);
            this.junkFileManager = new JunkFilesManager(this); 
        }

        public IAsyncTask ScanSpace(CleanKind Kind,SyncCompletedHandler completed,object userstate)
        {
            ScanSpaceTask task = new ScanSpaceTask(this, Kind, completed, userstate);
            task.Start();

            return task;
        }

        /// <summary>
        /// Without subscribers the report is dropped; sender is null unless the caller passes one.
        /// </summary>
        internal void OnChangeItemHandle(CleanContentChangedEventArgs arg,object sender=null)
        {
            if (ChangeHandle != null)
            {
                ChangeHandle(sender,arg);
            }
        }

        internal IOSDevice Device
        {
            get { return iOSDevice; }
        }

        internal IOSUSBConnection Connection
        {
            get { return connection; }
        }

        internal string CleanDir
        {
            get { return cleanDir; }
        }
		/// <summary>
		/// The explicit interface member and the public property return the same object; the public
		/// one exposes the concrete type.
		/// </summary>
		IJunkFilesManager ISpaceCleanManager.JunkFilesManager
        {
            get { return junkFileManager; }
        }

        public JunkFilesManager JunkFilesManager
        {
            get { return junkFileManager; }
        }

        public IAppManagerSpace AppManager
        {
            get { return appManager; }
        }

        public ICompressPhotoManager PhotoManager
        {
            get { return photoManager; }
        }

        public ILargeFilesManager LargeFileManager
        {
            get { return largeFileManager; }
        }
    }
}
