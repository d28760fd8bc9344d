/*
 * Exposes a backup folder as a virtual device connection whose availability depends only on
 * whether the folder exists on disk. ConnectPrepareCheck, DoConnect and DoWaitReady each re-run
 * that existence check through IsValidatedPath, so a folder deleted after connecting shows up on
 * the next call. DoConnect also moves Status through Connecting to Online or Offline and raises
 * the connect events.
 */
#define TRACE
using System;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Connection;

namespace ZALRELIN.Device.FolderBackup
{
    class BackupConnection : VirtualDeviceConnection
    {
        private string path;

        /// <summary>
        /// The same path feeds the base info and the field, which is kept for the existence check
        /// and for Path.
        /// </summary>
        public BackupConnection(string path)
            : base(new BackupBaseInfo(path), DeviceConnectionMode.BackupOnly)
        {
            this.path = path;
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            if (IsValidatedPath)
                return DeviceConnectPrepareStatus.Process;
            else
                return DeviceConnectPrepareStatus.NoDevice;
        }

        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            DeviceConnectionStatus oldStatus = this.Status;
            // A connection that is already online returns at once, with no status change and no
            // events raised.
            if (oldStatus == DeviceConnectionStatus.Online)
                return true;

            DeviceConnectingEventArgs e;

            this.Status = DeviceConnectionStatus.Connecting;
            e = new DeviceConnectingEventArgs(task, this.Status, task.IsCancelled);
            try
            {
                if (this.IsValidatedPath)
                {
                    this.Status = DeviceConnectionStatus.Online;
                    // Returning here still runs the finally block, so OnConnected and
                    // OnEndConnected fire with the Online status.
                    return true;
                }
                this.Status = DeviceConnectionStatus.Offline;
            }
            catch (Exception ex)
            {
                this.Status = DeviceConnectionStatus.Offline;
                Trace.WriteLine("Connect Backup Error: " + ex.ToString());
            }
            finally
            {
                // The event args are rebuilt so the events carry the final status, Online or
                // Offline, rather than Connecting.
                e = new DeviceConnectingEventArgs(task, this.Status, task.IsCancelled);
                if (this.IsOnline)
                    this.OnConnected(e);
                this.OnEndConnected(e);
            }
            // Reached when the folder is missing or the check threw; the status is then
            // Offline.
            return false;
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            //virtual device will not be removed
            return IsValidatedPath;
        }

        internal string Path
        {
            get { return path; }
        }

        internal bool IsValidatedPath
        {
            get
            {
                // Directory.Exists returns false rather than throwing for a null, empty or
                // unreadable path, so a bad path reads as "no device".
                return Directory.Exists(path);
            }
        }
    }
}
