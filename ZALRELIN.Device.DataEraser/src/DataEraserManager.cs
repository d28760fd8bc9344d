/*
 * Hands out one wipe manager and one space-clean manager per device connection, caching each in
 * the connection's service container so later calls for the same connection return the same
 * object. GetWipeManager resolves a working directory, either the caller's or a fixed folder on
 * the local disk root with the most free space. For iOS and iPadOS devices it prepares backup
 * files in a per-UDID subfolder before building the wipe object; other platforms receive the
 * working directory directly. GetSpaceCleanManager builds a manager only for iOS and iPadOS.
 */
using System;
using System.ComponentModel.Design;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Device.iTunesBackup;
using ZALRELIN.Device.DataEraser.Common;
using System.IO;

namespace ZALRELIN.Device.DataEraser
{
	public static class DataEraserManager
	{
		#region Public Methods

		/// <summary>
		/// Returns an instance of IWipeManager for specified Wipe Device object.
		/// </summary>
		/// <param name="conn">device connection object</param>
		/// <returns></returns>
		public static IWipeManager GetWipeManager(IMobileDevice conn, string backupDir = "")
		{
			// A null connection yields null rather than throwing.
			if (conn != null)
			{
				string tempDir = backupDir;
				// A null or empty backupDir falls back to a fixed subfolder of the disk root
				// reported as having the most free space.
				if (String.IsNullOrEmpty(tempDir))
				{
					string freeSpaceDir = EraserSqliteDBHelper.GetMaxFreeSpaceDiskRoot();
                    tempDir = PathUtils.Combine(freeSpaceDir, "Syromex_DataEraser_Temp");
				}
				// Looks up a manager registered by an earlier call, so repeated calls for one
				// connection share a single WipeDevice.
				object obj = ((IServiceProvider)conn.Connection).GetService(typeof(IWipeManager));
				if (obj == null)
				{
					WipeDevice wOperation = null;
					if (conn.DeviceInfo.OSPlatform == MobilePlatformID.IOS || conn.DeviceInfo.OSPlatform == MobilePlatformID.iPadOS)
					{
						IOSDevice amDevice = (IOSDevice)conn;
						string wipeDir = PathUtils.Combine(tempDir, amDevice.BaseDevice.UDID);
						// Backup files are written into wipeDir before WipeDevice is constructed,
						// so they already exist when it receives that path.
						BackupFileHelper.CreateBackupFiles(wipeDir, amDevice);

						wOperation = new WipeDevice((IOSDevice)conn, wipeDir);
						conn.Connection.AddService(typeof(IWipeManager), wOperation);
					}
					else
					{
						// Every platform other than iOS and iPadOS takes this branch and is
						// treated as an Android device, with no UDID subfolder.
						wOperation = new WipeDevice((AndroidDevice)conn, tempDir);
						conn.Connection.AddService(typeof(IWipeManager), wOperation);
					}
					return wOperation;
				}
				else
				{
					// A cached instance is returned unchanged, and the backupDir argument has no
					// effect on it.
					return (IWipeManager)obj;
				}
			}
			return null;
		}


        /// <summary>
        /// Returns an instance of ISpaceCleanManager for specified Wipe Device object.
        /// </summary>
        /// <param name="conn">device connection object</param>
        /// <returns></returns>
        public static ISpaceCleanManager GetSpaceCleanManager(IMobileDevice conn)
        {
            if (conn != null)
            {
                ISpaceCleanManager manager = null;
                object obj = ((IServiceProvider)conn.Connection).GetService(typeof(ISpaceCleanManager));
                if (obj == null)
                {
                    if (conn.DeviceInfo.OSPlatform == MobilePlatformID.IOS || conn.DeviceInfo.OSPlatform == MobilePlatformID.iPadOS)
                    {
                        manager = new SpaceCleanManager((IOSDevice)conn);
                        conn.Connection.AddService(typeof(ISpaceCleanManager), manager);
                    }
                    // Other platforms leave manager null and register nothing, so each call for
                    // them returns null.
                    return manager;
                }
                else
                {
                    return (ISpaceCleanManager)obj;
                }
            }
            return null;
        }

		#endregion
	}

}
