/*
 * Presents a backup file on disk as a virtual device connection. The connection counts as ready,
 * and as preparable, only while the backup path is non-empty and the file exists. Connecting runs
 * the device info load task under the caller's parent task and marks the connection Connected only
 * when that load succeeds.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Connection;
using System.IO;

namespace ZALRELIN.Device.BlackBerry
{
    internal class BackupConnection : VirtualDeviceConnection
    {
        private BlackBerry10Device device;
        private BB10BackupFileInfo backupInfo;

        /// <summary>
        /// The base connection info is built from the same backup file path that IsValidatedPath
        /// later checks.
        /// </summary>
        public BackupConnection(BlackBerry10Device device, BB10BackupFileInfo backupInfo)
            : base(new BackupBaseInfo(backupInfo.FilePath), DeviceConnectionMode.Virtual)
        {
            this.device = device;
            this.backupInfo = backupInfo;
        }

        protected override bool DoConnect(IAsyncTaskExecution parentTask, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            bool succeed = parentTask.ExecuteTask(device.DeviceInfo.GetLoadTask(null, null));
            // A failed load leaves Status untouched and returns false.
            if (succeed)
            {
                this.Status = DeviceConnectionStatus.Connected;
            }

            return succeed;
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            if (IsValidatedPath)
            {
                return DeviceConnectPrepareStatus.Connect;
            }

            return DeviceConnectPrepareStatus.None;
        }

        protected override bool  DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return IsValidatedPath;
        }

        public string Path
        {
            get { return backupInfo.FilePath; }
        }

        internal bool IsValidatedPath
        {
            get
            {
                return !string.IsNullOrEmpty(backupInfo.FilePath) && File.Exists(backupInfo.FilePath);
            }
        }
    }
}
